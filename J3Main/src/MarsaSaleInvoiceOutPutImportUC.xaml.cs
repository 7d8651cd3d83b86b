/*
 * Imports rows from one sheet of an Excel file, read through OLE DB into a grid, as pending-sales
 * rows and then as pending invoice masters with detail lines. The user picks one of four column
 * layouts in cmbCompare. Each layout has a panel of field combo boxes whose Tag carries a label,
 * and the selected index of each combo box is the grid column to read. Refresh lists the sheets
 * and loads one into m_dtTable. Import validates the mappings and range, builds m_dtSaleStay
 * sorted by invoice number, names the text log file, and then runs DataImport, which inserts the
 * rows and deletes the pending-sales and master rows it inserted if a later step fails. Progress
 * and errors go to a list-view log that can be copied, saved, deleted, or used to jump to the grid
 * cell it refers to.
 */
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System.Data;
using System.Data.OleDb;

namespace J3Main
{
    /// <summary>
    /// MarsaSaleInvoiceOutPutImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MarsaSaleInvoiceOutPutImportUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user settings for this form, keyed by the runtime type name. It stores the chosen
        /// layout under "cmbCompare" and is handed to LoadedCommon and ClosingCommon.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid settings looked up by the form config's ID, so it can only be built after
        /// m_cfgForm. It is passed to SetMjStyle when the grid is styled.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Table helpers bound to GVar.Db. Their GetEmptyDataTable, GetNewRow, IsValidInput,
        /// InsertRow and DeleteRow calls are used to build, validate, insert and roll back rows for
        /// the pending-sales, invoice master and invoice detail tables.
        /// </summary>
        private J3Main.DbObject.MarsaSaleStayTable m_dbSaleStay = null;
        private J3Main.DbObject.MarsaSaleInvoicenoMstTable m_dbSaleInvoicenoMst = null;
        private J3Main.DbObject.MarsaSaleInvoicenoDetTable m_dbSaleInvoicenoDet = null;

        /// <summary>
        /// Grid DataTable의 배열 시작을 0으로 가정하여 안전 변환
        /// </summary>
        private int m_fromIndex = 0;
        /// <summary>
        /// Inclusive 1-based end row set by IsValidRange, together with m_fromIndex. Every loop
        /// over the grid runs i from m_fromIndex - 1 while i &lt; m_toIndex, so the pair must be
        /// set before any IsValidExcelData_n call.
        /// </summary>
        private int m_toIndex = 0;

        /// <summary>
        /// 로그 시작시 로그파일 기록에 대한 플래그
        /// </summary>
        private int m_nLogFileff = -1;
        /// <summary>
        /// Full path of the text log for the current import, built by LogFileEdit and appended to
        /// by AddTextLog once per inserted pending-sales row. It stays empty until the first import
        /// with a non-empty path.
        /// </summary>
        private string m_sLogFileName = string.Empty;

        /// <summary>
        /// Copy of the loaded sheet with the extra pcode_sync column, bound to the grid. It is set
        /// to null at the start of every load, so a failed load leaves no stale table in this
        /// field.
        /// </summary>
        private System.Data.DataTable m_dtTable = null;

        /// <summary>
        /// Pending-sales rows built by IsValidDataType_n and replaced by a copy sorted on
        /// mk_invoice. DataImport_SaleStay inserts them, DataImport_SaleInvoice groups them into
        /// invoices, and DataImport reads their midx values to delete them again when a step fails.
        /// </summary>
        private System.Data.DataTable m_dtSaleStay = null;
        /// <summary>
        /// Invoice master rows, rebuilt empty on each DataImport_SaleInvoice run. DataImport reads
        /// their midx values to delete inserted masters after a failure.
        /// </summary>
        private System.Data.DataTable m_dtSaleInvoicenoM = null;
        /// <summary>
        /// Invoice detail rows of the current invoice only. The table is cleared each time a new
        /// master is inserted, and AddNewRow_Det reads it to copy the storehouse code between lines
        /// of one invoice.
        /// </summary>
        private System.Data.DataTable m_dtSaleInvoicenoD = null;

        /// <summary>
        /// Loads configuration and creates the three table helpers. The controls are filled later,
        /// in the Loaded handler.
        /// </summary>
        public MarsaSaleInvoiceOutPutImportUC()
        {
            InitializeComponent();

            // The configuration key is the class name, so renaming the class would detach any
            // saved settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Each table helper is bound to the shared database connection GVar.Db.
            m_dbSaleStay = new J3Main.DbObject.MarsaSaleStayTable(GVar.Db);
            m_dbSaleInvoicenoMst = new J3Main.DbObject.MarsaSaleInvoicenoMstTable(GVar.Db);
            m_dbSaleInvoicenoDet = new J3Main.DbObject.MarsaSaleInvoicenoDetTable(GVar.Db);
        }

        /// <summary>
        /// Runs the one-time control setup when the form is loaded and closes the form if any part
        /// of it fails.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 컨트롤을 초기화합니다.
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // LoadedCommon receives the form config; a false result stops initialisation, and the
            // Loaded handler then closes the form.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // Restores the last chosen layout, default 0, before the field views are shown.
            cmbCompare.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCompare", "0"));
            // SetView is called explicitly because the SelectionChanged handler ignores a change
            // that removes no item, and the first selection made here is such a change. Without
            // this call no field panel would be made visible.
            SetView();

            // The grid is styled before any sheet is bound to it.
            InitDataGrid();

            // InitComboBox must run before any sheet is loaded, because FillComboBoxItems only
            // fills combo boxes that already carry a ComboBoxTag.
            if (!InitComboBox())
            {
                return false;
            }

            // 이전에 실행 했을 때 불러온 엑셀파일의 경로의 파일이 존재하면 지정
            string str = J3Main.Properties.Settings.Default.ImportExcelPath_MarsaSaleInvoice;
            // The last imported file path is reused only if the file still exists. Otherwise the
            // stored path is cleared.
            if (File.Exists(str))
            {
                // The path is only shown here. The sheet is loaded later in ContentRendered, which
                // clicks Refresh when txtPath is not empty.
                txtPath.Text = str;
            }
            else
            {
                // Clearing and saving the setting means the next OpenFile starts from the desktop
                // instead of a missing folder.
                J3Main.Properties.Settings.Default.ImportExcelPath_MarsaSaleInvoice = string.Empty;
                J3Main.Properties.Settings.Default.Save();
            }
            // A true result keeps the form open.
            return true;
        }

        /// <summary>
        /// 콤보박스 선택 화면
        /// </summary>
        private void SetView()
        {
            // Shows the field panel that matches the layout index and collapses the other three.
            // An index outside 0 to 3 leaves every panel as it was.
            switch(cmbCompare.SelectedIndex)
            {
                case 0:
                    sView_0.Visibility = Visibility.Visible;
                    sView_1.Visibility = Visibility.Collapsed;
                    sView_2.Visibility = Visibility.Collapsed;
                    sView_3.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    sView_0.Visibility = Visibility.Collapsed;
                    sView_1.Visibility = Visibility.Visible;
                    sView_2.Visibility = Visibility.Collapsed;
                    sView_3.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    sView_0.Visibility = Visibility.Collapsed;
                    sView_1.Visibility = Visibility.Collapsed;
                    sView_2.Visibility = Visibility.Visible;
                    sView_3.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    sView_0.Visibility = Visibility.Collapsed;
                    sView_1.Visibility = Visibility.Collapsed;
                    sView_2.Visibility = Visibility.Collapsed;
                    sView_3.Visibility = Visibility.Visible;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 그리드를 초기화합니다.
        /// </summary>
        private void InitDataGrid()
        {
            // Applies the saved grid layout in view mode, so the sheet is shown without editing.
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// 컨트롤을 초기화 합니다.
        /// </summary>
        /// <returns></returns>
        private bool InitComboBox()
        {
            // bRet is never changed, so the method returns true. Each InitComboBox_n reports its
            // own exception in a message box and returns false, and those results are not combined
            // here.
            bool bRet = true;

            // All four panels are tagged now, not only the visible one, so switching layouts later
            // needs no further setup.
            InitComboBox_0();
            InitComboBox_1();
            InitComboBox_2();
            InitComboBox_3();
            
            return bRet;
        }

        /// <summary>
        /// Tags every layout-0 field combo box with its label text and a target column name.
        /// SelectComboBoxItem uses the label to preselect a matching sheet header, and the error
        /// log uses it to name the field.
        /// </summary>
        private bool InitComboBox_0()
        {
            try
            {
                // Content.ToString() throws if a label has no content. The catch block then shows
                // the message, and the remaining combo boxes of this layout stay untagged.
                cmbDealdate_0.Tag                   = new ComboBoxTag(_label: lblDealdate_0.Content.ToString(),                    _field: "dealdate");
                cmbMKOrdtme_0.Tag                   = new ComboBoxTag(_label: lblMKOrdtme_0.Content.ToString(),                    _field: "mk_ordtime");
                cmbMKOrdtme2_0.Tag                  = new ComboBoxTag(_label: lblMKOrdtme2_0.Content.ToString(),                   _field: "mk_ordtime2");
                cmbMkInvoice_0.Tag                  = new ComboBoxTag(_label: lblMkInvoice_0.Content.ToString(),                   _field: "mk_invoice");
                cmbInvoiceprinterDate_0.Tag         = new ComboBoxTag(_label: lblInvoiceprinterDate_0.Content.ToString(),          _field: "invoiceprinter_date");
                cmbMkSiteOrdNo_0.Tag                = new ComboBoxTag(_label: lblMkSiteOrdNo_0.Content.ToString(),                 _field: "mk_siteordno");
                cmbMkBuyName_0.Tag                  = new ComboBoxTag(_label: lblMkBuyName_0.Content.ToString(),                   _field: "mk_buyname");
                cmbMkReceivname_0.Tag               = new ComboBoxTag(_label: lblMkReceivname_0.Content.ToString(),                _field: "mk_receivname");
                cmbMkReceivTelno_0.Tag              = new ComboBoxTag(_label: lblMkReceivTelno_0.Content.ToString(),               _field: "mk_receivtelno");
                cmbMkReceivHpno_0.Tag               = new ComboBoxTag(_label: lblMkReceivHpno_0.Content.ToString(),                _field: "mk_receivhpno");
                cmbMkDelZipcode_0.Tag               = new ComboBoxTag(_label: lblMkDelZipcode_0.Content.ToString(),                _field: "mk_delzip");
                cmbMkDelAddr_0.Tag                  = new ComboBoxTag(_label: lblMkDelAddr_0.Content.ToString(),                   _field: "mk_deladdr");
                cmbMkDelMsg_0.Tag                   = new ComboBoxTag(_label: lblMkDelMsg_0.Content.ToString(),                    _field: "mk_delmsg");
                cmbMkSitePcode_0.Tag                = new ComboBoxTag(_label: lblMkSitePcode_0.Content.ToString(),                 _field: "mk_sitepcode");
                cmbMkPname_0.Tag                    = new ComboBoxTag(_label: lblMkPname_0.Content.ToString(),                     _field: "mk_pname");
                cmbMkQnt_0.Tag                      = new ComboBoxTag(_label: lblMkQnt_0.Content.ToString(),                       _field: "mk_qnt");
            }
            catch(Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tags the layout-1 field combo boxes in the same way as layout 0.
        /// </summary>
        private bool InitComboBox_1()
        {
            try
            {
                cmbMkSiteOrdNo_1.Tag                = new ComboBoxTag(_label: lblMkSiteOrdNo_1.Content.ToString(),                _field: "mk_siteordno");
                cmbMkColtime_1.Tag                  = new ComboBoxTag(_label: lblMkColtime_1.Content.ToString(),                  _field: "mk_coltime");
                cmbMkOrdtime_1.Tag                  = new ComboBoxTag(_label: lblMkOrdtime_1.Content.ToString(),                  _field: "mk_ordtime");
                cmbMkPaytime_1.Tag                  = new ComboBoxTag(_label: lblMkPaytime_1.Content.ToString(),                  _field: "mk_paytime");
                cmbMkOrdNo_1.Tag                    = new ComboBoxTag(_label: lblMkOrdNo_1.Content.ToString(),                    _field: "mk_ordno");
                cmbMkSitePcodeNo_1.Tag              = new ComboBoxTag(_label: lblMkSitePcodeNo_1.Content.ToString(),              _field: "mk_sitepcode");
                cmbMkPname_1.Tag                    = new ComboBoxTag(_label: lblMkPname_1.Content.ToString(),                    _field: "mk_pname");
                cmbMkOPname_1.Tag                   = new ComboBoxTag(_label: lblMkOPname_1.Content.ToString(),                   _field: "mk_opname");
                cmbMkPrice_1.Tag                    = new ComboBoxTag(_label: lblMkPrice_1.Content.ToString(),                    _field: "mk_price");
                cmbMkAmount_1.Tag                   = new ComboBoxTag(_label: lblMkAmount_1.Content.ToString(),                   _field: "mk_amount");
                cmbMkTotal_1.Tag                    = new ComboBoxTag(_label: lblMkTotal_1.Content.ToString(),                    _field: "mk_total");
                cmbMkQnt_1.Tag                      = new ComboBoxTag(_label: lblMkQnt_1.Content.ToString(),                      _field: "mk_qnt");
                cmbMkDeltype_1.Tag                  = new ComboBoxTag(_label: lblMkDeltype_1.Content.ToString(),                  _field: "mk_deltype");
                cmbMkDelPrice_1.Tag                 = new ComboBoxTag(_label: lblMkDelPrice_1.Content.ToString(),                 _field: "mk_delprice");
                cmbMkBuyId_1.Tag                    = new ComboBoxTag(_label: lblMkBuyId_1.Content.ToString(),                    _field: "mk_buyid");
                cmbMkBuyName_1.Tag                  = new ComboBoxTag(_label: lblMkBuyName_1.Content.ToString(),                  _field: "mk_buyname");
                cmbMkBuyTelno_1.Tag                 = new ComboBoxTag(_label: lblMkBuyTelno_1.Content.ToString(),                 _field: "mk_buytelno");
                cmbMkBuyHpno_1.Tag                  = new ComboBoxTag(_label: lblMkBuyHpno_1.Content.ToString(),                  _field: "mk_buyhpno");
                cmbMkReceivname_1.Tag               = new ComboBoxTag(_label: lblMkReceivname_1.Content.ToString(),               _field: "mk_receivname");
                cmbMkReceivTelno_1.Tag              = new ComboBoxTag(_label: lblMkReceivTelno_1.Content.ToString(),              _field: "mk_receivtelno");
                cmbMkReceivHpno_1.Tag               = new ComboBoxTag(_label: lblMkReceivHpno_1.Content.ToString(),               _field: "mk_receivhpno");
                cmbMkDelZipcode_1.Tag               = new ComboBoxTag(_label: lblMkDelZipcode_1.Content.ToString(),               _field: "mk_delzip");
                cmbMkDelAddr_1.Tag                  = new ComboBoxTag(_label: lblMkDelAddr_1.Content.ToString(),                  _field: "mk_deladdr");
                cmbMkDelMsg_1.Tag                   = new ComboBoxTag(_label: lblMkDelMsg_1.Content.ToString(),                   _field: "mk_delmsg");
                cmbMkDelName_1.Tag                  = new ComboBoxTag(_label: lblMkDelName_1.Content.ToString(),                  _field: "mk_delname");
                cmbMkInvoice_1.Tag                  = new ComboBoxTag(_label: lblMkInvoice_1.Content.ToString(),                  _field: "mk_invoice");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tags the layout-2 field combo boxes in the same way as layout 0.
        /// </summary>
        private bool InitComboBox_2()
        {
            try
            {
                cmbMkSiteOrdNo_2.Tag                = new ComboBoxTag(_label: lblMkSiteOrdNo_2.Content.ToString(),                _field: "mk_siteordno");
                cmbMkPaytime_2.Tag                  = new ComboBoxTag(_label: lblMkPaytime_2.Content.ToString(),                  _field: "mk_paytime");
                cmbMkOrdNo_2.Tag                    = new ComboBoxTag(_label: lblMkOrdNo_2.Content.ToString(),                    _field: "mk_ordno");
                cmbMkSitePcodeNo_2.Tag              = new ComboBoxTag(_label: lblMkSitePcodeNo_2.Content.ToString(),              _field: "mk_sitepcode");
                cmbMkPname_2.Tag                    = new ComboBoxTag(_label: lblMkPname_2.Content.ToString(),                    _field: "mk_pname");
                cmbMkOPname_2.Tag                   = new ComboBoxTag(_label: lblMkOPname_2.Content.ToString(),                   _field: "mk_opname");
                cmbMkPrice_2.Tag                    = new ComboBoxTag(_label: lblMkPrice_2.Content.ToString(),                    _field: "mk_price");
                cmbMkTotal_2.Tag                    = new ComboBoxTag(_label: lblMkTotal_2.Content.ToString(),                    _field: "mk_total");
                cmbMkQnt_2.Tag                      = new ComboBoxTag(_label: lblMkQnt_2.Content.ToString(),                      _field: "mk_qnt");
                cmbMkDelPrice_2.Tag                 = new ComboBoxTag(_label: lblMkDelPrice_2.Content.ToString(),                 _field: "mk_delprice");
                cmbMkBuyId_2.Tag                    = new ComboBoxTag(_label: lblMkBuyId_2.Content.ToString(),                    _field: "mk_buyid");
                cmbMkBuyName_2.Tag                  = new ComboBoxTag(_label: lblMkBuyName_2.Content.ToString(),                  _field: "mk_buyname");
                cmbMkReceivname_2.Tag               = new ComboBoxTag(_label: lblMkReceivname_2.Content.ToString(),               _field: "mk_receivname");
                cmbMkReceivTelno_2.Tag              = new ComboBoxTag(_label: lblMkReceivTelno_2.Content.ToString(),              _field: "mk_receivtelno");
                cmbMkDelAddr_2.Tag                  = new ComboBoxTag(_label: lblMkDelAddr_2.Content.ToString(),                  _field: "mk_deladdr");
                cmbMkDelMsg_2.Tag                   = new ComboBoxTag(_label: lblMkDelMsg_2.Content.ToString(),                   _field: "mk_delmsg");
                cmbMkDelName_2.Tag                  = new ComboBoxTag(_label: lblMkDelName_2.Content.ToString(),                  _field: "mk_delname");
                cmbMkInvoice_2.Tag                  = new ComboBoxTag(_label: lblMkInvoice_2.Content.ToString(),                  _field: "mk_invoice");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tags the layout-3 field combo boxes in the same way as layout 0.
        /// </summary>
        private bool InitComboBox_3()
        {
            try
            {
                cmbMkOrdtime_3.Tag                  = new ComboBoxTag(_label: lblMkOrdtime_3.Content.ToString(),                  _field: "mk_ordtime");
                cmbMkSiteOrdNo_3.Tag                = new ComboBoxTag(_label: lblMkSiteOrdNo_3.Content.ToString(),                _field: "mk_siteordno");
                cmbMkBuyName_3.Tag                  = new ComboBoxTag(_label: lblMkBuyName_3.Content.ToString(),                  _field: "mk_buyname");
                cmbMkSitePcodeNo_3.Tag              = new ComboBoxTag(_label: lblMkSitePcodeNo_3.Content.ToString(),              _field: "mk_sitepcode");
                cmbMkPname_3.Tag                    = new ComboBoxTag(_label: lblMkPname_3.Content.ToString(),                    _field: "mk_pname");
                cmbMkOPname_3.Tag                   = new ComboBoxTag(_label: lblMkOPname_3.Content.ToString(),                   _field: "mk_opname");
                cmbMkQnt_3.Tag                      = new ComboBoxTag(_label: lblMkQnt_3.Content.ToString(),                      _field: "mk_qnt");
                cmbMkDelName_3.Tag                  = new ComboBoxTag(_label: lblMkDelName_3.Content.ToString(),                  _field: "mk_delname");
                cmbMkInvoice_3.Tag                  = new ComboBoxTag(_label: lblMkInvoice_3.Content.ToString(),                  _field: "mk_invoice");
                cmbMkReceivname_3.Tag               = new ComboBoxTag(_label: lblMkReceivname_3.Content.ToString(),               _field: "mk_receivname");
                cmbMkReceivHpno_3.Tag               = new ComboBoxTag(_label: lblMkReceivHpno_3.Content.ToString(),               _field: "mk_receivhpno");
                cmbMkDelZipcode_3.Tag               = new ComboBoxTag(_label: lblMkDelZipcode_3.Content.ToString(),               _field: "mk_delzip");
                cmbMkDelAddr_3.Tag                  = new ComboBoxTag(_label: lblMkDelAddr_3.Content.ToString(),                  _field: "mk_deladdr");
                cmbMkAmount_3.Tag                   = new ComboBoxTag(_label: lblMkAmount_3.Content.ToString(),                   _field: "mk_amount");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the form settings, including the chosen layout, when the form closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// Provides keyboard shortcuts for the form: F2 opens a file and F5 reloads it.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    {
                        // The shortcut only fires with no modifier key held, so Ctrl+F2 or
                        // Shift+F5 pass through unchanged.
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnOpen);
                            // Marking the event as handled stops child controls from also reacting
                            // to the key.
                            e.Handled = true;
                        }
                    }
                    break;

                case Key.F5:
                    {
                        // F5 performs the same click as the Refresh button, which reloads the
                        // sheet list and the sheet.
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnRefresh);
                            e.Handled = true;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after the form is first shown: it checks permission and then auto-loads the
        /// remembered file.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Closes the form before any automatic refresh when the user lacks permission.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            // Loads the remembered file once the form is shown.
            if (txtPath.Text != "")
            {
                // Refresh lists the sheets and loads the first one; InitControls filled txtPath
                // only if the stored file still existed.
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// 데이터 가져오기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // A wait cursor is shown for the whole import, and each early return below resets it
            // to the arrow.
            Cursor = System.Windows.Input.Cursors.Wait;

            // Checks the file, sheet, row range and required field mappings for the current
            // layout. This call also sets m_fromIndex and m_toIndex, which the confirmation text
            // uses next.
            if (!IsValidControls())
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                // The validation method has already shown a message box, so nothing more is
                // reported here.
                return;
            }

            // The count is the inclusive range size. Example: rows 3 to 7 give 7 - 3 + 1 = 5 rows.
            string str = string.Format(J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1); // 가져오려는 {0} - {1} 위치의 행은... {2}건의 자료입니다."; // 추가
            // The confirmation joins five resource texts and the range summary, separated by blank
            // lines.
            str = J3Main.Properties.Resources.Str04380 + "\n\n" + J3Main.Properties.Resources.Str04381 + "\n\n" + J3Main.Properties.Resources.Str04382 + "\n\n" + J3Main.Properties.Resources.Str04383 + "\n\n" + J3Main.Properties.Resources.Str04384 + "\n\n" + str; // 가져오시겠습니까?"; // 추가
            // Any answer other than Yes cancels before anything is written.
            if (MsgBox.ShowYesNo(str) != MessageBoxResult.Yes)
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            // Everything after this point is logged in the list view.
            AddLog(J3Main.Properties.Resources.Str04390); // 데이터 가져오기를 시작합니다...

            // Checks the cell values and builds m_dtSaleStay. The failing row and field have
            // already been logged with their grid position by the checks.
            if (!IsValidExcelData())
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388); // 엑셀 파일의 값을 확인하던 도중 오류가 발생하였습니다. 엑셀 파일의 자료를 다시 확인해주십시오.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            AddLog(J3Main.Properties.Resources.Str04388); // 엑셀 파일의 값을 확인하던 도중 오류가 발생하였습니다. 엑셀 파일의 자료를 다시 확인해주십시오.

            // Builds the log file name before DataImport, since AddTextLog appends to
            // m_sLogFileName for each saved row.
            LogFileEdit(); // 로그 수정
            AddLog(J3Main.Properties.Resources.Str04395); // 로그 파일 생성을 시작합니다
            // DataImport inserts the rows and rolls back on failure; a false result means nothing
            // from this run should remain saved.
            if (!DataImport())
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04386);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }
            // Reached on both success and failure, so the completion entry below is written in
            // both cases.
            Cursor = System.Windows.Input.Cursors.Arrow;

            AddLog(J3Main.Properties.Resources.Str04389); // 데이터 가져오기가 완료되었습니다.
        }

        /// <summary>
        /// 닫기 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises the Closing handler, which saves the form settings.
            Close();
        }

        /// <summary>
        /// 파일열기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Refresh only runs when a file was actually chosen; a cancelled dialog leaves the
            // current sheet loaded.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// 새로고침
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers both the sheet listing and the sheet load.
            Cursor = System.Windows.Input.Cursors.Wait;
            // Lists the sheets and selects the first one. On failure every control is reset, so no
            // grid from an earlier file stays visible.
            if (!InitExcelSheet())
            {
                // 한번 초기화
                ResetControls();
                Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            // Loads the selected sheet into the grid and fills the field combo boxes of the
            // current layout.
            if (!LoadExcelSheet())
            {
                // 한번 초기화
                ResetControls();
            }
            // Reached after a successful load or after a failed load has been reset.
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 도움말 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Starts an external browser process with the help page address.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", "http://help.example/faq/excel_sales.html");
        }

        /// <summary>
        /// 엔터키로 다음 항목으로 포커스 이동 및 파일 열기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 텍스트박스에 경로가 없으며 엔터키 입력시 파일열기
            if (txtPath.Text == string.Empty && (e.Key == Key.Return))
            {
                // With an empty path, Enter opens the file dialog instead of moving the focus.
                ControlsUtil.PerformClick(btnOpen);
            }

            // 텍스트박스에 경로가 있으며 엔터키 입력시 다음 항목으로 포커스 이동
            if( txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e) == true)
            {
                e.Handled = true;
                return;
            }
            txtPath.Focus();
        }

        /// <summary>
        /// 경로 버튼(파일 열기)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same path as the Open button, including the refresh after a file is chosen.
            ControlsUtil.PerformClick(btnOpen);
            return;
        }

        /// <summary>
        /// 범위 체크 시 텍스트박스 활성화, 비활성화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The range boxes are only editable while the range check box is ticked; IsChecked
            // null counts as unticked.
            if (chkRange.IsChecked == true)
            {
                // IsValidRange reads these two values only when the box is ticked; otherwise the
                // whole grid is used.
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
        /// 시트 선택시 자동 새로고침
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with nothing removed is the initial selection made while filling
            // the list, and it is ignored.
            if (e.RemovedItems.Count == 0) return; // 초기화시 이벤트 방지
            if (cmbSheet == null) return; // 초기화시 이벤트 방지
            if (cmbSheet.SelectedItem == null) return; // 초기화시 이벤트 방지

            // 로딩
            if (!LoadExcelSheet())
            {
                // 한번 초기화
                ResetControls();
            }
        }

        /// <summary>
        /// 로그 복사 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar buttons act on the whole log; the context menu and shortcuts act on the
            // selected entries only.
            CopyLog(_isSelectAll: true);
        }

        /// <summary>
        /// 로그 저장 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves every log entry to a text file chosen by the user.
            SaveLog(_isSelectAll: true);
        }

        /// <summary>
        /// 로그 삭제 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes every log entry after a Yes/No confirmation.
            DeleteLog(_isSelectAll: true);
        }

        /// <summary>
        /// 로그 선택 후 엔터, Ctrl + A, Ctrl + C, Ctrl + S, Delete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the grid cell of the selected entry; Ctrl+A, Ctrl+C and Ctrl+S
            // select, copy and save; Delete removes the selected entries.
            switch(e.Key)
            {
                case Key.Return:
                    // SelectedItem is the first selected entry, so with several selected the jump
                    // goes to that one.
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;
                case Key.A:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            // Ctrl is the only modifier accepted here, so Ctrl+Shift+A does not
                            // select all.
                            listViewLog.SelectAll();
                        }
                    }
                    break;
                case Key.C:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            // Copies only the selected entries, one line per entry.
                            CopyLog(_isSelectAll: false);
                        }
                    }
                    break;
                case Key.S:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            // Saves only the selected entries to a file chosen in a dialog.
                            SaveLog(_isSelectAll: false);
                        }
                    }
                    break;
                case Key.Delete:
                    // Deletes only the selected entries, after confirmation.
                    DeleteLog(_isSelectAll: false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 로그 선택 후 더블 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The double-clicked element's DataContext is the log entry of that row; a click
            // outside an entry yields null and does nothing.
            ListViewLog log = (((FrameworkElement)e.OriginalSource).DataContext as ListViewLog);
            if (log != null)
            {
                ExcelCellSelection(log);
            }            
        }

        /// <summary>
        /// 로그 복사
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies only the selected log entries.
            CopyLog(_isSelectAll: false);
        }

        /// <summary>
        /// 로그 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves only the selected log entries.
            SaveLog(_isSelectAll: false);
        }

        /// <summary>
        /// 로그 삭제
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes only the selected log entries.
            DeleteLog(_isSelectAll: false);
        }

        /// <summary>
        /// 로그 모두 선택
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Selects every log entry, the same as Ctrl+A.
            listViewLog.SelectAll();
        }

        /// <summary>
        /// 콤보박스 선택 화면
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCompare_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as for the sheet list. The chosen layout is saved so the next opening
            // restores it.
            if (e.RemovedItems.Count == 0) return; // 초기화시 이벤트 방지
            // An empty layout list means the combo box is still being filled, so there is nothing
            // to switch to.
            if (cmbCompare.Items.Count == 0) return; // 초기화시 이벤트 방지

            // The index is stored as text; InitControls parses it back with int.Parse at the next
            // opening.
            m_cfgForm.SetValue("cmbCompare", cmbCompare.SelectedIndex.ToString());

            // The matching field panel must be visible before the reload, because
            // FillComboBoxItems fills only the panel of the current layout.
            SetView();

            // 로딩
            if (!LoadExcelSheet())
            {
                // A failed reload clears the path, sheet list, grid and all field combo boxes.
                ResetControls();
                return;
            }
        }
        #region 공통 기능
        /// <summary>
        /// Excel 파일 경로와 시트 선택 여부를 확인합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelFile()
        {
            // Rejects a null, empty or missing path; the same file check runs before every sheet
            // load and every import.
            if (txtPath.Text == null || txtPath.Text == String.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392, ""); // 엑셀 파일의 경로를 확인해주십시오.
                return false;
            }

            // A sheet must be selected because its OLE DB table name is taken from SelectedValue.
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04403, ""); // 가져올 엑셀 시트(탭)을 선택해주십시오.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 범위 값 확인
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            // 범위 체크 여부
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                // Without a range, the whole grid is imported, as 1-based rows 1 to
                // VisibleRowCount.
                m_fromIndex = 1;
                // VisibleRowCount is the number of rows the grid currently shows, so the range
                // ends at the last shown row.
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // From/to are 1-based row numbers as shown to the user. The loops convert them with i
            // = from - 1 up to i < to.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;
            // 시작 낮은 값 체크
            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04406, ""); // 범위의 첫 행 숫자는 1보다 크거나 같아야 합니다. 
                return false;
            }

            // 시작 높은 값 체크
            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04409, ""); // 범위의 끝 행 숫자는 마지막 행보다 작거나 같아야 합니다.
                return false;
            }

            // 시작 값이 끝 값보다 큰지 체크
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04410, ""); // 범위의 첫 행 숫자는 범위의 끝 행 숫자보다 큰 수가 될 수 없습니다.
                return false;
            }

            // On success both fields hold a 1-based range inside the grid, with from never greater
            // than to.
            return true;
        }

        /// <summary>
        /// 파일을 엽니다. 
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            // Lets the user pick an Excel file, starting in the folder of the last file used, and
            // saves the choice as the new remembered path.
            string initialPath = string.Empty;
            try
            {
                OpenFileDialog dlgOpenFile = new OpenFileDialog();

                // 초기 경로 지정
                initialPath = J3Main.Properties.Settings.Default.ImportExcelPath_MarsaSaleInvoice;
                // An empty setting starts the dialog on the desktop.
                if (initialPath == "")
                {
                    dlgOpenFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(initialPath))
                {
                    // An existing remembered file starts the dialog in that file's folder.
                    dlgOpenFile.InitialDirectory = System.IO.Path.GetDirectoryName(initialPath);
                }
                else
                {
                    // A remembered file that no longer exists is cleared, and the dialog opens in
                    // its own default folder.
                    J3Main.Properties.Settings.Default.ImportExcelPath_MarsaSaleInvoice = string.Empty;
                    J3Main.Properties.Settings.Default.Save();
                }
                
                dlgOpenFile.DefaultExt = ".xls";
                // The filter accepts .xls, .xlsx and .xlsm in one entry.
                dlgOpenFile.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                bool? result = dlgOpenFile.ShowDialog();
                // ShowDialog returns false or null when the user cancels, and then no refresh
                // follows.
                if (result == false || result == null)
                {
                    return false;
                }

                // The chosen file is checked again because it can disappear between selection and
                // use.
                if (!File.Exists(dlgOpenFile.FileName))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04393, "");
                    return false;
                }

                // The new path is shown first and then saved, so the next opening reuses it.
                txtPath.Text = dlgOpenFile.FileName;
                // 빈값 저장 방지 및 불러온 엑셀 파일 저장
                if (txtPath.Text != "" || txtPath.Text != String.Empty)
                {
                    J3Main.Properties.Settings.Default.ImportExcelPath_MarsaSaleInvoice = txtPath.Text;
                    J3Main.Properties.Settings.Default.Save();
                }
            }
            catch(Exception ex)
            {
                // On any exception the message is shown and the controls are reset, so no
                // half-loaded state stays visible.
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 데이터 가져오기 컨트롤 초기화
        /// </summary>
        private void ResetControls()
        {
            // Returns the form to its empty state: path, sheet list, grid source and the items of
            // every field combo box in all four panels.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;
            // All four panels are cleared, not only the visible one, so a later layout switch
            // shows no headers from an old file.
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_0))
            {
                cmb.ItemsSource = null;
            }
            foreach(MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_1))
            {
                cmb.ItemsSource = null;
            }
            foreach(MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_2))
            {
                cmb.ItemsSource = null;
            }
            foreach(MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes_3))
            {
                cmb.ItemsSource = null;
            }

            // The count is recomputed after the grid source was set to null.
            RefreshDataCount();

            // Every reset adds a log entry, including resets after a failed load.
            AddLog(J3Main.Properties.Resources.Str04387); // 작업이 취소되었습니다.
        }

        /// <summary>
        /// Excel 파일 경로의 Sheet 목록을 가져옵니다. 
        /// </summary>
        /// <returns></returns>
        private bool InitExcelSheet()
        {
            // Opens the workbook through OLE DB and fills cmbSheet with the sheets that have data,
            // keyed by their OLE DB table name.
            OleDbConnection cn = null;

            try
            {
                // The path is checked here as well because this method can be reached from
                // ContentRendered as well as from a file choice.
                if (txtPath.Text == null || txtPath.Text == String.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392 + " " + txtPath.Text, ""); // 엑셀 파일의 경로가 잘못되었습니다.
                    return false;
                }

                // The connection string comes from GMod.GetExcelConnectString for this path; the
                // connection is disposed in the finally block on every path.
                cn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                cn.Open();
                // The Tables schema lists each sheet and named range, with its name in the
                // TABLE_NAME column.
                DataTable dtSheet = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dtSheet == null)
                {
                    // The connection is closed here and is disposed again in the finally block.
                    cn.Close();
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04391, ""); // 선택된 엑셀 파일에서 유효한 시트(탭)을 찾을 수 없습니다.
                    return false;
                }

                // The old sheet list is cleared only after the new file has opened, so a file that
                // fails to open keeps the old list until the caller's reset.
                cmbSheet.Items.Clear();
                // Combobox 연결 속성 정의
                cmbSheet.DisplayMemberPath = "Value";
                // Items are key/value pairs: Value is shown to the user, and Key becomes
                // SelectedValue, which LoadExcelSheet puts in its SELECT.
                cmbSheet.SelectedValuePath = "Key";

                List<KeyValuePair<string, string>> sheetList = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < dtSheet.Rows.Count; i++)
                {
                    // OLE DB sheet names end in '$', and named ranges look like "Sheet$Name".
                    // Filter and print-title ranges and DvListSource1 are skipped so only real
                    // sheets are listed.
                    string[] tmp = dtSheet.Rows[i]["TABLE_NAME"].ToString().Split('$');
                    // Example: a TABLE_NAME "Sheet1$_FilterDatabase" splits into "Sheet1" and
                    // "_FilterDatabase" and is skipped.
                    if (tmp.Length > 1
                        && (tmp[1].Contains("FilterDatabase")
                        || tmp[1].Contains("Print_Titles")))
                    {
                        continue;
                    }

                    // These checks catch the same hidden names when they appear before the '$'.
                    if (tmp[0].Contains("DvListSource1")
                        || tmp[0].ToUpper().Contains("FILTERDATABASE")
                        || tmp[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        continue;
                    }

                    // The table name goes inside square brackets, so names with spaces or '$' can
                    // be queried as they are.
                    OleDbCommand cmd = new OleDbCommand(
                                  "SELECT * FROM [" + dtSheet.Rows[i]["TABLE_NAME"].ToString() + "]", cn);

                    // Sheets without any data rows are left out of the list.
                    OleDbDataReader reader = cmd.ExecuteReader();
                    // HasRows is read and the reader closed before the next command, because the
                    // same connection is reused for each sheet.
                    bool hasRows = reader.HasRows;
                    reader.Close();
                    if (!hasRows)
                    {
                        continue;
                    }

                    // The key keeps the full OLE DB table name for use in the SELECT. The display
                    // text drops the quotes that surround names containing spaces.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(key: dtSheet.Rows[i]["TABLE_NAME"].ToString(), value: tmp[0].Replace("'", "").Trim()));
                }

                // 맨 첫번째 시트 선택
                cmbSheet.SelectedIndex = 0;

                // The connection is closed once every sheet has been checked.
                cn.Close();
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException is handled separately: GVar.SetUpAccessDataBaseX64 is
                // called and the refresh fails, so the caller resets the controls.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                // Any other error is shown to the user, and the caller resets the controls.
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                // The connection is disposed on success, failure and early return alike.
                if (cn != null)
                {
                    cn.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// Excel 파일 경로의 Sheet를 읽어드립니다.
        /// </summary>
        /// <returns></returns>
        private bool LoadExcelSheet()
        {
            // Reads the selected sheet into a new DataTable, binds it to the grid, and fills the
            // field combo boxes of the current layout with the sheet's headers.
            try
            {
                m_dtTable = null;
                // The path and sheet selection are checked before each load, because this runs
                // from several events.
                if (!IsValidExcelFile()) { return false; }

                // 엑셀 파일을 엽니다.
                DataTable dt = new DataTable();
                // The using block disposes the connection once Fill has finished or has thrown.
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();

                    // 쿼리 실행
                    OleDbDataAdapter oleAdapter = new OleDbDataAdapter();
                    // SelectedValue is the OLE DB table name stored as the item key in
                    // InitExcelSheet.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);

                    // 테이블을 읽어옵니다.
                    oleAdapter.SelectCommand = cmd;
                    // Fill creates the table's columns from the sheet and adds one DataRow per
                    // sheet row.
                    oleAdapter.Fill(dt);
                }

                // 동기화된 DataTable
                m_dtTable = dt.Copy();
                /// <summary>
                /// 동기화된 DataTable에 컬럼을 추가하고
                /// Default값을 지정합니다.
                /// </summary>
                {
                    // An extra pcode_sync column, empty by default, is appended after the sheet's
                    // columns. Mapping indexes therefore never point at it.
                    System.Data.DataColumn dtSyncCol = new System.Data.DataColumn("pcode_sync", typeof(string));
                    dtSyncCol.DefaultValue = string.Empty;

                    // The column is added to the copy, not to dt, so the read-back table keeps
                    // only the sheet's own columns.
                    m_dtTable.Columns.Add(dtSyncCol);
                }

                // After binding, grid row i is sheet data row i, which is what every later
                // GetCellValue(i, ...) call relies on.
                dataGridExcel.ItemsSource = m_dtTable;

                // The row count is refreshed from the grid right after binding.
                RefreshDataCount();
                // Must run after binding, because the combo box items are built from the grid's
                // column headers.
                FillComboBoxItems();

                // Logs the display name of the loaded sheet, the value part of the selected
                // key/value pair.
                string logMessage = String.Format(J3Main.Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString()); // [{0}] 시트를 불러왔습니다. 
                AddLog(logMessage);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                // A false result makes the caller reset every control.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 데이터 건수 변경
        /// </summary>
        private void RefreshDataCount()
        {
            // Guards against the grid not being created yet when this runs during setup.
            if (dataGridExcel == null) return;
            // Shows the visible row count with thousands separators. Example: 1234 rows show as
            // "1,234".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 필드 콤보박스에 엑셀 필드명을 출력합니다. 
        /// </summary>
        private void FillComboBoxItems()
        {
            // The list is built so that list index equals grid column index: position 0 is "*" for
            // an unmapped field, and position i holds the header of Columns[i]. Every import
            // method therefore uses a combo box's SelectedIndex directly as the grid column index.
            List<string> list = new List<string>();
            list.Add("*");

            // 엑셀 헤더
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                // Example: if Columns[3] has the header "Invoice", list[3] is "Invoice", and
                // selecting it makes SelectedIndex 3 read Columns[3]. Column 0 is never offered,
                // because its slot holds "*".
                list.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // The array order must match the cmbCompare indexes 0 to 3, because the selected index
            // picks the panel to fill.
            var allViews = new[]
            {
                fieldComboBoxes_0,
                fieldComboBoxes_1,
                fieldComboBoxes_2,
                fieldComboBoxes_3
            };

            // An index outside the array, such as -1 with nothing selected, fills no combo box.
            if (cmbCompare.SelectedIndex >= 0 && cmbCompare.SelectedIndex < allViews.Length)
            {
                // Only the panel of the current layout gets the header list; the other panels keep
                // whatever items they had.
                foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(allViews[cmbCompare.SelectedIndex]))
                {
                    // Only combo boxes that were given a ComboBoxTag in InitComboBox_n are filled.
                    if (cmb.Tag == null) continue; // 파트 이름 넘어가기
                    cmb.ItemsSource = list;
                    // Each combo box shares the same list instance and is preselected by matching
                    // its label to a header.
                    SelectComboBoxItem(cmb);
                }
            }
        }

        /// <summary>
        /// 콤보박스에 표시할 값을 찾아 자동으로 선택해줍니다.
        /// </summary>
        /// <param name="_cmb"></param>
        private void SelectComboBoxItem(System.Windows.Controls.ComboBox _cmb)
        {
            // Silently skips missing or untagged combo boxes.
            if (_cmb == null) return;
            if (_cmb.Tag == null) return;
            // 정해진 값 자동으로 표시해주기
            for (int j = 0; j < _cmb.Items.Count; j++)
            {
                // Preselects the sheet column whose header text equals the field's label exactly.
                // If none matches, "*" is selected.
                if (_cmb.Items[j].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = j;
                    return;
                }
            }
            // With no header equal to the label, index 0 ("*") marks the field as unmapped, and
            // required fields then fail IsValidMustComboBox_n.
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Holds the field's display label, used to match a sheet header, and the target column
        /// name.
        /// </summary>
        private class ComboBoxTag
        {
            /// <summary>
            /// Both arguments default to empty strings, so a tag created without arguments has an
            /// empty label that matches no header.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }
            /// <summary>
            /// Compared with header text in SelectComboBoxItem and shown as the field name in error
            /// log entries.
            /// </summary>
            public string label { get; set; }
            public string field { get; set; }
        }

        /// <summary>
        /// 로그 출력
        /// </summary>
        /// <param name="_message"></param>
        private void AddLog(string _message)
        {
            try
            {
                // Creates a log entry without a grid position; such entries cannot be used to jump
                // to a cell.
                ListViewLog log = new ListViewLog();
                // Timestamps use a 24-hour, sortable format, e.g. "2024-03-05 14:20:00".
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                // An empty row makes ToString leave out the row prefix and makes
                // ExcelCellSelection ignore the entry.
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;

                // 추가
                listViewLog.Items.Add(log);

                // 자동 스크롤
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                // A failure while logging is shown in a message box instead of being thrown.
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 출력
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_rowIndex"></param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null )
        {
            // Builds a log entry that points at a grid row and, when a combo box is given, at the
            // mapped column, so the entry can be used to jump to the cell.
            try
            {
                string message = string.Empty;

                // The DUPLICATION, DATA, TYPE_CASTING and CLOSING_DATA messages read the label
                // from _cmb.Tag, so those types need a tagged combo box.
                switch(_type)
                {
                    case ImportErrorType.DUPLICATION:
                        // Formats the duplication message with the field label.
                        message = String.Format(J3Main.Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label); // *{0} 필드는 유일성(중첩불가) 검사를 위한 필드이므로 엑셀 필드를 선택해주십시오.
                        break;
                    case ImportErrorType.DATA:
                        // Every validation step calls this overload with the DATA type and the
                        // combo box of the failing field.
                        message = String.Format(J3Main.Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label); // {0} 필드가 정상적이지 않습니다. 확인해주십시오.
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        // Formats the conversion message with the field label.
                        message = String.Format(J3Main.Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label); // {0} 필드를 변환할 수 없습니다. 공백 또는 숫자인지 확인해주십시오.
                        break;
                    case ImportErrorType.DB_UPDATE:
                        // The DB_UPDATE message is used as it is, with no field label.
                        message = J3Main.Properties.Resources.Str04427; // 변경할 {0} 데이터를 불러오지 못하였습니다.
                        break;
                    case ImportErrorType.DB_INSERT:
                        // The DB_INSERT message is used as it is, with no field label.
                        message = J3Main.Properties.Resources.Str04397; // 신규 {0} 데이터를 생성하지 못하였습니다.
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        // Formats the closed-data message with the field label.
                        message = String.Format(J3Main.Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label); // 이미 마감된 {0} 데이터이므로 데이터를 가져오지 못하였습니다.
                        break;
                    case ImportErrorType.HIDDEN:
                        // The HIDDEN message is used as it is, with no field label.
                        message = J3Main.Properties.Resources.Str09002; // 숨김처리된 상품명
                        break;
                    default:
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // With an unknown type the message stays empty, but the row and column are still
                // recorded.
                log.logMessage = message;
                // Stored 1-based for display. ExcelCellSelection subtracts 1 again to focus the
                // grid row.
                log.logExcelRow = (_rowIndex + 1).ToString();
                // Stores the mapped column index so a double click on the log entry can focus the
                // offending cell.
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                // The header caption of the mapped column is stored so that ToString can name the
                // column. Example: a mapping at index 3 stores Columns[3].HeaderCaption.
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                // The field label is kept with the entry, separately from the header caption.
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                // 추가
                listViewLog.Items.Add(log);

                // 자동 스크롤
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// One line of the import log. All members are strings, so an entry keeps its text even
        /// after another sheet is loaded.
        /// </summary>
        private class ListViewLog
        {
            /// <summary>
            /// Formatted timestamp shown in brackets by ToString.
            /// </summary>
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            /// <summary>
            /// 1-based grid row as text, or empty for entries without a position;
            /// ExcelCellSelection parses it back.
            /// </summary>
            public string logExcelRow { get; set; }
            /// <summary>
            /// Mapped column index as text; an empty or unparseable value makes ExcelCellSelection
            /// use column 0.
            /// </summary>
            public string logExcelColumn { get; set; }
            /// <summary>
            /// Header of the mapped column, shown after the row number in ToString.
            /// </summary>
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            public override string ToString()
            {
                // Row entries read "[time] row, header : message". Entries without a row read
                // "[time] message".
                string strLog = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + strLog + logMessage;
            }
        }

        /// <summary>
        /// 로그 복사
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void CopyLog(bool _isSelectAll)
        {
            // Copies log entries to the clipboard as text, one ToString line per entry.
            try
            {
                // An empty log leaves the clipboard unchanged.
                if (listViewLog.Items.Count < 1) return;
                System.Text.StringBuilder final = new StringBuilder();

                // 전체 복사
                if (_isSelectAll == true)
                {
                    // Entries are copied in list order.
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        final.AppendLine(item.ToString());
                    }
                }
                // 선택 복사
                else
                {
                    // Selected entries are copied in selection order.
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        final.AppendLine(item.ToString());
                    }
                }

                // Replaces the clipboard content with the joined text.
                System.Windows.Clipboard.SetText(final.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 저장
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void SaveLog(bool _isSelectAll)
        {
            // Writes log entries to a UTF-8 text file chosen in a save dialog, one ToString line
            // per entry.
            try
            {
                // With no entries no dialog is shown.
                if (listViewLog.Items.Count < 1) return;

                SaveFileDialog dlgSaveLogFile = new SaveFileDialog();
                // The dialog always starts on the desktop, independent of the Excel path.
                dlgSaveLogFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlgSaveLogFile.Title = J3Main.Properties.Resources.Str04402; // 로그 저장
                dlgSaveLogFile.DefaultExt = ".txt";
                dlgSaveLogFile.Filter = "Text (*.txt)|*.txt;";//파일저장유형을 필터링

                bool? result = dlgSaveLogFile.ShowDialog();
                // Cancelling the dialog writes nothing.
                if (result == false || result == null)
                {
                    return;
                }

                // Opened in append mode, so saving to an existing file adds lines instead of
                // replacing it.
                StreamWriter logstream = new StreamWriter(dlgSaveLogFile.FileName, true, Encoding.UTF8);
                // 전체 저장
                if (_isSelectAll == true)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        logstream.WriteLine(item.ToString());
                    }
                }
                // 선택 저장
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        logstream.WriteLine(item.ToString());
                    }
                }
                // Closing the writer flushes the lines to the file.
                logstream.Close();
            }
            catch (Exception ex)
            {
                // Errors from the dialog or the file are shown in a message box.
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 삭제
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                // With no entries no confirmation is asked.
                if (listViewLog.Items.Count < 1) return;
                // The question differs for all entries and for the selected ones; any answer but
                // Yes deletes nothing.
                if (MsgBox.ShowYesNo(_isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405) != MessageBoxResult.Yes) return; // 로그 리스트를 모두 삭제하시겠습니까? // 선택한 로그를 삭제하시겠습니까?

                if (_isSelectAll == true)
                {
                    // Deleting all empties the list in one call.
                    listViewLog.Items.Clear();
                }
                else
                {
                    // Copies the selection to an array first, because removing items changes
                    // SelectedItems while it is being enumerated.
                    foreach (object item in listViewLog.SelectedItems.Cast<object>().ToArray())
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
        /// Excel 행 선택 및 열 선택
        /// </summary>
        /// <param name="_log"></param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            // Moves the grid focus to the row, and if known the column, stored in a log entry.
            try
            {
                // Entries written by the plain AddLog overload have no row and are ignored.
                if (_log.logExcelRow == string.Empty) { return; }

                int logRow;
                // A row that is not a number ends the jump without a message.
                if (!int.TryParse(_log.logExcelRow, out logRow)) { return; }

                int logColumn;
                // When the entry has no column, the jump still selects the row and focuses the
                // first column.
                if (!int.TryParse(_log.logExcelColumn, out logColumn)) { logColumn = 0; }

                // Ignores log entries that point beyond the current grid, e.g. after another sheet
                // was loaded.
                if (logRow > dataGridExcel.VisibleRowCount || logColumn > dataGridExcel.Columns.Count) { return; }

                // The stored row is 1-based, so it is reduced by one for the grid. Example:
                // logExcelRow "5" focuses row handle 4.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(logRow - 1);
                // The column is chosen by index, the same index the field combo box held when the
                // entry was written.
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[logColumn];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 가져오기 클릭시 로그 파일 생성 시작
        /// </summary>
        private void LogFileEdit()
        {
            // Builds m_sLogFileName from the current directory, a timestamp and the Excel file
            // name; AddTextLog appends to that file during the import.
            string str = string.Empty;
            string strPath = string.Empty;
            int nLogFileFF = m_nLogFileff;
            // 경로 설정
            strPath = Directory.GetCurrentDirectory() + "\\DBS\\대기매출엑셀가져오기_로그";
            if (!Directory.Exists(strPath))
            {
                // Creates the folder, including any missing parent, on first use.
                Directory.CreateDirectory(strPath);
            }

            // With an empty path m_sLogFileName keeps its earlier value.
            if (txtPath.Text.Length > 0)
            {
                // Takes the file name without folder and extension. Example: "C:\data\orders.xlsx"
                // gives "orders" and a log named "yyMMdd_HHmmss_orders.log". The path must contain
                // a dot after its last backslash.
                str = txtPath.Text.Substring(txtPath.Text.LastIndexOf("\\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf("\\") - 1);
                str = str.Substring(0, str.LastIndexOf("."));
                // Each import gets its own file because the name starts with the current time to
                // the second.
                m_sLogFileName = strPath + "\\" + System.DateTime.Now.ToString("yyMMdd_HHmmss_") + str + ".log"; // 로그 파일이 생성
            }
        }

        /// <summary>
        /// 텍스트 로그파일에 정보 입력
        /// </summary>
        /// <param name="midx"></param>
        /// <param name="data_created"></param>
        private void AddTextLog(string midx, string data_created)
        {
            // Each line is "midx;yyMMddHHmm". data_created must be parseable by DateTime.Parse.
            File.AppendAllText(path: m_sLogFileName,
                           contents:
                           midx
                           + ";" +
                           DateTime.Parse(data_created).ToString("yyMMddHHmm")
                           + Environment.NewLine
                           );
        }

        /// <summary>
        /// Accepts anything DateTime.TryParse reads in the current culture. Failing that, it
        /// accepts the compact form yyyyMMddHHmmss parsed with the invariant culture, e.g.
        /// "20240101093000".
        /// </summary>
        private bool IsDate(Object obj, ref DateTime datevalue)
        {
            // Checks whether a value's text parses as a date. On success datevalue receives it; on
            // failure datevalue keeps the value it had.
            DateTime dt;

            // The first try uses the current culture's date formats.
            if (DateTime.TryParse(s: obj.ToString(),
                                      result: out dt))
            {
                ///<summary>
                ///DateTime 으로 지정 가능한 문자열
                ///2009-02-24 18:09:00
                ///9/30/2009 18:47:16.953
                ///9/30/2009
                ///</summary>

                datevalue = dt;
                // Accepted here, e.g. "2009-02-24 18:09:00".
                return true;
            }

            else
            {

                // Fallback for a 14-digit timestamp with no separators.
                String format = "yyyyMMddHHmmss";

                if (DateTime.TryParseExact(s: obj.ToString(),
                                               format: format,
                                               provider: System.Globalization.CultureInfo.InvariantCulture,
                                               style: System.Globalization.DateTimeStyles.None,
                                               result: out dt))
                {
                    ///<summary>
                    ///DateTime 으로 지정 가능한 문자열 yyyyMMddHHmmss
                    ///</summary>

                    datevalue = dt;
                    return true;
                }

                else
                {
                    // Neither format matched, so the caller logs the cell as invalid.
                    return false;
                }
            }
        }
        /// <summary>
        /// IsDate로 읽은 날짜를 지정한 형식의 문자열로 바꿉니다.
        /// </summary>
        private string FormatDate(object _obj, string _format)
        {
            // If IsDate fails, dt stays default(DateTime), so the result is that value in the
            // given format. Example: "2024-03-05 14:20" with "yyyy-MM-dd" gives "2024-03-05",
            // while an unparseable text gives "0001-01-01".
            DateTime dt = default(DateTime);
            IsDate(_obj, ref dt);
            return dt.ToString(_format);
        }
        #endregion

        #region 입력값 확인
        /// <summary>
        /// 선택된 비교대상에 따라 컨트롤 값을 확인합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls()
        {
            // Runs the control checks of the current layout; an index outside 0 to 3 returns false
            // without a message.
            bool bRet = false;
            if (cmbCompare.SelectedIndex == 0)
            {
                bRet = IsValidControls_0();
            }
            else if (cmbCompare.SelectedIndex == 1)
            {
                bRet = IsValidControls_1();
            }
            else if (cmbCompare.SelectedIndex == 2)
            {
                bRet = IsValidControls_2();
            }
            else if (cmbCompare.SelectedIndex == 3)
            {
                bRet = IsValidControls_3();
            }
            return bRet;
        }

        /// <summary>
        /// 선택된 비교대상에 따라 엑셀 자료를 확인합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData()
        {
            // Runs the data checks and row building of the current layout; an index outside 0 to 3
            // returns false, and btnImport_Click then reports a data error.
            bool bRet = false;
            if (cmbCompare.SelectedIndex == 0)
            {
                bRet = IsValidExcelData_0();
            }
            else if (cmbCompare.SelectedIndex == 1)
            {
                bRet = IsValidExcelData_1();
            }
            else if (cmbCompare.SelectedIndex == 2)
            {
                bRet = IsValidExcelData_2();
            }
            else if (cmbCompare.SelectedIndex == 3)
            {
                bRet = IsValidExcelData_3();
            }
            return bRet;
        }

        /// <summary>
        /// 대기매출 테이블을 준비합니다.
        /// </summary>
        /// <returns></returns>
        private bool LoadBase()
        {
            // Starts each validation from an empty pending-sales table. Columns not in the table
            // are added so the values can be carried to invoice creation.
            if (m_dtSaleStay != null)
            {
                // The previous run's table is disposed before it is replaced.
                m_dtSaleStay.Dispose();
            }
            m_dtSaleStay = null;
            // The empty table takes its columns from the pending-sales table helper.
            m_dtSaleStay = m_dbSaleStay.GetEmptyDataTable();
            // The three added columns carry values only as far as invoice creation: the print
            // date, and the joined midx list written in DataImport_SaleInvoice.
            m_dtSaleStay.Columns.Add("mk_ordtime2", typeof(string));
            m_dtSaleStay.Columns.Add("invoiceprinter_date", typeof(string));
            m_dtSaleStay.Columns.Add("midx_total", typeof(string));
            // Always true; the callers still check the result.
            return true;
        }

        /// <summary>
        /// 주소를 마지막 공백 기준으로 기본주소와 상세주소로 나눕니다.
        /// </summary>
        private void AddrSeparation(string _sAddr, out string _sDeladdr_m, out string _sDeladdr_d)
        {
            // Both outputs start empty, so every return leaves them set.
            _sDeladdr_m = string.Empty;
            _sDeladdr_d = string.Empty;

            string strAddr = _sAddr;
            // nIndex > 0 ignores a space at position 0, so an address without an inner space is
            // kept whole as the main part. Example: "Gangnam-gu Road 101" gives "Gangnam-gu Road"
            // and "101".
            int nIndex = strAddr.LastIndexOf(' ');
            if (nIndex > 0)
            {
                // Trim removes spaces left around the split point.
                _sDeladdr_m = strAddr.Substring(0, nIndex).Trim();
                _sDeladdr_d = strAddr.Substring(nIndex + 1).Trim();
                return;
            }
            // A string with no space, or only a leading one, is kept whole as the main address.
            _sDeladdr_m = strAddr;
            _sDeladdr_d = "";
        }

        /// <summary>
        /// "(우편번호) 주소 (상세주소)" 형식의 주소를 나눕니다.
        /// </summary>
        private void AddrSeparation1(string _sAddr, out string _sDelzip, out string _sDeladdr_m, out string _sDeladdr_d)
        {
            // All outputs are set to empty first, so they are defined even when the method throws.
            _sDelzip = string.Empty;
            _sDeladdr_m = string.Empty;
            _sDeladdr_d = string.Empty;

            // Expects "(5-digit zip) main address (detail)", with the detail part optional.
            // Example: "(12345) Main Road 10 (Apt 3)" gives zip 12345, main "Main Road 10", detail
            // "Apt 3". Any other shape throws ArgumentException.
            string pattern = "^\\((\\d{5})\\)\\s+(.+?)(?:\\s*\\((.+)\\))?$";
            // Regex.Match requires the whole string to match because of the ^ and $ anchors.
            Match match = Regex.Match(_sAddr, pattern);
            if (!match.Success)
            {
                // IsValidDataType_2 catches this exception and logs the address cell of the row.
                throw new ArgumentException("주소 형식이 올바르지 않습니다.");
            }

            // Group 1 holds exactly five digits without the brackets.
            _sDelzip = match.Groups[1].Value;
            string strMain = match.Groups[2].Value.Trim();
            // Group 3 succeeds only when a trailing bracketed detail is present.
            string strDetail = match.Groups[3].Success ? match.Groups[3].Value.Trim() : "";

            // Without a bracketed detail, the main part is split at its last space, the same way
            // AddrSeparation does.
            if (string.IsNullOrEmpty(strDetail))
            {
                // Example: "(12345) Main Road 10" has no detail, so the main part "Main Road 10"
                // is split into "Main Road" and "10".
                int nIndex = strMain.LastIndexOf(' ');
                if (nIndex > 0)
                {
                    _sDeladdr_m = strMain.Substring(0, nIndex).Trim();
                    _sDeladdr_d = strMain.Substring(nIndex + 1).Trim();
                    return;
                }
                _sDeladdr_m = strMain;
                _sDeladdr_d = "";
                return;
            }
            // With a bracketed detail the main part is kept unsplit.
            _sDeladdr_m = strMain;
            _sDeladdr_d = strDetail;
        }

        /// <summary>
        /// SQL 문자열 값을 이스케이프합니다.
        /// </summary>
        private static string EscapeSqlString(string _value)
        {
            // Doubles backslashes and single quotes so the value can sit inside a quoted SQL
            // literal. Example: O'Neil becomes O''Neil. Null becomes an empty string.
            return (_value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion

        #region 대기송장(교동)
        /// <summary>
        /// Layout 0 control checks in order: file and sheet, row range, then the required field
        /// mappings. The range check sets m_fromIndex and m_toIndex for the data checks that
        /// follow.
        /// </summary>
        private bool IsValidControls_0()
        {
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidMustComboBox_0()) return false;
            return true;
        }

        /// <summary>
        /// Index 0 is the "*" entry, so each check below demands that the field be mapped to a real
        /// sheet column; the first missing one is reported and ends the check.
        /// </summary>
        private bool IsValidMustComboBox_0()
        {
            if (cmbDealdate_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("발주일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkInvoice_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("송장번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbInvoiceprinterDate_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("송장입력일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkSiteOrdNo_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyName_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자이름은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivname_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자이름은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            // At least one of the two receiver phone fields must be mapped.
            if (cmbMkReceivTelno_0.SelectedIndex == 0 && cmbMkReceivHpno_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자전화 또는 수령자휴대폰 둘중 하나는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelZipcode_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자우편번호은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelAddr_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkPname_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매처 상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkQnt_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            // Optional fields such as order time, delivery message and site product code may stay
            // unmapped.
            return true;
        }

        private bool IsValidExcelData_0()
        {
            // The checks run in this order: dates, blank invoice numbers, then building the
            // pending-sales rows, which happens only after both checks passed.
            if (!IsValidDealDate_0()) return false;
            if (!IsValidBaseData_0()) return false;
            if (!IsValidDataType_0()) return false;
            return true;
        }

        /// <summary>
        /// 날짜 필드를 확인합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValidDealDate_0()
        {
            // Mapped dates earlier than 1900-01-01 are rejected as invalid.
            DateTime dtMin = new DateTime(1900, 1, 1, 0, 0, 0);
            // Converts the 1-based inclusive range to 0-based grid rows. Example: from 3 to 7
            // reads rows 2 to 6.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // The deal date is required by IsValidMustComboBox_0, so this condition holds
                // whenever the import gets here.
                if (cmbDealdate_0.SelectedIndex > 0)
                {
                    // Each cell is read from grid row i of the mapped column and converted to text
                    // before parsing.
                    string strDealdate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate_0.SelectedIndex]).ToString();
                    DateTime dtDealdate = default(DateTime);
                    // A value that does not parse, or parses to a date before 1900-01-01, logs the
                    // cell and stops the check at that row.
                    if (!IsDate(strDealdate, ref dtDealdate) || dtDealdate < dtMin)
                    {
                        AddLog(ImportErrorType.DATA, i, cmbDealdate_0);
                        return false;
                    }
                }

                if (cmbMKOrdtme_0.SelectedIndex > 0)
                {
                    string strOrdtime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMKOrdtme_0.SelectedIndex]).ToString();
                    // Order time and reception time are optional per row. An empty cell is skipped
                    // here and filled with a default when the row is built.
                    if (!string.IsNullOrEmpty(strOrdtime))
                    {
                        DateTime dtOrdtime = default(DateTime);
                        if (!IsDate(strOrdtime, ref dtOrdtime) || dtOrdtime < dtMin)
                        {
                            AddLog(ImportErrorType.DATA, i, cmbMKOrdtme_0);
                            return false;
                        }
                    }
                }

                if (cmbMKOrdtme2_0.SelectedIndex > 0)
                {
                    // The time column is only checked for being parseable, with no lower bound.
                    string strOrdtime2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMKOrdtme2_0.SelectedIndex]).ToString();
                    if (!string.IsNullOrEmpty(strOrdtime2))
                    {
                        DateTime dtOrdtime2 = default(DateTime);
                        if (!IsDate(strOrdtime2, ref dtOrdtime2))
                        {
                            AddLog(ImportErrorType.DATA, i, cmbMKOrdtme2_0);
                            return false;
                        }
                    }
                }

                if (cmbInvoiceprinterDate_0.SelectedIndex > 0)
                {
                    // The invoice print date is required and bounded by the same 1900 minimum.
                    string strPrintDate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbInvoiceprinterDate_0.SelectedIndex]).ToString();
                    DateTime dtPrintDate = default(DateTime);
                    if (!IsDate(strPrintDate, ref dtPrintDate) || dtPrintDate < dtMin)
                    {
                        AddLog(ImportErrorType.DATA, i, cmbInvoiceprinterDate_0);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 송장번호 공백 여부를 확인합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValidBaseData_0()
        {
            // Collects every blank invoice number in the range; a single blank row fails the whole
            // import.
            bool bRet = true;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Every row in the range is checked, and every blank invoice number is logged
                // before returning, rather than stopping at the first one.
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_0.SelectedValue.ToString()]).ToString().TrimEnd().Equals(string.Empty))
                {
                    bRet = false;
                    AddLog(ImportErrorType.DATA, i, cmbMkInvoice_0);
                }
            }
            return bRet;
        }

        /// <summary>
        /// 엑셀 자료를 대기매출 행으로 변환합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType_0()
        {
            bool bRet = true;
            if (!LoadBase()) return false;

            // The progress bar's maximum is m_toIndex, and it advances once per row in the range.
            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog dlgProgress = new ProgressDialog();
            string strTitle = "대기매출";
            // The title is the fixed text joined with a resource string.
            dlgProgress.Show(Owner, strTitle + J3Main.Properties.Resources.Str04407, dMax);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                dlgProgress.Increase();

                DataRow dr = m_dbSaleStay.GetNewRow(m_dtSaleStay);
                // midx stays null until the row is inserted; DataImport later relies on null
                // meaning "never inserted".
                dr["midx"] = DBNull.Value;
                // Stored as text in yyyy-MM-dd form.
                dr["dealdate"] = GMod.ConvertToDateTimeString(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDealdate_0.SelectedIndex]).ToString(), "yyyy-MM-dd");
                // All four layouts use the same input type.
                dr["input_type"] = DataInputPath.BRAMEZA_DIRECT_STAY;
                // inflow_type equals the layout index: 0 here, 1 to 3 in the other layouts.
                dr["inflow_type"] = 0;
                // This fixed site text is the key that AddNewRow_Mst looks up in marsa_cust_sync
                // to find the customer for the invoice.
                dr["mk_site"] = "대기송장(교동)";
                dr["mk_pname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_0.SelectedIndex]).ToString();
                // An empty option name means the product mapping is looked up by product name with
                // an empty option.
                dr["mk_opname"] = "";

                // 주문일시 = 주문수집일시 + 접수시간
                string strOrdtime = string.Empty;
                string strDate = string.Empty;
                string strTime = string.Empty;
                // Order time combines the date and time columns. A missing date becomes today, and
                // a missing time becomes 00:00:00. Example: "2024-03-05" and "14:20:00" give
                // "2024-03-05 14:20:00". With only a date, the time is midnight. With only a time,
                // the date is today.
                if (cmbMKOrdtme_0.SelectedIndex > 0 && cmbMKOrdtme2_0.SelectedIndex > 0)
                {
                    strDate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMKOrdtme_0.SelectedIndex]).ToString();
                    strTime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMKOrdtme2_0.SelectedIndex]).ToString();
                    if (string.IsNullOrEmpty(strDate))
                    {
                        strDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    if (string.IsNullOrEmpty(strTime))
                    {
                        strTime = "00:00:00";
                    }
                    strOrdtime = GMod.ConvertToDateTimeString(strDate, "yyyy-MM-dd") + " " + GMod.ConvertToDateTimeString(strTime, "HH:mm:ss");
                }
                else if (cmbMKOrdtme_0.SelectedIndex > 0)
                {
                    strDate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMKOrdtme_0.SelectedIndex]).ToString();
                    if (string.IsNullOrEmpty(strDate))
                    {
                        strDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    strOrdtime = GMod.ConvertToDateTimeString(strDate, "yyyy-MM-dd") + " 00:00:00";
                }
                else if (cmbMKOrdtme2_0.SelectedIndex > 0)
                {
                    strDate = DateTime.Now.ToString("yyyy-MM-dd");
                    strTime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMKOrdtme2_0.SelectedIndex]).ToString();
                    if (string.IsNullOrEmpty(strTime))
                    {
                        strTime = "00:00:00";
                    }
                    strOrdtime = GMod.ConvertToDateTimeString(strDate, "yyyy-MM-dd") + " " + GMod.ConvertToDateTimeString(strTime, "HH:mm:ss");
                }

                // With neither order-time column mapped, strOrdtime stays empty and the order time
                // is stored as null.
                if (string.IsNullOrEmpty(strOrdtime))
                {
                    dr["mk_ordtime"] = DBNull.Value;
                }
                else
                {
                    // Converted once more so that the stored text has seconds, e.g. "2024-03-05
                    // 14:20:00".
                    dr["mk_ordtime"] = GMod.ConvertToDateTimeString(strOrdtime, "yyyy-MM-dd HH:mm:ss");
                }

                dr["mk_paytime"] = DBNull.Value;
                dr["mk_coltime"] = DBNull.Value;
                // The quantity is stored as a double, which AddNewRow_Det later unboxes with a
                // direct cast.
                dr["mk_qnt"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkQnt_0.SelectedIndex]));
                // This layout carries no amounts, so the total is stored as zero.
                dr["mk_total"] = 0;
                dr["mk_buyname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyName_0.SelectedIndex]).ToString();
                dr["mk_receivname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivname_0.SelectedIndex]).ToString();
                dr["mk_receivtelno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivTelno_0.SelectedIndex]).ToString();
                dr["mk_receivhpno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivHpno_0.SelectedIndex]).ToString();
                // The delivery price is zero here and becomes the master's shipcharge.
                dr["mk_delprice"] = 0;
                dr["mk_delzip"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelZipcode_0.SelectedIndex]).ToString();
                dr["mk_deladdr"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelAddr_0.SelectedIndex]).ToString();

                string strAddrM = string.Empty;
                string strAddrD = string.Empty;
                // Splits the address at its last space, e.g. "Main Road 10" into "Main Road" and
                // "10".
                AddrSeparation(dr["mk_deladdr"].ToString(), out strAddrM, out strAddrD);
                dr["mk_deladdr_m"] = strAddrM;
                dr["mk_deladdr_d"] = strAddrD;

                // Unmapped optional fields store an empty string instead of reading a column.
                dr["mk_delmsg"] = cmbMkDelMsg_0.SelectedIndex > 0 ? dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelMsg_0.SelectedIndex]).ToString() : "";
                dr["mk_invoice"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_0.SelectedIndex]).ToString();
                dr["mk_siteordno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSiteOrdNo_0.SelectedIndex]).ToString();
                dr["mk_sitepcode"] = cmbMkSitePcode_0.SelectedIndex > 0 ? dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSitePcode_0.SelectedIndex]).ToString() : "";
                // The real product name repeats the mapped product name column.
                dr["mk_realprodnm"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_0.SelectedIndex]).ToString();
                dr["mk_fixdate"] = DBNull.Value;
                // Both creator and updater are the logged-in user.
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;
                // Layout 0 takes the invoice print date from the sheet. The other layouts stamp
                // the current time instead.
                dr["invoiceprinter_date"] = GMod.ConvertToDateTimeString(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbInvoiceprinterDate_0.SelectedIndex]).ToString(), "yyyy-MM-dd HH:mm:ss");
            }

            // 송장번호 순으로 정렬
            m_dtSaleStay = m_dtSaleStay.Select("", "mk_invoice").CopyToDataTable();
            // Reached only after every row in the range was built.
            dlgProgress.Close();
            // bRet is never changed, so the result is true.
            return bRet;
        }
        #endregion

        #region 데이터 가져오기
        /// <summary>
        /// 대기매출과 대기송장을 저장합니다. 실패하면 저장된 자료를 삭제합니다.
        /// </summary>
        /// <returns></returns>
        private bool DataImport()
        {
            // Pending-sales rows are saved first and invoices second. If either step fails, every
            // row already given a midx is deleted again, so a failed import leaves no partial
            // records.
            if (!DataImport_SaleStay())
            {
                // Rows with a null midx were never inserted, so only rows that have one are
                // deleted.
                if (m_dtSaleStay.Rows.Count > 0)
                {
                    foreach (DataRow dr in m_dtSaleStay.Rows)
                    {
                        if (dr["midx"] != DBNull.Value)
                        {
                            // Deletes the inserted pending-sales row by its midx.
                            m_dbSaleStay.DeleteRow(dr["midx"].ToString(), true);
                        }
                    }
                }
                // The table is disposed after the rollback.
                m_dtSaleStay.Dispose();
                return false;
            }

            // If invoice creation fails, the invoice masters already inserted are removed first,
            // then the pending-sales rows saved in the previous step.
            if (!DataImport_SaleInvoice())
            {
                // Masters inserted before the failure carry a midx and are deleted first.
                if (m_dtSaleInvoicenoM.Rows.Count > 0)
                {
                    foreach (DataRow dr in m_dtSaleInvoicenoM.Rows)
                    {
                        if (dr["midx"] != DBNull.Value)
                        {
                            m_dbSaleInvoicenoMst.DeleteRow(dr["midx"].ToString(), true);
                        }
                    }
                    // Both invoice tables are disposed after the master rollback.
                    m_dtSaleInvoicenoM.Dispose();
                    m_dtSaleInvoicenoD.Dispose();
                }

                // Then the pending-sales rows from the first step are deleted in the same way.
                if (m_dtSaleStay.Rows.Count > 0)
                {
                    foreach (DataRow dr in m_dtSaleStay.Rows)
                    {
                        if (dr["midx"] != DBNull.Value)
                        {
                            m_dbSaleStay.DeleteRow(dr["midx"].ToString(), true);
                        }
                    }
                    m_dtSaleStay.Dispose();
                }
                // Both steps have been rolled back when this returns.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 대기매출을 저장합니다.
        /// </summary>
        /// <returns></returns>
        private bool DataImport_SaleStay()
        {
            // Inserts the pending-sales rows one by one, writing each inserted midx to the text
            // log. It stops at the first invalid or failed row.
            int nCount = 0;
            // The progress maximum is the number of rows built for this import.
            double dMax = m_dtSaleStay.Rows.Count;
            ProgressDialog dlgProgress = new ProgressDialog();
            string strTitle = "매출대기";
            dlgProgress.Show(Owner, strTitle + J3Main.Properties.Resources.Str04414, dMax);

            foreach (DataRow dr in m_dtSaleStay.Rows)
            {
                dlgProgress.Increase();

                // Stops at the first invalid or failed row. The caller then deletes the rows
                // already inserted.
                if (!m_dbSaleStay.IsValidInput(SaveMode.ADDNEW, dr))
                {
                    // The table helper's last error text is shown when it has one; otherwise a
                    // general resource message is shown.
                    if (m_dbSaleStay.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(m_dbSaleStay.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str03985);
                    }
                    dlgProgress.Close();
                    return false;
                }

                // A failed insert ends the step without its own message; the caller rolls back.
                if (!m_dbSaleStay.InsertRow(dr, true))
                {
                    dlgProgress.Close();
                    return false;
                }

                // midx and data_created are read right after InsertRow; AddTextLog parses
                // data_created with DateTime.Parse and writes "midx;yyMMddHHmm".
                AddTextLog(dr["midx"].ToString(), dr["data_created"].ToString());
                nCount++;
            }
            dlgProgress.Close();

            // Logs how many rows were inserted.
            AddLog(nCount.ToString() + J3Main.Properties.Resources.Str04422);
            return true;
        }

        /// <summary>
        /// 송장번호별로 대기송장을 생성합니다.
        /// </summary>
        /// <returns></returns>
        private bool DataImport_SaleInvoice()
        {
            // Groups the sorted pending-sales rows by invoice number into one master each, adding
            // one detail line per product or set component. The first pass writes midx_total and
            // the second inserts masters and details.
            string strPrevInvoice = string.Empty;
            string strInvoice = string.Empty;
            DataRow drCust = null;
            DataRow drMst = null;
            DataRow drDet = null;
            DataTable dtProd = null;

            // Tables left from an earlier run are disposed before new empty ones are created.
            if (m_dtSaleInvoicenoM != null)
            {
                m_dtSaleInvoicenoM.Dispose();
            }
            if (m_dtSaleInvoicenoD != null)
            {
                m_dtSaleInvoicenoD.Dispose();
            }
            // Fresh schemas are taken from the master and detail helpers on every run.
            m_dtSaleInvoicenoM = m_dbSaleInvoicenoMst.GetEmptyDataTable();
            m_dtSaleInvoicenoD = m_dbSaleInvoicenoDet.GetEmptyDataTable();

            string strMidxTotal = string.Empty;
            DataRow drFirst = null;

            // Progress counts pending-sales rows, not inserted detail lines.
            double dMax = m_dtSaleStay.Rows.Count;
            ProgressDialog dlgProgress = new ProgressDialog();
            string strTitle = "대기송장";
            dlgProgress.Show(Owner, strTitle + J3Main.Properties.Resources.Str04414, dMax);

            // 송장번호별 첫 행에 대기매출 midx 목록을 기록
            foreach (DataRow dr in m_dtSaleStay.Rows)
            {
                // First pass: example with invoices A, A, B and midx 10, 11, 12. The first A row
                // gets "10,11" when B starts, and the B row gets "12" after the loop.
                strInvoice = dr["mk_invoice"].ToString();
                if (strInvoice != strPrevInvoice)
                {
                    if (drFirst != null)
                    {
                        drFirst["midx_total"] = strMidxTotal;
                    }
                    strMidxTotal = string.Empty;
                    drFirst = dr;
                }

                // A comma goes only between ids, never before the first one.
                if (strMidxTotal.Length > 0)
                {
                    strMidxTotal += ",";
                }
                strMidxTotal += dr["midx"].ToString();
                strPrevInvoice = strInvoice;
            }
            // The last group has no following invoice change to trigger its write, so its list is
            // stored here after the loop.
            if (drFirst != null)
            {
                drFirst["midx_total"] = strMidxTotal;
            }

            // The second pass starts with an empty previous invoice, so the first row always
            // creates a master.
            strPrevInvoice = string.Empty;
            foreach (DataRow dr in m_dtSaleStay.Rows)
            {
                dlgProgress.Increase();

                strInvoice = dr["mk_invoice"].ToString();
                // A change in invoice number starts a new master row. Rows with the same number,
                // made contiguous by the earlier sort, become detail lines under one master.
                if (strInvoice != strPrevInvoice)
                {
                    // AddNewRow_Mst also returns the customer row through drCust, which the
                    // following rows of the same invoice reuse.
                    drMst = AddNewRow_Mst(m_dtSaleInvoicenoM, dr, out drCust);
                    if (drMst == null)
                    {
                        dlgProgress.Close();
                        return false;
                    }

                    // The master is validated before insert, and a rejection is logged with its
                    // invoice number.
                    if (!m_dbSaleInvoicenoMst.IsValidInput(SaveMode.ADDNEW, drMst))
                    {
                        AddLog(string.Format("[송장생성 실패] [{0}] {1}", dr["mk_invoice"], m_dbSaleInvoicenoMst.LastInvalidErrMessage));
                        dlgProgress.Close();
                        return false;
                    }

                    // The pending-sales row is passed with the master on insert.
                    if (!m_dbSaleInvoicenoMst.InsertRow(drMst, dr, false, false))
                    {
                        AddLog(string.Format("[송장생성 실패] [{0}] {1}", dr["mk_invoice"], m_dbSaleInvoicenoMst.LastInvalidErrMessage));
                        dlgProgress.Close();
                        return false;
                    }
                    // Detail rows are cleared for each new master. The neighbouring-row lookup in
                    // AddNewRow_Det then only ever sees lines of the current invoice.
                    m_dtSaleInvoicenoD.Rows.Clear();
                }

                // drCust is set only when a master is created. Following rows of the same invoice
                // reuse the customer found for that invoice's first row.
                if (drCust == null)
                {
                    return false;
                }

                // Finds the product mapped to the row's product and option names; if there is no
                // mapping, the user is asked to pick one.
                DataRow drProd = SearchSyncPcode(dr, drCust);
                if (drProd == null)
                {
                    AddLog("[송장생성 실패] 상품 매핑을 하지 않으면 송장을 생성할 수 없습니다.");
                    dlgProgress.Close();
                    return false;
                }

                // The previous row's product table is disposed before it is replaced.
                if (dtProd != null)
                {
                    dtProd.Dispose();
                    dtProd = null;
                }

                // 세트상품이면 구성상품을 함께 가져옴
                if ((int)drProd["marsa_prod_part"] == 0)
                {
                    // A product with marsa_prod_part 0 becomes a one-row table with the schema and
                    // values of the found row, so the detail loop below handles it like a set.
                    dtProd = drProd.Table.Clone();
                    DataRow drCopy = dtProd.NewRow();
                    drCopy.ItemArray = drProd.ItemArray;
                    dtProd.Rows.Add(drCopy);
                }
                else
                {
                    // The result is copied so that disposing dtProd on the next row leaves the
                    // table returned by the query untouched.
                    dtProd = SearchSyncPcode_Add_Part(drProd, drCust).Copy();
                }

                // An empty set result means no line can be created for this row, so the import
                // stops.
                if (dtProd == null || dtProd.Rows.Count == 0)
                {
                    AddLog("[송장생성 실패] 상품 매핑을 하지 않으면 송장을 생성할 수 없습니다.");
                    dlgProgress.Close();
                    return false;
                }

                // Each row of dtProd becomes one detail line: the product or set row itself, then
                // any component rows.
                for (int i = 0; i < dtProd.Rows.Count; i++)
                {
                    DataRow drPart = dtProd.Rows[i];
                    // AddNewRow_Det computes the quantity from the sale row, the product row and
                    // its rowtype.
                    drDet = AddNewRow_Det(drMst, drPart, dr, drCust);
                    if (drDet == null)
                    {
                        dlgProgress.Close();
                        return false;
                    }

                    // Each detail line is validated and inserted against the current master.
                    if (!m_dbSaleInvoicenoDet.IsValidInput(SaveMode.ADDNEW, drDet))
                    {
                        AddLog("[송장생성 실패] " + m_dbSaleInvoicenoDet.LastInvalidErrMessage);
                        dlgProgress.Close();
                        return false;
                    }

                    if (!m_dbSaleInvoicenoDet.InsertRow(drDet, drMst, false, false))
                    {
                        AddLog("[송장생성 실패] " + m_dbSaleInvoicenoDet.LastInvalidErrMessage);
                        dlgProgress.Close();
                        return false;
                    }
                }
                // Remembers the invoice so that the next row with the same number stays under this
                // master.
                strPrevInvoice = strInvoice;
            }
            // Every row has been turned into detail lines when this is reached.
            dlgProgress.Close();
            return true;
        }

        /// <summary>
        /// 대기송장 마스터 행을 생성합니다.
        /// </summary>
        private DataRow AddNewRow_Mst(DataTable _mstTable, DataRow _saleStayRow, out DataRow _custRow)
        {
            // Builds an invoice master from the first pending-sales row of an invoice and returns,
            // through _custRow, the customer mapped to the row's site text.
            DataRow drMst = m_dbSaleInvoicenoMst.GetNewRow(_mstTable);

            string strSite = _saleStayRow["mk_site"].ToString();
            // Looks up an existing site-to-customer mapping first.
            _custRow = SearchSyncCcode(strSite);
            if (_custRow == null)
            {
                // With no mapping, the user picks a customer, and the new mapping is saved and
                // read back.
                _custRow = InsertSyncCust(strSite);
            }
            if (_custRow == null)
            {
                // A cancelled customer choice stops the invoice with a logged message.
                AddLog(string.Format("[송장생성 실패] {0} 판매처 매핑이 안되서 생성할 수 없습니다.", _saleStayRow["mk_site"]));
                return null;
            }

            // The master's deal date is the date part of the invoice print date, not the sale's
            // deal date.
            drMst["dealdate"] = GMod.ConvertToDateTimeString(_saleStayRow["invoiceprinter_date"].ToString(), "yyyy-MM-dd");
            // The customer code and office code come from the joined customer row.
            drMst["ccode"] = _custRow["ccode"];
            drMst["ocode"] = _custRow["ocode"];
            // Receiver fields are copied from the pending-sales row, including the split address
            // parts.
            drMst["consignee_name"] = _saleStayRow["mk_receivname"];
            drMst["consignee_zipcode"] = _saleStayRow["mk_delzip"];
            drMst["consignee_addr_m"] = _saleStayRow["mk_deladdr_m"];
            drMst["consignee_addr_d"] = _saleStayRow["mk_deladdr_d"];
            drMst["consignee_telno"] = _saleStayRow["mk_receivtelno"];
            drMst["consignee_hpno"] = _saleStayRow["mk_receivhpno"];
            drMst["transport_msg"] = _saleStayRow["mk_delmsg"];
            drMst["shipcharge"] = _saleStayRow["mk_delprice"];
            // The imported invoice number is kept on the master.
            drMst["invoiceno_det_moto"] = _saleStayRow["mk_invoice"];
            drMst["invoiceno_frt_dv_cd"] = 3;
            drMst["invoiceno_box_type_cd"] = 1;
            // The printer is stored as the user ID, while creator and updater use the user code.
            drMst["invoiceprinter"] = GVar.LoginUser.UserID;
            drMst["shipprinter"] = "";
            // The full print date and time is kept here, beside the date-only deal date.
            drMst["invoiceprinter_date"] = GMod.ConvertToDateTimeString(_saleStayRow["invoiceprinter_date"].ToString(), "yyyy-MM-dd HH:mm:ss");
            drMst["shipprinter_date"] = DBNull.Value;
            drMst["invoice_cancel_date"] = DBNull.Value;
            drMst["inspection_type"] = 0;
            drMst["delprint_yn"] = 0;
            drMst["delprint_bundle"] = 0;
            drMst["delprint_order"] = 0;
            drMst["p_clsfcd"] = "";
            // The master is not linked to a sale yet, so midx_sale is null.
            drMst["midx_sale"] = DBNull.Value;
            drMst["data_creator"] = GVar.LoginUser.UserCode;
            drMst["data_updater"] = GVar.LoginUser.UserCode;
            return drMst;
        }

        /// <summary>
        /// 판매사이트에 매핑할 거래처를 선택받아 저장합니다.
        /// </summary>
        private DataRow InsertSyncCust(string _sMk_site)
        {
            // Asks the user to pick a customer for a site text with no mapping, saves the mapping,
            // and returns the joined customer row, or null if nothing was chosen.
            int nCcode = -1;
            DataRow drFind = null;

            // Names the site before the search window opens, so the user knows what is being
            // mapped.
            MsgBox.ShowInformation("매핑할 판매사이트 :" + _sMk_site, "");

            CustomersFindWindow.Params prm = new CustomersFindWindow.Params("");
            // The find window allows a single selection, no new customers, the login office and
            // sales mode.
            prm.IsAllowMultiSelect = false;
            prm.IsAllowAddNew = false;
            prm.Ocode = GVar.LoginUser.OfficeCode;
            prm.BizMode = BizMode.SALE;
            drFind = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prm, System.Windows.Window.GetWindow(this));
            if (drFind != null)
            {
                // The chosen row's code column is parsed as an integer customer code.
                nCcode = int.Parse(drFind["code"].ToString());
            }

            if (nCcode != -1)
            {
                // The mapping is saved only when a customer was chosen.
                InsertImCustMapping(nCcode, _sMk_site);
            }
            // Queries again after saving the mapping so the joined customer row is returned. The
            // result is null if the user cancelled the selection.
            return SearchSyncCcode(_sMk_site);
        }

        private void InsertImCustMapping(int _iCcode, string _sMk_site)
        {
            // Inserts a site-text-to-customer row. The customer code is numeric and unquoted; the
            // texts are escaped and quoted, and the creation time comes from the database's now().
            string strSql = string.Empty;
            strSql = "INSERT INTO `marsa_cust_sync` (`ccode`, `custname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            strSql += string.Format("{0}, '{1}', {2}, '{3}', '{4}')", _iCcode, EscapeSqlString(_sMk_site), "now()", EscapeSqlString(GVar.LoginUser.UserCode.ToString()), EscapeSqlString(GVar.LoginUser.UserCode.ToString()));
            // The insert is run through ExecuteNonQuerySilent.
            GVar.Db.ExecuteNonQuerySilent(strSql);
        }

        /// <summary>
        /// 판매사이트에 매핑된 거래처를 찾습니다.
        /// </summary>
        private DataRow SearchSyncCcode(string _sCname)
        {
            // Returns the first customer joined to a mapping with this exact site text, or null
            // when there is none or the query returns no table.
            string strSql = string.Empty;
            DataRow drCust = null;
            DataTable dt = null;

            // The customer's sale price number is returned under the name price_no.
            strSql = "SELECT a.ccode, a.custname, b.ocode, b.comp_name, b.code1, b.vattype, b.sale_price_no as price_no, b.buy_dcrate, b.sale_dcrate FROM marsa_cust_sync AS a";
            strSql += " INNER JOIN customers AS b ON a.ccode = b.code";
            strSql += " WHERE";
            strSql += " a.custname = '" + EscapeSqlString(_sCname) + "'";

            // A null table is treated the same as no match.
            dt = GVar.Db.GetDataTable(strSql, true, false);
            if (dt == null)
            {
                return drCust;
            }
            if (dt.Rows.Count > 0)
            {
                // With several matching mappings only the first row is used.
                drCust = dt.Rows[0];
            }
            return drCust;
        }

        /// <summary>
        /// 대기송장 상세 행을 생성합니다.
        /// </summary>
        private DataRow AddNewRow_Det(DataRow _mstRow, DataRow _prodRow, DataRow _saleStayRow, DataRow _custRow)
        {
            // Builds one detail line for a product or set row. Price, supply amount, VAT, box
            // price and total are never changed from zero here, so every line is created at zero
            // value.
            double dQty = 0d;
            double dTotAmt = 0d;
            // Pack sizes are unboxed as int, so those columns must arrive as integers.
            int nPackQty = (int)_prodRow["packqty"];
            int nBowlPackQty = (int)_prodRow["bowlpackqty"];
            double dBoxQty = 0d;
            double dBowlQty = 0d;
            double dPceQty = 0d;
            double dPrice = 0d;
            double dSupAmt = 0d;
            double dVat = 0d;
            double dBoxPrice = 0d;

            // Rowtype 1 is the product or set row itself and takes the ordered quantity as is.
            // Component rows (rowtype 2) multiply it by the component quantity. Example: 3 sets
            // ordered with a component qty of 2 give 6 of that component.
            if (_prodRow["rowtype"].ToString() == "1")
            {
                // Example: 3 ordered of a plain product or set row gives 3.
                dQty = (double)_saleStayRow["mk_qnt"];
            }
            else
            {
                // The component quantity is parsed from text, so a database decimal also works.
                dQty = (double)_saleStayRow["mk_qnt"] * double.Parse(_prodRow["qty"].ToString());
            }
            // Splits the piece quantity into box, bowl and piece counts using the product's pack
            // sizes.
            GMod.CalculateQtyToBox(dQty, nPackQty, nBowlPackQty, out dBoxQty, out dBowlQty, out dPceQty);

            // The line is created from the shared detail table, which holds only the current
            // invoice's lines.
            DataRow drDet = m_dbSaleInvoicenoDet.GetNewRow(m_dtSaleInvoicenoD);
            // The master's midx is copied when present so the detail row links to the master that
            // was just inserted.
            if (_mstRow["midx"] != DBNull.Value)
            {
                // The master midx is unboxed as int.
                drDet["midx"] = (int)_mstRow["midx"];
            }
            else
            {
                drDet["midx"] = DBNull.Value;
            }
            drDet["pcode"] = _prodRow["pcode"];
            drDet["pname"] = _prodRow["pname"];
            drDet["pnorm"] = _prodRow["pnorm"];
            drDet["tax_type"] = _prodRow["tax_yn"];
            drDet["qty"] = dQty;
            drDet["price"] = dPrice;
            // The box price column is written only when that addon is configured.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                drDet["box_price"] = dBoxPrice;
            }
            // The price type is fixed text for every line.
            drDet["pricetype"] = "기본단가";
            drDet["sup_amt"] = dSupAmt;
            drDet["vat"] = dVat;
            drDet["dc"] = 0;
            drDet["tot_amt"] = dTotAmt;
            drDet["box_qty"] = dBoxQty;
            drDet["bowl_qty"] = dBowlQty;
            drDet["pce_qty"] = dPceQty;
            drDet["data_creator"] = GVar.LoginUser.UserCode;
            drDet["data_updater"] = GVar.LoginUser.UserCode;

            // The first detail line of an invoice takes the login user's storehouse. Later lines
            // copy the storehouse of the adjacent line, so every line of one invoice shares it.
            if (m_dtSaleInvoicenoD.Rows.Count <= 1)
            {
                // The first line of an invoice takes the logged-in user's storehouse code.
                drDet["scode"] = GVar.LoginUser.StoreHouseCode;
                // With the WMS addon, the rcode and rccode columns are set to zero on every line.
                if (GVar.ConfigDB.AddonWms)
                {
                    drDet["rcode"] = 0;
                    drDet["rccode"] = 0;
                }
            }
            else
            {
                // 인접 행의 창고를 따름
                DataRow drNear;
                // The index lookup assumes drDet is already part of m_dtSaleInvoicenoD. When it is
                // the last row, the row before it is used; otherwise the row after it.
                int nIndex = m_dtSaleInvoicenoD.Rows.IndexOf(drDet);
                // When the new line is the last row, the row before it supplies the storehouse;
                // otherwise the row after it does.
                if (nIndex == m_dtSaleInvoicenoD.Rows.Count - 1)
                {
                    drNear = m_dtSaleInvoicenoD.Rows[m_dtSaleInvoicenoD.Rows.Count - 2];
                }
                else
                {
                    drNear = m_dtSaleInvoicenoD.Rows[nIndex + 1];
                }
                drDet["scode"] = drNear["scode"];
                if (GVar.ConfigDB.AddonWms)
                {
                    drDet["rcode"] = 0;
                    drDet["rccode"] = 0;
                }
            }
            return drDet;
        }

        /// <summary>
        /// 상품명, 옵션명에 매핑된 상품을 찾습니다. 없으면 매핑할 상품을 선택받습니다.
        /// </summary>
        private DataRow SearchSyncPcode(DataRow _nRow, DataRow _nCustRow)
        {
            // Finds the pcode mapped to the row's product and option names, asking the user for
            // one when no mapping exists, and returns the product row with prices for the
            // customer's office, or null.
            DataRow drProd = null;
            string strSql = string.Empty;
            string strPcode = string.Empty;

            // IFNULL(MAX(...),'') makes the query return an empty string instead of no value when
            // no mapping exists. MAX also picks a single pcode if one name/option pair has several
            // mappings. Mappings to hidden products are ignored.
            strSql = "SELECT IFNULL(MAX(a.pcode),'') AS pcode FROM marsa_prod_stay_sync AS a";
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSql += " WHERE";
            strSql += " a.prodname = '" + EscapeSqlString(_nRow["mk_pname"].ToString()) + "'";
            strSql += " AND a.opname = '" + EscapeSqlString(_nRow["mk_opname"].ToString()) + "'";
            strSql += " AND p.hidden = 0";

            // ExecuteScalar returns the pcode as text, empty when there is no mapping because of
            // IFNULL.
            strPcode = GVar.Db.ExecuteScalar(strSql, false);
            // With no stored mapping, the user is asked to pick a product, and the choice is saved
            // as a new mapping.
            if (strPcode == "")
            {
                // SearchSyncProd saves the chosen product as a new mapping and returns its code,
                // or an empty string on cancel.
                strPcode = SearchSyncProd(_nRow);
            }

            // An empty pcode means the user cancelled, and the method then returns null.
            if (strPcode != "")
            {
                strSql = "SELECT";
                // rowtype 1 and qty 1 give this row the same shape as the set row from
                // SearchSyncPcode_Add_Part.
                strSql += " 1 AS rowtype,";
                strSql += " p.code AS pcode,";
                strSql += " p.name AS pname, p.norm AS pnorm,";
                strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
                strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.marsa_prod_part, 1 AS qty";
                strSql += " FROM product_m AS p";
                // Prices come from the product_d row of the customer's office. A product with no
                // such row is not found, even when it is mapped.
                strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nCustRow["ocode"].ToString();
                strSql += " WHERE";
                // The pcode is placed unquoted, as a number.
                strSql += " p.code = " + strPcode;
                // The caller treats a null result as a missing mapping.
                drProd = GVar.Db.GetDataRow(strSql);
            }
            return drProd;
        }

        /// <summary>
        /// 매핑할 상품을 선택받아 저장합니다.
        /// </summary>
        private string SearchSyncProd(DataRow _nRow)
        {
            // Asks the user to pick a product for a name/option pair with no mapping and saves the
            // mapping when one is chosen.
            string strPcode = string.Empty;
            DataRow drFind = null;
            string strPname = _nRow["mk_pname"].ToString();
            string strOPname = _nRow["mk_opname"].ToString();
            string strTitle = string.Empty;

            // The prompt shows the product name once when the option is empty or equal to the
            // name, otherwise "name option".
            if (strPname == strOPname)
            {
                strTitle = strPname;
            }
            else if (strOPname == "")
            {
                strTitle = strPname;
            }
            else
            {
                strTitle = strPname + " " + strOPname;
            }

            // Names the product before the search window opens.
            MsgBox.ShowInformation("매핑할 상품명:" + strTitle, "");

            // A per-PC setting chooses the informal product search window instead of the full one.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // The full find window allows a single selection, no new products, and the login
                // office.
                ProductFindWindow.Params prm = new ProductFindWindow.Params("");
                prm.IsAllowMultiSelect = false;
                prm.IsAllowProdAddNew = false;
                prm.MarsaProdTitle = "매핑할 상품명:" + strTitle;
                prm.Ocode = GVar.LoginUser.OfficeCode;
                drFind = TableBase.ShowFindWindow(new ProductTable.DataFind(), prm, System.Windows.Window.GetWindow(this));
            }
            else
            {
                // The short window takes the same settings, with its title set through a
                // differently named property.
                ProductInformalFindWindow.Params prm = new ProductInformalFindWindow.Params("");
                prm.IsAllowMultiSelect = false;
                prm.IsAllowProdAddNew = false;
                prm.BramezaProdTitle = "매핑할 상품명:" + strTitle;
                prm.Ocode = GVar.LoginUser.OfficeCode;
                drFind = TableBase.ShowFindWindow(new ProductTable.DataFind(), prm, System.Windows.Window.GetWindow(this));
            }

            if (drFind != null)
            {
                // The chosen row's code column becomes the pcode.
                strPcode = drFind["code"].ToString();
            }

            if (strPcode != "")
            {
                // The mapping is saved with the original name and option, so the next import finds
                // it without asking.
                InsertImProdMapping(strPcode, strPname, strOPname);
            }
            return strPcode;
        }

        private void InsertImProdMapping(string _sPcode, string _sMk_pname, string _sMk_opname)
        {
            // Inserts a product mapping row. pcode is unquoted as a number; the names and user
            // codes are escaped and quoted.
            string strSql = string.Empty;
            strSql = "INSERT INTO `marsa_prod_stay_sync` (`pcode`, `prodname`, `opname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            strSql += string.Format("{0}, '{1}', '{2}', {3}, '{4}', '{5}')", _sPcode, EscapeSqlString(_sMk_pname), EscapeSqlString(_sMk_opname), "now()", EscapeSqlString(GVar.LoginUser.UserCode.ToString()), EscapeSqlString(GVar.LoginUser.UserCode.ToString()));
            // The insert is run through ExecuteNonQuerySilent.
            GVar.Db.ExecuteNonQuerySilent(strSql);
        }

        /// <summary>
        /// 세트상품과 구성상품 목록을 가져옵니다.
        /// </summary>
        private DataTable SearchSyncPcode_Add_Part(DataRow _nRow, DataRow _nCustRow)
        {
            string strSql = string.Empty;
            // The first SELECT returns the set row itself as rowtype 1 with qty 1. The UNION ALL
            // part returns its components as rowtype 2 with their own qty. ORDER BY 1,2 puts the
            // set row first, then the components ordered by pcode.
            strSql = "SELECT";
            strSql += " 1 AS rowtype,";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.marsa_prod_part, 1 AS qty";
            strSql += " FROM";
            strSql += " product_m AS p";
            // The set row takes its prices from the customer office's product_d row.
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nCustRow["ocode"].ToString();
            strSql += " WHERE";
            strSql += " p.code = " + _nRow["pcode"].ToString();
            strSql += " UNION ALL";
            strSql += " SELECT";
            strSql += " 2 AS rowtype,";
            strSql += " p.code AS pcode,";
            strSql += " p.name AS pname, p.norm AS pnorm,";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSql += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.marsa_prod_part, b.qty";
            strSql += " FROM";
            strSql += " product_m AS p";
            strSql += " INNER JOIN";
            strSql += " (";
            strSql += " SELECT a.pcode, a.qty FROM marsa_prod_part_d AS a";
            strSql += " WHERE";
            // The set's marsa_prod_part value selects its component rows in marsa_prod_part_d.
            strSql += " a.code = " + _nRow["marsa_prod_part"].ToString();
            strSql += " ORDER BY a.pcode, a.qty";
            strSql += " ) AS b ON p.code = b.pcode";
            // Components without a product_d row for the office are left out.
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nCustRow["ocode"].ToString();
            strSql += " ORDER BY 1,2";
            // Returns the set row first, then its components.
            return GVar.Db.GetDataTable(strSql, true, false);
        }
        #endregion

        #region 대기송장(스토어팜)
        /// <summary>
        /// Layout 1 control checks, in the same order as layout 0.
        /// </summary>
        private bool IsValidControls_1()
        {
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidMustComboBox_1()) return false;
            return true;
        }

        /// <summary>
        /// Every field of this layout is required, including the delivery message and carrier name.
        /// </summary>
        private bool IsValidMustComboBox_1()
        {
            if (cmbMkSiteOrdNo_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("묶음번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkColtime_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수집일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkOrdtime_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkPaytime_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제완료일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkOrdNo_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("쇼핑몰주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkSitePcodeNo_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("쇼핑몰상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkPname_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("온라인상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkPrice_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("원가는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkAmount_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("공급가는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkTotal_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("실결제금액는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkQnt_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDeltype_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송방법은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelPrice_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송비는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyId_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자ID는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyName_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyTelno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyHpno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivname_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivTelno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivHpno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelZipcode_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelAddr_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelMsg_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송메세지는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelName_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("택배사는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkInvoice_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("운송장번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Layout 1 runs the same three steps as layout 0.
        /// </summary>
        private bool IsValidExcelData_1()
        {
            if (!IsValidDealDate_1()) return false;
            if (!IsValidBaseData_1()) return false;
            if (!IsValidDataType_1()) return false;
            return true;
        }

        /// <summary>
        /// The three date columns only have to parse; unlike layout 0 there is no 1900 minimum.
        /// </summary>
        private bool IsValidDealDate_1()
        {
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (cmbMkColtime_1.SelectedIndex > 0)
                {
                    // The collection time also becomes the deal date when the row is built.
                    string strColtime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkColtime_1.SelectedIndex]).ToString();
                    DateTime dtColtime = default(DateTime);
                    if (!IsDate(strColtime, ref dtColtime))
                    {
                        AddLog(ImportErrorType.DATA, i, cmbMkColtime_1);
                        return false;
                    }
                }

                if (cmbMkOrdtime_1.SelectedIndex > 0)
                {
                    string strOrdtime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOrdtime_1.SelectedIndex]).ToString();
                    DateTime dtOrdtime = default(DateTime);
                    if (!IsDate(strOrdtime, ref dtOrdtime))
                    {
                        AddLog(ImportErrorType.DATA, i, cmbMkOrdtime_1);
                        return false;
                    }
                }

                if (cmbMkPaytime_1.SelectedIndex > 0)
                {
                    string strPaytime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPaytime_1.SelectedIndex]).ToString();
                    DateTime dtPaytime = default(DateTime);
                    if (!IsDate(strPaytime, ref dtPaytime))
                    {
                        AddLog(ImportErrorType.DATA, i, cmbMkPaytime_1);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Collects every blank invoice number in the range, looking the column up by the selected
        /// header text.
        /// </summary>
        private bool IsValidBaseData_1()
        {
            bool bRet = true;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_1.SelectedValue.ToString()]).ToString().TrimEnd().Equals(string.Empty))
                {
                    bRet = false;
                    AddLog(ImportErrorType.DATA, i, cmbMkInvoice_1);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Builds layout-1 pending-sales rows, including prices, buyer data and an option name.
        /// </summary>
        private bool IsValidDataType_1()
        {
            bool bRet = true;
            if (!LoadBase()) return false;

            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog dlgProgress = new ProgressDialog();
            string strTitle = "대기매출";
            dlgProgress.Show(Owner, strTitle + J3Main.Properties.Resources.Str04407, dMax);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                dlgProgress.Increase();

                DataRow dr = m_dbSaleStay.GetNewRow(m_dtSaleStay);
                dr["midx"] = DBNull.Value;
                // The deal date is the date part of the collection time.
                dr["dealdate"] = GMod.ConvertToDateTimeString(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkColtime_1.SelectedIndex]).ToString(), "yyyy-MM-dd");
                dr["input_type"] = DataInputPath.BRAMEZA_DIRECT_STAY;
                // inflow_type 1 marks this layout.
                dr["inflow_type"] = 1;
                // This site text is the lookup key for the layout's customer mapping.
                dr["mk_site"] = "대기송장(스토어팜)";
                dr["mk_pname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_1.SelectedIndex]).ToString();
                // Product mapping for this layout uses the product name together with the option
                // column.
                dr["mk_opname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOPname_1.SelectedIndex]).ToString();

                // The order time is reformatted through IsDate and is never empty here.
                // The DBNull branch does not apply to this layout.
                string strOrdtime = FormatDate(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOrdtime_1.SelectedIndex]).ToString(), "yyyy-MM-dd HH:mm:ss");
                if (string.IsNullOrEmpty(strOrdtime))
                {
                    dr["mk_ordtime"] = DBNull.Value;
                }
                else
                {
                    dr["mk_ordtime"] = GMod.ConvertToDateTimeString(strOrdtime, "yyyy-MM-dd HH:mm:ss");
                }

                // FormatDate reformats the payment and collection times to yyyy-MM-dd HH:mm:ss.
                dr["mk_paytime"] = FormatDate(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPaytime_1.SelectedIndex]).ToString(), "yyyy-MM-dd HH:mm:ss");
                dr["mk_coltime"] = FormatDate(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkColtime_1.SelectedIndex]).ToString(), "yyyy-MM-dd HH:mm:ss");
                dr["mk_ordno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOrdNo_1.SelectedIndex]).ToString();
                // Price, amount, total, quantity and delivery price are converted to numbers.
                dr["mk_price"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPrice_1.SelectedIndex]));
                dr["mk_amount"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkAmount_1.SelectedIndex]));
                dr["mk_total"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkTotal_1.SelectedIndex]));
                dr["mk_qnt"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkQnt_1.SelectedIndex]));
                dr["mk_buyname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyName_1.SelectedIndex]).ToString();
                dr["mk_buytelno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyTelno_1.SelectedIndex]).ToString();
                dr["mk_buyhpno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyHpno_1.SelectedIndex]).ToString();
                dr["mk_receivname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivname_1.SelectedIndex]).ToString();
                dr["mk_receivtelno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivTelno_1.SelectedIndex]).ToString();
                dr["mk_receivhpno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivHpno_1.SelectedIndex]).ToString();
                dr["mk_delprice"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelPrice_1.SelectedIndex]));
                dr["mk_delzip"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelZipcode_1.SelectedIndex]).ToString();
                dr["mk_deladdr"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelAddr_1.SelectedIndex]).ToString();

                string strAddrM = string.Empty;
                string strAddrD = string.Empty;
                AddrSeparation(dr["mk_deladdr"].ToString(), out strAddrM, out strAddrD);
                dr["mk_deladdr_m"] = strAddrM;
                dr["mk_deladdr_d"] = strAddrD;

                dr["mk_delmsg"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelMsg_1.SelectedIndex]).ToString();
                dr["mk_invoice"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_1.SelectedIndex]).ToString();
                dr["mk_siteordno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSiteOrdNo_1.SelectedIndex]).ToString();
                dr["mk_sitepcode"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSitePcodeNo_1.SelectedIndex]).ToString();
                dr["mk_realprodnm"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_1.SelectedIndex]).ToString();
                // Delivery type, buyer ID and carrier name are stored as text.
                dr["mk_deltype"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDeltype_1.SelectedIndex]).ToString();
                dr["mk_buyid"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyId_1.SelectedIndex]).ToString();
                dr["mk_delname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelName_1.SelectedIndex]).ToString();
                dr["mk_fixdate"] = DBNull.Value;
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;
                // The invoice print date is the build time of the row.
                dr["invoiceprinter_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            // 송장번호 순으로 정렬
            m_dtSaleStay = m_dtSaleStay.Select("", "mk_invoice").CopyToDataTable();
            dlgProgress.Close();
            return bRet;
        }
        #endregion

        #region 대기송장(나100샵)
        /// <summary>
        /// Layout 2 control checks, in the same order as layout 0.
        /// </summary>
        private bool IsValidControls_2()
        {
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidMustComboBox_2()) return false;
            return true;
        }

        /// <summary>
        /// The option, delivery message and carrier columns are not required here, though the row
        /// builder reads them.
        /// </summary>
        private bool IsValidMustComboBox_2()
        {
            if (cmbMkPaytime_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyName_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("고객명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyId_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("아이디는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkOrdNo_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkSiteOrdNo_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품별 주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkSitePcodeNo_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkPname_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkQnt_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkPrice_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelPrice_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송비는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkInvoice_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("송장번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkTotal_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제금액는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivname_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivTelno_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("연락처는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelAddr_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Layout 2 runs the same three steps as layout 0.
        /// </summary>
        private bool IsValidExcelData_2()
        {
            if (!IsValidDealDate_2()) return false;
            if (!IsValidBaseData_2()) return false;
            if (!IsValidDataType_2()) return false;
            return true;
        }

        /// <summary>
        /// Only the payment time is checked; it must parse but has no minimum.
        /// </summary>
        private bool IsValidDealDate_2()
        {
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (cmbMkPaytime_2.SelectedIndex > 0)
                {
                    string strPaytime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPaytime_2.SelectedIndex]).ToString();
                    DateTime dtPaytime = default(DateTime);
                    if (!IsDate(strPaytime, ref dtPaytime))
                    {
                        AddLog(ImportErrorType.DATA, i, cmbMkPaytime_2);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Collects every blank invoice number in the range.
        /// </summary>
        private bool IsValidBaseData_2()
        {
            bool bRet = true;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_2.SelectedValue.ToString()]).ToString().TrimEnd().Equals(string.Empty))
                {
                    bRet = false;
                    AddLog(ImportErrorType.DATA, i, cmbMkInvoice_2);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Builds layout-2 rows; the zip code and address parts are parsed from one address column.
        /// </summary>
        private bool IsValidDataType_2()
        {
            bool bRet = true;
            if (!LoadBase()) return false;

            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog dlgProgress = new ProgressDialog();
            string strTitle = "대기매출";
            dlgProgress.Show(Owner, strTitle + J3Main.Properties.Resources.Str04407, dMax);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                dlgProgress.Increase();

                DataRow dr = m_dbSaleStay.GetNewRow(m_dtSaleStay);
                // The deal date is the date part of the payment time.
                string strDealdate = FormatDate(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPaytime_2.SelectedIndex]).ToString(), "yyyy-MM-dd");

                dr["midx"] = DBNull.Value;
                dr["dealdate"] = strDealdate;
                dr["input_type"] = DataInputPath.BRAMEZA_DIRECT_STAY;
                // inflow_type 2 marks this layout.
                dr["inflow_type"] = 2;
                // This site text is the lookup key for the layout's customer mapping.
                dr["mk_site"] = "대기송장(나100샵)";
                dr["mk_pname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_2.SelectedIndex]).ToString();
                dr["mk_opname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOPname_2.SelectedIndex]).ToString();
                dr["mk_paytime"] = FormatDate(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPaytime_2.SelectedIndex]).ToString(), "yyyy-MM-dd HH:mm:ss");
                dr["mk_ordno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOrdNo_2.SelectedIndex]).ToString();
                dr["mk_price"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPrice_2.SelectedIndex]));
                dr["mk_total"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkTotal_2.SelectedIndex]));
                dr["mk_qnt"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkQnt_2.SelectedIndex]));
                dr["mk_buyname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyName_2.SelectedIndex]).ToString();
                dr["mk_receivname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivname_2.SelectedIndex]).ToString();
                dr["mk_receivtelno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivTelno_2.SelectedIndex]).ToString();
                // This layout has only one phone column, so it fills both the telephone and the
                // mobile field.
                dr["mk_receivhpno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivTelno_2.SelectedIndex]).ToString();
                dr["mk_delprice"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelPrice_2.SelectedIndex]));
                dr["mk_deladdr"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelAddr_2.SelectedIndex]).ToString();

                string strZip = string.Empty;
                string strAddrM = string.Empty;
                string strAddrD = string.Empty;
                try
                {
                    // Expects "(zip) address (detail)", e.g. "(12345) Main Road 10 (Apt 3)".
                    AddrSeparation1(dr["mk_deladdr"].ToString(), out strZip, out strAddrM, out strAddrD);
                }
                catch (ArgumentException)
                {
                    // One address in another shape ends the whole build with a logged cell.
                    AddLog(ImportErrorType.DATA, i, cmbMkDelAddr_2);
                    dlgProgress.Close();
                    return false;
                }
                // The zip code comes from the address text, as this layout has no zip column.
                dr["mk_delzip"] = strZip;
                dr["mk_deladdr_m"] = strAddrM;
                dr["mk_deladdr_d"] = strAddrD;

                dr["mk_delmsg"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelMsg_2.SelectedIndex]).ToString();
                dr["mk_invoice"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_2.SelectedIndex]).ToString();
                dr["mk_siteordno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSiteOrdNo_2.SelectedIndex]).ToString();
                dr["mk_sitepcode"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSitePcodeNo_2.SelectedIndex]).ToString();
                dr["mk_realprodnm"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_2.SelectedIndex]).ToString();
                dr["mk_buyid"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyId_2.SelectedIndex]).ToString();
                dr["mk_delname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelName_2.SelectedIndex]).ToString();
                dr["mk_fixdate"] = DBNull.Value;
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;
                // The invoice print date is the build time of the row.
                dr["invoiceprinter_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            // 송장번호 순으로 정렬
            m_dtSaleStay = m_dtSaleStay.Select("", "mk_invoice").CopyToDataTable();
            dlgProgress.Close();
            return bRet;
        }
        #endregion

        #region 대기송장(HSMOA)
        /// <summary>
        /// Layout 3 control checks, in the same order as layout 0.
        /// </summary>
        private bool IsValidControls_3()
        {
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidMustComboBox_3()) return false;
            return true;
        }

        /// <summary>
        /// The option and carrier columns are not required here, though the row builder reads them.
        /// </summary>
        private bool IsValidMustComboBox_3()
        {
            if (cmbMkOrdtime_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일시는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkSiteOrdNo_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkBuyName_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkSitePcodeNo_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkPname_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkQnt_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkInvoice_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("운송장번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivname_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkReceivHpno_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자 휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelZipcode_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkDelAddr_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            if (cmbMkAmount_3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("판매가격은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Layout 3 runs the same three steps as layout 0.
        /// </summary>
        private bool IsValidExcelData_3()
        {
            if (!IsValidDealDate_3()) return false;
            if (!IsValidBaseData_3()) return false;
            if (!IsValidDataType_3()) return false;
            return true;
        }

        /// <summary>
        /// Only the order time is checked; it must parse but has no minimum.
        /// </summary>
        private bool IsValidDealDate_3()
        {
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (cmbMkOrdtime_3.SelectedIndex > 0)
                {
                    string strOrdtime = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOrdtime_3.SelectedIndex]).ToString();
                    DateTime dtOrdtime = default(DateTime);
                    if (!IsDate(strOrdtime, ref dtOrdtime))
                    {
                        AddLog(ImportErrorType.DATA, i, cmbMkOrdtime_3);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Collects every blank invoice number in the range.
        /// </summary>
        private bool IsValidBaseData_3()
        {
            bool bRet = true;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_3.SelectedValue.ToString()]).ToString().TrimEnd().Equals(string.Empty))
                {
                    bRet = false;
                    AddLog(ImportErrorType.DATA, i, cmbMkInvoice_3);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Builds layout-3 rows with an amount, but no price, total or delivery price.
        /// </summary>
        private bool IsValidDataType_3()
        {
            bool bRet = true;
            if (!LoadBase()) return false;

            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog dlgProgress = new ProgressDialog();
            string strTitle = "대기매출";
            dlgProgress.Show(Owner, strTitle + J3Main.Properties.Resources.Str04407, dMax);

            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                dlgProgress.Increase();

                DataRow dr = m_dbSaleStay.GetNewRow(m_dtSaleStay);
                // This layout's order time is read in any form IsDate accepts, including the
                // compact yyyyMMddHHmmss form.
                string strDealdate = FormatDate(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOrdtime_3.SelectedIndex]).ToString(), "yyyy-MM-dd");

                dr["midx"] = DBNull.Value;
                // The deal date is the date part of the order time.
                dr["dealdate"] = strDealdate;
                dr["input_type"] = DataInputPath.BRAMEZA_DIRECT_STAY;
                // inflow_type 3 marks this layout.
                dr["inflow_type"] = 3;
                // This site text is what SearchSyncCcode looks up for this layout's customer.
                dr["mk_site"] = "대기송장(현대이지웰)";
                dr["mk_pname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_3.SelectedIndex]).ToString();
                dr["mk_opname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkOPname_3.SelectedIndex]).ToString();
                // The sale amount is converted to a number.
                dr["mk_amount"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkAmount_3.SelectedIndex]));
                dr["mk_qnt"] = GMod.ConvertToDouble(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkQnt_3.SelectedIndex]));
                dr["mk_buyname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkBuyName_3.SelectedIndex]).ToString();
                dr["mk_receivname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivname_3.SelectedIndex]).ToString();
                dr["mk_receivhpno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkReceivHpno_3.SelectedIndex]).ToString();
                dr["mk_delzip"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelZipcode_3.SelectedIndex]).ToString();
                dr["mk_deladdr"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelAddr_3.SelectedIndex]).ToString();

                string strAddrM = string.Empty;
                string strAddrD = string.Empty;
                // The address is split at its last space, as in layouts 0 and 1.
                AddrSeparation(dr["mk_deladdr"].ToString(), out strAddrM, out strAddrD);
                dr["mk_deladdr_m"] = strAddrM;
                dr["mk_deladdr_d"] = strAddrD;

                dr["mk_invoice"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkInvoice_3.SelectedIndex]).ToString();
                dr["mk_siteordno"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSiteOrdNo_3.SelectedIndex]).ToString();
                dr["mk_sitepcode"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkSitePcodeNo_3.SelectedIndex]).ToString();
                dr["mk_realprodnm"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkPname_3.SelectedIndex]).ToString();
                dr["mk_delname"] = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMkDelName_3.SelectedIndex]).ToString();
                dr["mk_fixdate"] = DBNull.Value;
                dr["data_creator"] = GVar.LoginUser.UserCode;
                dr["data_updater"] = GVar.LoginUser.UserCode;
                // The invoice print date is the build time of the row.
                dr["invoiceprinter_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            // 송장번호 순으로 정렬
            m_dtSaleStay = m_dtSaleStay.Select("", "mk_invoice").CopyToDataTable();
            dlgProgress.Close();
            return bRet;
        }
        #endregion

        /// <summary>
        /// Selects the message text in the AddLog overload that takes a row; the validation calls
        /// shown pass DATA.
        /// </summary>
        private enum ImportErrorType : int
        {
            DUPLICATION = 0,
            DATA = 1,
            TYPE_CASTING = 2,
            DB_UPDATE = 3,
            DB_INSERT = 4,
            CLOSING_DATA = 5,
            HIDDEN = 6,
        }
    }
}
