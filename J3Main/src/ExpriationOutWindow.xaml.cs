/*
 * Assigns expiration-dated stock lots to one source document line, or edits the lot rows of a
 * sales return. The constructor picks a mode and fixes the table names that every SQL string is
 * built from. Window_Loaded sets up the controls. Window_ContentRendered then loads the source
 * line into m_dtTable_Head, and fills the available-lots grid (m_dtTable_Base) and the
 * registered-rows grid (m_dtTable). The add, cell-validate and delete handlers work against these
 * two grids and reload them afterwards. The quantity still open is the head quantity, or a set
 * child's share, minus what m_dtTable already holds. In return mode, deletions only touch the
 * in-memory table, and the edited rows reach the caller through NewReturnTable and
 * ProductReturnQty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
    #region ExpriationOutWindowCls
    public partial class ExpriationOutWindow : Window
    {
        #region Members
        /// <summary>
        /// Per-window and per-grid user settings; the grid config is looked up by the form config's
        /// ID, so m_cfgForm has to be loaded first.
        /// </summary>
        IConfigManager m_cfgForm, m_cfgGrid;
        /// <summary>
        /// m_dtTable holds the lot rows registered against the source line (bound to dataGrid),
        /// m_dtTable_Base the lots that can still be drawn from (bound to dataGrid_Base),
        /// m_dtTable_Head the single source line, and m_dtTable_Insert an empty table that only
        /// supplies the column schema of m_sTableName for manual inserts.
        /// </summary>
        DataTable m_dtTable, m_dtTable_Base, m_dtTable_Head, m_dtTable_Insert;
        /// <summary>
        /// m_iMidx and m_iSeq are the master and detail keys of the source line and are
        /// concatenated straight into the SQL; m_iSeq stays -1 when omitted and is only read in
        /// modes 1, 3, 5 and 6. m_iType selects the mode: 1 sale_d, 2 stock_move, 3 return, 5
        /// makelist_d, 6 buy_d.
        /// </summary>
        int m_iMidx, m_iSeq, m_iType;
        /// <summary>
        /// The lot-assignment table that the current mode queries and inserts into; in return mode
        /// it is expriation_stock itself.
        /// </summary>
        string m_sTableName;
        /// <summary>
        /// Master and detail table names of the source document; mode 2 leaves m_sSubDetName null,
        /// and its queries never use it.
        /// </summary>
        string m_sSubMastName, m_sSubDetName;
        /// <summary>
        /// m_bReturnYn switches the whole window to return mode; m_bChangeYn records that something
        /// was written or edited and decides the DialogResult on close.
        /// </summary>
        bool m_bReturnYn, m_bChangeYn;
        #endregion

        #region Properties
        /// <summary>
        /// Copy of the edited return rows, taken by SaveReturnTable when the user confirms in
        /// return mode.
        /// </summary>
        public DataTable NewReturnTable { get; private set; }
        /// <summary>
        /// Snapshot of the return rows as first loaded by RefreshSheetReturn; later edits to
        /// m_dtTable do not touch it, so the loaded state stays available when edits are discarded.
        /// </summary>
        public DataTable BackupReturnTable { get; private set; }
        /// <summary>
        /// Read once by ChangeStatus during Window_Loaded, so it must be set after construction and
        /// before the window is shown; it decides whether return rows can be reset or deleted.
        /// </summary>
        public bool EnabledReturnQtyChanged { get; set; }

        /// <summary>
        /// 자동반품 수량
        /// </summary>
        public double ProductReturnQty { get; private set; }

        /// <summary>
        /// True once a delete, insert, automatic assignment or return reset has gone through;
        /// btnClose_Click clears it.
        /// </summary>
        public bool IsChanged
        {
            get { return m_bChangeYn; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_iType"></param>
        /// <param name="_iMidx"></param>
        /// <param name="_iSeq"></param>
        /// <param name="_bReturnYn"></param>
        public ExpriationOutWindow(int _iType, int _iMidx, int _iSeq = -1, bool _bReturnYn = false)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_iMidx = _iMidx;
            m_iSeq = _iSeq;
            m_iType = _iType;
            m_dtTable = null;
            m_dtTable_Base = null;
            m_dtTable_Head = null;
            m_bReturnYn = _bReturnYn;
            // m_bSetYn and m_MainQty start cleared here; Window_ContentRendered and
            // RefreshSheet_Head fill them later.
            m_bSetYn = false;
            m_MainQty = 0;
            // Return mode overrides the passed type: m_iType becomes 3, the lots are read from
            // expriation_stock, and the grid and panel get their own theme and color.
            if (m_bReturnYn)
            {
                Title = "[소비기한]상품 반품입고내역";
                m_sTableName = "expriation_stock";
                m_sSubMastName = "sale_m";
                m_sSubDetName = "sale_d";
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid, "VS2010");
                ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY); //창색 변경 
                m_iType = 3;
            }
            else
            {
                // Each mode names the assignment table and the document tables that
                // RefreshSheet_Head, RefreshSheet, RefreshSheet_Base and InsertAfter splice into
                // their SQL.
                if (m_iType == 1)
                {
                    Title = "[소비기한]상품 출고내역";
                    m_sTableName = "sale_d_expriation";
                    m_sSubMastName = "sale_m";
                    m_sSubDetName = "sale_d";
                }
                else if (m_iType == 2)
                {
                    Title = "[소비기한]상품 창고이동 내역";
                    m_sTableName = "stock_move_expriation";
                    m_sSubMastName = "stock_move";
                }
                else if (m_iType == 5)
                {
                    Title = "[소비기한]생산 불출내역";
                    m_sTableName = "makelist_d_expriation";
                    m_sSubMastName = "makelist_m";
                    m_sSubDetName = "makelist_d";
                }
                else if (m_iType == 6)
                {
                    Title = "[소비기한]상품 매입출고내역";
                    m_sTableName = "buy_d_expriation";
                    m_sSubMastName = "buy_m";
                    m_sSubDetName = "buy_d";
                }                
            }
        }
        #endregion

        #region Form Events
        /// <summary>
        /// If the common load routine rejects the window it is closed before any control setup. The
        /// quantity box gets the configured number of decimal places, so manual entries match the
        /// grids' qty columns.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            txt_Qty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            ChangeStatus();
            InitSpread();
        }

        /// <summary>
        /// Shows or hides controls per mode. Return mode hides the checkbox selector and the
        /// lot-picking strip and collapses the layout rows grid1 and grid2 to zero height. The
        /// reset, close and delete buttons appear only when EnabledReturnQtyChanged is true;
        /// otherwise a notice text is shown instead.
        /// </summary>
        void ChangeStatus()
        {
            if (m_iType == 3)
            {
                //반품
                tableView.ShowCheckBoxSelectorColumn = false;
                wrpFunction.Visibility = Visibility.Collapsed;

                // row 숨김
                grid1.Height = new GridLength(0, GridUnitType.Pixel);
                grid2.Height = new GridLength(0, GridUnitType.Pixel);

                if (EnabledReturnQtyChanged)
                {
                    //출고 수량이 변경될때만 수정
                    btnReturnReset.Visibility = Visibility.Visible;
                    btnClose.Visibility = Visibility.Visible;
                    btnDel.Visibility = Visibility.Visible;
                }
                else
                {
                    //출고 수량이 변경되지 않은 경우 수정/닫기 버튼
                    // + info text
                    btnReturnReset.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Collapsed;
                    btnDel.Visibility = Visibility.Collapsed;
                    lbInfo.Content = "출고된 내역이 있기 때문에 수정 불가";
                }
            }
            else
            {
                btnReturnReset.Visibility = Visibility.Collapsed;
                btnClose.Visibility = Visibility.Collapsed;
                btnDel.Visibility = Visibility.Visible;

                // Manual entry is hidden for mode 5 and whenever the config flag read here equals
                // "1"; Window_ContentRendered later also hides the whole function strip if the set
                // selector is not visible either.
                if (m_iType == 5 || GVar.ConfigDB.GetValue("소비기한_수동입력숨김", "0").ToString() == "1")
                {
                    //불출은 자동으로만 등록하기
                    dck_Manual.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>InitSpread</summary>
        void InitSpread()
        {
            // Both grids get multi-select styling from the same grid config and show qty with the
            // configured decimal places.
            dataGrid_Base.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);
            dataGrid_Base.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);

            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);
            dataGrid.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);
        }

        /// <summary>
        /// Layouts of both grids are saved on every close. If anything changed, the result is
        /// forced to true, even when the window is closed by the title bar; btnClose_Click clears
        /// m_bChangeYn first, so its false result stands.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Base.MjSaveLayout();
            dataGrid.MjSaveLayout();
            if (m_bChangeYn)
                DialogResult = true;
        }

        /// <summary>
        /// 단축키처리
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F4 with no modifier key runs the delete button's click, and the key is marked
            // handled so it goes no further.
            if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                btnDel.PerformClick();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// The dialog returns true only when something changed. In return mode SaveReturnTable must
        /// first copy the rows out; if the table is empty it fails, an error is shown and the
        /// window stays open.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (m_bChangeYn)
            {
                if (m_bReturnYn && !SaveReturnTable())
                {
                    MsgBox.ShowError(Properties.Resources.Str14229);
                    return;
                }

                DialogResult = true;
                return;
            }
            DialogResult = false;
        }

        /// <summary>
        /// 모든 컨트롤이 로드가 다 되었을 때
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The data is loaded here, after rendering. For modes 1, 5 and 6 the source line must
            // come back as exactly one row; otherwise the method restores the cursor and stops
            // before any grid is filled.
            Cursor = Cursors.Wait;

            if (m_iType == 1)
            {
                //출고등록
                RefreshSheet_Head();
                if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
                {
                    Cursor = Cursors.Arrow;
                    return;
                }
                dck_Main.Visibility = Visibility.Visible;
                lab_custname.Content = m_dtTable_Head.Rows[0]["compname"].ToString();
                // A nonzero set_yn marks the line's product as a set. m_bSetYn is raised before
                // RefreshSheet_Base runs because that query, GetPassQty and InsertManual then use
                // the child product chosen in cmbProd instead of the line's own pcode.
                if (int.Parse(m_dtTable_Head.Rows[0]["set_yn"].ToString()) != 0)
                {
                    m_bSetYn = true;
                    dck_SetProd.Visibility = Visibility.Visible;
                    
                    // 소비기한상품이 들어있는 세트만 찾기, 바로 추가되도록 설정하기
                    FillComboBoxUtil.Fill(cmbProd, ExpriationStockTable.GetFillComboBoxData(int.Parse(m_dtTable_Head.Rows[0]["pcode"].ToString()), ""), FillComboBoxUtil.TopItemType.NONE, null);
                    cmbProd.SelectedIndex = 0;
                }
            }
            else if (m_iType == 2)
            {
                //이동등록
                RefreshSheet_Head();
            }
            else if (m_iType == 6)
            {
                //매입출고 
                RefreshSheet_Head();
                if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
                {
                    Cursor = Cursors.Arrow;
                    return;
                }
                dck_Main.Visibility = Visibility.Visible;
                lab_custname.Content = m_dtTable_Head.Rows[0]["compname"].ToString();
            }
            else if(m_iType == 5)
            {
                //생산 불출등록
                RefreshSheet_Head();
                if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
                {
                    Cursor = Cursors.Arrow;
                    return;
                }
                dck_Main.Visibility = Visibility.Visible;
                // The makelist head query selects no customer name, so a fixed label is shown
                // instead of compname.
                lab_custname.Content = "생산 불출등록";
                if(int.Parse(m_dtTable_Head.Rows[0]["set_yn"].ToString()) != 0)
                {
                    m_bSetYn = true;
                    dck_SetProd.Visibility = Visibility.Visible;
                    
                    // 소비기한상품이 들어있는 세트만 찾기, 바로 추가되도록 설정하기
                    FillComboBoxUtil.Fill(cmbProd, ExpriationStockTable.GetFillComboBoxData(int.Parse(m_dtTable_Head.Rows[0]["pcode"].ToString()), ""), FillComboBoxUtil.TopItemType.NONE, null);
                    cmbProd.SelectedIndex = 0;

                }
            }

            // 수동등록, 세트상품 선택 모두 숨겨진 경우 기능영역 숨기기
            if(dck_Manual.Visibility == Visibility.Collapsed && dck_SetProd.Visibility != Visibility.Visible)
            {
                wrpFunction.Visibility = Visibility.Collapsed;
                sepFunction.Visibility = Visibility.Collapsed;
            }

            // Return mode loads only the return rows. The other modes need all three tables: the
            // available lots, the registered rows, and the empty schema that InsertManual clones.
            if (m_bReturnYn)
            {
                RefreshSheetReturn();
            }
            else
            {
                RefreshSheet_Base();
                RefreshSheet();
                RefreshSheet_Insert();
            }

            Cursor = Cursors.Arrow;
        }
        #endregion

        #region 출고내역 조회
        void RefreshSheet_Head()
        {
            // Loads the source line into m_dtTable_Head and derives m_MainQty, the total the lots
            // must cover. Modes 1 and 6 join customers for compname. Mode 2 reads the stock_move
            // row by nidx and, with the WMS add-on, also rcode_i and rccode_i. Mode 5 has no
            // customer join.
            string sSql = string.Empty;
            if (m_iType == 1 || m_iType == 6)
            {
                sSql = "SELECT";
                sSql += " m.ocode, ";
                sSql += " CONCAT('[', c.code1, '] ', c.comp_name) AS compname,";
                sSql += " CONCAT('[', p.code1, '] ', d.pname) AS pname, d.pcode, p.set_yn, d.qty, d.midx, d.seq, m.dealdate";
                sSql += " FROM " + m_sSubMastName + " AS m";
                sSql += " INNER JOIN " + m_sSubDetName + " AS d ON m.midx = d.midx";
                sSql += " INNER JOIN customers AS c ON m.ccode = c.code";
                sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sSql += " WHERE";
                sSql += " d.midx = " + m_iMidx;
                sSql += " AND d.seq = " + m_iSeq;
            }
            else if (m_iType == 2)
            {     
                sSql = "SELECT";
                sSql += " CONCAT('[', p.code1, '] ', p.name) AS pname, a.pcode, a.qty, a.nidx, a.dealdate, a.ocode_i, a.scode_i";
                if (GVar.ConfigDB.AddonWms) //WMS
                {
                    sSql += " , a.rcode_i, a.rccode_i";
                }
                sSql += " FROM " + m_sSubMastName + " AS a";
                sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                sSql += " WHERE";
                sSql += " a.nidx = " + m_iMidx;
            }
            else if(m_iType == 5)
            {
                sSql = "SELECT";
                sSql += " m.ocode, ";
                sSql += " CONCAT('[', p.code1, '] ', p.name) AS pname, d.pcode, p.set_yn, d.qty, d.midx, d.seq, m.dealdate";
                sSql += " FROM " + m_sSubMastName + " AS m";
                sSql += " INNER JOIN " + m_sSubDetName + " AS d ON m.midx = d.midx";
                sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sSql += " WHERE";
                sSql += " d.midx = " + m_iMidx;
                sSql += " AND d.seq = " + m_iSeq;
            }

            if (m_dtTable_Head != null)
                m_dtTable_Head.Dispose();
            m_dtTable_Head = GVar.Db.GetDataTable(sSql);
            
            // Anything but exactly one row shows a message and closes the window. The callers in
            // Window_ContentRendered check the row count again, because control returns to them
            // after Close.
            if (m_dtTable_Head != null && m_dtTable_Head.Rows.Count == 1)
            {
                m_MainQty = (double)m_dtTable_Head.Rows[0]["qty"];
                // Mode 6 takes the magnitude of the line quantity, so a qty of -5 gives m_MainQty
                // 5.
                if (m_iType == 6)
                {
                    m_MainQty = Math.Abs(m_MainQty);
                }
                
                // For a set line in modes 1 and 5, InitSetMainQty replaces m_MainQty with the
                // summed child quantities.
                if (m_iType == 1 || m_iType == 5)
                {
                    // 세트상품 등록시 세트상품당 수량 계산
                    if(m_dtTable_Head.Rows[0]["set_yn"].ToString() != "0")
                    {
                        InitSetMainQty(GMod.ConvertToInt(m_dtTable_Head.Rows[0]["pcode"]), GMod.ConvertToDouble(m_dtTable_Head.Rows[0]["qty"]));
                    }
                }
                return;
            }

            System.Windows.MessageBox.Show("필요한 자료를 가져오는 실패하였습니다.", "확인"); 
            Close();
        }

        /// <summary>
        /// Builds m_dicSetMainQty from product_set: the quantity of each child product needed for
        /// _qty sets. It then sets m_MainQty to their total. Example: child A with child_qty 2 and
        /// child B with child_qty 3, for _qty 4, gives {A: 8, B: 12} and m_MainQty 20. A
        /// child_pcode listed twice makes Dictionary.Add throw.
        /// </summary>
        void InitSetMainQty(int _pcode, double _qty)
        {
            m_dicSetMainQty = new Dictionary<int, double>();
            string sql = string.Format(@"SELECT * FROM product_set WHERE parent_pcode = {0}", _pcode);
            DataTable dt = GVar.Db.GetDataTable(sql);
            // On a null result the dictionary stays empty and m_MainQty keeps the head quantity.
            if(dt == null)
            {
                return;
            }
            double tmpQty = 0;
            double setqty = 0;
            foreach(DataRow row in dt.Rows)
            {
                tmpQty = GMod.ConvertToDouble(row["child_qty"]) * _qty;
                m_dicSetMainQty.Add(GMod.ConvertToInt(row["child_pcode"]), tmpQty);
                setqty += tmpQty;
            }
            m_MainQty = setqty;
        }
        #endregion
        #region 조건 - 출고/조건 - 이동/등록내역 OR 조건 - 생산 불출
        /// <summary>
        /// 등록된 내역 그리드
        /// </summary>
        void RefreshSheet()
        {
            // Lists the lot rows already registered for this line in m_sTableName; modes 1, 5 and
            // 6 match the line by midx and seq, and mode 2 by midx alone. expriation_seq becomes
            // the primary key, and GetPassQty sums this table's qty.
            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.midx, ";
            if (m_iType == 1 || m_iType == 5 || m_iType == 6)
            {
                sSql += " a.seq, ";
            }
            sSql += " a.pcode, a.expriation_seq,";
            sSql += " a.expriation_date, a.qty,";
            sSql += " a.expriation_midx, a.data_created,";
            sSql += " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sSql += " FROM " + m_sTableName + " AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " WHERE";
            sSql += " a.midx = " + m_iMidx;
            if (m_iType == 1 || m_iType == 5 || m_iType == 6)
            {
                sSql += " AND a.seq = " + m_iSeq;
            }
            sSql += " ORDER BY a.expriation_seq";

            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "expriation_seq");
            dataGrid.ItemsSource = m_dtTable;
            dataGrid.View.Focus();
        }

        void dataGrid_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Fills the unbound type column: a row with an empty or null expriation_midx was
            // entered manually, a row with one was drawn from a stock lot, and in return mode
            // every row shows as automatic.
            if (e.IsGetData && e.Column == col_type_name)
            {
                string sTemp = string.Empty;
                if (m_bReturnYn)
                {
                    sTemp = "자동";
                }
                else if (e.GetListSourceFieldValue("expriation_midx") == DBNull.Value
                    || e.GetListSourceFieldValue("expriation_midx").ToString() == "")
                {
                    sTemp = "수동";
                }
                else
                {
                    sTemp = "자동";
                }
                e.Value = sTemp;
            }
        }
        #endregion

        #region 조건 - 반품
        /// <summary>
        /// 등록된 반품 정보 반한
        /// </summary>
        void RefreshSheetReturn()
        {
            // Loads the expriation_stock rows with in_type 4 that are linked to this line through
            // link_key_mast and link_key_det. The columns are renamed to fit the registered-rows
            // grid: f_qty shows as qty, and the stock row's own midx becomes expriation_seq, which
            // is then the primary key.
            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.link_key_mast AS midx,";
            sSql += " a.link_key_det AS seq,";
            sSql += " a.pcode,";
            sSql += " a.expriation_date, a.f_qty AS qty,";
            sSql += " a.midx AS expriation_seq, a.data_updated,";
            sSql += " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sSql += " FROM " + m_sTableName + " AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " WHERE";
            sSql += " a.in_type = 4";
            sSql += " AND a.link_key_mast = '" + m_iMidx + "'";
            sSql += " AND a.link_key_det = '" + m_iSeq + "'";
            sSql += " ORDER BY a.expriation_date";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSql);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "expriation_seq");
            dataGrid.ItemsSource = m_dtTable;
            dataGrid.View.Focus();

            // 저장 안할 경우 대비
            BackupReturnTable = m_dtTable.Copy();
        }
        #endregion

        #region Datatable 주기능 후 남은 내역
        /// <summary>
        /// 주기능 후 남은 내역
        /// </summary>
        void RefreshSheet_Insert()
        {
            // The midx = -1 filter yields an empty table unless some row carries that key, leaving
            // the column schema of m_sTableName for InsertManual to clone.
            string sSql = string.Empty;
            sSql = "SELECT * FROM " + m_sTableName + " AS a WHERE a.midx = -1";
            m_dtTable_Insert = GVar.Db.GetDataTable(sSql);
        }
        #endregion

        #region 기본 지불가능한 내역
        /// <summary>
        /// 기본 지불가능한 내역
        /// </summary>
        void RefreshSheet_Base()
        {
            // Lists the expriation_stock lots that still have c_qty left and match the source line
            // on pcode, ocode and scode, plus rcode and rccode with the WMS add-on. The inner
            // subquery supplies those keys from the source line; for a set in modes 1 and 5 its
            // pcode is replaced by the child chosen in cmbProd. sale_qty is a constant 0 on every
            // row.
            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.midx,";
            sSql += " a.dealdate, a.pcode,";
            sSql += " a.c_qty AS qty, a.in_type, a.expriation_date,";
            sSql += " p.name AS pname, p.norm AS pnorm, p.code1 AS pcode1";
            sSql += " , 0 as sale_qty ";
            sSql += " FROM expriation_stock AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";            
            sSql += " INNER JOIN";
            sSql += " (";
            if (m_iType == 1)
            {
                // 매출
                sSql += " SELECT";
                if (m_bSetYn)
                {
                    sSql += string.Format(" {0} as pcode", cmbProd.SelectedValue);
                }
                else
                {
                    sSql += " d.pcode";
                }
                sSql += ", m.ocode, d.scode";
                if (GVar.ConfigDB.AddonWms) //WMS
                {
                    sSql += " , d.rcode, d.rccode";
                }
                sSql += " FROM sale_m AS m";
                sSql += " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sSql += " WHERE";
                sSql += " d.midx = " + m_iMidx;
                sSql += " AND d.seq = " + m_iSeq;

            }
            else if (m_iType == 6)
            {
                sSql += " SELECT";
                sSql += " d.pcode";
                sSql += ", m.ocode, d.scode";
                if (GVar.ConfigDB.AddonWms) //WMS
                {
                    sSql += " , d.rcode, d.rccode";
                }
                sSql += " FROM buy_m AS m";
                sSql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
                sSql += " WHERE";
                sSql += " d.midx = " + m_iMidx;
                sSql += " AND d.seq = " + m_iSeq;
            }
            else if (m_iType == 5)
            {
                sSql += " SELECT";
                
                if(m_bSetYn)
                {
                    sSql += string.Format(" {0} as pcode", cmbProd.SelectedValue);
                }
                else
                {
                    sSql += " d.pcode";
                }
                sSql += ", m.ocode, d.scode";
                if (GVar.ConfigDB.AddonWms) //WMS
                {
                    sSql += " , d.rcode, d.rccode";
                }
                sSql += " FROM makelist_m AS m";
                sSql += " INNER JOIN makelist_d AS d ON m.midx = d.midx";
                sSql += " WHERE";
                sSql += " d.midx = " + m_iMidx;
                sSql += " AND d.seq = " + m_iSeq;
                                
            }
            else
            {
                //이동
                sSql += " SELECT";
                // Mode 2 aliases the _o columns of stock_move to ocode, scode, rcode and rccode,
                // so the outer join condition below is the same for every mode.
                sSql += " a.pcode, a.ocode_o AS ocode, a.scode_o AS scode";
                if (GVar.ConfigDB.AddonWms) //WMS
                {
                    sSql += " , a.rcode_o AS rcode, a.rccode_o AS rccode";
                }
                sSql += " FROM stock_move AS a";
                sSql += " WHERE";
                sSql += " a.nidx = " + m_iMidx;
            }

            sSql += " ) AS s ON a.pcode = s.pcode AND a.ocode = s.ocode AND a.scode = s.scode";
            if (GVar.ConfigDB.AddonWms) //WMS
            {
                sSql += " AND a.rcode = s.rcode AND a.rccode = s.rccode";
            }
            sSql += " WHERE";
            sSql += " a.c_qty > 0";

            // Earliest expriation_date first, then in_type and midx, so the lots that expire
            // soonest sit at the top of the grid.
            sSql += " ORDER BY a.expriation_date ASC, a.in_type, a.midx";

            if (m_dtTable_Base != null)
                m_dtTable_Base.Dispose();

            m_dtTable_Base = GVar.Db.GetDataTable(sSql);
            // midx is the stock row key; the automatic assignment methods build their IN list from
            // the midx of the selected rows.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Base, "midx");
            dataGrid_Base.ItemsSource = m_dtTable_Base;
        }

        void dataGrid_Base_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Maps in_type codes 1 to 5 to display labels for the type column; a null or any other
            // code shows an empty string.
            if (e.IsGetData && e.Column == colb_type_name)
            {
                string sTemp = string.Empty;
                if (e.GetListSourceFieldValue("in_type") != DBNull.Value)
                {
                    int iTemp = System.Convert.ToInt32(e.GetListSourceFieldValue("in_type"));
                    if (iTemp == 1)
                    {
                        sTemp = "매입";
                    }
                    else if (iTemp == 2)
                    {
                        sTemp = "창고이동";
                    }
                    else if (iTemp == 3)
                    {
                        sTemp = "재고조정";
                    }
                    else if (iTemp == 4)
                    {
                        sTemp = "매출반품";
                    }
                    else if (iTemp == 5)
                    {
                        sTemp = "생산";
                    }
                }
                e.Value = sTemp;
            }
        }
        #endregion

        #region Buttons

        #region btnDel_Click 삭제
        /// <summary>
        /// Deletes the selected registered rows after DelValidation has trimmed the selection.
        /// Outside return mode both grids are then reloaded from the database; in return mode the
        /// rows were only dropped from m_dtTable.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!DelValidation())
                return;

            /*  삭제  */
            if (DeleteDetail() > 0)
            {
                if (m_iType != 3)
                {
                    RefreshSheet_Base();
                    RefreshSheet();
                }
                m_bChangeYn = true;
            }
        }
        int DeleteDetail()
        {
            // Asks for confirmation with the selection count; answering No clears the selection
            // and returns 0. Each selected row is deleted through the ExpriationStockTable call
            // for its mode, and only calls reporting success are counted. Returns the number of
            // rows removed.
            int iDelCnt = 0;    //삭제건수

            var sTitle = Properties.Resources.Str02600;
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid.SelectedItems.Count), sTitle) == MessageBoxResult.No)
            {
                dataGrid.UnselectAll();
                return 0;
            }

            ProgressDialog dlg = null;
            dlg = new ProgressDialog();
            dlg.Show(Owner, Properties.Resources.Str04026, dataGrid.SelectedItems.Count);

            List<DataRow> dt_del = new List<DataRow>();
            foreach (DataRowView srow in dataGrid.SelectedItems)
            {
                if (m_iType == 1)
                {
                    /*	출고내역	*/
                    if (ExpriationStockTable.DeleteSaleExpriation(
                        GVar.Db,
                        srow.Row["midx"].ToString(),
                        srow.Row["seq"].ToString(),
                        srow.Row["expriation_seq"].ToString()
                        )
                    )
                    {
                        iDelCnt++;
                    }
                }
                else if (m_iType == 2)
                {
                    /*	이동내역	*/
                    if (ExpriationStockTable.DeleteMoveExpriation(
                        GVar.Db,
                        srow.Row["midx"].ToString(),
                        srow.Row["expriation_seq"].ToString()
                        )
                    )
                    {
                        iDelCnt++;
                    }
                }
                else if (m_iType == 6)
                {
                    // 매입출고내역
                    if (ExpriationStockTable.DeleteBuyExpriation(
                            GVar.Db,
                            srow.Row["midx"].ToString(),
                            srow.Row["seq"].ToString(),
                            srow.Row["expriation_seq"].ToString()
                        )
                    )
                    {
                        iDelCnt++;
                    }
                }

                // 생산내역
                if (m_iType == 5)
                {
                    /*	생산내역	*/
                    if (ExpriationStockTable.DeleteMakeExpriation(
                        GVar.Db,
                        srow.Row["midx"].ToString(),
                        srow.Row["seq"].ToString(),
                        srow.Row["expriation_seq"].ToString()
                        )
                    )
                    {
                        iDelCnt++;
                    }
                }

                // Return rows are only collected inside the loop; they are removed afterwards,
                // inside BeginDataUpdate/EndDataUpdate, so the selection being enumerated stays
                // unchanged.
                if (m_iType == 3)
                {
                    dt_del.Add(srow.Row);
                }

                if (dlg != null) dlg.Increase();
            }

            // 반품내역은 화면에서만 제거
            if (m_iType == 3)
            {
                dataGrid.BeginDataUpdate();
                foreach (var row in dt_del)
                {
                    m_dtTable.Rows.Remove(row);
                }
                // For returns the count is the number of rows taken out of m_dtTable, not a
                // database result.
                iDelCnt = dt_del.Count;
                dt_del.Clear();
                dt_del = null;
                dataGrid.EndDataUpdate();
            }

            if (dlg != null) dlg.Close();

            if (iDelCnt > 0)
            {
                FloatMsg.Show(iDelCnt.ToString() + "건의 내역이 삭제되었습니다.", this);
            }
            return iDelCnt;
        }

        bool DelValidation()
        {
            // Blocks deletion when nothing is loaded or selected, then unselects rows that may not
            // be deleted. It fails only if no selection remains afterwards. Mode 1 excludes drawn
            // rows once a sale_d row points back to this line through origin_midx and origin_seq.
            // Mode 2 excludes rows for which DBCheckUpdateOrDeleteYn returns false.
            int iQtyCnt = 0;
            if (m_dtTable == null)
            {
                MessageBox.Show("조회된 내역이 없습니다.", "확인");
                return false;
            }
            if (dataGrid.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            /*	내역 체크	*/
            foreach (var obj in dataGrid.SelectedItems)
            {
                DataRowView drv = (DataRowView)obj;
                iQtyCnt++;
            }

            if (iQtyCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }

            /*  소비기한 출고,이동에 연결된 내역이 있는지 체크   //출고인 경우만 체크. 이동 내역은 원본이 없으니..*/
            bool bSaleChkFlag = false;
            bool bWarnningYn = false;
            string sResult = string.Empty;
            string sResult2 = string.Empty;


            if (m_iType == 1)
            {
                var selectedHandles = dataGrid.GetSelectedRowHandles();
                foreach (var dataRowHandle in selectedHandles)
                {
                    var selectedRow = (DataRowView)dataGrid.GetRow(dataRowHandle);

                    // Only rows drawn from stock (expriation_midx set) are checked. Every row in
                    // m_dtTable shares this line's midx and seq, so after the first hit
                    // bSaleChkFlag is set, and each further drawn row is flagged without another
                    // query.
                    if (selectedRow["midx"] != null && !selectedRow["midx"].ToString().Equals(string.Empty) && selectedRow["expriation_midx"].ToString() != "")
                    {
                        if (!bSaleChkFlag)
                        {
                            var dr = GVar.Db.GetDataRow(string.Format("SELECT midx, seq FROM {0} WHERE origin_midx = {1} AND origin_seq = {2}", "sale_d", selectedRow["midx"].ToString(), selectedRow["seq"].ToString()));
                            if (dr != null) //참조 내역이 있다. (do, db에서도 체크하므로.) db에서 처리하는 시간을 줄이기 위해 미리 처리함.
                            {
                                bWarnningYn = true;
                                if (sResult2 == "")
                                {
                                    // Offending rows are remembered by row handle in a comma list,
                                    // which is split below to unselect them.
                                    sResult2 = dataRowHandle.ToString();
                                }
                                else
                                {
                                    sResult2 = sResult2 + "," + dataRowHandle;
                                }
                                bSaleChkFlag = true;
                            }
                        }
                        else
                        {
                            bWarnningYn = true;
                            if (sResult2 == "")
                            {
                                sResult2 = dataRowHandle.ToString();
                            }
                            else
                            {
                                sResult2 = sResult2 + "," + dataRowHandle;
                            }
                        }
                    }
                }
            }
            else if (m_iType == 2)
            {
                var selectedHandles = dataGrid.GetSelectedRowHandles();
                foreach (var dataRowHandle in selectedHandles)
                {
                    var selectedRow = (DataRowView)dataGrid.GetRow(dataRowHandle);

                    if (selectedRow["midx"] != null 
                        && !selectedRow["midx"].ToString().Equals(string.Empty) 
                        && !DbObject.ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, m_iType, out sResult, selectedRow.Row["midx"].ToString()))
                    {
                        bWarnningYn = true;
                        if (sResult2 == "")
                        {
                            sResult2 = dataRowHandle.ToString();
                        }
                        else
                        {
                            sResult2 = sResult2 + "," + dataRowHandle;
                        }
                    }
                }
            }

            // One message per call explains the exclusion. The remembered handles are then
            // unselected, and deletion goes on with whatever is still selected.
            if (bWarnningYn)
            {
                if(m_iType == 1)
                {
                    MessageBox.Show("반품과 연결된 자료는 [삭제]에서 제외됩니다.", "확인");
                }
                else
                {
                    MessageBox.Show("소비기한 출고내역이 있는상품은 [삭제]에서 제외됩니다.", "확인");
                }                
                if (sResult2 != "")
                {                    
                    var arrHandle = sResult2.Split(',');
                    for (int i = 0; i < arrHandle.Length; i++)
                    {
                        dataGrid.UnselectItem(int.Parse(arrHandle[i]));
                    }
                }
                if (dataGrid.SelectedItems.Count == 0)
                {                    
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region btnManualHelp_Click
        private void btnManualHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("수동 입력은 소비기한 이력만 기록하는 기능입니다.\n" +
                "실제 소비기한 재고는 추가되거나 차감되지 않습니다.\n" +
                "(창고이동 시 입고 창고에 소비기한 재고가 생성되지 않으며, 매출 등록 시 선택할 수 없습니다.)"
                + "\n\n실제 재고로 관리하려면 '[소비기한상품] 재고조정'으로 등록하세요.");
        }

        #endregion

        #region btnAdd_Click 수동입력
        private void txt_Qty_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the quantity box is what submits a manual entry.
            if (e.Key == Key.Return)
            {
                InsertManual();
            }
        }

        void InsertManual()
        {
            // Builds one row in a clone of m_dtTable_Insert from this line's keys, the picked date
            // and the typed quantity, and passes it to InsertSaleOrMoveManual. Modes 1 and 6 set
            // midx and seq and use the chosen child when m_bSetYn is set; mode 2 sets midx only.
            // On success, InsertAfter adds the stored row to the grid.
            if (!InsertValidation())
                return;

            DataTable dtInsert = null;
            dtInsert = m_dtTable_Insert.Clone();
            DataRow drInsert = dtInsert.NewRow();
            if (m_iType == 1 || m_iType == 6)
            {
                drInsert["midx"] = m_iMidx;
                drInsert["seq"] = m_iSeq;
                if (!m_bSetYn)
                {
                    drInsert["pcode"] = m_dtTable_Head.Rows[0]["pcode"].ToString();
                }
                else
                {
                    drInsert["pcode"] = cmbProd.SelectedValue.ToString();
                }
                drInsert["expriation_date"] = dtpExpriation_date.DateTime;
                drInsert["qty"] = double.Parse(txt_Qty.Text);
            }
            else if (m_iType == 2)
            {
                drInsert["midx"] = m_iMidx;
                drInsert["pcode"] = m_dtTable_Head.Rows[0]["pcode"].ToString();
                drInsert["expriation_date"] = dtpExpriation_date.DateTime;
                drInsert["qty"] = double.Parse(txt_Qty.Text);
            }
            dtInsert.Rows.Add(drInsert);
            if (ExpriationStockTable.InsertSaleOrMoveManual(GVar.Db, dtInsert.Rows[0], m_iType))
            {
                InsertAfter(dtInsert.Rows[0]);
                m_bChangeYn = true;
            }
        }

        bool InsertValidation()
        {
            // Zero or negative quantities are refused; the box is then reset to 0 and focused.
            if (GMod.ConvertToDouble(txt_Qty.Text) <= 0)
            {
                MessageBox.Show("수동입력수량은 0 이상이어야 합니다.", "확인");
                txt_Qty.Text = "0";
                txt_Qty.Focus();
                return false;
            }
            return true;
        }

        void InsertAfter(DataRow _nRow)
        {
            // Reads back the inserted row joined with product_m, matched by the expriation_seq
            // that _nRow holds after the insert call, and imports it into m_dtTable so the grid
            // shows it without a full reload. If nothing is found, the grid is left unchanged.
            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.midx, ";
            if (m_iType == 1 || m_iType == 6)
                sSql += " a.seq, ";
            sSql += " a.pcode, a.expriation_seq,";
            sSql += " a.expriation_date, a.qty,";
            sSql += " a.expriation_midx, a.data_created,";
            sSql += " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sSql += " FROM " + m_sTableName + " AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sSql += " WHERE";
            sSql += " a.midx = " + m_iMidx;
            if (m_iType == 1 || m_iType == 6)
                sSql += " AND a.seq = " + m_iSeq;
            sSql += " AND a.expriation_seq = " + _nRow["expriation_seq"].ToString();

            DataRow dr = GVar.Db.GetDataRow(sSql);
            if (dr == null) return;
            m_dtTable.ImportRow(dr);
        }

        #endregion

        #region btnAdd_Click 자동입력

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Automatic assignment from the selected lots: modes 1, 5 and 6 use
            // AutoAddSaleExpriation, and mode 2 uses AutoAddMoveExpriation.
            if (!isValidAdd())
            {
                return;
            }
            //자동 등록처리
            if (m_iType == 1 || m_iType == 5 || m_iType == 6) //출고등록 or 생산 불출등록 or 매입 출고 
            {
                AutoAddSaleExpriation();
            }
            else if (m_iType == 2)
            {
                AutoAddMoveExpriation();
            }
        }

        bool isValidAdd()
        {
            // Requires loaded lots, at least one selected lot, and a positive open quantity from
            // GetPassQty.
            if (m_dtTable_Base == null)
            {
                MessageBox.Show("추가할 자료가 없습니다.", "확인");
                return false;
            }

            if (m_dtTable_Base.Rows.Count == 0)
            {
                MessageBox.Show("추가할 자료가 없습니다.", "확인");
                return false;
            }

            if (dataGrid_Base.SelectedItems.Count == 0)
            {
                MessageBox.Show("추가할 자료를 선택하여 주십시오.", "확인");
                return false;
            }

            if (GetPassQty() <= 0)
            {
                MessageBox.Show("출고수량 모두 추가되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        double GetPassQty()
        {
            // Returns the quantity not yet covered: the target minus the qty summed over
            // m_dtTable. For a set, only rows of the child chosen in cmbProd are summed, and the
            // target is that child's m_dicSetMainQty entry, so the chosen pcode must be a key
            // there. Example: m_MainQty 10 with registered rows of 3 and 4 gives 3; an empty table
            // gives 10.
            double dResult = 0;
            double mainQty = 0;
            if (m_dtTable == null)
            {
                dResult = 0;
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                var strFilter = string.Empty;
                if (m_bSetYn)
                {
                    strFilter = string.Format("pcode = {0}", cmbProd.SelectedValue);
                }
                // With an empty filter string Compute sums qty over every row.
                dResult = GMod.ConvertToDouble(m_dtTable.Compute("SUM(qty)", strFilter));
            }
            else
            {
                dResult = 0;
            }

            if (m_bSetYn)
            {
                mainQty = m_dicSetMainQty[GMod.ConvertToInt(cmbProd.SelectedValue)] - dResult;
            }
            else
            {
                mainQty = m_MainQty - dResult;
            }

            return mainQty;
        }

        /// <summary>
        /// 자동출고	
        /// </summary>
        void AutoAddSaleExpriation()
        {
            // Spends the open quantity across the selected lots in the order the query returns
            // them; each lot gives the smaller of its c_qty and what is still open. Its stock is
            // first reduced with DBUpdateJego, then the assignment row is inserted into
            // m_sTableName; if the insert fails, a negative DBUpdateJego reverses the reduction.
            // Example: 6 open, lots with 4 and 5 left: the first gives 4, the second 2, and the
            // loop stops at 0.
            bool bSelectYn = false;
            string selectedRow = string.Empty;
            string selectedString = string.Empty;
            double dPassQty = 0;
            double dWorkQty = 0;
            string sDealDate = string.Empty;
            string sExpDate = string.Empty;

            dPassQty = GetPassQty();

            foreach (var obj in dataGrid_Base.SelectedItems)
            {
                DataRowView drv = (DataRowView)obj;
                if (selectedString == "")
                {
                    selectedString = drv["midx"].ToString();
                }
                else
                {
                    selectedString = selectedString + "," + drv["midx"].ToString();
                }
            }

            //DB에서 가져오기
            selectedRow = "SELECT a.* FROM expriation_stock AS a";
            selectedRow += " WHERE";
            selectedRow += " a.midx in ( " + selectedString + ")";
            selectedRow += " AND a.c_qty > 0";

            // The selected lots are re-read from the database with c_qty > 0, so lots emptied
            // since the grid was loaded drop out; the midx values go in as a comma list for the IN
            // clause.
            DataTable dtExp_stock = GVar.Db.GetDataTable(selectedRow);
            if (dtExp_stock != null && dtExp_stock.Rows.Count > 0)
            {
                //구하고자 하는 조건 (2)
                string filterExpr = string.Empty;
                filterExpr = " c_qty > 0";

                DataRow[] foundRows = dtExp_stock.Select(filterExpr, "");
                if (foundRows.Length == 0)
                {
                    MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                    RefreshSheet_Base();
                    return;
                }
                dWorkQty = 0;
                for (int m = 0; m < foundRows.Length; m++)
                {
                    sDealDate = foundRows[m]["expriation_date"].ToString();
                    dWorkQty = (double)foundRows[m]["c_qty"];
                    // A lot gives all of its c_qty unless the open quantity is smaller.
                    if (dPassQty <= dWorkQty)
                    {
                        dWorkQty = dPassQty;
                    }
                    if (DbObject.ExpriationStockTable.DBUpdateJego(GVar.Db, foundRows[m]["midx"].ToString(), dWorkQty))
                    {
                        if (!DbObject.ExpriationStockTable.InsertSaleProduct(
                                GVar.Db,
                                GMod.ConvertToInt(m_dtTable_Head.Rows[0]["midx"]),
                                GMod.ConvertToInt(m_dtTable_Head.Rows[0]["seq"]),
                                GMod.ConvertToInt(foundRows[m]["pcode"]),
                                foundRows[m],
                                dWorkQty,
                                m_sTableName
                            )
                        )
                        {
                            // insert 실패 시 되돌림
                            ExpriationStockTable.DBUpdateJego(GVar.Db, foundRows[m]["midx"].ToString(), -1 * dWorkQty);
                        }
                        // bSelectYn turns true once a stock update succeeds, even if the insert is
                        // then reversed, so the grids are reloaded in either case.
                        bSelectYn = true;
                    }
                    // The local c_qty and the open quantity both drop by the slice taken; the
                    // exact comparison with 0 ends the loop once the open quantity is used up.
                    foundRows[m]["c_qty"] = (double)foundRows[m]["c_qty"] - dWorkQty;
                    dtExp_stock.AcceptChanges();

                    dPassQty = dPassQty - dWorkQty;
                    if (dPassQty == 0)
                    {
                        break;
                    }
                }
            }

            // Reloading both grids lets the lot list and the next GetPassQty call see the new
            // assignments.
            if (bSelectYn)
            {
                // DataTable 갱신
                RefreshSheet_Base();
                RefreshSheet();
                m_bChangeYn = true;
            }
        }

        /// <summary>
        /// 자동이동
        /// </summary>
        void AutoAddMoveExpriation()
        {
            // Runs the same allocation loop as AutoAddSaleExpriation, but records each slice with
            // InsertMoveProduct. That call receives the whole stock_move head row instead of
            // separate midx, seq and pcode values.
            bool bSelectYn = false;
            string selectedRow = string.Empty;
            string selectedString = string.Empty;
            double dPassQty = 0;
            double dWorkQty = 0;
            string sDealDate = string.Empty;
            string sExpDate = string.Empty;

            dPassQty = GetPassQty();

            foreach (var obj in dataGrid_Base.SelectedItems)
            {
                DataRowView drv = (DataRowView)obj;
                if (selectedString == "")
                {
                    selectedString = drv["midx"].ToString();
                }
                else
                {
                    selectedString = selectedString + "," + drv["midx"].ToString();
                }
            }

            //DB에서 가져오기
            selectedRow = "SELECT a.* FROM expriation_stock AS a";
            selectedRow += " WHERE";
            selectedRow += " a.midx in ( " + selectedString + ")";
            selectedRow += " AND a.c_qty > 0";

            DataTable dtExp_stock = GVar.Db.GetDataTable(selectedRow);
            if (dtExp_stock != null && dtExp_stock.Rows.Count > 0)
            {
                //구하고자 하는 조건 (2)
                string filterExpr = string.Empty;
                filterExpr = " c_qty > 0";

                DataRow[] foundRows = dtExp_stock.Select(filterExpr, "");
                if (foundRows.Length == 0)
                {
                    MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                    RefreshSheet_Base();
                    return;
                }
                dWorkQty = 0;
                for (int m = 0; m < foundRows.Length; m++)
                {
                    sDealDate = foundRows[m]["expriation_date"].ToString();
                    dWorkQty = (double)foundRows[m]["c_qty"];
                    if (dPassQty <= dWorkQty)
                    {
                        dWorkQty = dPassQty;
                    }
                    if (DbObject.ExpriationStockTable.DBUpdateJego(GVar.Db, foundRows[m]["midx"].ToString(), dWorkQty))
                    {
                        if (!DbObject.ExpriationStockTable.InsertMoveProduct(GVar.Db, m_dtTable_Head.Rows[0], foundRows[m], dWorkQty))
                        {
                            // insert 실패 시 되돌림
                            ExpriationStockTable.DBUpdateJego(GVar.Db, foundRows[m]["midx"].ToString(), -1 * dWorkQty);
                        }
                        bSelectYn = true;
                    }
                    foundRows[m]["c_qty"] = (double)foundRows[m]["c_qty"] - dWorkQty;
                    dtExp_stock.AcceptChanges();

                    dPassQty = dPassQty - dWorkQty;
                    if (dPassQty == 0)
                    {
                        break;
                    }
                }
            }

            if (bSelectYn)
            {
                // DataTable 갱신
                RefreshSheet_Base();
                RefreshSheet();
                m_bChangeYn = true;
            }
        }

        #endregion

        #region colb_sale_qty_Validate  
        private void colb_sale_qty_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Handles a quantity typed into the sale_qty cell of one available lot. Zero or less
            // just reloads the lot grid, and more than GetPassQty is refused with a message.
            // Otherwise the amount is drawn from that single lot and recorded with
            // InsertSaleProduct into m_sTableName in every mode. Example: 6 open, 4 typed, and the
            // lot has 10 left, so 4 is taken.
            bool bSelectYn = false;
            double dInputQty = GMod.ConvertToDouble(e.Value);

            double dWorkQty = 0;
            string sDealDate = string.Empty;
            string sExpDate = string.Empty;

            //자동 등록처리
            DataRowView currentRow = (DataRowView)dataGrid_Base.GetRow(e.RowHandle);
            // Reloading the lot grid brings sale_qty back to 0, so the typed value does not stay
            // in the cell.
            if (dInputQty <= 0)
            {
                RefreshSheet_Base();
                return;
            }

            double dPassQty = 0;
            dPassQty = GetPassQty();
            if (dInputQty > dPassQty)
            {
                MessageBox.Show("출고수량을 초과해서 등록할 수 없습니다. 수량을 확인하세요.", "확인");
                RefreshSheet_Base();
                return;
            }

            //DB에서 가져오기
            string selectedRow = string.Empty;
            selectedRow = "SELECT a.* FROM expriation_stock AS a";
            selectedRow += " WHERE";
            // Only the lot behind the edited row is re-read, selected by its midx.
            selectedRow += " a.midx = " + currentRow["midx"].ToString();
            selectedRow += " AND a.c_qty > 0";

            DataTable dtExp_stock = GVar.Db.GetDataTable(selectedRow);
            if (dtExp_stock != null && dtExp_stock.Rows.Count > 0)
            {
                //구하고자 하는 조건 (2)
                string filterExpr = string.Empty;
                filterExpr = " c_qty > 0";

                DataRow[] foundRows = dtExp_stock.Select(filterExpr, "");
                if (foundRows.Length == 0)
                {
                    MessageBox.Show("선택한 입고내역이 모두 출고되었습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
                    RefreshSheet_Base();
                    return;
                }
                dWorkQty = 0;
                for (int m = 0; m < foundRows.Length; m++)
                {
                    sDealDate = foundRows[m]["expriation_date"].ToString();
                    dWorkQty = (double)foundRows[m]["c_qty"];
                    // If the lot holds less than was typed, only its c_qty is taken; with a single
                    // lot the loop then ends, and the rest stays unassigned.
                    if (dInputQty <= dWorkQty)
                    {
                        dWorkQty = dInputQty;
                    }
                    if (DbObject.ExpriationStockTable.DBUpdateJego(GVar.Db, foundRows[m]["midx"].ToString(), dWorkQty))
                    {
                        if (!DbObject.ExpriationStockTable.InsertSaleProduct(
                                GVar.Db,
                                GMod.ConvertToInt(m_dtTable_Head.Rows[0]["midx"]),
                                GMod.ConvertToInt(m_dtTable_Head.Rows[0]["seq"]),
                                GMod.ConvertToInt(foundRows[m]["pcode"]),
                                foundRows[m],
                                dWorkQty,
                                m_sTableName
                            )
                        )
                        {
                            // insert 실패 시 되돌림
                            ExpriationStockTable.DBUpdateJego(GVar.Db, foundRows[m]["midx"].ToString(), -1 * dWorkQty);
                        }
                        bSelectYn = true;
                    }
                    foundRows[m]["c_qty"] = (double)foundRows[m]["c_qty"] - dWorkQty;
                    dtExp_stock.AcceptChanges();
                    dInputQty = dInputQty - dWorkQty;
                    if (dInputQty == 0)
                    {
                        break;
                    }
                }
            }

            if (bSelectYn)
            {
                // DataTable 갱신
                RefreshSheet_Base();
                RefreshSheet();
                m_bChangeYn = true;
            }
        }
        #endregion

        private void btnReturnReset_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the return rows with the lots of the original sale line and marks the
            // window as changed. It also enables editing of the qty column, where col_qty_Validate
            // bounds the entries by max_qty.
            ResetReturnRefreshSheet();
            m_bChangeYn = true;
            dataGrid.Columns["qty"].AllowEditing = DevExpress.Utils.DefaultBoolean.True;
        }

        void ResetReturnRefreshSheet()
        {
            // Finds the sale_d row with slip_type 10 and this midx and seq, and joins through its
            // origin_midx and origin_seq to the sale_d_expriation rows of the line it came from.
            // Each lot's qty is copied to max_qty as the upper bound. Unlike RefreshSheetReturn,
            // this sets no primary key on the new table.
            string sSql = string.Empty;
            sSql += "SELECT d.midx, d.seq, e.pcode, e.expriation_date, e.qty, e.qty AS max_qty, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm";
            sSql += " FROM ((sale_d_expriation AS e";
            sSql += " INNER JOIN sale_d AS d ON (e.midx = d.origin_midx AND e.seq = d.origin_seq))";
            sSql += " INNER JOIN product_m AS p ON e.pcode = p.code)";
            sSql += string.Format(" WHERE d.slip_type = {0} AND d.midx = {1} AND d.seq = {2}", 
                10, m_iMidx, m_iSeq);
            sSql += " ORDER BY e.expriation_seq";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSql);
            dataGrid.ItemsSource = m_dtTable;
            dataGrid.View.Focus();
        }

        #region col_qty_Validate 반품 체크
        private void col_qty_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Rejects a return quantity above the row's max_qty, a column that only rows loaded by
            // ResetReturnRefreshSheet carry.
            var view = tableView;

            var drv = e.Row as DataRowView;
            double dInputQty = GMod.ConvertToDouble(e.Value);
            double dMaxQty = GMod.ConvertToDouble(drv.Row["max_qty"]);

            if (dInputQty > dMaxQty)
            {
                MsgBox.ShowError(string.Format("해당 내역의 최대수량은 {0} 입니다.", dMaxQty));
                e.IsValid = false;
            }

            // 커밋 오류 수정
            if (!e.IsValid && view.ActiveEditor != null)
            {
                // When the value is refused, the active editor is set back to the cell's previous
                // value, so the rejected entry is not committed.
                view.ActiveEditor.EditValue = e.CellValue;
            }
        }
        #endregion

        bool SaveReturnTable()
        {
            // Copies the current return rows to NewReturnTable, replacing it even when the table
            // is empty. Then it sets ProductReturnQty to the negated qty total; each qty must be a
            // non-null double for Field<double>. An empty table returns false and leaves
            // ProductReturnQty unchanged. Example: rows with qty 2 and 3 give -5.
            NewReturnTable = m_dtTable.Copy();
            if (NewReturnTable.Rows.Count > 0)
            {
                ProductReturnQty = NewReturnTable.AsEnumerable().Sum(row => row.Field<double>("qty")) * -1;
            }
            else
            {
                return false;
            }
            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // m_bChangeYn is cleared before the result is set, so Window_Closing does not turn the
            // result into true.
            m_bChangeYn = false;
            DialogResult = false;
        }
        /// <summary>
        /// Set by Window_ContentRendered when the source product is a set; it switches the lot
        /// query, manual inserts and GetPassQty to the child chosen in cmbProd.
        /// </summary>
        private bool m_bSetYn;
        /// <summary>
        /// Built by InitSetMainQty with the quantity of each child needed for the whole line; null
        /// until that method runs.
        /// </summary>
        Dictionary<int, double> m_dicSetMainQty; // <child_pcode, child_qty>
        /// <summary>
        /// The total the lots must cover: the head line's qty, or for a set the sum of the child
        /// quantities.
        /// </summary>
        double m_MainQty;
        #endregion

        private void cmbProd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reloads when the user picks another set child, so the lot list follows the new
            // child; a selection with no removed item, such as the first one, is ignored.
            if (e.RemovedItems.Count == 0) return;

            if (m_bReturnYn)
            {
                RefreshSheetReturn();
            }
            else
            {
                RefreshSheet_Base();
                RefreshSheet();
            }
        }
    }
    #endregion
}
