/*
 * A WPF lookup window for pallet records: it fills a grid from the pallet table, filters it by the
 * typed text and the registered search columns, and hands the chosen row or rows back through
 * IFindWindow. Querying, selection and result state all live in a FindWindowHelper built in the
 * constructor, and every handler here delegates to it. Calls follow a fixed order: the constructor
 * creates the objects, Window_Loaded registers the search columns, and ContentRendered runs the
 * first query and acts on the helper's verdict. Adding or editing opens PalletCodeSaveWindow and
 * re-reads only the affected row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;

namespace J3Main {
  //============================================================
  // J3Main.PalletFindWindow.params
  //============================================================
  public partial class PalletFindWindow : Window, IFindWindow {
    /// <summary>
    /// Caller-supplied options; the base class carries the find text, and this subclass adds one
    /// flag of its own.
    /// </summary>
    public class Params : FindWindowParamsBase {
      public bool IsShowHiddenData { get; set; }

      /// <summary>
      /// With no argument, the find text defaults to empty, which the Loaded handler copies into
      /// txtFind.
      /// </summary>
      public Params(string _findText = "")
        : base(_findText) {
      }
    }
    //========================================================================
    //----- 필드,속성 정의 ---------------------------------------------------
    //========================================================================
    private Params m_parms;
    /// <summary>
    /// Holds the query, the selection and the results that GetResultRow, GetResultTable and
    /// GetResultCallType read back.
    /// </summary>
    private FindWindowHelper m_helper;
    /// <summary>
    /// The search-column dialog is created in the constructor, filled in Window_Loaded and closed
    /// in Window_Closing.
    /// </summary>
    private FindSetupWindow m_FindSetupWindow;
    //--------------------------------------------
    private PalletCodeTable m_dbObject;
    //--------------------------------------------
    private IConfigManager m_cfgForm;
    /// <summary>
    /// Grid layout settings are keyed by the form config's ID, so they follow the same per-window
    /// key.
    /// </summary>
    private IConfigManager m_cfgGrid;
    //--------------------------------------------
    //========================================================================
    //----- 이벤트 처리 ------------------------------------------------------
    //========================================================================
    // 생성자 -------------------------------------------------
    public PalletFindWindow(object _parms)
      : base() {
      // Must run first because dataGrid1, created by the XAML, is handed to the helper a few steps
      // later.
      InitializeComponent();
      //-------------------------
      // parameter 설정
      //-------------------------
      if (_parms == null || !(_parms is Params)) {
        // Anything other than a Params, including null, falls back to default options rather than
        // failing.
        m_parms = new Params();
      }
      else {
        // The caller's object is used as is, so later reads see whatever the caller set on it.
        m_parms = (Params)_parms;
      }
      //-------------------------
      // 기타 설정
      //-------------------------
      string formId = this.GetType().Name;
      //-------------------------
      // 객체 생성
      //-------------------------
      m_dbObject = new PalletCodeTable(GVar.Db);
      // formId is the class name, so user settings are stored per window type.
      m_cfgForm = GMod.GetUserConfig(formId);
      m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
      // The find-setup settings get their own key, the form ID plus "_FindSetup", so they do not
      // collide with the form's own settings.
      m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
      // The "a" passed here matches the table alias in GetSqlSelect and the "a." prefixes of the
      // search columns.
      m_helper = new FindWindowHelper(this, this.dataGrid1, Properties.Resources.Str01333, m_dbObject, m_FindSetupWindow, m_cfgForm, "a");
    }
    // 윈도우 로딩 -------------------------------------------------
    private void Window_Loaded(object sender, RoutedEventArgs e) {
      // If the common load check fails, the window closes before any grid or search setup runs.
      if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
        this.Close();
        return;
      }
      //--------------------------------
      this.searchLimitBox.Setting(m_cfgForm);
      //--------------------------------
      // 찾기조건 설정
      //--------------------------------
      InitSpread();
      // The code column is matched by equality, while name and remarks are matched with LIKE.
      m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, false);
      m_FindSetupWindow.AddA("a.name", Properties.Resources.Str08389, FindSetupWindow.OperatorType.LIKE, true);
      m_FindSetupWindow.AddA("a.remarks", "비고", FindSetupWindow.OperatorType.LIKE, true);
      // Runs only after all three columns are registered, so the recent setting is loaded with the
      // full column list in place.
      m_FindSetupWindow.LoadRecentSetting();
      m_FindSetupWindow.Owner = this;
      //--------------------------------
      // 초기화
      //--------------------------------
      this.txtFind.Text = m_parms.FindText;
    }
    //----------------------------------------------------
    // 시트 초기화
    //----------------------------------------------------
    private void InitSpread() {
      // 그리드 스타일 지정
      this.dataGrid1.SetMjStyle(m_cfgGrid, this);
      // Lookup 항목 설정
      this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
      // The creator and updater lookup columns each get their own call for the employee list.
      this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
      //-----------------------------
      if (m_parms.IsAllowMultiSelect) {
        // Multi-select grid setup happens only when the caller's params allow it.
        m_helper.InitMultiSelectGrid();
      }
    }
    // 윈도우 활성화 -------------------------------------------
    private void Window_ContentRendered(object sender, EventArgs e) {
      //--------------------------------
      // 자료 조회 및 행 선택
      //--------------------------------
      RefreshSheet(_isFirstQuery: true);
      //--------------------------------
      // 화면 표시
      //--------------------------------
      switch (m_helper.FormShownCommon(m_parms)) {
        // The helper decides, from the first query and the params, whether the window closes at
        // once.
        case FindWindowHelper.FindResult.CLOSE:
          this.Close();
          break;
        //-------------------------------------
        case FindWindowHelper.FindResult.SELECTED:
          // The helper has already picked a row, so it is selected without user input.
          DataSelect();
          break;
        //-------------------------------------
        case FindWindowHelper.FindResult.SHOW_ADDNEW:
          // The new record is selected only if the add dialog was confirmed.
          if (DataAdd()) {
            DataSelect();
          }
          // The window closes whether or not the add succeeded.
          this.Close();
          break;
      }
    }
    // 윈도우 닫기 -------------------------------------------
    private void Window_Closing(object sender, CancelEventArgs e) {
      // The owned setup dialog is closed before the form config and grid layout are saved.
      m_FindSetupWindow.Close();
      //------------------------------
      GMod.WindowClosingCommon(this, m_cfgForm);
      //------------------------------
      this.dataGrid1.MjSaveLayout();
    }
    // PreviewKeyDownEvent -------------------------------
    // 버튼 단축키 처리
    private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
      switch (e.Key) {
        // [ F2 ] 추가 
        case Key.F2:
          // Only the bare key is handled; with Shift, Ctrl or Alt held, the key passes through
          // untouched.
          if (Keyboard.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnAdd);
            e.Handled = true;
          }
          break;
        //----------------------------------------------
        // [ F3 ] 편집
        case Key.F3:
          if (Keyboard.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnEdit);
            e.Handled = true;
          }
          break;
        //----------------------------------------------
        // [ F5 ] 검색
        case Key.F5:
          if (Keyboard.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnQuery);
            e.Handled = true;
          }
          break;
        //----------------------------------------------
        // [ Escape ] 닫기
        case Key.Escape:
          if (Keyboard.Modifiers == ModifierKeys.None) {
            ControlsUtil.PerformClick(this.btnClose);
            e.Handled = true;
          }
          break;
      }
    }
    //--------------------------------------------------------------------
    // [ btnQuery ] 검색
    private void btnQuery_Click(object sender, RoutedEventArgs e) {
      // A manual search runs with _isFirstQuery left false.
      RefreshSheet();
    }
    // [ btnSelect ] 선정
    private void btnSelect_Click(object sender, RoutedEventArgs e) {
      DataSelect();
    }
    // [ btnAdd ] 추가
    private void btnAdd_Click(object sender, RoutedEventArgs e) {
      DataAdd();
    }
    // [ btnEdit ] 편집
    private void btnEdit_Click(object sender, RoutedEventArgs e) {
      // The focused row handle is passed as is; DataEdit reports the case where no row yields a
      // key.
      DataEdit(this.dataGrid1.View.FocusedRowHandle);
    }
    // [ btnClose ] 닫기
    private void btnClose_Click(object sender, RoutedEventArgs e) {
      this.Close();
    }
    // [ findSetup ] 찾기 조건
    private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
      m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
    }
    // dataview_RowDoubleClick
    private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
      // Right or middle double-clicks do nothing.
      if (e.ChangedButton != MouseButton.Left) {
        return;
      }
      // Routed through the button so it behaves exactly like clicking Select.
      ControlsUtil.PerformClick(this.btnSelect);
    }
    //========================================================================
    //----- 시트 이벤트 처리 -------------------------------------------------
    //========================================================================
    // dataGrid1_PreviewKeyDown -------------------------------
    private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
      // Return-Key
      if (e.Key == Key.Return) {
        // Marked handled before the click so the grid does not also process Return itself.
        e.Handled = true;
        ControlsUtil.PerformClick(this.btnSelect);
      }
    }
    #region KeyDown - [r_key_down]
    //========================================================================
    //----- 상단 컨트롤 이벤트 처리 -------------------------------------------
    //========================================================================
    // txtFind_KeyDown -----------------------------
    private void txtFind_KeyDown(object sender, KeyEventArgs e) {
      //----------------------------------
      // Return 키인 경우, 버튼 클릭 처리
      //----------------------------------
      if (e.Key == Key.Return) {
        // Enter in the search box runs the same path as the Search button.
        ControlsUtil.PerformClick(this.btnQuery);
        e.Handled = true;
      }
    }
    #endregion
    //========================================================================
    // sql query 문
    //========================================================================
    //----------------------------------------------
    // sql 문 - select - 기본
    //----------------------------------------------
    private string GetSqlSelect() {
      //-------------------------
      return
        "SELECT a.* FROM pallet AS a";
      //-------------------------
    }
    //========================================================================
    // 화면 처리
    //========================================================================
    //----------------------------------------------------
    // 전체 Refresh
    //----------------------------------------------------
    private void RefreshSheet(bool _isFirstQuery = false) {
      //---------------------------------
      string extraCondition = string.Empty;
      //---------------------------------
      m_helper.RefreshSheetCommon(GetSqlSelect(),
                                  extraCondition,
                                  this.txtFind.Text,
                                  this.searchLimitBox,
                                  _isFirstQuery,
                                  "",
                                  false,
                                  "",
                                  "",
                                  null,
                                  false,
                                  false,
                                  false,
                                  false,
                                  true
                                  );
    }
    //----------------------------------------------------
    // 특정 행을 새로 그리기
    //----------------------------------------------------
    private void RefreshSheetRow(string _code, SaveMode _savemode) {
      //-----------------------------
      m_helper.RefreshSheetRowCommon(GetSqlSelect(),
                                     _code,
                                     _savemode);
    }
    //============================================================
    // 선택
    //============================================================
    private bool DataSelect() {
      // The result row or table is kept in the helper, and the IFindWindow methods read it from
      // there.
      return m_helper.DataSelectCommon();
    }
    //============================================================
    // 추가
    //============================================================
    private bool DataAdd() {
      // 저장 화면 띄우기
      PalletCodeSaveWindow childWindow = new PalletCodeSaveWindow(SaveMode.ADDNEW, m_dbObject.TableName);
      // Owner makes the dialog modal over this window.
      childWindow.Owner = this;
      //----------------
      childWindow.AddNewDefaultText = this.txtFind.Text;
      // ShowDialog returns a nullable bool, so both false and null count as cancelled.
      if (childWindow.ShowDialog() != true) {
        return false;
      }
      //-----------------------------
      // 시트에서 해당 행을 다시 불러온다 
      //-----------------------------
      string key = childWindow.Code;
      // Only the new row, found by the code the dialog returns, is fetched again instead of
      // re-running the whole query.
      RefreshSheetRow(key, SaveMode.ADDNEW);
      return true;
    }
    //============================================================
    // 편집
    //============================================================
    private bool DataEdit(int _rowHandle) {
      //-----------------------------
      // 기본정보 및 필요한 정보
      //-----------------------------
      string key = m_helper.GetRowKey(_rowHandle);
      // A null key means the handle points at no data row, for example when the grid is empty.
      if (key == null) {
        MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
        return false;
      }
      else if (key.Equals("0")) {
        // A row whose key is "0" is refused for editing.
        MessageBox.Show(Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
        return false;
      }

      // 저장 화면 띄우기
      PalletCodeSaveWindow childWindow = new PalletCodeSaveWindow(SaveMode.EDIT, m_dbObject.TableName);
      childWindow.Owner = this;
      // Setting Code before ShowDialog tells the edit dialog which record to load.
      childWindow.Code = key;
      //----------------
      if (childWindow.ShowDialog() != true) {
        // A cancelled edit leaves the grid as it was.
        return false;
      }
      //-----------------------------
      // 시트에서 해당 행을 다시 불러온다 
      //-----------------------------
      RefreshSheetRow(key, SaveMode.EDIT);
      // Only the edited row is refreshed in place, by its key.
      return true;
    }
    #region interface IFindWindow 멤버들 구현
    //========================================================================
    //----- interface IFindWindow 
    //========================================================================
    public DataRow GetResultRow() {
      // Returns the helper's selected row for single-select callers.
      return m_helper.GetResultRowCommon();
    }
    public DataTable GetResultTable() {
      // In multi-select mode, the rows the user picked come back as a table.
      return m_helper.SelectedDataTable;
    }
    public string GetResultCallType() {
      // Reports how the helper ended the lookup, so the caller can tell the outcomes apart.
      return m_helper.CallType;
    }
    #endregion
  }
}
