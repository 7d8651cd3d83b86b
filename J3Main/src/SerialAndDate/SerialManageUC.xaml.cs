/*
 * Shows serial-tracked products for the login office and a chosen storehouse and lets the user
 * view, add, edit and delete each product's serial numbers. A category tree on the left is built
 * from product_category, and its selection filters the product grid (dataGrid1) through
 * Select_Base. Selecting a product in dataGrid1 loads its serial rows into dataGrid2 through
 * UpdateExpirationDataList. Edits in dataGrid2 are written straight to serial_m and serial_d, and
 * each cached row is then marked accepted. Grid queries stay blocked by m_bRefreshSheetYn until
 * ContentRendered has run, and Search_type stops tree rebuilds from starting a query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using J3Main.DbObject;
using MjLib;
using J3Main.Properties;
using J3Main.BaseClasses;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using WindowsBase = System.Windows;

namespace J3Main.SerialAndDate
{
    /// <summary>
    /// SerialManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SerialManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table object for products; its TableName supplies the table for the total row count
        /// taken in Window_ContentRendered.
        /// </summary>
        ProductTable m_dbObject;

        /// <summary>
        /// Product rows bound to dataGrid1, rebuilt by each Select_Base call; the previous table is
        /// disposed before it is replaced.
        /// </summary>
        DataTable m_dtTable = null;
        IConfigManager m_cfgForm;   //사용자폼설정
        IConfigManager m_cfgGrid;   //사용자그리드설정
        FindSetupWindow m_FindSetupWindow;
        bool m_bRefreshSheetYn = false;      //생성자에서 false, ContentRendered에서 true
        /// <summary>
        /// Total number of products except code 1, shown by RefreshDataCount; it stays -1 until
        /// Window_ContentRendered fills it.
        /// </summary>
        int m_countAll = -1;

        /// <summary>
        /// Hidden root whose Children collection is the tree's ItemsSource; its first child is the
        /// node that shows all categories.
        /// </summary>
        private TreeDataObject _dataRoot;
        /// <summary>
        /// Flat list of every tree node in the order it was added, with the all-categories node at
        /// index 0. CreateAndAddNode finds a parent by using the query's parent_code as an index
        /// into this list.
        /// </summary>
        private ObservableCollection<TreeDataObject> _dataList;
        /// <summary>
        /// Next index in _dataList for the fixed nodes that RefreshTree adds; it is reset to 0 on
        /// every rebuild.
        /// </summary>
        private int _currentId = 0;
        /// <summary>
        /// Id of the tree node selected before refresh_tree rebuilds the tree, so that node can be
        /// selected again afterwards. It keeps its old value when nothing is selected.
        /// </summary>
        private int _self_code = 0;
        /// <summary>
        /// Category names, with counts, from the last FindItem query; FindAll checks headers
        /// against it.
        /// </summary>
        private string[] m_ProductCategory;

        /// <summary>
        /// While false, trvProt_SelectedItemChanged neither saves the selection nor queries.
        /// refresh_tree clears it while the tree is rebuilt and sets it again afterwards.
        /// </summary>
        private bool Search_type;

        private bool bArrayUse = false;

        /// <summary>
        /// Serial rows of the product selected in dataGrid1, bound to dataGrid2; EditData and the
        /// serial validation handler change it in place.
        /// </summary>
        DataTable m_dtTableExpirationDate = null;

        /// <summary>
        /// Stock quantity minus the number of serial rows loaded for the selected product, i.e. how
        /// many units have no serial row yet.
        /// </summary>
        double m_EmptyCount = 0;

        /// <summary>
        /// Set to false on every key press in the serial grid and to true once EditData has found a
        /// selected product.
        /// </summary>
        bool mIsOverCheck = false;
        /// <summary>
        /// Set to true by any key press in the serial grid.
        /// </summary>
        bool mCheckInputKey = false;

        Stopwatch sw1 = new Stopwatch();

        public SerialManageUC()
        {
            // The XAML controls must exist before any later step here refers to them.
            InitializeComponent();

            //테이블 객체 생성
            m_dbObject = new ProductTable(GVar.Db);

            //기본 폼설정 가져오기
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            //그리드 폼설정 가져오기
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            //자주찾기 설정폼 개체생성
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // Keeps the first RefreshSheet call in Window_Loaded from running a query before
            // Window_ContentRendered.
            m_bRefreshSheetYn = false;
        }

        /// <summary>
        /// Builds the search fields, the storehouse list and the category tree, then selects the
        /// first tree node. The RefreshSheet call at the end returns at once because
        /// m_bRefreshSheetYn is still false.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from the shared load routine closes the tab before any control is set
            // up.
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            //그리드초기화
            InitSpread();

            //자주찾기 설정
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.EQUAL);
            // Each AddA call registers a column the quick search can use, with its label and how
            // it compares: EQUAL for codes and barcodes, LIKE for free text.
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str02921, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.pce_bcode2", Properties.Resources.Str01344, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.pce_bcode3", Properties.Resources.Str01345, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.box_bcode1", Properties.Resources.Str01346, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.box_bcode2", Properties.Resources.Str01347, FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddA("a.box_bcode3", Properties.Resources.Str01348, FindSetupWindow.OperatorType.EQUAL);
            // The three bowl barcode fields are offered only when bowl units are enabled.
            if (GVar.IsBowlUse)
            {
                m_FindSetupWindow.AddA("a.bowl_bcode1", Properties.Resources.Str02957, FindSetupWindow.OperatorType.EQUAL);
                m_FindSetupWindow.AddA("a.bowl_bcode2", Properties.Resources.Str02958, FindSetupWindow.OperatorType.EQUAL);
                m_FindSetupWindow.AddA("a.bowl_bcode3", Properties.Resources.Str02960, FindSetupWindow.OperatorType.EQUAL);
            }
            // Adds the ten user-defined product fields. Each uses the caption stored in the config
            // DB, or the default resource text plus its number when no caption is stored, e.g. the
            // default text followed by "3" for field 3.
            for (int i = 1; i <= 10; i++)
            {
                string _str = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (_str != string.Empty)
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), _str, FindSetupWindow.OperatorType.EQUAL);
                }
                else
                {
                    m_FindSetupWindow.AddA("a.user_define" + i.ToString(), Properties.Resources.Str01794 + i.ToString(), FindSetupWindow.OperatorType.EQUAL);
                }
            }
            m_FindSetupWindow.AddA("a.note", Properties.Resources.Str14203, FindSetupWindow.OperatorType.LIKE);

            // Runs after all fields are registered so the saved selection of search fields can be
            // matched to them.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            // Restores the tree expansion depth; ExpandSubContainers reads this index.
            cmbViewTree.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbViewTree", "0"));

            //창고 설정
            Modules.FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            // The one-click serial registration button appears only when the "시리얼_재고관리" setting is
            // "1", which is the same mode that shows the jqty column.
            if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
                btnAutoAllRegist.Visibility = Visibility.Visible;
            else
                btnAutoAllRegist.Visibility = Visibility.Collapsed;
            // UpdateLayout runs after the rebuild so the tree item containers exist before
            // ExpandSubContainers and ContainerFromItem look for them.
            RefreshTree();
            trvProt.UpdateLayout();
            //가지확장
            ExpandSubContainers(trvProt);

            // Items[0] is the all-categories node that RefreshTree always adds. Selecting it here
            // does not run a query because m_bRefreshSheetYn is still false.
            TreeViewItem tvi = trvProt.ItemContainerGenerator.ContainerFromItem(this.trvProt.Items[0]) as TreeViewItem;
            if (tvi != null)
            {
                tvi.IsSelected = true;
                tvi.Focus();
            }

            RefreshSheet();
        }

        /// <summary>
        /// Reloads dataGrid1 behind a wait dialog. It does nothing until Window_ContentRendered has
        /// set m_bRefreshSheetYn, so the events raised during setup cannot start queries early.
        /// </summary>
        private void RefreshSheet()
        {
            if (false == m_bRefreshSheetYn) return;
            this.Cursor = Cursors.Wait;
            MjWpfForms.WaitDialog waitDialog = new MjWpfForms.WaitDialog(this.Owner, Properties.Resources.Str04546);

            // Unbinding and clearing the selection first stops dataGrid1_SelectionChanged from
            // working on rows of the table that Select_Base is about to replace.
            dataGrid1.ItemsSource = null;

            dataGrid1.SelectedItems.Clear();

            Select_Base();
            
            // Lets tree selection changes start queries again once a grid load has finished.
            this.Search_type = true;

            waitDialog.Close();
            this.Cursor = Cursors.Arrow;

            // Select_Base always assigns m_dtTable, so the row count can be read here without a
            // null check.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        /// <summary>
        /// Sets up the slip type lookup, the grid styles, the choice between the stock-quantity and
        /// serial-count columns, and the saved width of the tree column.
        /// </summary>
        private void InitSpread()
        {
            // The slip type combo gets SByte keys; CreateListMDB is the int-keyed form of the same
            // list.
            CreateList<SByte>();

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

            // In "시리얼_재고관리" mode "1" the grid shows stock quantity (jqty); otherwise it shows the
            // serial count per product (serial_qty). GetSqlSelect makes the same choice again on
            // every query.
            if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
            {
                dataGrid1.Columns.GetColumnByFieldName("jqty").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("serial_qty").Visible = false;
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("jqty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("serial_qty").Visible = true;
            }

            // Formats jqty with the number of quantity decimals set in the config DB.
            dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            System.Windows.GridLengthConverter gridLengthConverter = new System.Windows.GridLengthConverter();
            // "-1" means no width has been saved yet, so the column sizes to its content.
            // Otherwise the string written by Window_Closing, e.g. "250" or "Auto", is parsed back
            // into a GridLength.
            if (m_cfgForm.GetValue("cdf_tree", "-1") == "-1")
            {
                this.cdf_tree.Width = System.Windows.GridLength.Auto;
            }
            else
            {
                this.cdf_tree.Width = (System.Windows.GridLength)gridLengthConverter.ConvertFromString(m_cfgForm.GetValue("cdf_tree", "0").ToString());
            }
        }

        #region Window_PreviewKeyDown : 키다운 이벤트
        /// <summary>
        /// Maps Esc, F4 and F5 to the close, delete and query buttons, only when no modifier key is
        /// held; other keys go on to the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        //dataGrid2.GridColumn serial_slip_type add
        private void CreateList<T>()
        {
            // Pairs each slip type index with the title at the same position, so the two lists
            // from Utill must have equal lengths and the same order. Convert.ChangeType turns each
            // index into T; for SByte an index above 127 would throw.
            List<KeyValuePair<T, string>> dataSource = new List<KeyValuePair<T, string>>();

            for (int i = 0; i < Utill.GetSlipTypeIndexList().Count; i++)
            {
                dataSource.Add(new KeyValuePair<T, string>((T)Convert.ChangeType(Utill.GetSlipTypeIndexList()[i], typeof(T)), Utill.GetSlipTypeTitleList()[i]));
            }

            this.cmbSliptype.ItemsSource = dataSource;
        }

        //dataGrid2.GridColumn serial_slip_type add
        private void CreateListMDB()
        {
            // Same pairing as CreateList but with int keys, so no conversion is needed.
            List<KeyValuePair<int, string>> dataSource = new List<KeyValuePair<int, string>>();

            for (int i = 0; i < Utill.GetSlipTypeIndexList().Count; i++)
            {
                dataSource.Add(new KeyValuePair<int, string>(Utill.GetSlipTypeIndexList()[i], Utill.GetSlipTypeTitleList()[i]));
            }

            this.cmbSliptype.ItemsSource = dataSource;
        }

        /// <summary>
        /// 화면이 활성화 될때 이벤트 처리
        /// 리스트에서 더블클릭이나 메뉴바, 리본 메뉴를 통한 이벤트로 실행되던 탭이면
        /// 활성화 이벤트가 발생함 이때 처리할 로직들을 넣음
        /// </summary>
        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
        }

        /// <summary>
        /// 콘텐츠가 렌다링 되고 한번만 호출됨
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //권한체크
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            //전체건수
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "code <> 1", false);

            FindFocus_M(int.Parse(m_cfgForm.GetValue("trvProt", "0")));
            m_bRefreshSheetYn = true;
            RefreshSheet();     //최초 리프레쉬스프레드
        }

        /// <summary>
        /// 창이 닫힐때
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The find setup window is a separate window owned by the main window, so it is closed
            // here along with the tab.
            m_FindSetupWindow.Close();

            this.ClosingCommon(m_cfgForm);

            // Saves the grid layout and the width of the tree column; InitSpread reads the width
            // back under the "cdf_tree" key.
            dataGrid1.MjSaveLayout();
            m_cfgForm.SetValue("cdf_tree", this.cdf_tree.Width.ToString());
        }

        /// <summary>
        /// Handles serial rows selected in dataGrid2. Rows without a midx have never been stored,
        /// so they are skipped. The stored rows are cleared or deleted in serial_m, and the serial
        /// grid is then reloaded for the selected product.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            List<DataRowView> serial_delList = new List<DataRowView>();

            if (dataGrid1.SelectedItems != null)
            {
                foreach (var item in dataGrid2.SelectedItems)
                {
                    if (((DataRowView)item)["midx"].ToString() != string.Empty)
                        serial_delList.Add((DataRowView)item);
                }
            }

            // With no stored row selected, nothing is asked and nothing changes.
            if (serial_delList.Count > 0)
            {
                if (MessageBox.Show(string.Format("선택된 {0} 건의 시리얼을 삭제하시겠습니까?", dataGrid2.SelectedItems.Count), Properties.Resources.Str06035, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    return;

                List<string> midx_list = new List<string>();
                string midx_condition = "";
                foreach (var item in dataGrid2.SelectedItems)
                {
                    if (((DataRowView)item)["midx"].ToString() != string.Empty)
                        midx_list.Add(((DataRowView)item)["midx"].ToString());
                }

                // Builds an SQL IN list from the midx values, e.g. 12, 15 and 20 become "(12, 15,
                // 20)".
                if (midx_list.Count > 0)
                {
                    midx_condition = "(";
                    for (int i = 0; i < midx_list.Count; i++)
                    {
                        midx_condition += midx_list[i];
                        if (i < midx_list.Count - 1)
                            midx_condition += ", ";
                    }
                    midx_condition += ")";

                    string sql = "";
                    // In mode "1" a serial_m row stands for a unit in stock, so only its serial
                    // number is blanked and the row stays. In the other mode the serial_m row is
                    // deleted.
                    if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
                    {
                        sql = string.Format("UPDATE serial_m AS s SET s.serialno = '' WHERE s.midx IN {0}", midx_condition);
                        GVar.Db.ExecuteNonQuery(sql);
                    }
                    else
                    {
                        sql = string.Format("DELETE FROM serial_m WHERE midx IN {0}", midx_condition);
                        GVar.Db.ExecuteNonQuery(sql);
                    }


                    //만료날짜 테이블 업데이트
                    if (dataGrid1.SelectedItems != null)
                    {
                        // dataGrid2 is unbound before the reload so it never shows rows that were
                        // just removed.
                        if (dataGrid2.ItemsSource != null)
                        {
                            dataGrid2.ItemsSource = null;
                        }
                        DataRowView selectRow = null;
                        // Reloads only for the first selected product.
                        foreach (var item in dataGrid1.SelectedItems)
                        {
                            selectRow = (DataRowView)item;
                            break;
                        }

                        if (selectRow != null)
                        {
                            UpdateExpirationDataList(selectRow);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Opens InputSerialWindow for the last product selected in dataGrid1, asking for as many
        /// serials as its stock quantity (at least 1), and reloads the product grid when the dialog
        /// returns true.
        /// </summary>
        private void btnAutoAllRegist_Click(object sender, RoutedEventArgs e)
        {
            DataRowView selectRow = null;
            if (dataGrid1.SelectedItems != null)
            {
                // The loop leaves selectRow on the last selected item.
                foreach (var item in dataGrid1.SelectedItems)
                {
                    selectRow = (DataRowView)item;
                }

                if (selectRow != null)
                {
                    int _pcode = 0;
                    int _shcode = 0;
                    double _setqty = 0;
                    string _name = "";
                    _pcode = (int)selectRow["pcode"];
                    _shcode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
                    _setqty = Convert.ToDouble(selectRow["jqty"].ToString());
                    _name = selectRow["name"].ToString();

                    InputSerialWindow insertSerial = new InputSerialWindow();
                    insertSerial.pcode = (int)selectRow["pcode"];
                    insertSerial.scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
                    // A stock quantity of zero or below still opens the dialog, asking for one
                    // serial.
                    if (Convert.ToDouble(selectRow["jqty"].ToString()) > 0)
                        insertSerial.qty = Convert.ToDouble(selectRow["jqty"].ToString());
                    else
                        insertSerial.qty = 1;

                    insertSerial.Owner = this.Owner;
                    // The serials are registered as SlipType.Other with no slip master or sequence
                    // (0), since they do not belong to a slip.
                    insertSerial.slip_type = SlipType.Other;
                    insertSerial.slipseq = 0;
                    insertSerial.slipmidx = 0;
                    insertSerial.type = 0;
                    insertSerial.pname = selectRow["name"].ToString();
                    insertSerial.pnorm = selectRow["norm"].ToString();
                    insertSerial.isUpdate = true;

                    // A null dialog result or false leaves the grid as it is.
                    var result = insertSerial.ShowDialog();
                    if (result.HasValue)
                    {
                        if (result == true)
                        {
                            string _sql = "";
                            _sql = string.Format("SELECT * FROM stock_current AS s WHERE s.pcode = {0} AND s.ocode = {1} AND s.scode = {2}", (int)selectRow["pcode"],
                            GVar.LoginUser.OfficeCode, GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString()));
                            GVar.Db.GetDataTable(_sql);
                            RefreshSheet();
                        }
                    }
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {

        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the tree, keeping the current node, and then reloads the product grid.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.ItemsSource = null;
            refresh_tree();
            RefreshSheet();
        }

        /// <summary>
        /// The slip type column in the serial grid is read-only; every other column may open an
        /// editor.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            var dataRowView = (DataRowView)e.Row;

            if (e.Column == serial_slip_type)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// On Enter, sends the stored value of the focused serial cell and the value being typed to
        /// EditData, which inserts or updates the serial. Without an active editor nothing is
        /// saved.
        /// </summary>
        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            mCheckInputKey = true;

            mIsOverCheck = false;

            if (e.Key == Key.Enter)
            {
                var dataRowView = dataGrid2.GetRow(tableView1.FocusedRowHandle) as DataRowView;

                string oldValue = string.Empty;
                string newValue = string.Empty;

                // GetFocusedValue is the value bound to the row, taken before the editor commits,
                // so it serves as the old value.
                if (dataGrid2.GetFocusedValue() != null)
                {
                    oldValue = dataGrid2.GetFocusedValue().ToString();
                }

                if (dataGrid2.View.ActiveEditor == null)
                    return;

                if (dataGrid2.View.ActiveEditor.EditValue != null)
                {
                    newValue = dataGrid2.View.ActiveEditor.EditValue.ToString();
                }

                EditData(oldValue, newValue, dataRowView);
            }
        }

        private void dataGrid2_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            if (dataGrid2.SelectedItems != null)
            {
                foreach (var item in dataGrid2.SelectedItems)
                {
                    DataRowView selectRow = (DataRowView)item;
                }
            }
        }

        /// <summary>
        /// Runs when an edited serial cell is validated. It writes a changed serial number to
        /// serial_m only when the cell already held a value. New serials for empty cells are stored
        /// by EditData on the Enter path.
        /// </summary>
        private void GridColumn_serialNo_Validate(object sender, GridCellValidationEventArgs e)
        {
            string oldValue = string.Empty;
            string newValue = string.Empty;

            var dataRowView = dataGrid2.GetRow(tableView1.FocusedRowHandle) as DataRowView;

            newValue = e.Value == null ? string.Empty : e.Value.ToString();

            if (dataGrid2.GetFocusedValue() != null)
            {
                oldValue = dataGrid2.GetFocusedValue().ToString();
            }

            if (string.IsNullOrEmpty(oldValue) == false)
            {
                if (newValue.Equals(oldValue) == false)
                {
                    string sql = "";
                    // The new value goes through AddSlashes before it is placed in the quoted SQL
                    // string; midx comes from the bound row.
                    sql = string.Format("UPDATE serial_m AS s SET s.serialno = '{0}' WHERE s.midx = {1}", GVar.Db.AddSlashes(newValue), dataRowView["midx"]);
                    GVar.Db.ExecuteNonQuery(sql);


                    string _serial_location = "";
                    // Converts the slip type of the serial's latest movement into a location
                    // label, using the same table as UpdateExpirationDataList. SlipType.Other and
                    // any code not listed leave the label empty.
                    switch (GMod.ConvertToInt(dataRowView["slip_type_title"].ToString()))
                    {
                        case (int)SlipType.serial0: _serial_location = "시리얼 관리"; break;
                        case (int)SlipType.serial1: _serial_location = "시리얼 관리"; break;
                        case (int)SlipType.Buy: _serial_location = "매입전표"; break;
                        case (int)SlipType.Stock: _serial_location = "일별재고현황"; break;
                        case (int)SlipType.Fast: _serial_location = "매출전표"; break;
                        case (int)SlipType.Move: _serial_location = "창고이동"; break;
                        case (int)SlipType.StockTrust: _serial_location = "재고실사"; break;
                        case (int)SlipType.OrderReq: _serial_location = "발주"; break;
                        case (int)SlipType.SellOrder: _serial_location = "매출전표"; break;
                        case (int)SlipType.StockAdjust: _serial_location = "일별재고현황"; break;
                        case (int)SlipType.BuyOrder: _serial_location = "매입전표"; break;
                        case (int)SlipType.StockAdjustCash: _serial_location = "재고실사"; break;
                        case (int)SlipType.Moves: _serial_location = "창고이동"; break;
                        case (int)SlipType.Other: break;
                    }

                    dataRowView["serialno"] = newValue;
                    dataRowView["serial_location"] = _serial_location;
                    // Accepting changes leaves the row Unchanged, so the cached table does not
                    // keep edits that are already in the database.
                    m_dtTableExpirationDate.AcceptChanges();
                }
            }
        }


        /// <summary>
        /// Rebuilds the category tree from scratch: a hidden root, the all-categories node at
        /// _dataList index 0, then every category from CreateAndAddNode.
        /// </summary>
        private void RefreshTree()
        {

            _currentId = 0;
            // The all-categories node has id 0, level 0 and an empty code2; Select_Base adds no
            // category filter for a level-0 node with an empty code2.
            _dataRoot = new TreeDataObject(0, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, "");
            _dataList = new ObservableCollection<TreeDataObject>();
            _dataRoot.Children.Add(new TreeDataObject(_currentId, Properties.Resources.Str05871, 0, 0, "", Visibility.Collapsed, false, ""));
            _dataList.Add(_dataRoot.Children[_currentId]);
            _currentId++;
            this.trvProt.ItemsSource = _dataRoot.Children;

            CreateAndAddNode();
        }

        //TreeView 특정 단계까지 확장
        private void ExpandSubContainers(ItemsControl parentContainer)
        {
            int level;
            // SelectedIndex 0 expands every level. Otherwise only nodes whose level is below the
            // index are expanded; e.g. index 2 expands levels 0 and 1, so level-2 leaves become
            // visible.
            int expandLevel = this.cmbViewTree.SelectedIndex;

            foreach (var item in parentContainer.Items)
            {
                var currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;

                level = ((TreeDataObject)item).lv;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    if (expandLevel == 0 || level < expandLevel)
                    {
                        currentContainer.IsExpanded = true;
                        // Child containers of a newly expanded item may not be generated yet. The
                        // handler waits for the generator to finish, recurses, then unsubscribes
                        // so it runs only once.
                        if (currentContainer.ItemContainerGenerator.Status !=
                            System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            //create event handler that will wait till the sub-containers are loaded
                            EventHandler eh = null;
                            eh =
                                delegate
                                {
                                    if (currentContainer.ItemContainerGenerator.Status ==
                                        System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                    {
                                        ExpandSubContainers(currentContainer);
                                        currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                    }
                                };
                            //attach the event handler
                            currentContainer.ItemContainerGenerator.StatusChanged += eh;
                        }
                        else
                        {
                            ExpandSubContainers(currentContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads all categories with a parent index and adds them as tree nodes. Level-2 names get
        /// the number of serial-tracked products in each category appended in square brackets.
        /// </summary>
        private void CreateAndAddNode()
        {
            string _str = string.Empty;
            // Inner query "a" numbers the categories from 1 with the @RN user variable in code2
            // order. The outer right join gives each category its parent's number as parent_code,
            // or 0 when it has no parent. That number is the parent's position in _dataList.
            _str = "select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";
            _str += " b.name, ";
            _str += " b.lv as lv  from ";
            _str += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            _str += " SELECT a.code, a.code2 FROM  ";
            _str += " (SELECT code, code2 ";
            _str += " FROM product_category ";
            _str += " where ";
            // With OptProdClassSelMoju set to 0, both halves of the query keep every category
            // below level 2 plus all level-2 categories, with no office filter.
            var OptProdClassSelMoju = 0;
            if (1 == OptProdClassSelMoju)
            {
                _str += " lv = 0 ";
                _str += " AND ";
                _str += " LEFT(code2,3) IN ( ";
                _str += " SELECT ";
                _str += " LEFT(code2,3) ";
                _str += " FROM product_category ";
                _str += " WHERE code IN ( ";
                _str += " SELECT prod_cate_code AS code ";
                _str += " FROM office_x_product_category ";
                _str += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                _str += " union all  ";
                _str += " SELECT code, code2 ";
                _str += " FROM product_category ";
                _str += " WHERE ";
                _str += " lv = 1 ";
                _str += " AND ";
                _str += " LEFT(code2,6) IN ( ";
                _str += " SELECT ";
                _str += " LEFT(code2,6) ";
                _str += " FROM product_category ";
                _str += " WHERE code IN ( ";
                _str += " SELECT prod_cate_code AS code ";
                _str += " FROM office_x_product_category ";
                _str += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";                
            }
            else
            {
                _str += " lv <> 2 ";
            }                        
            _str += " union all  ";
            _str += " SELECT a.code, a.code2 ";
            _str += " FROM product_category as a ";
            _str += " where ";
            _str += " a.lv = 2) AS a ";
            _str += " order by a.code2 ASC ";
            _str += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";
            _str += " right join (";
            _str += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            _str += " FROM product_category b where ";
            if (OptProdClassSelMoju != 0)
            {
                _str += " b.lv = 0 ";
                _str += " AND ";
                _str += " LEFT(b.code2,3) IN ( ";
                _str += " SELECT ";
                _str += " LEFT(code2,3) ";
                _str += " FROM product_category ";
                _str += " WHERE code IN ( ";
                _str += " SELECT prod_cate_code AS code ";
                _str += " FROM office_x_product_category ";
                _str += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
                _str += " union all  ";
                _str += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
                _str += " FROM product_category AS b ";
                _str += " WHERE ";
                _str += " b.lv = 1 ";
                _str += " AND ";
                _str += " LEFT(b.code2,6) IN ( ";
                _str += " SELECT ";
                _str += " LEFT(code2,6) ";
                _str += " FROM product_category ";
                _str += " WHERE code IN ( ";
                _str += " SELECT prod_cate_code AS code ";
                _str += " FROM office_x_product_category ";
                _str += " WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")) ";
            }
            else
            {
                _str += " b.lv <> 2 ";
            }
            _str += " UNION ALL ";
            _str += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            _str += " FROM product_category b  ";
            _str += " where b.lv = 2";
            _str += " ) as b on a.code = b.parent_code ";
            _str += " order by b.code2 asc ";
            // The rows come back in code2 order, the same order the numbering used. So a parent is
            // added to _dataList before its children, and its index matches the parent_code they
            // refer to.
            DataTable dt = GVar.Db.GetDataTable(_str);

            //COUNTING
            _str = " SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            _str += " ON p.code = d.pcode ";
            _str += " WHERE p.code <> 1 ";
            _str += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();                
            _str += " AND p.set_yn = 0 AND p.use_serial = 1";            
            _str += string.Format(" AND p.hidden = 0");
            DataTable dtCount = GVar.Db.GetDataTable(_str);

            if (dt != null)
            {
                int iKey;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    iKey = 0;
                    var _row = dt.Rows[i];

                    if (GMod.ConvertToInt(_row["lv"].ToString()) == 2)
                    {
                        //COUNTING
                        if(dtCount != null)
                        {
                            if (dtCount.Rows.Count > 0)
                            {
                                // DataTable.Compute counts the matching rows per category; e.g. a
                                // category with three such products named "A" becomes "A[3]". When
                                // no product qualifies at all, the name gets no suffix.
                                string _countStr = dtCount.Compute("COUNT(code)", " prod_cate_code = " + _row["code"].ToString()).ToString();
                                _row["name"] = _row["name"].ToString() + "[" + _countStr + "]";
                            }
                        }
                    }

                    // parent_code is the parent's position in _dataList; 0 places the node under
                    // the all-categories node.
                    iKey = int.Parse(_row["parent_code"].ToString());
                    TreeDataObject _treeSearch = new TreeDataObject(int.Parse(_row["code"].ToString()), _row["name"].ToString(), int.Parse(_row["lv"].ToString()), iKey, _row["code2"].ToString(), Visibility.Collapsed, false, "");
                    _dataList[iKey].Children.Add(_treeSearch);
                    this._dataList.Add(_treeSearch);
                }
            }
        }

        /// <summary>
        /// Returns the 1-based position of the row whose code equals _iKey, e.g. a match at row
        /// index 4 returns 5. It returns 0 when _iKey is 0 or no row matches.
        /// </summary>
        private int GetParentNum(int _iKey, DataTable _dtTable)
        {
            int iKey = 0;
            if (_iKey != 0)
            {
                for (int i = 0; i < _dtTable.Rows.Count; i++)
                {
                    if (int.Parse(_dtTable.Rows[i]["code"].ToString()) == _iKey)
                    {
                        iKey = i + 1;
                        break;
                    }
                }
            }
            return iKey;
        }

        private void txtNameSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FindItem();
            }
        }

        /// <summary>
        /// Searches categories by name, expands the whole tree, and selects the node whose header
        /// matches the first hit. Level-2 names are built with the same "[count]" suffix the tree
        /// uses, so the header text and the query result can match.
        /// </summary>
        private void FindItem()
        {
            if (this.txtNameSearch.Text == "")
                return;
            string _str;
            _str = " select case when a.lv = 2 then concat(a.name ,'[',(";
            _str += " select count(*) as cnt from product_m as p ";
            _str += " INNER JOIN product_d AS d ON p.code = d.pcode AND ";
            _str += " d.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            _str += " AND p.code <> 1  ";
            _str += " AND p.set_yn = 0 AND p.use_serial = 1";
            _str += string.Format(" AND p.hidden = 0");
            _str += " where p.prod_cate_code = a.code ";
            _str += " ),']') else a.name end AS name, a.name as name_real ";
            _str += " from product_category a";
            // The text typed by the user goes through AddSlashes and is matched anywhere in the
            // category name.
            _str += " WHERE a.name like '%" + GVar.Db.AddSlashes(this.txtNameSearch.Text) + "%'";
            _str += " order by a.code2 asc";
            DataTable _dtTable = GVar.Db.GetDataTable(_str);
            // The array is allocated for every hit, but the loop below handles and stores only the
            // first row before it breaks.
            m_ProductCategory = new string[_dtTable.Rows.Count];
            // Containers must exist before FindAll can reach nested nodes; nodes whose children
            // are still being generated are expanded later through the StatusChanged handler.
            SearchExpandSubContainers(trvProt);
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                var _row = _dtTable.Rows[i];
                string _name = _row["name_real"].ToString();
                foreach (var item in trvProt.Items)
                {
                    var currentContainer = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                    if (currentContainer != null)
                        FindAll(currentContainer, _row["name"].ToString());
                }
                m_ProductCategory[i] = _row["name"].ToString();
                break;
            }
        }

        /// <summary>
        /// Like ExpandSubContainers, but expands every level whatever cmbViewTree says.
        /// </summary>
        private void SearchExpandSubContainers(ItemsControl parentContainer)
        {
            foreach (var item in parentContainer.Items)
            {
                var currentContainer = parentContainer.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null && currentContainer.Items.Count > 0)
                {
                    currentContainer.IsExpanded = true;
                    if (currentContainer.ItemContainerGenerator.Status !=
                        System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        //create event handler that will wait till the sub-containers are loaded
                        EventHandler eh = null;
                        eh =
                            delegate
                            {
                                if (currentContainer.ItemContainerGenerator.Status ==
                                    System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                                {
                                    SearchExpandSubContainers(currentContainer);
                                    currentContainer.ItemContainerGenerator.StatusChanged -= eh;
                                }
                            };
                        //attach the event handler
                        currentContainer.ItemContainerGenerator.StatusChanged += eh;
                    }
                    else
                    {
                        SearchExpandSubContainers(currentContainer);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the generated containers depth-first and selects and focuses each node whose
        /// header name equals textToFind. A node is skipped when its name is already in
        /// m_ProductCategory; the flag is not reset within one call.
        /// </summary>
        private void FindAll(ItemsControl items, string textToFind)
        {
            bool not_found = true;
            foreach (object item in items.Items)
            {
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(item) as
                    ItemsControl;
                if (childControl != null)
                {
                    FindAll(childControl, textToFind);
                }

                TreeViewItem treeItem = childControl as TreeViewItem;
                if (treeItem != null)
                {
                    object _header = treeItem.Header;
                    // Headers are the bound TreeDataObject items, read here dynamically through
                    // their name member.
                    if (((dynamic)_header).name == textToFind.ToString())
                    {
                        for (int l = 0; l < m_ProductCategory.Count(); l++)
                        {
                            if (((dynamic)_header).name == m_ProductCategory[l])
                            {
                                not_found = false;
                            }
                        }

                        if (not_found)
                        {
                            treeItem.IsSelected = true;
                            treeItem.Focus();
                        }
                    }
                }
            }
        }

        private void btnNameSearch_Click(object sender, RoutedEventArgs e)
        {
            refresh_tree();
        }

        /// <summary>
        /// Remembers the selected node, rebuilds and expands the tree with Search_type off so the
        /// selection changes on the way do not save or query, then selects the remembered node
        /// again.
        /// </summary>
        private void refresh_tree()
        {
            if (trvProt.SelectedItem is TreeDataObject)
            {
                _self_code = ((TreeDataObject)(trvProt.SelectedItem)).Id;
            }
            this.Search_type = false;
            RefreshTree();

            //트리 펼쳐보기
            ExpandSubContainers(this.trvProt);

            //찾기
            if (_self_code != 0)
            {
                FloatMsg.Show(Properties.Resources.Str05913, this, false, 1000);
                FindFocus_M(_self_code);
            }

            this.Search_type = true;
        }

        //2단계 찾기
        private void FindFocus_M(int CodeToFind)
        {
            foreach (var item in trvProt.Items)
            {
                var currentContainer = trvProt.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (currentContainer != null)
                    FindFocus_D(currentContainer, CodeToFind);
            }
        }

        //2단계 찾기
        private void FindFocus_D(ItemsControl items, int CodeToFind) //찾기
        {
            // Children are visited before their parent is checked, so a parent that matches ends
            // up focused after any matching descendant.
            foreach (object item in items.Items)
            {
                ItemsControl childControl = items.ItemContainerGenerator.ContainerFromItem(item) as
                    ItemsControl;
                if (childControl != null)
                {
                    FindFocus_D(childControl, CodeToFind);
                }

                TreeViewItem treeItem = childControl as TreeViewItem;
                if (treeItem != null && (treeItem.Header as TreeDataObject).Id == CodeToFind)
                {
                    treeItem.IsExpanded = true;
                    treeItem.IsSelected = true;
                    treeItem.Focus();
                }
            }
        }

        /// <summary>
        /// Runs the product query built by GetSqlSelect with filters from the search box, the tree
        /// node, the options and the storehouse, then fills in stock and category columns and binds
        /// the result to dataGrid1.
        /// </summary>
        private void Select_Base()
        {
            string _sql = GetSqlSelect();            //쿼리 가져오기

            string _condition = string.Empty;
            // Every condition begins with " AND"; Substring(4) later removes the first one, e.g. "
            // AND a.hidden = 0 AND ..." becomes " WHERE a.hidden = 0 AND ...".
            _condition += " AND a.hidden = 0";
            //검색창 찾기
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                _condition += " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
            }

            //왼쪽트리
            if (trvProt.SelectedItem is TreeDataObject)
            {
                int _lv = ((TreeDataObject)(trvProt.SelectedItem)).lv;
                string _code2 = ((TreeDataObject)(trvProt.SelectedItem)).self_code;
                // code2 holds the category path, so level 0 matches on its first 3 characters,
                // level 1 on its first 6 and level 2 on the whole code. E.g. for code2 "001002003"
                // the level-1 filter is LIKE '001002%'.
                if (_lv == 0)
                {
                    if (_code2 != string.Empty)
                        _condition += " AND c.code2 like  '" + GVar.Db.AddSlashes(_code2.Substring(0, 3)) + "%' ";
                }
                else if (_lv == 1)
                {
                    _condition += " AND c.code2 like  '" + GVar.Db.AddSlashes(_code2.Substring(0, 6)) + "%' ";
                }
                else if (_lv == 2)
                {
                    _condition += " AND c.code2 = '" + GVar.Db.AddSlashes(_code2) + "' ";
                }
            }

            //설정 : 자재코드 제외함
            _condition += " AND a.code <> 1";

            if (GVar.ConfigDB.AddonShopManage)
            {
                if (m_cfgForm.GetValue("chkShoppingOpen", false.ToString()) == true.ToString())
                    _condition += " AND a.shop_hidden <> 1";
            }

            // The s alias exists only while the stock_current join in GetSqlSelect is present, and
            // that join is added under the same unchecked test. With the box unchecked, only
            // products with stock above zero in the selected storehouse of this office are shown.
            if (chkStockZeroInc.IsChecked == false)
            {
                _condition += " AND a.set_yn = 0 AND a.use_serial = 1 AND s.qty > 0";
                _condition += string.Format(" AND s.ocode = {0}", GVar.LoginUser.OfficeCode);
            }
            else
            {
                _condition += " AND a.set_yn = 0 AND a.use_serial = 1";
            }

            if (chkStockZeroInc.IsChecked == false)
            {
                _condition += string.Format(" AND s.scode = {0}", GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString()));
            }
            _condition += string.Format(" AND b.ocode = {0}", GVar.LoginUser.OfficeCode);

            if (_condition != string.Empty) _sql += " WHERE" + _condition.Substring(4);
            _sql += " ORDER BY a.code1";

            if (m_dtTable != null) m_dtTable.Dispose();

            // The primary key on code is created right after loading so rows can be found by
            // product code.
            m_dtTable = GVar.Db.GetDataTable(_sql);

            //주키 생성
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            // Fills jqty, the box split and the category names before binding, so the grid shows
            // complete rows.
            Add_StockCurrentCategory();

            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            if (m_dtTable.Rows.Count == 0) return;

            int _tmp2 = m_dtTable.Rows.Count;

            string _tmp3 = string.Empty;

            bArrayUse = false;
        }

        private void RefreshDataCount()
        {
            // Formats with thousands separators, e.g. 12345 becomes "12,345".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// Fills stock quantity and category-name columns, which the main query returns as
        /// placeholders. With no _code it does this for every row of m_dtTable; with _code set it
        /// does it only for tmpRow, and in that case no box split is done.
        /// </summary>
        private void Add_StockCurrentCategory(string _code = "", DataRow tmpRow = null)
        {
            if (tmpRow == null && m_dtTable.Rows.Count == 0)
                return;

            string _strStr = string.Empty;
            decimal _tmpDcm = 0;

            string _sql = string.Empty;
            DataTable _dtColor = new DataTable();
            DataTable _dtCategory = new DataTable();

            _sql = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();
            var objTemp = GVar.Db.ExecuteScalar(_sql);


            // With stock sharing, the quantities of all offices for the storehouse are summed per
            // product; otherwise only the login office's stock row is read.
            if (GVar.ConfigDB.OptUseStockShare)
            {
                _sql = "SELECT a.pcode, SUM(qty) AS qty";
                _sql += " FROM stock_current AS a";
                _sql += " WHERE";
                _sql += " a.scode = " + GMod.ConvertToInt(this.cmbStoreHouses.SelectedValue.ToString()).ToString();
                if (_code != string.Empty)
                    _sql += " AND pcode = " + _code;
                _sql += " GROUP BY a.pcode";
            }
            else
            {
                _sql = "SELECT pcode, qty FROM stock_current WHERE ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND scode = " + GMod.ConvertToInt(this.cmbStoreHouses.SelectedValue.ToString()).ToString();
                if (_code != string.Empty)
                    _sql += " AND pcode = " + _code;
            }
            _dtColor = GVar.Db.GetDataTable(_sql);

            //교체된 함수
            _sql = " SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1, CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2, CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            _sql += " FROM product_category";
            _dtCategory = GVar.Db.GetDataTable(_sql);

            if (_code == string.Empty)
            {
                foreach (DataRow rowTmp in m_dtTable.Rows)
                {
                    // With the AddonSoltelio option on, stock stays at the 0 placeholder from the
                    // query.
                    if (GVar.ConfigDB.AddonSoltelio == false)
                    {
                        // A product with no stock row keeps the 0 from the query in jqty and in
                        // the bowl, box and piece columns.
                        DataRow[] rows1 = _dtColor.Select("pcode = " + rowTmp["code"].ToString());
                        if (rows1.Length > 0)
                        {
                            rowTmp["jqty"] = rows1[0]["qty"];

                            double _box = 0d, _bowl = 0d, _piece = 0d;
                            // Splits the stock quantity into bowl, box and piece counts using the
                            // product's bowlpackqty and packqty.
                            J3Main.GMod.CalculateQtyToBox(GMod.ConvertToDouble(rows1[0]["qty"].ToString()),
                                GMod.ConvertToInt(rowTmp["bowlpackqty"].ToString()),
                                GMod.ConvertToInt(rowTmp["packqty"].ToString()), out _bowl, out _box, out _piece);
                            rowTmp["bowl"] = _bowl;
                            rowTmp["box"] = _box;
                            rowTmp["piece"] = _piece;
                        }
                    }

                    DataRow[] rows2 = _dtCategory.Select(" code = " + rowTmp["prod_cate_code"].ToString());
                    if (rows2.Length > 0)
                    {
                        rowTmp["pclassnm1"] = rows2[0]["pclassnm1"];
                        rowTmp["pclassnm2"] = rows2[0]["pclassnm2"];
                        rowTmp["pclassnm3"] = rows2[0]["pclassnm3"];
                    }
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonSoltelio == false)
                {
                    DataRow[] rows1 = _dtColor.Select("pcode = " + tmpRow["code"].ToString());
                    if (rows1.Length > 0)
                    {
                        tmpRow["jqty"] = rows1[0]["qty"];
                    }
                }

                DataRow[] rows2 = _dtCategory.Select(" code = " + tmpRow["prod_cate_code"].ToString());
                if (rows2.Length > 0)
                {
                    tmpRow["pclassnm1"] = rows2[0]["pclassnm1"];
                    tmpRow["pclassnm2"] = rows2[0]["pclassnm2"];
                    tmpRow["pclassnm3"] = rows2[0]["pclassnm3"];
                }
            }
        }

        /// <summary>
        /// Builds the product SELECT and its joins without a WHERE clause; Select_Base appends the
        /// conditions. It also sets which of jqty and serial_qty is visible each time, so a setting
        /// change is applied on the next query.
        /// </summary>
        private string GetSqlSelect()
        {
            string _strStr = string.Empty;
            if (dataGrid1.Columns.GetColumnByFieldName("jqty") != null)
            {
                if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
                {
                    dataGrid1.Columns.GetColumnByFieldName("jqty").Visible = true;
                    dataGrid1.Columns.GetColumnByFieldName("serial_qty").Visible = false;
                }
                else
                {
                    dataGrid1.Columns.GetColumnByFieldName("jqty").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("serial_qty").Visible = true;
                }
            }


            _strStr = "SELECT ";
            _strStr += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
            _strStr += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
            _strStr += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
            _strStr += " a.packqty, a.bowlpackqty, a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3,  a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            _strStr += " a.cust_buy_code, a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
            _strStr += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
            _strStr += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
            _strStr += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
            _strStr += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
            _strStr += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
            _strStr += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,  ";
            _strStr += " b.sale_charge_code, ";
            _strStr += " b.pointrate, d.code1 AS cust_buy_code_d, b.data_updated, b.data_updater, a.data_created, a.data_creator, ";
            _strStr += " c.lv, d.comp_name AS cust_buy_name, 0.0 AS buyrate, ";
            _strStr += " e.name AS prod_cate_name2, f.name AS prod_cate_name3, g.name AS maker_code_name, ";
            _strStr += " h.name AS tax_name, '' AS pclassnm1, '' AS pclassnm2, '' AS pclassnm3, ";
            // jqty, bowl, box, piece and the three pclassnm columns are placeholders here;
            // Add_StockCurrentCategory fills them after the query.
            _strStr += " b.loadplace AS loadplace_d, b.min_optimum_qty AS min_optimum_qty_d, b.max_optimum_qty AS max_optimum_qty_d, 0 as jqty";
            _strStr += ", 0 as bowl, 0 as box, 0 as piece";
            // The account columns and their accounts joins are added under the same licence check,
            // so columns and joins stay matched.
            if (GVar.License.IsAcntLicensed)
            {
                _strStr += ", b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non, acsale.name as acnt_name_sale, acbuy.name as acnt_name_buy";
            }

            _strStr += ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";

            // In mode "0" serial_qty is the number of serial_m rows per product in this office and
            // storehouse. In mode "1" it is a constant 0 and jqty is shown instead.
            if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "0")
            {
                _strStr += ", se.serial_qty";
            }
            else
            {
                _strStr += ", 0 AS serial_qty";
            }

            _strStr += " FROM product_m as a ";
            _strStr += " INNER JOIN product_d as b ON a.code = b.pcode ";
            _strStr += " INNER JOIN product_category as c on a.prod_cate_code = c.code ";

            if (GVar.License.IsAcntLicensed)
            {
                _strStr += " INNER JOIN accounts as acsale on b.acnt_code_sale = acsale.code";
                _strStr += " INNER JOIN accounts as acbuy on b.acnt_code_buy = acbuy.code";
            }

            _strStr += " LEFT JOIN customers as d on b.cust_buy_code_d = d.code ";
            _strStr += " INNER JOIN product_category2 as e on a.prod_cate_code2 = e.code ";
            _strStr += " INNER JOIN product_category3 as f on a.prod_cate_code3 = f.code ";
            _strStr += " INNER JOIN product_maker as g on a.maker_code = g.code ";
            // The code_dictionary table name and the extra condition on h come from GMod;
            // cate_code 4 selects the entries that tax_yn refers to.
            _strStr += " INNER JOIN " + J3Main.GMod.GetTransTable("code_dictionary") + " as h on a.tax_yn = h.code and h.cate_code = 4" + J3Main.GMod.GetTransWhr("h");

            if (chkStockZeroInc.IsChecked == false)
            {
                _strStr += " INNER JOIN stock_current AS s ON a.code = s.pcode";
            }

            if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "0")
            {
                // Being an inner join, this keeps only products that have at least one serial_m
                // row in the selected storehouse.
                _strStr += string.Format(" INNER JOIN ( SELECT s.pcode, COUNT(s.pcode) AS serial_qty FROM serial_m AS s WHERE s.ocode = {0} AND s.scode = {1} GROUP BY s.pcode) AS se ON se.pcode = a.code", GVar.LoginUser.OfficeCode, GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString()));
            }

            return _strStr;
        }

        /// <summary>
        /// Swallowing Enter keeps it from moving the focused product row.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                e.Handled = true;
        }


        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // Splits the int color code into bytes in machine order and uses them as A, R,
                    // G and B. On a little-endian machine 0x11223344 gives A=0x44, R=0x33, G=0x22,
                    // B=0x11.
                    byte[] abyte = BitConverter.GetBytes(Int32.Parse(e.GetListSourceFieldValue("color_code").ToString()));
                    System.Windows.Media.Color color = new System.Windows.Media.Color();
                    color.A = abyte[0];
                    color.R = abyte[1];
                    color.G = abyte[2];
                    color.B = abyte[3];
                    e.Value = color;
                }
                else
                {
                    // On write, the color edited in the unbound column is stored back into
                    // color_code of the same source row.
                    int _rowIndex = dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex);
                    dataGrid1.SetCellValue(_rowIndex, "color_code", e.Value);
                }
            }
            else if (e.Column.Name.Contains("pic"))
            {
                if (e.IsGetData)
                {
                    string _pic_path = e.GetListSourceFieldValue(e.Column.Name).ToString();
                    if (_pic_path != string.Empty)
                    {
                        // Strips the file URI prefix so the picture column gets a plain path.
                        e.Value = _pic_path.Replace("file:///", "");
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the serial grid for the last product selected in dataGrid1; it is unbound first
        /// so it never shows rows of the previous product.
        /// </summary>
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            DataRowView selectRow = null;

            if (dataGrid1.SelectedItems != null)
            {
                if (dataGrid2.ItemsSource != null)
                {
                    dataGrid2.ItemsSource = null;
                }
                foreach (var item in dataGrid1.SelectedItems)
                {
                    selectRow = (DataRowView)item;
                }

                if (selectRow != null)
                {
                    UpdateExpirationDataList(selectRow);
                }
            }
        }

        /// <summary>
        /// Loads every serial of the product for this office and storehouse, together with the slip
        /// type of its latest movement and the product's current stock, then sets the location
        /// labels and binds the rows to dataGrid2.
        /// </summary>
        private void UpdateExpirationDataList(DataRowView selectRow)
        {
            string sql = "";
            sql = "SELECT s.midx AS midx, s.serialno AS serialno";
            sql += " , sed.slip_type AS slip_type";
            sql += " , sc.qty AS qty ";
            sql += " , sed.slip_type AS slip_type_title";
            sql += " , '' AS serial_location";
            sql += " FROM ((serial_m AS s ";
            sql += " INNER JOIN (";
            // The subquery finds the highest serial_d sequence per serial; joining it with
            // serial_d on that sequence keeps only each serial's latest movement.
            sql += " SELECT s.midx AS midx, MAX(s.seq) AS seq, MAX(s.data_created) AS data_created FROM serial_d AS s";
            sql += " GROUP BY s.midx";
            sql += " ) AS sd ON s.midx = sd.midx)";
            sql += " INNER JOIN serial_d AS sed ON s.midx = sed.midx) ";
            sql += " INNER JOIN stock_current AS sc ON sc.pcode = s.pcode ";
            sql += " WHERE ";
            sql += string.Format("s.ocode = {0} AND s.scode = {1} AND s.pcode = {2} AND sc.scode = {3} AND sc.ocode = {4} AND sc.scode = {5}",
                GVar.LoginUser.OfficeCode, GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString()), selectRow.Row["pcode"].ToString(), GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString()), GVar.LoginUser.OfficeCode, GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString()));
            sql += " AND sed.seq = sd.seq";
            // In mode "1" only serials still in stock (out_yn = 0) are listed.
            if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
            {
                sql += " AND s.out_yn = 0";
            }


            m_dtTableExpirationDate = GVar.Db.GetDataTable(sql);

            if (m_dtTableExpirationDate.Rows.Count > 0)
            {
                // Every row carries the same stock_current quantity, so the first row's value is
                // used. E.g. stock 5 with 3 serial rows gives m_EmptyCount 2.
                double qty = Convert.ToDouble(m_dtTableExpirationDate.Rows[0]["qty"].ToString());
                double rowsCount = m_dtTableExpirationDate.Rows.Count;
                m_EmptyCount = qty - rowsCount;
            }
            else
            {
                sql = string.Format("SELECT s.qty AS qty FROM stock_current AS s WHERE s.pcode = {0} AND s.scode = {1} and s.ocode = {2}", selectRow.Row["pcode"].ToString(), GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString()), GVar.LoginUser.OfficeCode);
                DataRow _row = GVar.Db.GetDataRow(sql);
            }

            for (int i = 0; i < m_dtTableExpirationDate.Rows.Count; i++)
            {
                string _serial_location = "";
                switch (GMod.ConvertToInt(m_dtTableExpirationDate.Rows[i]["slip_type_title"].ToString()))
                {
                    case (int)SlipType.serial0: _serial_location = "시리얼 관리"; break;
                    case (int)SlipType.serial1: _serial_location = "시리얼 관리"; break;
                    case (int)SlipType.Buy: _serial_location = "매입전표"; break;
                    case (int)SlipType.Stock: _serial_location = "일별재고현황"; break;
                    case (int)SlipType.Fast: _serial_location = "매출전표"; break;
                    case (int)SlipType.Move: _serial_location = "창고이동"; break;
                    case (int)SlipType.StockTrust: _serial_location = "재고실사"; break;
                    case (int)SlipType.OrderReq: _serial_location = "발주"; break;
                    case (int)SlipType.SellOrder: _serial_location = "매출전표"; break;
                    case (int)SlipType.StockAdjust: _serial_location = "일별재고현황"; break;
                    case (int)SlipType.BuyOrder: _serial_location = "매입전표"; break;
                    case (int)SlipType.StockAdjustCash: _serial_location = "재고실사"; break;
                    case (int)SlipType.Moves: _serial_location = "창고이동"; break;
                    case (int)SlipType.Other: break;
                }

                // Rows with an empty serial number, such as ones blanked by a mode "1" delete,
                // keep an empty location.
                if (string.IsNullOrEmpty(m_dtTableExpirationDate.Rows[i]["serialno"].ToString()) == false)
                {
                    m_dtTableExpirationDate.Rows[i]["serial_location"] = _serial_location;
                }
            }

            dataGrid2.ItemsSource = m_dtTableExpirationDate;
        }

        /// <summary>
        /// Saves one serial cell: a row without a midx gets new serial_m and serial_d rows, and a
        /// stored row gets its serialno updated. The new midx or value is then written into the row
        /// and the cached table accepts the change.
        /// </summary>
        private void EditData(string oldValue, string newValue, DataRowView rowview)
        {
            DataRowView selectRow = null;

            if (dataGrid1.SelectedItems != null)
            {

                // The loop ends on the last selected product, which is the only product when a
                // single row is selected.
                foreach (var item in dataGrid1.SelectedItems)
                {
                    selectRow = (DataRowView)item;

                    if (dataGrid1.SelectedItems.Count == 1)
                        break;
                }

                if (selectRow != null)
                {
                    mIsOverCheck = true;
                    if (string.IsNullOrEmpty(rowview.Row["midx"].ToString()) == true)
                    {
                        string insert_serial_m = "INSERT INTO serial_m (midx, serialno, pcode, ocode, scode, out_yn, type) VALUES ";
                        string insert_serial_d = "INSERT INTO serial_d (midx, seq, ocode, scode, slip_type, slip_midx, slip_seq, data_created, data_creator) VALUES ";

                        string strTemp_m = "";
                        string strTemp_d = "";

                        // The next midx comes from GetNextSeq and is used for both inserts, which
                        // link the two tables.
                        int _midx = GVar.Db.GetNextSeq("serial_m", "midx");

                        strTemp_m += "(";
                        strTemp_d += "(";

                        int _pcode = (int)selectRow.Row["pcode"];
                        int _ocode = GVar.LoginUser.OfficeCode;
                        int _scode = GMod.ConvertToInt(cmbStoreHouses.SelectedValue.ToString());
                        int _out_yn = 0;
                        int _type = 0;

                        int _seq = 1;
                        int _midx2 = 0;
                        int _slip_type = 0;
                        int _slip_seq = 0;


                        strTemp_m += string.Format("{0}, '{1}', {2}, {3}, {4}, {5}, {6}", _midx, GVar.Db.AddSlashes(newValue), _pcode, _ocode, _scode, _out_yn, _type);
                        // The first movement of a hand-entered serial has sequence 1, slip type 0
                        // and no slip (master 0, sequence 0), timestamped by the database with
                        // NOW().
                        strTemp_d += string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, NOW(), {7}", _midx, _seq, _ocode, _scode, _slip_type, _midx2, _slip_seq, GVar.LoginUser.UserCode);

                        strTemp_m += ")";
                        strTemp_d += ")";

                        string sql_m = insert_serial_m + strTemp_m;
                        string sql_d = insert_serial_d + strTemp_d;

                        // The serial_m insert runs first, so the master row exists before its
                        // detail row.
                        GVar.Db.ExecuteNonQuery(sql_m);
                        GVar.Db.ExecuteNonQuery(sql_d);

                        // Writing the new midx into the row makes later edits of the same cell go
                        // to the update branch, and lets the delete button pick the row up.
                        rowview["midx"] = _midx;
                        rowview["slip_type"] = 0;
                        rowview["slip_type_title"] = 0;
                        m_dtTableExpirationDate.AcceptChanges();

                    }
                    else
                    {
                        string sql = string.Format("update serial_m as s set s.serialno = '{0}' where s.midx = {1}", GVar.Db.AddSlashes(newValue), rowview.Row["midx"].ToString());

                        GVar.Db.ExecuteNonQuery(sql);
                        rowview["serialno"] = newValue;
                        m_dtTableExpirationDate.AcceptChanges();

                    }
                }
            }
        }

        private void tableView1_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            string oldValue = string.Empty;
            string newValue = string.Empty;

            var dataRowView = dataGrid2.GetRow(tableView1.FocusedRowHandle) as DataRowView;

            newValue = e.Value == null ? string.Empty : e.Value.ToString();

            if (dataGrid2.GetFocusedValue() != null)
            {
                oldValue = dataGrid2.GetFocusedValue().ToString();
            }
        }

        /// <summary>
        /// Including zero-stock products changes both the join and the filters in GetSqlSelect and
        /// Select_Base, so the grid is reloaded.
        /// </summary>
        private void chkStockZeroInc_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Ignored until ContentRendered. While Search_type is on, it saves the selected node id
        /// under "trvProt", which Window_ContentRendered uses to restore the selection, and reloads
        /// the product grid.
        /// </summary>
        private void trvProt_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (m_bRefreshSheetYn == false)
                return;

            TreeDataObject _key = trvProt.SelectedItem as TreeDataObject;
            
            if (this.Search_type == true)
            {
                m_cfgForm.SetValue("trvProt", _key.Id.ToString());
                RefreshSheet();
            }
        }

        /// <summary>
        /// Runs only when the column change came from Enter. Leaving the serial number column then
        /// steps back to it and moves down one row, so the user can type serials one under another.
        /// </summary>
        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false) return;

            //키보드의 리턴키가 눌렸는지 확인하는 로직. 테이블에서 엔터키 바인딩을 cell로 변경해버린 효과로 엔터입력시 셀의 컬럼이 바뀌면 셀 이동이벤트를 트리거로 사용하는 꼼수 로직
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            if (e.OldColumn.FieldName == "serialno")
            {
                dataGrid2.View.MovePrevCell();
                dataGrid2.View.MoveNextRow();
            }
        }
    }

}
