/*
 * Edits the ordered list of columns stored in shop_invoice_setup for one invoice type and the
 * carrier code picked in cmbDelivery_type. Loaded fills the carrier combo and ContentRendered then
 * queries both grids, and every later query combines the combo's selected value with the invoice
 * type given to the constructor. dataGrid_Base lists shop_invoice_base items not yet in the setup.
 * Adding inserts them with the next invoice_seq, deleting removes setup rows, and up/down swaps
 * invoice_seq values in the database. Each successful write sets m_bChangeYn, which becomes the
 * DialogResult when the window closes.
 */
using System;
using System.Windows;
using System.Data;
using System.Windows.Input;
using System.Windows.Controls;

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using System.ComponentModel;

namespace J3Main {
    public partial class ShopMallInvoiceSetUpWindow : Window
    {

        /// <summary>
        /// Used here only for inserting setup rows through InsertRow_Mast; updates, deletes and
        /// selects run SQL directly through GVar.Db.
        /// </summary>
        ShopInvoiceSetupTable m_dbMst = null;

        /// <summary>
        /// Reloaded by RefreshSheetMain with invoice_seq as its primary key; AddNewRow reads its
        /// highest seq, and MoveUpandDown indexes its rows by the focused grid handle.
        /// </summary>
        System.Data.DataTable m_dtTable_Main = null;            //그리드(양식 항목)에 바인딩 시킬 데이터테이블
        System.Data.DataTable m_dtTable_Base = null;            //그리드(전체 항목)에 바인딩 시킬 데이터테이블
        /// <summary>
        /// Filled once by LoadDataTable with the shop_invoice_setup rows whose invoice_type is -1.
        /// </summary>
        System.Data.DataTable m_dtTableMst = null;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Set once in the constructor; it filters the main, base and max-code queries and is
        /// written into every new row, and only the value 0 makes btnNew visible.
        /// </summary>
        int m_iInvoice_Type = -1;

        /// <summary>
        /// Set after any successful database write (add, delete, reorder or custom item);
        /// Window_Closing turns it into DialogResult so the caller can tell whether anything
        /// changed.
        /// </summary>
        bool m_bChangeYn = false;

        string m_InvoiceCode;//운송장 코드

        /// <summary>
        /// The grid config is looked up by the form config's ID, so both grids keep their layout
        /// under this window's user config.
        /// </summary>
        public ShopMallInvoiceSetUpWindow(int _iInvoice_Type,string _sInvoiceCode)
        {
            InitializeComponent();

            m_dbMst = new ShopInvoiceSetupTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_iInvoice_Type = _iInvoice_Type;
            m_InvoiceCode = _sInvoiceCode;
        }
     
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {           
            // A false result from the shared load routine closes the window before any grid style,
            // query or combo setup runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) { Close(); return; }
          
            InitSpread();
            LoadDataTable();

            // The combo must be filled here, before ContentRendered calls RefreshSheet, because
            // both sheet queries concatenate cmbDelivery_type.SelectedValue; m_InvoiceCode is
            // passed along with the code list.
            FillComboBoxUtil.Fill(cmbDelivery_type, GMod.GetCodeDictionary_Dt(26), Properties.Resources.Str00581, m_InvoiceCode);

            //신규추가는 출고의뢰서만(0)
            if(m_iInvoice_Type == 0)
            {
                btnNew.Visibility = Visibility.Visible;
            }

        }


        
        void InitSpread()
        {
            // Both grids share the same grid config, and MjSaveLayout in Window_Closing stores
            // their layout again.
            dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid_Base.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
           
        }



        private void Window_ContentRendered(object sender, EventArgs e)        
        {            
            // Runs after Window_Loaded, so the combo already holds a value when the first queries
            // are built.
            RefreshSheet();
        }






        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Layouts are saved on every close path, including Escape, which routes through
            // btnClose.
            dataGrid_Main.MjSaveLayout();
            dataGrid_Base.MjSaveLayout();

            // The caller sees true only when at least one database change succeeded while the
            // window was open.
            if (m_bChangeYn == true) DialogResult = true;
            else DialogResult = false;
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only plain Escape is handled, as a click on btnClose; Escape with any modifier key
            // passes through untouched.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }




        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// LoadDataTable()
        /// 데이터 테이블 로드
        /// </summary>
        void LoadDataTable()
        {
            string query = string.Empty;
            query = "SELECT * FROM shop_invoice_setup WHERE invoice_type = -1";
            m_dtTableMst = GVar.Db.GetDataTable(query);
        }




        /// <summary>
        /// Reloads both grids; called at first render and whenever the carrier selection changes.
        /// </summary>
        void RefreshSheet() { RefreshSheetMain(); RefreshSheetBase(); }

        /// <summary>
        /// RefreshSheetMain()
        /// 서브시트1 조회 -> 양식 설정 조회 (1:1양식)
        /// </summary>
        void RefreshSheetMain()
        {
            string query = string.Empty;

            query = "";
            // The constant false column named type gives each row a flag that the CheckEdit
            // handlers below set and clear.
            query += "SELECT a.invoice_type, a.invoice_code, a.invoice_seq, a.invoice_col, a.invoice_colname, a.invoice_addtype, false as type";
            query += " FROM shop_invoice_setup AS a";


            query += " WHERE";
            query += " a.invoice_type = " + m_iInvoice_Type.ToString();
            query += " AND a.invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
            query += " ORDER BY a.invoice_seq ASC";

            if (m_dtTable_Main != null) m_dtTable_Main.Dispose();
            m_dtTable_Main = GVar.Db.GetDataTable(query);
            // Makes invoice_seq unique within the loaded table; RefreshSheetRow later passes this
            // table to DataRowOverwrite.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Main, new string[] { "invoice_seq" });
            dataGrid_Main.ItemsSource = m_dtTable_Main;

        }

        /// <summary>
        /// RefreshSheetBase()
        /// 서브시트2 조회 -> 전체 항목 (공통코드)
        /// </summary>
        void RefreshSheetBase()
        {                      
            string query = string.Empty;

            query = "";
            query += "SELECT a.base_code, a.base_col, a.base_colname, false as type";
            query += " FROM shop_invoice_base AS a";
            query += " LEFT JOIN shop_invoice_setup AS b ON ";
            query += " a.base_col = b.invoice_col";
            query += " AND a.base_colname = b.invoice_colname ";
            query += " AND b.invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
            query += " AND b.invoice_type = " + m_iInvoice_Type.ToString();
            // The LEFT JOIN plus the IS NULL test keep only base items with no setup row of the
            // same column number and name for this carrier and type. With base cols 1, 2 and 3 and
            // col 2 already set up, this grid shows 1 and 3, so an item leaves the list once added
            // and returns after deletion.
            query += " WHERE b.invoice_code IS NULL ";
            // base_type is matched against the invoice type, so each invoice type offers its own
            // pool of items.
            query += " AND a.base_type = " + m_iInvoice_Type.ToString();
            query += " ORDER BY a.base_code";

            if (m_dtTable_Base != null) m_dtTable_Base.Dispose();
            m_dtTable_Base = GVar.Db.GetDataTable(query);
            dataGrid_Base.ItemsSource = m_dtTable_Base;
        }



        /// <summary>
        /// Writes to the focused row, not necessarily the row whose checkbox raised the event; a
        /// negative handle means no focused data row and is ignored.
        /// </summary>
        private void CheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Main.View.FocusedRowHandle < 0) return;

            DataRowView nRow = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;

            if (nRow != null) nRow.Row["type"] = true;
        }
        private void CheckEdit_Unchecked(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Main.View.FocusedRowHandle < 0) return;

            DataRowView nRow = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;

            if (nRow != null) nRow.Row["type"] = false;
        }
        /// <summary>
        /// Same pattern as the CheckEdit handlers, applied to the focused row of the base grid.
        /// </summary>
        private void chkSelect_Checked(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Base.View.FocusedRowHandle < 0) return;

            DataRowView nRow = dataGrid_Base.GetRow(dataGrid_Base.View.FocusedRowHandle) as DataRowView;
            if (nRow != null) nRow.Row["type"] = true;
        }
        private void chkSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Base.View.FocusedRowHandle < 0) return;

            DataRowView nRow = dataGrid_Base.GetRow(dataGrid_Base.View.FocusedRowHandle) as DataRowView;
            if (nRow != null) nRow.Row["type"] = false;
        }

        /// <summary>
        /// btnMoveAdd_Click()
        /// 선택 항목 적용
        /// </summary>
        private void btnMoveAdd_Click(object sender, RoutedEventArgs e)
        {
            if(CheckDeliverySel() == false) { return; }


            int iTotSel = 0;
                        
            if (dataGrid_Base.VisibleRowCount == 0) return;
            // The count sizes the progress dialog and blocks an add with nothing selected.
            foreach (DataRowView nRow in dataGrid_Base.SelectedItems) { iTotSel++; }
            if (iTotSel == 0) { MessageBox.Show("추가할 항목이 선택되지 않았습니다.", Properties.Resources.Str01055); return; }
            if (MessageBox.Show("선택한 항목을 추가 하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes) { return; }

            bool bRet = false;
            bRet = false;

            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            // The dialog is shown over the window's owner and advances once per inserted item.
            pd.Show(this.Owner, "항목 추가중..", iTotSel);

            // Items are added in selection order; the loop stops at the first failed insert, so
            // items before it stay added and later ones are skipped.
            foreach (DataRowView nSrcRow in dataGrid_Base.SelectedItems)
            {
                bRet = Add_Item(nSrcRow.Row);

                if (bRet == false) { break; }

                pd.Increase();
            }

            pd.Close(); 

            // Only the base grid is reloaded, because each added row was already put into
            // m_dtTable_Main one by one; the reload drops the added items through the anti-join.
            RefreshSheetBase();

            if (bRet == false) { MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL); return; }

            m_bChangeYn = true;
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
        }


        /// <summary>
        /// Add_Item()
        /// (shop_invoice_setup) 신규 선택 항목 추가
        /// </summary>
        bool Add_Item(DataRow _nRow)
        {
            // Adding the row to m_dtTable_Main before the insert lets the next AddNewRow call in
            // the same loop see it as the highest seq, so adding three items after max seq 4 gives
            // 5, 6 and 7.
            System.Data.DataRow nDtRow = AddNewRow(_nRow);

            m_dtTable_Main.Rows.Add(nDtRow);

            // DB작업
            if (InsertData(nDtRow) == false) { return false; }

            // After a successful insert the row is read back by type, code and seq so the table
            // holds the stored values.
            RefreshSheetRow(nDtRow);

            return true;
        }


        /// <summary>
        /// RefreshSheetRow()
        /// 서브시트1 1건 조회
        /// </summary>
        void RefreshSheetRow(System.Data.DataRow _dtRow)
        {
            // Fetches the single setup row that matches the given row's type, code and seq; when
            // nothing matches, the table is left as is, otherwise DataRowOverwrite applies the
            // fetched row to m_dtTable_Main.
            string query = string.Empty;
            
            query = "";
            query += "SELECT a.invoice_type, a.invoice_code, a.invoice_seq, a.invoice_col, a.invoice_colname, a.invoice_addtype, false as type";
            query += " FROM shop_invoice_setup AS a";
            query += " WHERE";
            query = query + " a.invoice_type = " + _dtRow["invoice_type"].ToString();
            query = query + " AND a.invoice_code = " + _dtRow["invoice_code"].ToString();
            query = query + " AND a.invoice_seq = " + _dtRow["invoice_seq"].ToString();
            query += " ORDER BY a.invoice_seq ASC";

            System.Data.DataRow dtRow = GVar.Db.GetDataRow(query);
            if (dtRow == null) { return; }
            GVar.Db.DataRowOverwrite(dtRow, m_dtTable_Main);
        }

        /// <summary>
        /// AddNewRow()
        /// shop_invoice_setup용 신규 행 가져오기 (Source 행에서 1행 생성)
        /// </summary>
        DataRow AddNewRow(System.Data.DataRow _nRow)
        {
            // The table sorted by invoice_seq descending puts the max first. Seqs 1, 2 and 5 give
            // 6, and an empty table gives 1, so seqs made here start at 1 and never equal 0, the
            // temporary slot ChangeRow uses.
            System.Data.DataRow[] tmpRows = m_dtTable_Main.Select("", "invoice_seq desc");
            System.Data.DataRow nDtRow = m_dtTable_Main.NewRow();

            int iAdd;

            //순번에 대하여 max seq를 기존 입력된 그리드 (1:1양식)에서 찾아서 +1 해준다.
            if (tmpRows.Length == 0) iAdd = 0;
            else iAdd = int.Parse(tmpRows[0]["invoice_seq"].ToString());

            nDtRow["invoice_seq"] = iAdd + 1;
            nDtRow["invoice_type"] = m_iInvoice_Type;
            nDtRow["invoice_code"] = cmbDelivery_type.SelectedValue.ToString();
            // base_col and base_colname are copied unchanged; they are the pair RefreshSheetBase
            // joins on to hide the item from the base list.
            nDtRow["invoice_col"] = _nRow["base_col"];
            nDtRow["invoice_colname"] = _nRow["base_colname"];
            nDtRow["invoice_addtype"] = 0;      //입력은 기본 0

            return nDtRow;
        }
        
        /// <summary>
        /// InsertData()
        /// (shop_invoice_setup) 항목 추가 (MySql)
        /// </summary>
        bool InsertData(DataRow _dRow)
        {
            if (m_dbMst.InsertRow_Mast(_dRow,true) == false) { return false; }
            return true;
        }


        /// <summary>
        /// btnMoveDel_Click()
        /// 삭제
        /// </summary>
        private void btnMoveDel_Click(object sender, RoutedEventArgs e)
        {
            if (CheckDeliverySel() == false) { return; }

            int iTotSel = 0;
           
            if (dataGrid_Main.VisibleRowCount == 0) return;
            // Same counting as in btnMoveAdd_Click, but over the main grid's selection.
            foreach (DataRowView nRow in dataGrid_Main.SelectedItems) { iTotSel++; }
            if (iTotSel == 0) { MessageBox.Show("삭제할 항목이 선택되지 않았습니다.", Properties.Resources.Str01055); return; }
            if (MessageBox.Show("정말 선택한 항목을 삭제 하시겠습니까?", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes) { return; }


            bool bRet = false;
            bRet = false;

            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(this.Owner, "항목삭제진행중..", iTotSel);

            // Each selected row is deleted by type, code and seq, stopping at the first failure.
            // Remaining seqs are not renumbered: deleting 2 from 1, 2, 3 leaves 1 and 3, which
            // AddNewRow handles because it only uses the max.
            foreach (DataRowView nSrcRow in dataGrid_Main.SelectedItems)
            {
                bRet = Del_Item(nSrcRow.Row);

                if (bRet == false) { break; }

                pd.Increase();
            }

            pd.Close();

            // Both grids are reloaded because the deletions happened only in the database, and
            // deleted items should reappear in the base list.
            RefreshSheetMain();
            RefreshSheetBase();

            if (bRet == false) { MessageBox.Show(Properties.Resources.MSG_DEL_FAIL); return; }
            m_bChangeYn = true;
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
        }

        /// <summary>
        /// Del_Item()
        /// (shop_invoice_setup)) 삭제
        /// </summary>
        bool Del_Item(System.Data.DataRow _nRow)
        {
            string sQuery;
            sQuery = "DELETE";
            sQuery += " FROM shop_invoice_setup";
            sQuery += " WHERE";
            sQuery = sQuery + " invoice_type = " + _nRow["invoice_type"].ToString();
            sQuery = sQuery + " AND invoice_code = " + _nRow["invoice_code"].ToString();
            sQuery = sQuery + " AND invoice_seq = " + _nRow["invoice_seq"].ToString();
            // A delete that matches no row counts as a failure, which stops the caller's loop.
            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0) { return false; }
            m_bChangeYn = true;

            return true;
        }

        private bool CheckDeliverySel()
        {
            // A selected value of "-1" is treated as no carrier chosen, and every editing action
            // is refused until one is picked.
            if(cmbDelivery_type.SelectedValue.ToString() == "-1")
            {
                MessageBox.Show("택배사를 먼저 선택하여 주십시오.", "확인");
                return false;
            }
            return true;

        }

        private void dataGrid_Main_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            //라인 로우 체인지
            if (e.RoutedEvent == null) return;

            DataRowView nNowRow = e.NewItem as DataRowView;
        }


        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            if (CheckDeliverySel() == false) { return; }
            MoveUpandDown(0);
        }


        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            if (CheckDeliverySel() == false) { return; }
            MoveUpandDown(1);
        }

        /// <summary>
        /// MoveUpandDown()
        /// 운송장 양식 순서 정하기
        /// </summary>
        void MoveUpandDown(int _iUpandDown)
        {
            DataRowView nRow;
            // The focused row handle is used directly as an index into m_dtTable_Main.Rows, which
            // relies on the grid showing rows in table order, as loaded by ascending invoice_seq.
            nRow = dataGrid_Main.GetRow(dataGrid_Main.View.FocusedRowHandle) as DataRowView;

            if (nRow == null)
            {
                MessageBox.Show("이동할 라인을 선택하여 주십시오");
                return;
            }

            //선택된 행(라인) 핸들
            int iNowRow = dataGrid_Main.View.FocusedRowHandle;

            int iCodeSty, iCodeSty_Move;
            bool bSelect_Row_Old, bSelect_Row_Old_Move;

            if (_iUpandDown == 0)               //위로
            {
                //상단의 행이라면..
                if (iNowRow == 0)
                {
                    MessageBox.Show("더이상 위로 이동 할 수 없습니다.");
                    return;
                }

                //위의 행과 바꾸기
                iCodeSty = int.Parse(m_dtTable_Main.Rows[iNowRow]["invoice_seq"].ToString());
                iCodeSty_Move = int.Parse(m_dtTable_Main.Rows[iNowRow - 1]["invoice_seq"].ToString());

                // The selection state of both rows is read before the swap so it can move with the
                // rows' contents afterwards.
                bSelect_Row_Old = dataGrid_Main.View.IsRowSelected(iNowRow);
                bSelect_Row_Old_Move = dataGrid_Main.View.IsRowSelected(iNowRow - 1);

                // On failure the grid is reloaded from the database, so it shows whatever seq
                // values the applied updates left.
                if (ChangeRow(iNowRow, iNowRow - 1, iCodeSty, iCodeSty_Move) == false)
                {
                    RefreshSheetMain();
                    MessageBox.Show("이동중 오류가 발행 하였습니다."); return;
                }

                // Both positions keep their seq, so re-reading them pulls in the swapped database
                // rows: index iNowRow - 1 now holds the moved item, and focus and selection follow
                // it there.
                RefreshSheetRow(m_dtTable_Main.Rows[iNowRow]);
                RefreshSheetRow(m_dtTable_Main.Rows[iNowRow - 1]);

                if (bSelect_Row_Old == true)
                    dataGrid_Main.SelectItem(iNowRow - 1);
                else
                    dataGrid_Main.UnselectItem(iNowRow - 1);

                if (bSelect_Row_Old_Move == true)
                    dataGrid_Main.SelectItem(iNowRow);
                else
                    dataGrid_Main.UnselectItem(iNowRow);

                dataGrid_Main.View.FocusedRowHandle = iNowRow - 1;
            }
            else 
            {       //아래로
                //하단의 행이라면..
                if (iNowRow == m_dtTable_Main.Rows.Count - 1)
                {
                    // The last table index is the bottom; moving down mirrors moving up with
                    // iNowRow + 1.
                    MessageBox.Show("더이상 아래로 이동 할 수 없습니다.");
                    return;
                }

                //아래의 행과 바꾸기
                iCodeSty = int.Parse(m_dtTable_Main.Rows[iNowRow]["invoice_seq"].ToString());
                iCodeSty_Move = int.Parse(m_dtTable_Main.Rows[iNowRow + 1]["invoice_seq"].ToString());

                bSelect_Row_Old = dataGrid_Main.View.IsRowSelected(iNowRow);
                bSelect_Row_Old_Move = dataGrid_Main.View.IsRowSelected(iNowRow + 1);

                if (ChangeRow(iNowRow, iNowRow + 1, iCodeSty, iCodeSty_Move) == false)
                {
                    RefreshSheetMain();
                    MessageBox.Show("이동중 오류가 발행 하였습니다.");     return;
                }

                RefreshSheetRow(m_dtTable_Main.Rows[iNowRow]);
                RefreshSheetRow(m_dtTable_Main.Rows[iNowRow + 1]);

                if (bSelect_Row_Old == true)
                    dataGrid_Main.SelectItem(iNowRow + 1);
                else
                    dataGrid_Main.UnselectItem(iNowRow + 1);

                if (bSelect_Row_Old_Move == true)
                    dataGrid_Main.SelectItem(iNowRow);
                else
                    dataGrid_Main.UnselectItem(iNowRow);

                dataGrid_Main.View.FocusedRowHandle = iNowRow + 1;
            }
        }



        /// <summary>
        /// ChangeRow()
        /// 데이터 테이블내의 행을 이동시킴
        /// _iPre		 이동전 행의 인덱스번호
        /// _iMove		이동해야할 행의 인덱스번호
        /// </summary>
        bool ChangeRow(int _iPre, int _iMove, int _iRow_Cur, int _iRow_Move)
        {
            // Swaps two seq values in three updates through a temporary seq of 0, because updating
            // one row straight to the other's seq would leave both rows on one value,
            // indistinguishable by the WHERE clause. For cur 3 and move 2: seq 2 becomes 0, seq 3
            // becomes 2, then seq 0 becomes 3. nMoveRow supplies only invoice_type and
            // invoice_code, which both rows share.
            System.Data.DataRow nNowRow = m_dtTable_Main.Rows[_iPre];
            System.Data.DataRow nMoveRow = m_dtTable_Main.Rows[_iMove];

            //키 이동
            if (ChangeRowSave(_iRow_Move, 0, nMoveRow) == false) { return false; }
            if (ChangeRowSave(_iRow_Cur, _iRow_Move, nMoveRow) == false) { return false; }
            if (ChangeRowSave(0, _iRow_Cur, nMoveRow) == false) { return false; }

            return true;
        }
           
        /// <summary>
        /// Moves one setup row from seq _iKey to _iTarget within _nRow's type and code; zero
        /// affected rows counts as failure, so a missing source seq stops the swap at that step.
        /// </summary>
        bool ChangeRowSave(int _iKey, int _iTarget, DataRow _nRow)
        {
            string sQuery;

            sQuery = " update shop_invoice_setup set";
            sQuery = sQuery + " invoice_seq  = " + _iTarget.ToString();
            sQuery = sQuery + " where ";
            sQuery = sQuery + " invoice_type = " + _nRow["invoice_type"].ToString();
            sQuery = sQuery + " and invoice_code = " + _nRow["invoice_code"].ToString();
            sQuery = sQuery + " and invoice_seq = " + _iKey.ToString();

            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0) { return false; }
            m_bChangeYn = true;

            return true;
        }

        private void cmbDelivery_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection that replaced nothing, such as an initial selection, is skipped; the
            // first load happens in Window_ContentRendered instead.
            if (e.RemovedItems.Count == 0) return;
            RefreshSheet();
        }

        /// <summary>
        /// btnNew_Click()
        /// 출고의뢰서만 신규 추가 가능
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            string sMaxCode = string.Empty;
            string sEmptyValue = string.Empty;


            string sValue = string.Empty;
            
            if (CheckDeliverySel() == false) { return; }

            // Only an empty string is rejected; otherwise the entered text becomes invoice_colname
            // unchanged.
            sValue = MjWpfForms.InputBox.Show(this, "추가할 항목명을 입력하여 주십시오.", string.Empty, "추가항목");

            if(sValue == "")
            {
                MessageBox.Show("공백은 적용되지 않습니다.","확인");
                return;
            }

          
           
            //신규 항목 추가 (max code + 1)
            sMaxCode = "";
            // Custom items get their own column number: the max invoice_col among addtype 1 rows
            // for this type and carrier, plus one, with IFNULL giving 1 when none exist. Custom
            // cols 1 and 2 give 3; base-sourced rows (addtype 0) are not counted.
            sMaxCode += "SELECT IFNULL(MAX(a.invoice_col),0) + 1 AS maxTemp";
            sMaxCode += " FROM shop_invoice_setup AS a";
            sMaxCode += " WHERE";
            sMaxCode = sMaxCode + " a.invoice_type = " + m_iInvoice_Type.ToString();
            sMaxCode = sMaxCode + " AND a.invoice_code = " + cmbDelivery_type.SelectedValue.ToString();
            sMaxCode = sMaxCode + " AND a.invoice_addtype = 1";
            sEmptyValue = GVar.Db.ExecuteScalar(sMaxCode, false);
            // An empty scalar result is treated as failure to build the new code, and nothing is
            // added.
            if(sEmptyValue == string.Empty) { MessageBox.Show("신규항목 코드값을 생성하지 못했습니다.", "확인"); return; }

            DataRow newRow = AddNewRow_Empty(sEmptyValue, sValue);

            // As in Add_Item, the row enters the table before the insert, so its seq counts for
            // the next addition.
            m_dtTable_Main.Rows.Add(newRow);
            
            // DB작업
            if (InsertData(newRow) == false) { return; }


            m_bChangeYn = true;

            RefreshSheetRow(newRow);

            
        }

        /// <summary>
        /// Builds a row the same way as AddNewRow, but takes the column number and name from the
        /// arguments, and invoice_addtype 1 puts it in the pool that btnNew_Click's max-code query
        /// counts.
        /// </summary>
        DataRow AddNewRow_Empty(string _sCol,string _sColName)
        {
            System.Data.DataRow[] tmpRows = m_dtTable_Main.Select("", "invoice_seq desc");
            System.Data.DataRow nDtRow = m_dtTable_Main.NewRow();

            int iAdd;

            //순번에 대하여 max seq를 기존 입력된 그리드 (1:1양식)에서 찾아서 +1 해준다.
            if (tmpRows.Length == 0) iAdd = 0;
            else iAdd = int.Parse(tmpRows[0]["invoice_seq"].ToString());

            nDtRow["invoice_seq"] = iAdd + 1;
            nDtRow["invoice_type"] = m_iInvoice_Type;
            nDtRow["invoice_code"] = cmbDelivery_type.SelectedValue.ToString();
            nDtRow["invoice_col"] = _sCol;
            nDtRow["invoice_colname"] = _sColName;
            nDtRow["invoice_addtype"] = 1;      

            return nDtRow;
        }
    }
}
