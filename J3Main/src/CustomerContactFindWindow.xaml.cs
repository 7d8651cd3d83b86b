/*
 * Shows a searchable list of contact rows from customer_contact for one customer code, lets the
 * user add, edit and pick a row, and returns the pick through IFindWindow. The constructor builds
 * a FindWindowHelper that holds the grid, the table object, the search-setup window and the form
 * config, and most querying, selecting and result handling is passed to it. Loaded fills in the
 * search columns and the find text, and ContentRendered then runs the first query and acts on the
 * helper's FormShownCommon result. Add and edit open CustomerContactSaveWindow modally and, when
 * it succeeds, reload only the affected row by its seq.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 거래처담당자 찾기윈도우 클래스.
    /// </summary>
    public partial class CustomerContactFindWindow : Window, IFindWindow
    {
        #region -- Params 클래스 --

        /// <summary>
        /// 파라메터 클래스.
        /// </summary>
        public new class Params : FindWindowParamsBase
        {
            /// <summary>
            /// 거래처 코드.
            /// 지정된 값만큼 where 검색한다.
            /// </summary>
            public int Ccode { get; set; }

            /// <summary>
            /// 생성자
            /// </summary>
            /// <param name="_findText">검색텍스트</param>
            public Params( string _findText = "" )
                : base( _findText, string.Empty )
            {
                // Ccode -1 marks that no customer code was passed, but RefreshSheet still filters
                // on a.ccode = -1 in that case and does not drop the filter.
                this.IsAllowAddNew = true;
                this.Ccode = -1;
            }
        }

        #endregion


        /// <summary>
        /// Set once in the constructor and never null after it, so later handlers read Ccode and
        /// FindText without checks.
        /// </summary>
        private Params m_parms;
        /// <summary>
        /// 찾기위도우 핼퍼.
        /// </summary>
        FindWindowHelper m_helper;
        FindSetupWindow m_FindSetupWindow;
        CustomerContactTable m_dbObject;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// 생성자(검색창).
        /// </summary>
        /// <param name="_parms">파라메터</param>
        public CustomerContactFindWindow( Object _parms )
        {
            InitializeComponent();

            // Null or any object that is not a Params falls back to defaults, with empty find text
            // and Ccode -1.
            if ( _parms == null || !( _parms is Params ) )
            {
                m_parms = new Params( "" );
            }
            else
            {
                m_parms = (Params)_parms;
            }

            // The class name is the key for the user form config. Its ID then keys the grid config
            // and, with the "_FindSetup" suffix, the search-setup config.
            string formid = this.GetType().Name;

            m_dbObject = new CustomerContactTable( GVar.Db );
            m_cfgForm = GMod.GetUserConfig( formid, 1 );
            m_cfgGrid = GMod.GetUserGridConfig( m_cfgForm.GetID() );

            m_FindSetupWindow = new FindSetupWindow( GVar.Db.DataBaseKind, GMod.GetUserConfig( m_cfgForm.GetID() + "_FindSetup", 1 ) );
            // The helper gets the alias "a", which must match the alias in GetSqlSelect, the AddA
            // column names and the "a.seq" key. Renaming one of them breaks the others.
            m_helper = new FindWindowHelper( this, dataGrid1, Properties.Resources.Str05662, m_dbObject, m_FindSetupWindow, m_cfgForm, "a" );
        }

        #region -- Window Events --

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // If the common load step fails, the window closes before the grid or search setup is
            // touched.
            if ( !GMod.WindowLoadedCommon( this, m_cfgForm ) )
            {
                this.Close();
                return;
            }

            this.searchLimitBox.Setting( m_cfgForm );

            // 그리드 초기화.
            this.InitSpread();

            // 검색설정창.
            m_FindSetupWindow.AddA( "a.dept_nm", Properties.Resources.Str00681, FindSetupWindow.OperatorType.LIKE );
            // Each AddA registers a searchable column with its label and a LIKE operator. The
            // column names carry the same "a." alias as the SELECT.
            m_FindSetupWindow.AddA( "a.name", Properties.Resources.Str00753, FindSetupWindow.OperatorType.LIKE );
            m_FindSetupWindow.AddA( "a.title", Properties.Resources.Str01778, FindSetupWindow.OperatorType.LIKE );
            m_FindSetupWindow.AddA( "a.duty", Properties.Resources.Str01783, FindSetupWindow.OperatorType.LIKE );
            m_FindSetupWindow.AddA( "a.telno", "Tel", FindSetupWindow.OperatorType.LIKE );
            m_FindSetupWindow.AddA( "a.hpno", "Hp", FindSetupWindow.OperatorType.LIKE );
            m_FindSetupWindow.AddA( "a.faxno", Properties.Resources.Str00189, FindSetupWindow.OperatorType.LIKE );
            m_FindSetupWindow.AddA( "a.email", Properties.Resources.Str00191, FindSetupWindow.OperatorType.LIKE );
            m_FindSetupWindow.AddA("a.tax_hpno", Properties.Resources.Str05661, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA( "a.tax_email", Properties.Resources.Str02499, FindSetupWindow.OperatorType.LIKE );
            
            // This runs after every AddA, so the column list is complete when the recent settings
            // are restored.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this;

            // Set here because ContentRendered, which fires after Loaded, passes txtFind.Text into
            // the first query.
            this.txtFind.Text = m_parms.FindText;
        }

        /// <summary>
        /// 그리드 초기화.
        /// </summary>
        private void InitSpread()
        {
            // The grid style and layout come from the per-user grid config, which Window_Closing
            // saves back through MjSaveLayout.
            this.dataGrid1.SetMjStyle( m_cfgGrid, this );

            //등록자
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Creator and updater columns each get their own employee item list to show names for
            // stored codes.
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void Window_ContentRendered( object sender, EventArgs e  )
        {
            // The first query runs with _isFirstQuery true, before the helper decides how the
            // window is shown.
            this.RefreshSheet( true );

            // The helper returns one of four outcomes: close at once, select the current row, open
            // the add dialog straight away, or stay open for the user.
            switch ( m_helper.FormShownCommon( m_parms, "" ) )
            {
                case FindWindowHelper.FindResult.CLOSE:
                    this.Close();
                    break;

                case FindWindowHelper.FindResult.SELECTED:
                    this.DataSelect();
                    break;

                case FindWindowHelper.FindResult.SHOW_ADDNEW:
                    // The add path needs input authority on CustomersManageUC. Without it the
                    // window closes and nothing is added.
                    if ( !GVar.Auth.CheckAuth( "CustomersManageUC", AuthorityType.INPUT, false, true, true ) )
                    {
                        this.Close();
                        return;
                    }
                    // A successful add has already loaded the new row through RefreshSheetRow, so
                    // DataSelect can pick it. The window closes whether or not the add succeeded.
                    if ( this.DataAdd() )
                    {
                        this.DataSelect();
                    }
                    this.Close();
                    break;

                // The window stays open and waits for the user.
                case FindWindowHelper.FindResult.SHOW_DIALOG:
                    break;
            }
        }

        private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // The search-setup window is closed first because its Owner is this window. The window
            // and grid layout configs are saved after it.
            m_FindSetupWindow.Close();

            GMod.WindowClosingCommon( this, m_cfgForm );

            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// F2 누르면 입력창 띄우기.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void Window_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            // Shortcuts go through PerformClick, so they run the same button handlers as a mouse
            // click.
            switch ( e.Key )
            {
                case Key.F2:
                    ControlsUtil.PerformClick( this.btnAdd );
                    e.Handled = true;
                    break;

                case Key.F3:
                    ControlsUtil.PerformClick( this.btnEdit );
                    e.Handled = true;
                    break;

                case Key.F5:
                    ControlsUtil.PerformClick( this.btnQuery );
                    e.Handled = true;
                    break;

                case Key.Escape:
                    // Escape closes only when no modifier key is held. Any other combination
                    // passes through unhandled.
                    if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
                    {
                        ControlsUtil.PerformClick( this.btnClose );
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion


        #region -- Button Events --

        /// <summary>
        /// 조회버튼 클릭.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click( object sender, RoutedEventArgs e )
        {
            this.RefreshSheet();
        }

        /// <summary>
        /// 선택버튼 이벤트.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelect_Click( object sender, RoutedEventArgs e )
        {
            this.DataSelect();
        }

        /// <summary>
        /// 추가버튼 클릭.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click( object sender, RoutedEventArgs e )
        {
            this.DataAdd();
        }

        /// <summary>
        /// 수정버턴 클릭.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click( object sender, RoutedEventArgs e )
        {
            // Edit acts on the grid's focused row, and DataEdit turns that handle into a seq key.
            this.DataEdit( this.dataGrid1.View.FocusedRowHandle );
        }

        /// <summary>
        /// 닫기버튼 클릭.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click( object sender, RoutedEventArgs e )
        {
            this.Close();
        }

        /// <summary>
        /// 검색설정버튼 클릭.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFindSetup_Click( object sender, RoutedEventArgs e )
        {
            m_FindSetupWindow.ShowDialog( this.btnFindSetup, HorizontalAlignment.Center );

        }
        #endregion


        #region -- Combobox evetn --

        /// <summary>
        /// 구분 선택 변경시.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCustCateCode_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            //화면 초기화 때
            if ( e.RemovedItems.Count == 0 )
            {
                return;
            }

            // Any real change of the category selection reruns the query through the Query button.
            ControlsUtil.PerformClick( this.btnQuery );
        }
        #endregion

        #region -- Grid Event --
        private void dataview_RowDoubleClick( object sender, RowDoubleClickEventArgs e )
        {
            // Only a left-button double-click selects. Other buttons are ignored.
            if ( e.ChangedButton != MouseButton.Left )
            {
                return;
            }

            ControlsUtil.PerformClick( this.btnSelect );
        }

        private void dataGrid1_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Return )
            {
                // Enter is marked handled before the click, so the grid does not process the key
                // any further.
                e.Handled = true;
                ControlsUtil.PerformClick( this.btnSelect );
            }
        }
        #endregion

        private void txtFind_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.Key == Key.Return )
            {
                // Enter in the search box runs the query with the current text.
                ControlsUtil.PerformClick( this.btnQuery );
                e.Handled = true;
            }
        }

        #region -- Methods --

        /// <summary>
        /// Spread 출력을 위한 select sql 문장.
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect()
        {
            // The SELECT has no WHERE clause. RefreshSheet and RefreshSheetRow give the conditions
            // to the helper, which joins them with this text.
            string sqlSelect = " SELECT "
                + " a.* "
                + " FROM customer_contact AS a";

            return sqlSelect;
        }

        #region -- RefreshSheet --

        /// <summary>
        /// 조회.
        /// </summary>
        /// <param name="_isFirstQuery">첫번째 조회여부.</param>
        private void RefreshSheet( bool _isFirstQuery = false )
        {
            string sqlWhere = string.Empty;

            // Both branches add the same filter, so every query is limited to one ccode. For
            // example, Ccode 15 gives " AND a.ccode = 15", and the default gives " AND a.ccode =
            // -1".
            if (this.m_parms.Ccode > -1)
            {
                sqlWhere = sqlWhere + " AND a.ccode = " + this.m_parms.Ccode.ToString();
            }
            else
            {
                sqlWhere = sqlWhere + " AND a.ccode = " + (-1).ToString();
            }


            // The helper builds the query from the select, the where part, the find text and the
            // row limit. "a.seq" is the row key.
            m_helper.RefreshSheetCommon( this.GetSqlSelect(), sqlWhere,
                this.txtFind.Text, this.searchLimitBox, _isFirstQuery, "a.seq" );
        }

        /// <summary>
        /// 행단위 조회.
        /// </summary>
        /// <param name="_code">거래처코드.</param>
        /// <param name="_savemode">저장모드.</param>
        private void RefreshSheetRow( string _code, SaveMode _savemode )
        {
            // The ccode condition is added to the key text. For example, seq "7" with Ccode 15
            // becomes "7 and a.ccode = 15" before it goes to RefreshSheetRowCommon.
            _code = _code + " and a.ccode = " + this.m_parms.Ccode.ToString();

            this.m_helper.RefreshSheetRowCommon( this.GetSqlSelect(), _code, _savemode, "a.seq" );
        }

        #endregion

        /// <summary>
        /// 선택 실행.
        /// </summary>
        /// <returns></returns>
        private bool DataSelect()
        {
            // Picking the row, or rows, and closing is left to the helper. The result is read back
            // through the IFindWindow methods below.
            return m_helper.DataSelectCommon();
        }

        #region -- DataAdd --

        /// <summary>
        /// 입력. WorkID와 관계없이 공통으로 사용.
        /// </summary>
        /// <returns></returns>
        private bool DataAdd()
        {
            CustomerContactSaveWindow win = new CustomerContactSaveWindow( SaveMode.ADDNEW );
            win.Owner = this;
            // Ccode is passed as text, so the default gives the save window "-1".
            win.Ccode = m_parms.Ccode.ToString();

            var result = win.ShowDialog();

            // A null or false dialog result means nothing was saved, so the grid is left as it is.
            if ( result == null || result == false )
            {
                return false;
            }

            // The save window reports the seq of the new row, and only that row is loaded into the
            // grid.
            string seq = win.Seq;

            // 그리드 행단위 조회.
            this.RefreshSheetRow( seq, SaveMode.ADDNEW );

            return true;
        }
        #endregion


        #region -- DataEdit --

        /// <summary>
        /// 값을 수정한다.
        /// </summary>
        /// <param name="_rowHandle">수정할 행번호.</param>
        private bool DataEdit( int _rowHandle )
        {
            // A null key means there is no usable focused row, so the user is told to pick one and
            // no dialog opens.
            string seq = m_helper.GetRowKey( _rowHandle );

            if ( seq == null )
            {
                MessageBox.Show( Properties.Resources.MSG_EDIT_SELECT );
                return false;
            }

            CustomerContactSaveWindow win = new CustomerContactSaveWindow( SaveMode.EDIT );
            win.Owner = this;
            win.Ccode = m_parms.Ccode.ToString();
            // Passing the seq tells the save window which record to load for editing.
            win.Seq = seq;

            var result = win.ShowDialog();

            if ( result == null || result == false )
            {
                return false;
            }

            // Only the edited row is reloaded, in EDIT mode, so the rest of the grid is not
            // queried again.
            this.RefreshSheetRow( seq, SaveMode.EDIT );

            return true;
        }
        #endregion


        #endregion


        #region -- IFindWindow --

        /// <summary>
        /// 선택한 데이타행을 리턴.
        /// </summary>
        /// <returns></returns>
        public DataRow GetResultRow()
        {
            // Gives the row the helper recorded on selection.
            return this.m_helper.GetResultRowCommon();
        }

        /// <summary>
        /// 여러 선택한 데이타 테이블을 가져옴.
        /// </summary>
        /// <returns></returns>
        public DataTable GetResultTable()
        {
            // Gives the helper's table of selected rows for multiple selection.
            return this.m_helper.SelectedDataTable;
        }

        /// <summary>
        /// 호출타입을 가져옴.
        /// </summary>
        /// <returns></returns>
        public string GetResultCallType()
        {
            // Gives the call type the helper recorded, so the caller can tell how the window
            // ended.
            return this.m_helper.CallType;
        }

        #endregion


    }
}
