/*
 * Imports an Excel sheet of customer-to-product assignments into the customer_x_product table.
 * OpenFile picks a workbook, InitExcelSheet lists its usable sheets through an OLE DB schema
 * query, and LoadExcelSheet binds the chosen sheet to dataGridExcel; the field combo boxes then
 * map grid columns to product fields by index. On import, IsValidControls fixes the row range,
 * IsValidDataType resolves each selected row to a product code and writes it into blank staging
 * rows of m_dtTable, and DataImport inserts or deletes rows depending on use_yn and whether a
 * matching row already exists. m_fromIndex, m_toIndex and m_dtTable are shared between these
 * steps, so they must run in that order. Progress and errors go to listViewLog, whose entries can
 * be copied, saved, deleted or used to jump to the grid cell they name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.Modules;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Bars;
using Microsoft.Win32;
using DevExpress.Xpf.Charts;
using System.Data.SqlClient;
using System.Security.AccessControl;
using MjLib.DB;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;

namespace J3Main
{
  [DesignTimeVisible(false)]
  public partial class CustomerXProductImportUC : MdiChildCommon
  {
    private GridLengthConverter m_glc = new GridLengthConverter();
    /// <summary>
    /// m_cfgForm holds per-form user settings, such as the saved cmbProdCmpType index; m_cfgGrid is
    /// looked up by m_cfgForm's ID, so it can only be read after m_cfgForm is loaded.
    /// </summary>
    private IConfigManager m_cfgForm, m_cfgGrid;

    /// <summary>
    /// Set once in the constructor and built into the staging query in LoadDataTable and the
    /// existence check in DataImport.
    /// </summary>
    private readonly string TABLE_NAME;

    private DataRow m_dtRowCust;
    /// <summary>
    /// Table helper for customer_x_product that supplies blank staging rows and does the
    /// validation, insert and delete for each imported row.
    /// </summary>
    private CustomerXProductTable m_dbObject;
    /// <summary>
    /// Staging table: LoadDataTable recreates it empty, IsValidDataType adds one row per selected
    /// Excel row and fills it, and DataImport walks its rows.
    /// </summary>
    private DataTable m_dtTable;
    /// <summary>
    /// One-based inclusive range of grid rows to import, set by IsValidRange; with the range box
    /// unchecked and 120 visible rows it becomes 1..120.
    /// </summary>
    private int m_fromIndex, m_toIndex;
    int mCnt;

    private Dictionary<readTextClass, string> dic =
          new Dictionary<readTextClass, string>();
    
    private Dictionary<string, int > masterKey = 
      new Dictionary<string, int>();
    private int m_nLogFileff = -1;
    /// <summary>
    /// Path of the text log chosen by LogFileEdit and appended to by AddTextLog.
    /// </summary>
    private string m_sLogFileName = string.Empty;

    public CustomerXProductImportUC()
    {
      InitializeComponent();

      // The form config comes first because the grid config is keyed by its ID.
      m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

      m_dbObject = new CustomerXProductTable(GVar.Db);
      TABLE_NAME = "customer_x_product";
      sp1.Visibility = Visibility.Hidden;
    }

    private void OrderImport_Loaded(object sender, RoutedEventArgs e)
    {
      // Closes the child window when the common load step or control setup reports failure.
      if (!InitControls())
        Close();
    }

    private void OrderImport_ContentRendered(object sender, EventArgs e)
    {
      // A path restored from settings in InitControls triggers an automatic sheet refresh once the
      // form is shown.
      if (txtPath.Text != "")
        ControlsUtil.PerformClick(btnRefresh);
    }

    private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
    {
      ClosingCommon(m_cfgForm);
    }

    private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // F2 and F5 act only without modifier keys, and marking the event handled keeps the key from
      // reaching the focused control.
      switch (e.Key)
      {
        case Key.F2: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnOpen); e.Handled = true;
          } break;
        case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnRefresh); e.Handled = true; } break;
      }
    }

    private void btnOpen_Click(object sender, RoutedEventArgs e)
    {
      // Refreshes only when a file was actually chosen, so a cancelled dialog leaves the current
      // grid untouched.
      if (OpenFile())
        ControlsUtil.PerformClick(btnRefresh);
    }

    private void btnRefresh_Click(object sender, RoutedEventArgs e)
    {
      // Two stages: reading the sheet list and then loading the selected sheet; failure at either
      // stage clears all controls, and the wait cursor is restored on every path.
      Cursor = Cursors.Wait;
      if (!InitExcelSheet())
      {
        ResetControls();
        Cursor = Cursors.Arrow;
        return;
      }

      if (!LoadExcelSheet())
        ResetControls();

      Cursor = Cursors.Arrow;
    }

    private void btnImport_Click(object sender, RoutedEventArgs e)
    {
      Cursor = Cursors.Wait;
      // Order matters: IsValidControls sets m_fromIndex and m_toIndex, which the confirmation text
      // and IsValidExcelData both read.
      if (!IsValidControls())
      {
        Cursor = Cursors.Arrow;
        return;
      }

      // Row count is inclusive; a range of 3 to 10 reports 8 rows.
      string sContent = string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);

      // The warning lines are placed before the range summary, each followed by a blank line.
      sContent = Properties.Resources.Str04380 + "\n\n" //"● 매출과 매입이 중복된 상품이 있는지 확인해 주십시오.\n\n"
                + Properties.Resources.Str04381 + "\n\n" //+ "● 매출과 매입이 중복된 상품과 매평에러 및 \n\n"
                + Properties.Resources.Str04382 + "\n\n" //   + "‘상품마스터’에서 이름확인을 거치지 않아 \n\n"
                + Properties.Resources.Str04383 + "\n\n" //   + "상품마스터 상세창이 바로 열리는 상품이 \n\n"
                + Properties.Resources.Str04384 + "\n\n" //   + "포함되어 있는지 먼저 확인해 주십시오. \n\n"

                + sContent;

      if (MsgBox.ShowYesNo(sContent) != MessageBoxResult.Yes)
      {
        Cursor = Cursors.Arrow;
        return;
      }

      AddLog(Properties.Resources.Str04390); //"▶ 데이터 검증 시작"

      // Fills m_dtTable with one resolved row per selected Excel row; nothing is written to the
      // database until DataImport.
      if (!IsValidExcelData())
      {
        Cursor = Cursors.Arrow;
        AddLog(Properties.Resources.Str04388);
        MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName()); //"엑셀파일 데이터가 검증되지 않았습니다.\n\n원인을 확인한 후 다시 작업해주십시오."
        return;
      }
      AddLog(Properties.Resources.Str04388);
      
      // Chooses the text log file name before the import starts writing.
      LogFileEdit();

      AddLog(Properties.Resources.Str04395); //"▶ 데이터 입력 시작"
      if (!DataImport())
      {
        Cursor = Cursors.Arrow;
        AddLog(Properties.Resources.Str04386); //"▶ 데이터 입력 실패"
        MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName()); //"엑셀파일 데이터가 입력되지 않았습니다.\n\n원인을 확인한 후 다시 작업해주십시오."
      }

      // The final log entry is appended whether or not DataImport succeeded.
      Cursor = Cursors.Arrow;
      AddLog(Properties.Resources.Str04389); //"▶ 데이터 입력 완료"
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // Enter on an empty path opens the file dialog; with a path present, MyMoveFocus handles
      // navigation, and otherwise focus is kept on the path box.
      if (txtPath.Text == string.Empty && e.Key == Key.Return)
        ControlsUtil.PerformClick(btnOpen);

      if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
        e.Handled = true;
      else
        txtPath.Focus();
    }

    private void btnPath_Click(object sender, RoutedEventArgs e)
    {
      ControlsUtil.PerformClick(btnOpen);
    }

    private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // No removed items means the first selection, for example SelectedIndex = 0 right after
      // InitExcelSheet cleared the list; that load is left to btnRefresh_Click so the sheet is not
      // read twice.
      if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
        return;

      if (!LoadExcelSheet())
      {
        ResetControls();
        return;
      }
    }

    private void chkRange_Click(object sender, RoutedEventArgs e)
    {
      // The From/To boxes are read by IsValidRange only while this box is checked.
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

    private void btnCopy_Click(object sender, RoutedEventArgs e)
    {
      // Toolbar buttons act on every log entry; the keyboard and context-menu paths act only on
      // the selection.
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

    private void listViewLog_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.Key)
      {
        // Enter jumps to the grid cell of the selected entry; Ctrl+A, Ctrl+C and Ctrl+S act on the
        // selection, as does Delete after confirmation.
        case Key.Return: ExcelCellSelection((ListViewLog)listViewLog.SelectedItem); break;
        case Key.A: if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) listViewLog.SelectAll(); break;
        case Key.C: if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) CopyLog(false); break;
        case Key.S: if (e.KeyboardDevice.Modifiers == ModifierKeys.Control) SaveLog(false); break;
        case Key.Delete: DeleteLog(false); break;
      }
    }

    private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // The clicked element's DataContext is the log entry; clicks on empty list space carry no
      // ListViewLog and are ignored.
      ListViewLog log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
      if (log != null)
        ExcelCellSelection(log);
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

    private  void TableView_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // Each edited row gets its own cached AnimationElement, keyed by list index, so repeated
      // edits restart that row's highlight.
      GetAnimationElement(dataGridExcel.GetListIndexByRowHandle(e.RowHandle)).StartAnimation();
    }
    private bool InitControls()
    {
      // Returning false makes OrderImport_Loaded close the window.
      if (!LoadedCommon(m_cfgForm))
        return false;

      InitDataGrid();
      //버튼들 초기화
      var cfd = new CustomersFindWindow.Params("");
      // The customer finder is set to BizMode.BOTH so customers of either business type can be
      // chosen.
      cfd.BizMode = BizMode.BOTH;
      fbCustomer.Parms = cfd;
      InitComboBox();
      InitCheckBox();

      // The stored value is parsed with int.Parse, so a non-numeric saved value throws; "0" is
      // used when no value is stored.
      cmbProdCmpType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));

      // A restored path lets OrderImport_ContentRendered refresh automatically.
      string sPath = Properties.Settings.Default.ImportExcelPath_CustXProd;
      txtPath.Text = sPath;

      return true;
    }

    private void InitDataGrid()
    {
      dataGridExcel.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, 0, true);
    }

    private bool InitComboBox()
    {
      // Each tag pairs the visible label with a field name; FillComboBoxItems fills only combos
      // that carry a tag, and SelectComboBoxItem matches the label against column headers to
      // pre-map columns.
      try
      {
        cmbPcode.Tag = new ComboBoxTag(lblPcode.Content.ToString(), "pcode");
        cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "code2");
        cmbPname.Tag = new ComboBoxTag(lblPname.Content.ToString(), "pname");
        cmbPce_bcode1.Tag = new ComboBoxTag(lblPce_bcode1.Content.ToString(), "pce_bcode1");
        cmbPnorm.Tag = new ComboBoxTag(lblPnorm.Content.ToString(), "pnorm");
        cmbUse_YN.Tag = new ComboBoxTag(lblUse_YN.Content.ToString(), "use_yn");
      }
      catch (Exception ex)
      {
        MsgBox.ShowInformation(ex.Message);
        return false;
      }

      return true;
    }

    private void InitCheckBox()
    {
    }

    private bool OpenFile()
    {
      string sPath = string.Empty;
      try
      {
        OpenFileDialog dialog = new OpenFileDialog();

        sPath = Properties.Settings.Default.ImportExcelPath_CustXProd; ;
        // An empty setting starts at the desktop; an existing directory starts at the result of
        // GetDirectoryName; any other stored value is cleared and saved.
        if (sPath == "")
          dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        else if (Directory.Exists(sPath))
          dialog.InitialDirectory = System.IO.Path.GetDirectoryName(sPath);
        else
        {
          Properties.Settings.Default.ImportExcelPath_CustXProd = string.Empty;
          Properties.Settings.Default.Save();
        }
                                                                        
        dialog.DefaultExt = ".xls";
        dialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";
        bool? result = dialog.ShowDialog();

        // A cancelled or closed dialog returns false, so btnOpen_Click does not refresh.
        if (result == false || result == null)
          return false;

        if (!File.Exists(dialog.FileName))
        {
          MsgBox.ShowInformation(Properties.Resources.Str04393);
          return false;
        }

        // The chosen path is saved to settings so the next session and OrderImport_ContentRendered
        // can reuse it.
        txtPath.Text = dialog.FileName;
        if (txtPath.Text != "" || txtPath.Text != string.Empty)
        {
          Properties.Settings.Default.ImportExcelPath_CustXProd = txtPath.Text;
          Properties.Settings.Default.Save();
        }
      }
      catch (Exception ex)
      {
        // Any exception shows its message and clears all controls.
        MsgBox.ShowInformation(ex.Message);
        ResetControls();
        return false;
      }

      return true;
    }

    private void ResetControls()
    {
      // Clears the path, sheet list, grid and every column mapping; the count then shows 0.
      txtPath.Text = string.Empty;
      cmbSheet.Items.Clear();

      dataGridExcel.ItemsSource = null;

      foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
        cmb.ItemsSource = null;

      RefreshDataCount();
      AddLog(Properties.Resources.Str04387); //"▶ 초기화 완료"
    }

    private bool InitExcelSheet()
    {
      // Declared outside the try so the finally block can dispose it on every path, including the
      // early returns.
      OleDbConnection connection = null;

      try
      { 
        if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
        {
          MsgBox.ShowInformation(Properties.Resources.Str04392); //"선택된 엑셀파일이 없습니다.\n엑셀파일을 선택 후 다시 시도해 주세요."
          return false;
        }

        // Open raises InvalidOperationException when the provider in the connection string is not
        // registered, which the first catch handles.
        connection = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
        connection.Open();
        // The Tables schema lists worksheets as names ending in '$' together with named ranges
        // such as filter and print areas.
        DataTable schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

        if (schema == null)
        {
          connection.Close();
          MsgBox.ShowInformation(Properties.Resources.Str04391); //"선택된 파일은 엑셀 파일이 아니므로 다시 선택해 주세요."
          return false;
        }

        cmbSheet.Items.Clear();
        cmbSheet.DisplayMemberPath = "Value";
        cmbSheet.SelectedValuePath = "Key";

        // Each item keeps the raw TABLE_NAME as Key for later SELECT queries and a cleaned display
        // name as Value.
        List<KeyValuePair<string, string>> _comboBoxItems = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < schema.Rows.Count; i++)
        {
          var _tableName = schema.Rows[i]["TABLE_NAME"].ToString();
          // "Sheet1$" splits into "Sheet1" and "", so it is kept and shown as "Sheet1";
          // "Sheet1$_FilterDatabase" has "_FilterDatabase" after the '$' and is skipped; "'Sheet
          // 1$'" is shown as "Sheet 1" once quotes are removed.
          var _tbSplit = _tableName.Split('$');
          if (_tbSplit.Length > 1 && (_tbSplit[1].Contains("FilterDatabase") || _tbSplit[1].Contains("Print_Titles")))
            continue;
          else if (!_tbSplit[0].Contains("DvListSource1") && !_tbSplit[0].ToUpper().Contains("FILTERDATABASE") && !_tbSplit[0].ToUpper().Contains("PRINT_TITLES"))
          {
            // Each candidate is read with SELECT * and listed only if it has at least one row, so
            // empty sheets never reach the combo box.
            OleDbCommand command = new OleDbCommand("SELECT * FROM [" + schema.Rows[i]["TABLE_NAME"].ToString() + "]", connection);
            OleDbDataReader reader = command.ExecuteReader();
            if (reader.HasRows)
              cmbSheet.Items.Add(new KeyValuePair<string, string>(schema.Rows[i]["TABLE_NAME"].ToString(), _tbSplit[0].Replace("'", "").Trim()));
            reader.Close();
          }
        }

        // Selecting the first sheet here does not load it, because cmbSheet_SelectionChanged
        // ignores a first selection; btnRefresh_Click loads it next.
        cmbSheet.SelectedIndex = 0;
        connection.Close();
      }
      catch (InvalidOperationException)
      {
        // Hands control to GVar.SetUpAccessDataBaseX64 and reports failure, so the refresh stops.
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
        if (connection != null)
        {
          connection.Dispose();
        }
      }

      return true;
    }

    private bool LoadExcelSheet()
    {
      try
      {
        // Needs both a file and a selected sheet.
        if (!IsValidExcelFile())
          return false;

        DataTable dt = new DataTable();
        using (OleDbConnection connection = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
        {
          connection.Open();

          // The sheet's raw table name from the combo Key is used in brackets, so names with
          // spaces or quotes still query correctly.
          OleDbCommand command = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", connection);                                    
          OleDbDataAdapter adapter = new OleDbDataAdapter();
          adapter.SelectCommand = command;
          adapter.Fill(dt);
        }

        // Binding must come before RefreshDataCount and FillComboBoxItems, since both read the
        // grid's rows and columns.
        dataGridExcel.ItemsSource = dt;

        RefreshDataCount();

        FillComboBoxItems();

        // Logs the cleaned display name, not the raw table name.
        string sLog = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
        // "로드 완료 : [ {0} ]"
        AddLog(sLog);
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
      // Guards against calls made before the grid exists.
      if (dataGridExcel == null)
        return;

      // Group separators are added, so 1234 visible rows show as "1,234".
      txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
    }

    private void FillComboBoxItems()
    {
      // Index 0 is "*", meaning unmapped, and headers start at grid column 1, so combo index i
      // names grid column i and SelectedIndex is used directly as a column index elsewhere.
      List<string> fieldNames = new List<string>();
      fieldNames.Add("*");
      for (int i = 1; i < dataGridExcel.Columns.Count; i++)
        fieldNames.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());

      foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
      {
        // Only tagged combos take part in mapping; untagged ones keep their items.
        if (cmb.Tag != null)
        {
          cmb.ItemsSource = fieldNames;

          SelectComboBoxItem(cmb);
        }
      }
    }

    private void SelectComboBoxItem(System.Windows.Controls.ComboBox _cmb)
    {
      // Selects the first item that equals the tag label, otherwise falls back to "*"; a sheet
      // with a header matching a field label is therefore mapped without user action.
      if (_cmb == null || _cmb.Tag == null)
        return;

      for (int i = 0; i < _cmb.Items.Count; i++)
      {
        if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
        {
          _cmb.SelectedIndex = i;
          return;
        }
      }
      _cmb.SelectedIndex = 0;
    }

    private void AddLog(string _message)
    {
      try
      {
        // Plain entries carry no row or column, so ExcelCellSelection ignores them.
        ListViewLog log = new ListViewLog();
        log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        log.logMessage = _message;
        log.logExcelRow = string.Empty;
        log.logExcelColumn = string.Empty;
        log.logHeaderCaption = string.Empty;
        log.logComboBoxLabel = string.Empty;

        listViewLog.Items.Add(log);

        // Keeps the newest entry in view.
        listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
      }
      catch (Exception ex)
      {
        MsgBox.ShowInformation(ex.Message);
      }
    }

    private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
    {
      // DUPLICATION, DATA, TYPE_CASTING and CLOSING_DATA read the combo's tag, so they need a
      // non-null _cmb; a null one throws and is only shown as a message box.
      try
      {
        string sMessage = string.Empty;
        switch (_type)
        {
          case ImportErrorType.DUPLICATION: // "항목 '{0}' 필드가 다른 항목과 중복됩니다."
            sMessage = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label); break; // 중복필드
          case ImportErrorType.DATA: // "항목 '{0}' 필드에서 데이터 오류를 확인했습니다."
            sMessage = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label); break; // 검증데이터
          case ImportErrorType.TYPE_CASTING: // "항목 '{0}' 필드에서 형식 변환 오류를 확인했습니다."
            sMessage = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label); break; // 엑셀 데이터 형변환
          case ImportErrorType.DB_UPDATE: //"항목을 DB에 업데이트 하는데 실패했습니다."
            sMessage = Properties.Resources.Str04427; break; // DB업데이트
          case ImportErrorType.DB_INSERT: //"항목을 DB에 입력하는 데 실패했습니다."
            sMessage = Properties.Resources.Str04397; break; // DB입력
          case ImportErrorType.CLOSING_DATA: //"항목 '{0}' 필드가 마감된 데이터입니다"
            sMessage = string.Format(Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
            break;
          case ImportErrorType.HIDDEN:
            sMessage = Properties.Resources.Str09002; break; //숨겨진 상품
        }

        ListViewLog log = new ListViewLog();
        log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        log.logMessage = sMessage;
        // Stored one-based, so grid row index 4 is logged as "5"; ExcelCellSelection subtracts the
        // 1 again.
        log.logExcelRow = (_rowIndex + 1).ToString();
        // The combo index equals the grid column index, which is what ExcelCellSelection later
        // selects.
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

    private void CopyLog(bool _isSelectAll)
    {
      try
      {
        // An empty log leaves the clipboard unchanged.
        if (listViewLog.Items.Count < 1)
          return;

        StringBuilder sb = new StringBuilder();

        if (_isSelectAll)
        {
          // Each entry uses ListViewLog.ToString, one per line.
          foreach (ListViewLog item in listViewLog.Items)
            sb.AppendLine(item.ToString());
        }
        else
        {
          foreach (ListViewLog item in listViewLog.SelectedItems)
            sb.AppendLine(item.ToString());
        }

        Clipboard.SetText(sb.ToString());
      }
      catch (Exception ex)
      {
        MsgBox.ShowInformation(ex.Message);
      }
    }

    private void SaveLog(bool _isSelectAll)
    {
      try
      {
        if (listViewLog.Items.Count < 1)
          return;

        SaveFileDialog dialog = new SaveFileDialog();

        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        dialog.Title = Properties.Resources.Str04402; //"엑셀 가져오기 로그를 텍스트로 저장할 위치를 선택하십시오.";
        dialog.DefaultExt = ".txt";
        dialog.Filter = "Text (*.txt)|*.txt;";
        var result = dialog.ShowDialog();
        if (result == false || result == null) return;

        // Opened in append mode with UTF-8, so choosing an existing file adds the entries after
        // its current content.
        StreamWriter w = new StreamWriter(dialog.FileName, true, Encoding.UTF8);
        if (_isSelectAll)
        {
          foreach (ListViewLog item in listViewLog.Items)
            w.WriteLine(item.ToString());
        }
        else
        {
          foreach (ListViewLog item in listViewLog.SelectedItems)
            w.WriteLine(item.ToString());
        }
        w.Close();
      }
      catch (Exception ex)
      {
        MsgBox.ShowInformation(ex.Message);
      }
    }

    private void DeleteLog(bool _isSelectAll)
    {
      try
      {
        if (listViewLog.Items.Count < 1)
          return;

        // Asks for confirmation before deleting; clearing all and deleting the selection use
        // different prompts.
        if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes) // "로그를 초기화 하시겠습니까?" : "선택된 로그를 삭제 하시겠습니까?"
          return;

        if (_isSelectAll)
        {
          listViewLog.Items.Clear();
        }
        else
        {
          // The selection is copied to an array first because removing items changes SelectedItems
          // while it is being enumerated.
          foreach (var item in listViewLog.SelectedItems.Cast<Object>().ToArray())
            listViewLog.Items.Remove(item);
        }
      }
      catch (Exception ex)
      {
        MsgBox.ShowInformation(ex.Message);
      }
    }

    private void ExcelCellSelection(ListViewLog _log)
    {
      try
      {
        // Entries without a row, such as plain messages, are ignored.
        if (_log.logExcelRow == string.Empty)
          return;

        int rowHandle;
        if (!int.TryParse(_log.logExcelRow, out rowHandle))
          return;

        int cellColumn;
        // A missing or non-numeric column falls back to the first column.
        if (!int.TryParse(_log.logExcelColumn, out cellColumn))
          cellColumn = 0;

        // Entries beyond the current grid, for example from an earlier sheet, are ignored.
        if (rowHandle > dataGridExcel.VisibleRowCount || cellColumn > dataGridExcel.Columns.Count)
          return;

        // Log rows are one-based; entry "5" with column "3" focuses row handle 4 and column 3.
        dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowHandle - 1);
        dataGridExcel.CurrentColumn = dataGridExcel.Columns[cellColumn];
      }
      catch (Exception ex)
      {
        MsgBox.ShowInformation(ex.Message);
      }
    }

    private bool IsValidControls()
    {
      // Order matters: IsValidRange must pass before later steps use m_fromIndex and m_toIndex.
      if (!IsValidExcelFile())
        return false;

      if (!IsValidRange())
        return false;

      if (!IsValidCustomer())
        return false;

      if (!IsValidCompareComboBox())
        return false;

      return true;
    }

    private bool IsValidExcelFile() //단순 시트,파일 선택여부
    {
      // Checked again because the file may have been moved or deleted since the sheet was loaded.
      if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
      {
        MsgBox.ShowInformation(Properties.Resources.Str04392); //"선택된 엑셀파일이 없습니다.\n엑셀파일을 선택 후 다시 시도해 주세요."
        return false;
      }

      if (cmbSheet == null || cmbSheet.SelectedItem == null)
      {
        MsgBox.ShowInformation(Properties.Resources.Str04403); //"시트선택 항목을 확인해 주세요."
        return false;
      }

      return true;
    }

    private bool IsValidCustomer()
    {
      // A customer is required; its code becomes ccode on every staging row.
      if (fbCustomer.Code == string.Empty)
      {
        MsgBox.ShowInformation(Properties.Resources.Str04433); //"거래처는 필수로 선택하셔야 합니다."
        fbCustomer.Focus();
        return false;
      }

      // -1 means no business type; fbCustomer_AfterFind leaves it unselected and enabled only for
      // customers with biztype 2, so the user must pick one.
      if (cmbBizType.SelectedIndex == -1) //거래처분류 체크
      {
        MsgBox.ShowInformation("매입/매출 구분을 선택하세요.");
        cmbBizType.IsDropDownOpen = true;
        return false;
      }

      return true;
    }

    private bool IsValidRange()
    {
      // Unchecked means the whole grid; with 50 visible rows the range becomes 1..50.
      if (chkRange.IsChecked == null || chkRange.IsChecked == false)
      {
        m_fromIndex = 1;
        m_toIndex = dataGridExcel.VisibleRowCount;
        return true;
      }

      // Both ends must lie within 1..VisibleRowCount and from must not exceed to; from 10 to 5 is
      // rejected.
      m_fromIndex = (int)txtFrom.Value;
      m_toIndex = (int)txtTo.Value;

      if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
      {
        MsgBox.ShowInformation(Properties.Resources.Str04406); //"시작 라인을 다시 선택하시기 바랍니다."
        return false;
      }

      if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
      {
        MsgBox.ShowInformation(Properties.Resources.Str04409); //"종료 라인을 다시 선택하시기 바랍니다."
        return false;
      }

      if (m_fromIndex > m_toIndex)
      {
        MsgBox.ShowInformation(Properties.Resources.Str04410); //"시작 라인은 종료 라인보다 클 수 없습니다."
        return false;
      }

      return true;
    }

    private bool IsValidCompareComboBox()
    {
      // The comparison type decides which mapped column identifies the product: 0 product code, 1
      // barcode, 2 and 4 name; type 3 has no mapping check here. Index 0 in a field combo is "*",
      // which counts as unmapped.
      switch (cmbProdCmpType.SelectedIndex)
      {
        case 0:
          if (cmbPcode.SelectedIndex == 0)
          {
            MsgBox.ShowInformation(Properties.Resources.Str04621); //"‘상품코드’ 컬럼 비교대상으로 선택후 다시 시작해주세요"
            cmbPcode.Focus();
            return false;
          }
          break;
        case 1:
          if (cmbPce_bcode1.SelectedIndex == 0)
          {
            MsgBox.ShowInformation(Properties.Resources.Str04620); //"‘바코드1’ 컬럼 비교대상으로 선택후 다시 시작해주세요"
            cmbPce_bcode1.Focus();
            return false;
          }
          break;
        case 2:
          if (cmbPname.SelectedIndex == 0)
          {
            MsgBox.ShowInformation(Properties.Resources.Str04622); //"‘상품명(규격)’ 컬럼 비교대상으로 선택후 다시 시작해주세요"
            cmbPname.Focus();
            return false;
          }
          break;
        case 4:
          if (cmbPname.SelectedIndex == 0)
          {
            MsgBox.ShowInformation(Properties.Resources.Str04622); //"‘상품명(규격)’ 컬럼 비교대상으로 선택후 다시 시작해주세요"
            cmbPname.Focus();
            return false;
          }
          break;

      }
      // use_yn must be mapped for every comparison type, since DataImport uses it to decide
      // between insert and delete.
      if (cmbUse_YN.SelectedIndex == 0)
      {
        MsgBox.ShowInformation("지정여부는 필수항목 입니다. [ * ]이 아닌 다른 필드를 선택해주십시요.");
        cmbUse_YN.Focus();
        return false;
      }
      return true;
    }

    private bool IsValidExcelData()
    {
      if (!IsValidDataType())
        return false;

      return true;
    }

    private bool IsValidDataType()
    {
      // Rebuilds an empty staging table with the target columns before any rows are added.
      if (!LoadDataTable())
        return false;
      
      // One blank row per selected Excel row; row cnt below matches the cnt-th selected row.
      for (int i = m_fromIndex; i <= m_toIndex; i++) // 선택한 데이터 수 만큼 빈행 추가
        m_dbObject.GetNewRow(m_dtTable);

      // The progress maximum is m_toIndex, and Increase is called once per processed row.
      double length = double.Parse(m_toIndex.ToString());

      ProgressDialog dialog = new ProgressDialog();
      dialog.Show(this.Owner, Properties.Resources.Str04407, length); //"데이터 검증 진행중입니다"

      // Customer code and name are read once and used for every row.
      int iParentCode = fbCustomer.GetCodeToInt();
      string sParentName = fbCustomer.Text;
      string sPname = string.Empty;
      string sPnorm = string.Empty;
      string sPce_bcode1 = string.Empty;
      string sCode2 = string.Empty;
      int cnt = 0;

      bool succ = true;
      // i is the zero-based grid row, so m_fromIndex 3 starts at grid row 2; cnt indexes the
      // staging rows from 0.
      for (int i = m_fromIndex - 1, iRow = 0; i < m_toIndex; i++, iRow++)
      { 
        dialog.Increase();

        // Stays -1 when the mapping is missing or no product matches.
        int product_code = -1;

        if (cmbProdCmpType.SelectedIndex == 0 && cmbPcode.SelectedIndex > 0)
        {
          string pcode = "";
          pcode = ((dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPcode.SelectedIndex])).ToString());

          // Type 0 matches the cell text against code1 in product_m; GetMaxData returns the
          // largest matching code, and AddSlashes escapes the text before it goes into the clause.
          product_code = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(pcode) + "'", false));
        }

        // Type 1 matches the cell text against any of the six piece and box barcode columns, and
        // only products with hidden = 0 are considered.
        if (cmbProdCmpType.SelectedIndex == 1 && cmbPce_bcode1.SelectedIndex > 0)
        {
          sPce_bcode1 = ((dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPce_bcode1.SelectedIndex])).ToString());

          string sBcode = GVar.Db.AddSlashes(sPce_bcode1);
          string strWhere = "(pce_bcode1 ='" + sBcode + "' OR ";
          strWhere = strWhere + "pce_bcode2 ='" + sBcode + "' OR ";
          strWhere = strWhere + "pce_bcode3 ='" + sBcode + "' OR ";
          strWhere = strWhere + "box_bcode1 ='" + sBcode + "' OR ";
          strWhere = strWhere + "box_bcode2 ='" + sBcode + "' OR ";
          strWhere = strWhere + "box_bcode3 ='" + sBcode + "'";
          strWhere = strWhere + ")";
          strWhere = strWhere + " AND hidden = 0";

          product_code = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", strWhere, false));
        }
        else if (cmbProdCmpType.SelectedIndex == 2 )
        {
          sPname = (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPname.SelectedIndex])).ToString();
          if (cmbPnorm.SelectedIndex > 0)
          {
            sPnorm = (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPnorm.SelectedIndex])).ToString();
          }
          
          string whereClause = string.Empty;
          // Text with an apostrophe is looked up through GetDataRow, which returns the code of one
          // matching row, instead of GetMaxData.
          if (!sPname.Contains("'") && !sPnorm.Contains("'"))
          {
            whereClause = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(sPname) + "' AND norm = '" + GVar.Db.AddSlashes(sPnorm) + "'", false);
          }
          else
          {
            string sql = string.Empty;
            sql = " select code from product_m where name = '" + GVar.Db.AddSlashes(sPname) + "' AND norm = '" + GVar.Db.AddSlashes(sPnorm) + "'";

            DataRow row = GVar.Db.GetDataRow(sql);
            if (row != null)
            {
              whereClause = row["code"].ToString();
            }
            else 
            {
              whereClause = "";
            }
          }
          if (whereClause != "")
          {
            product_code = GMod.ConvertToInt(whereClause);
          }
        }
        // Type 3 matches the cell text against code2.
        if (cmbProdCmpType.SelectedIndex == 3 && cmbCode2.SelectedIndex > 0)
        {
          if (cmbCode2.SelectedIndex > 0)
          {
            sCode2 = (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbCode2.SelectedIndex])).ToString();
          }

          string whereClause2 = string.Empty;
          whereClause2 = GVar.Db.GetMaxData("product_m", "code", "code2 ='" + GVar.Db.AddSlashes(sCode2) + "'", false);

          if (whereClause2 != "")
          {
            product_code = GMod.ConvertToInt(whereClause2);
          }
        }

        // The cell is converted to an integer; "1" gives 1 and an unmapped column gives 0, and
        // DataImport acts only on 1 or 0.
        int nUseYN = 0;
        if (cmbUse_YN.SelectedIndex > 0)
        {
          nUseYN = GMod.ConvertToInt((dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbUse_YN.SelectedIndex])).ToString());
        }

        // Writes into staging row cnt: customer code, resolved product code, mapped barcode, norm
        // and code2 text, use flag, and the cmbBizType index (0 or 1) as biztype.
        DataRow dr = m_dtTable.Rows[cnt];
        TableBase.ChangedAssign(dr, "ccode", iParentCode);
        TableBase.ChangedAssign(dr, "pcode", product_code);
        TableBase.ChangedAssign(dr, "pce_bcode1", sPce_bcode1);
        TableBase.ChangedAssign(dr, "pnorm", sPnorm);
        TableBase.ChangedAssign(dr, "code2", sCode2);

        TableBase.ChangedAssign(dr, "use_yn", nUseYN);
        TableBase.ChangedAssign(dr, "biztype", cmbBizType.SelectedIndex);

        iRow++;
        cnt++;

      }
      dialog.Close();

      return succ;
    }

    /// <summary>
    /// Shows the name and norm to map, then opens one of three product finder windows chosen by two
    /// PC config flags; bool.Parse throws if a stored flag is not "True" or "False".
    /// </summary>
    private int SearchSyncProd(string _sPname, string _sPnorm)
    {
      int r = -1;
      

      DataRow findProdRow = null;
      MsgBox.ShowInformation("매핑할 상품명(규격) :" + _sPname + "(" + _sPnorm + ")");
      if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
      {
        var prodParam = new ProductDalvazoFindWindow.Params("");
        prodParam.IsAllowMultiSelect = false;
        prodParam.IsAllowProdAddNew = false;
        prodParam.Ocode = GVar.LoginUser.OfficeCode;
        findProdRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), prodParam, Window.GetWindow(this));
      }
      else
      {
        if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
        {
          var prodParam = new ProductFindWindow.Params("");
          prodParam.IsAllowMultiSelect = false;
          prodParam.IsAllowProdAddNew = false;
          prodParam.Ocode = GVar.LoginUser.OfficeCode;
          findProdRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), prodParam, Window.GetWindow(this));
        }
        else
        {
          var prodParam = new ProductInformalFindWindow.Params("");
          prodParam.IsAllowMultiSelect = false;
          prodParam.IsAllowProdAddNew = false;
          prodParam.Ocode = GVar.LoginUser.OfficeCode;
          findProdRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), prodParam, Window.GetWindow(this));
        }
      }

      // Returns -1 when the finder is cancelled; a selected product's code is saved with the name
      // and norm through InsertImProdMapping.
      if (findProdRow != null)
       r  = int.Parse(findProdRow["code"].ToString());

      if (r != -1)
      {
        InsertImProdMapping(r, _sPname, _sPnorm);
      }
      return r;
    }

    /// <summary>
    /// Records a product code with the imported name and norm in import_prod_sync;
    /// ExecuteNonQuerySilent runs the insert.
    /// </summary>
    private void InsertImProdMapping(int _iPcode, string _sPname, string _sPnorm)
    {
      string sql = string.Empty;
      sql = "INSERT INTO `import_prod_sync` (`pcode`, `pname`, `pnorm`) VALUES (";
      sql += string.Format("{0}, '{1}', '{2}')", _iPcode, GVar.Db.AddSlashes(_sPname), GVar.Db.AddSlashes(_sPnorm));

      GVar.Db.ExecuteNonQuerySilent(sql);
    }

    /// <summary>
    /// Loads the product row by code, sets its ocode to the login user's office in memory and
    /// accepts the change; no save call follows, and it always returns false.
    /// </summary>
    private bool UpdateProduct(DataRow dtRow, int pcode, int i)
    {
      string sWhere = string.Empty;
      string sOrder = string.Empty;
      ProductTable tbl = new ProductTable(GVar.Db);
      DataTable dtTable;
      tbl.LoadDataTable(out dtTable, pcode.ToString());

      dtTable.Rows[0]["ocode"] = GVar.LoginUser.OfficeCode;
      dtTable.Rows[0].AcceptChanges();
      return false;
    }

    private void cmbCustType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Both handlers return before doing anything.
      if (this.Visibility != Visibility.Visible)
        return;
    }

    private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (this.Visibility != Visibility.Visible)
        return;
    }

    /// <summary>
    /// Builds the staging table's shape: all customer_x_product columns plus a constant use_yn
    /// column and product name, norm, barcode and code2 from product_m.
    /// </summary>
    private bool LoadDataTable()
    {
      StringBuilder sb = new StringBuilder();

      sb.Append("select a.*, 0 as use_yn");

      sb.Append(", p.name as pname, p.norm as pnorm, p.pce_bcode1, p.code2");

      sb.AppendFormat(" FROM {0} AS a", TABLE_NAME);

      sb.Append(" INNER JOIN product_m AS p ON a.pcode = p.code ");

      //new pcode를 임의로 뿌림
      sb.Append(" where a.pcode = -1");
      

      string query = sb.ToString();

      // The previous staging table is disposed before being replaced, so each validation starts
      // from an empty table.
      if (m_dtTable != null)
        m_dtTable.Dispose();

      m_dtTable = GVar.Db.GetDataTable(query, true, false);

      // Always returns true; a failing query is not reported here.
      return true;
    }

    private bool DataImport()
    {
      // Counts handled rows, including rows skipped or deleted, for the final log entry.
      int rowsImport = 0;

      ProgressDialog dialog = new ProgressDialog();


      string sMsgTitle = string.Empty;
      sMsgTitle = Properties.Resources.Str01924; //"저장";

      dialog.Show(this.Owner, sMsgTitle + Properties.Resources.Str04414, MaxHeight);

      // An empty staging table logs a count of 0 and still returns true.
      if (m_dtTable.Rows.Count > 0)
      {
        string strSql = "";
        foreach (DataRow dnewrow in m_dtTable.Rows)
        {
          // A row is keyed by customer, product and business type; a non-null scalar means that
          // combination already exists.
          strSql = string.Format("select pcode from {0} where ccode = {1} and pcode = {2} and biztype = {3}", TABLE_NAME, dnewrow["ccode"].ToString(), dnewrow["pcode"].ToString(), dnewrow["biztype"].ToString());

          if (GVar.Db.ExecuteScalarObject(strSql) != null)
          {
            // For an existing row, use_yn 0 deletes it and a failed delete stops the whole import;
            // use_yn 1 leaves it unchanged but still counts it.
            if (GMod.ConvertToInt(dnewrow["use_yn"]) == 0)
            {
              if (!m_dbObject.DeleteRow(dnewrow["ccode"].ToString(), dnewrow["pcode"].ToString(), dnewrow["biztype"].ToString(),false))
              {
                AddLog("삭제실패: 삭제 대상이 없습니다. 거래처코드:" + dnewrow["ccode"].ToString() + ", 상품코드:" + dnewrow["pcode"].ToString() + ", 매입매출구분:" + dnewrow["biztype"].ToString());
                dialog.Close();
                return false;
              }
            }
            rowsImport++;
            continue;
          }

          // For a new row, use_yn 1 is validated and inserted, and a failure at either step stops
          // the import; use_yn 0 is only counted, and any other value is neither counted nor
          // written.
          if (GMod.ConvertToInt(dnewrow["use_yn"]) == 1)
          {
            if (!m_dbObject.IsValidInput(SaveMode.ADDNEW, dnewrow))
            {
              // Shows the table helper's own validation message when it gave one, otherwise a
              // general error text.
              if (m_dbObject.LastInvalidErrMessage != string.Empty)
                MessageBox.Show(m_dbObject.LastInvalidErrMessage);
              else
                MessageBox.Show(Properties.Resources.Str03985);
              dialog.Close();
              return false;
            }


            if (!m_dbObject.InsertRow(dnewrow, true))
            {
              dialog.Close();
              return false;
            }
            rowsImport++;
          }
          else if (GMod.ConvertToInt(dnewrow["use_yn"]) == 0)
          {
            rowsImport++;
            continue;
          }
        }
      }

      dialog.Close();

      // The count is followed by a resource suffix, so 25 handled rows log as "25" plus that text.
      AddLog(rowsImport.ToString() + Properties.Resources.Str04422);
      return true;
    }

    /// <summary>
    /// Highlight elements cached per grid list index.
    /// </summary>
    Dictionary<int, AnimationElement> animationElements = new Dictionary<int, AnimationElement>();
    DispatcherTimer timer = new DispatcherTimer();
    Random randow = new Random();

    /// <summary>
    /// Creates and stores an element the first time a row index is seen, so later edits of that row
    /// restart the same animation.
    /// </summary>
    AnimationElement GetAnimationElement(int listIndex)
    {
      AnimationElement animationElement = new AnimationElement();
      if (!animationElements.TryGetValue(listIndex, out animationElement))
      {
        animationElement = new AnimationElement();
        animationElements[listIndex] = animationElement;
      }

      return animationElement;
    }
    /// <summary>
    /// A FrameworkContentElement so it can own an animatable Color dependency property without
    /// being in the visual tree; the default color is white.
    /// </summary>
    public class AnimationElement : FrameworkContentElement
    {
      public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
              "Color", typeof(Color), typeof(AnimationElement), new PropertyMetadata(Colors.White, OnChanged));

      static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
      }

      public Color Color
      {
        get { return (Color)GetValue(ColorProperty); }
        set { SetValue(ColorProperty, value); }
      }

      public void StartAnimation()
      {
        // White at 0 s, fading to light gray (200,200,200) by 5 s and back to white by 10 s.
        ColorAnimationUsingKeyFrames animate = new ColorAnimationUsingKeyFrames();
        animate.KeyFrames.Add(new DiscreteColorKeyFrame(Color.FromArgb(255, 255, 255, 255),
                KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
        animate.KeyFrames.Add(new LinearColorKeyFrame(Color.FromArgb(255, 200, 200, 200),
                KeyTime.FromTimeSpan(TimeSpan.FromSeconds(5))));
        animate.KeyFrames.Add(new LinearColorKeyFrame(Color.FromArgb(255, 255, 255, 255),
                KeyTime.FromTimeSpan(TimeSpan.FromSeconds(10))));
        // SnapshotAndReplace starts a repeated edit from the current color instead of queuing
        // after the running animation.
        BeginAnimation(ColorProperty, animate, HandoffBehavior.SnapshotAndReplace);
      }
    }

    /// <summary>
    /// Returns itself from ProvideValue so it can be used inline in XAML; Convert wraps a Color in
    /// a SolidColorBrush, and ConvertBack returns the input unchanged.
    /// </summary>
    public class ColorToBrushConverter : MarkupExtension, IValueConverter
    {
      object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return new SolidColorBrush((Color)value);
      }
      object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
        return value;
      }

      public override object ProvideValue(IServiceProvider serviceProvider)
      {
        return this;
      }
    }
    #region 읽어들이는 텍스트 parse
    /// <summary>
    /// Key type of the dic field, holding an index, sequence, key text and time text.
    /// </summary>
    class readTextClass
    {
      public int midx;
      public int seq;
      public string key = string.Empty;
      public string logtime = string.Empty;
    }

    /// <summary>
    /// One log entry; the row and column are kept as text so ExcelCellSelection can parse them
    /// back.
    /// </summary>
    private class ListViewLog
    {
      public string logDateTime { get; set; }
      public string logMessage { get; set; }
      public string logExcelRow { get; set; }
      public string logExcelColumn { get; set; }
      public string logHeaderCaption { get; set; }
      public string logComboBoxLabel { get; set; }

      public override string ToString()
      {
        // Entries with a row read "[time] 5, Qty : message" for row 5 under the header Qty;
        // entries without a row read "[time] message".
        var row = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";

        return "[" + logDateTime + "] " + row + logMessage;
      }
    }

    /// <summary>
    /// label is the text shown beside a field combo, used for header matching and log messages;
    /// field is the matching column name.
    /// </summary>
    private class ComboBoxTag
    {
      public ComboBoxTag(string _label = "", string _field = "")
      {
        this.label = _label;
        this.field = _field;
      }
      public string label { get; set; }
      public string field { get; set; }
    }

    /// <summary>
    /// Error kinds turned into messages by the typed AddLog overload; DB_UPDATE, DB_INSERT and
    /// HIDDEN use fixed texts without a field label.
    /// </summary>
    enum ImportErrorType
    {
      DUPLICATION,
      DATA,
      TYPE_CASTING,
      DB_UPDATE,
      DB_INSERT,
      CLOSING_DATA,
      HIDDEN
    }

    private void LogFileEdit()
    {
      string filename = string.Empty;
      string saveDir = string.Empty;

      // The log folder sits under the current working directory and is created on first use.
      saveDir = Directory.GetCurrentDirectory() + "\\DBS\\엑셀가져오기_로그";
      if (!Directory.Exists(saveDir))
      {
        Directory.CreateDirectory(saveDir);
      }
      
      if (txtPath.Text.Length > 0)
      {
        // Takes the file name after the last backslash and drops its extension, so
        // "C:\data\list.xlsx" gives "list", then prefixes a yyMMdd_HHmmss_ timestamp and adds
        // ".log".
        filename = txtPath.Text.Substring(txtPath.Text.LastIndexOf("\\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf("\\") - 1);
        filename = filename.Substring(0, filename.LastIndexOf("."));
        m_sLogFileName = saveDir + "\\" + DateTime.Now.ToString("yyMMdd_HHmmss_") + filename + ".log";
      }
    }

    private void AddTextLog(string midx, string seq, string data_created)
    {
      // Appends one "midx;seq;yyMMddHHmm" line; DateTime.Parse uses the current culture and throws
      // on text it cannot read.
      File.AppendAllText(m_sLogFileName, midx + ";" + seq + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + System.Environment.NewLine);
    }

    #endregion

    private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Skips the first selection, such as the one restored in InitControls, so only user changes
      // are written back to the form config.
      if (e.RemovedItems.Count == 0 || cmbProdCmpType.Items.Count == 0)
        return;

      m_cfgForm.SetValue("cmbProdCmpType", cmbProdCmpType.SelectedIndex.ToString());
    }

    private void fbCustomer_AfterFind(object sender, bool succ)
    {

      // A failed find clears the customer text and locks the business type as unselected, so
      // IsValidCustomer blocks the import.
      if (!succ)
      {
        fbCustomer.Text = "";
        cmbBizType.SelectedIndex = -1;
        cmbBizType.IsEnabled = false;
        return;
      }

      string strSql = string.Empty;
      int biztype = -1;
      // Reads the customer's biztype to decide whether the purchase/sales choice is fixed or left
      // to the user.
      strSql = string.Format(" SELECT biztype FROM customers WHERE code={0}", fbCustomer.GetCodeToInt());
      DataRow dr = GVar.Db.GetDataRow(strSql);
      if (dr != null)
      {
        biztype = GMod.ConvertToInt(dr["biztype"]);
      }

      if (biztype > -1)
      {
        // biztype 0 fixes index 0 and biztype 1 fixes index 1, both locked; this index later
        // becomes each staging row's biztype.
        if (biztype == 0) //매출
        {
          cmbBizType.SelectedIndex = 0;
          cmbBizType.IsEnabled = false;
          return;
        }
        else if (biztype == 1) //매입
        {
          cmbBizType.SelectedIndex = 1;
          cmbBizType.IsEnabled = false;
          return;
        }
        else if (biztype == 2) //매출/매입
        {
          // biztype 2 leaves the choice empty and enabled so the user must choose.
          cmbBizType.SelectedIndex = -1;
          cmbBizType.IsEnabled = true;
          return;
        }
        else
        {
          // Any other value, or a customer row that cannot be read, clears and locks the choice,
          // which IsValidCustomer then rejects.
          cmbBizType.SelectedIndex = -1;
          cmbBizType.IsEnabled = false;
          return;
        }
      }
      else
      {
        cmbBizType.SelectedIndex = -1;
        cmbBizType.IsEnabled = false;
        return;
      }
    }
  }
}
