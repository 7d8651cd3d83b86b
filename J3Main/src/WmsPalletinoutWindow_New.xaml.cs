/*
 * A modal WPF window that edits pallet quantities for one office, one day and, optionally, one
 * customer, in either the pallet-in or the pallet-out table chosen by the business mode. The
 * constructor fixes the table, office and customer. After the window renders, RefreshSheet lists
 * every pallet with that day's quantity. Each edited quantity is written at once by Save_Pallet,
 * which inserts a new record or updates an existing one. The Select button returns true as the
 * dialog result only if at least one save succeeded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.ComponentModel;

using MjLib;

using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// WmsPalletinoutWindow_New.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsPalletinoutWindow_New : Window
    {
        /// <summary>
        /// Assigned only in the constructor: the pallet-in table for BizMode.BUY and the pallet-out
        /// table for every other mode. Every query in the window is built against it.
        /// </summary>
        readonly string MST_TABLE_NAME;

        //폼설정
        private IConfigManager  m_cfgForm = null;
        private IConfigManager  m_cfgGrid = null;

        // ---------------------- Process 변수들
        DataTable m_dtTable = null;
        /// <summary>
        /// Set by Save_Pallet after any successful write and never reset, so btnSelect_Click can
        /// report whether anything was saved.
        /// </summary>
        bool m_bChangeYn = false;

        BizMode m_bizMode;
        DateTime m_dtDay;
        int     m_iOcode;
        int     m_iCcode;
        string  m_sCname;

        //생성자
        public WmsPalletinoutWindow_New(BizMode _bizMode, DateTime _dtDay, int _iOcode = -1, int _iCcode = -1, string _sCname = "")
        {
            InitializeComponent();

            m_dtTable = null;
            m_dtDay = _dtDay;
            m_bizMode = _bizMode;
            m_iOcode = _iOcode;
            m_iCcode = _iCcode;
            m_sCname = _sCname;
                
            // parameter 없으면 현재 세션 오피스
            if (m_iOcode == -1) 
            {
                // -1 is the default parameter value, so a caller that gives no office edits the
                // logged-in user's office.
                m_iOcode = GVar.LoginUser.OfficeCode;
            }
                
            if (m_bizMode == BizMode.BUY)                
            {
                this.Title = J3Main.Properties.Resources.Str08443;
                this.Name = BizMode.BUY.ToString();
                labDate.Content = J3Main.Properties.Resources.Str08439;

                MST_TABLE_NAME = "wms_pallet_in";
            }
            else
            {
                this.Title = J3Main.Properties.Resources.Str08444;
                this.Name = BizMode.SALE.ToString();
                labDate.Content = J3Main.Properties.Resources.Str08445;

                MST_TABLE_NAME = "wms_pallet_out";
            }

            // A customer code of -1 means office-level records, whose ccode is NULL. The
            // customer-name panel is shown only when a real customer is given.
            if ( m_iCcode != -1 )
                dck_Custname.Visibility = Visibility.Visible;

            lab_custname.Content = m_sCname;

            // The config key joins the class name and the mode, so buy and sale windows keep
            // separate form and grid settings. The grid config is keyed by the form config's ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        //로딩
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (false == GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                // If the common load step fails, the window closes before the date picker or the
                // grid is set up.
                Close();
                return;
            }
            
            // 일자를 파라미터 일자로 설정
            dtpDate.DateTime = m_dtDay;
            
            InitSpread();
        }

        //=============================================================
        private void InitSpread()
        {
            // DataGrid 공통 적용
            dataGrid.SetMjStyle(m_cfgGrid, this);

            // Quantities are shown with the number of decimal places set in the database options.
            dataGrid.SetColumnTypeNumber("pallet_qty", GVar.ConfigDB.OptQtyDecNum, false, false);
        }

        //닫기
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        //선택
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (m_bChangeYn)
            {
                // Setting DialogResult closes a window opened with ShowDialog and hands the flag
                // back to the caller.
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }

            return;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // The load runs here, after the first render, so the window is already visible while
            // the wait cursor shows.
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        private void RefreshSheet()
        {            
            string sQuery = string.Empty;

                // Every pallet appears once, even with no record. Missing records come back with
                // pallet_code -1, quantity 0, an empty dealdate and ocode 1. Later code treats
                // pallet_code -1 as "no record yet".
                sQuery = "SELECT";
                sQuery += " p.code, p.name,";
                sQuery += " IFNULL(s.pallet_code, -1) AS pallet_code,";
                sQuery += " IFNULL(s.pallet_qty, 0) AS pallet_qty,";
                // The label depends only on whether pallet_collect is zero or NULL versus any
                // other value.
                sQuery += " CASE IFNULL(s.pallet_collect, 0) WHEN 0 THEN '미회수' ELSE '회수' END AS pallet_name,";
                sQuery += " IFNULL(s.dealdate, '') AS dealdate, IFNULL(s.ocode, 1) AS ocode";
                sQuery += " FROM pallet AS p";
                sQuery += " LEFT JOIN";
                sQuery += " (";
                sQuery += " SELECT";
                sQuery += " s.pallet_code, s.pallet_qty, s.pallet_collect, s.dealdate, s.ocode";
                sQuery += " FROM " + MST_TABLE_NAME + " AS s";
                sQuery += " WHERE";
                sQuery += " s.ocode = " + m_iOcode;

                // The ccode filter must match the one in Save_Pallet, or the sheet and the saves
                // would point at different records.
                if (m_iCcode != -1)            
                    sQuery += " AND s.ccode = " + m_iCcode;
                else
                    sQuery += " AND s.ccode is null ";

                sQuery += " AND s.dealdate = '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "'";
                sQuery += " ) AS s ON p.code = s.pallet_code";
                sQuery += " ORDER BY p.code";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sQuery);
            // The primary key is set on the pallet code from the pallet table, not on the joined
            // pallet_code, which is -1 for every missing record.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            dataGrid.ItemsSource = m_dtTable;

            //그리드 포커스
            tableView.Focus();
        }

        private void dataGrid_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // The last row of the bound table is never compared normally. When it is either
            // operand, the result is fixed and flipped with the sort direction. Every other pair
            // falls back to the default comparison.
            Int32 iLastIndex = m_dtTable.Rows.Count - 1;

            e.Handled = true;
                
            // 마지막 줄과 비교하는 경우 정렬 방식에 따라 위에 또는 아래에 위치하게 됨.
            if (e.ListSourceRowIndex1 == iLastIndex)
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
            else if (e.ListSourceRowIndex2 == iLastIndex)
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
            else
                e.Handled = false;
        }

        //=============================================================
        private void dataGrid_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            // The cell skipping only applies when focus moved because Enter was pressed, not on
            // mouse clicks or arrow keys.
            if (!Keyboard.IsKeyDown(Key.Return) && dataGrid.IsEnterKeyPressed == false)
                return;

            // IsTabStopColumn returns false for a missing column or for a column whose
            // AllowEditing is explicitly True. In those cases focus moves one more cell.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                tableView.MoveNextCell();
            }
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            bool bTabStop = true;

            if (dataGrid.Columns[_fieldName] == null)
                return false;

            // AllowEditing 값이 True일 경우.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.True)
                bTabStop = false;

            return bTabStop;
        }

        private void tableView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // The list index is used to reach the row in m_dtTable. This relies on the grid being
            // bound directly to m_dtTable.
            DataRow nRow = m_dtTable.Rows[dataGrid.GetListIndexByRowHandle(e.RowHandle)];
            DataRowView drv = dataGrid.GetRow(e.RowHandle) as DataRowView;
            bool bExist = false;

            if (e.OldValue == e.Value)
                return;

            if (e.Column.Name == "col_pallet_qty")
            {
                // A pallet_code of -1 comes from the IFNULL default in RefreshSheet and selects
                // the INSERT path. Any other value selects the UPDATE path.
                if (nRow["pallet_code"].ToString() == "-1")
                    bExist = false;
                else
                    bExist = true;

                if (false == Save_Pallet(nRow, bExist))
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                    // The grid value is rolled back after a failed save. m_bChangeYn stays
                    // unchanged because Save_Pallet only sets it on success.
                    drv.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }
            }

            tableView.Focus();
        }

        private bool Save_Pallet(DataRow _nRow, bool _isExist)
        {
            string sQuery = string.Empty;
            // The existing-row path keeps only the newest record (highest midx) for the ocode, day
            // and pallet and updates it; every older duplicate is deleted. The lookup filters on
            // ccode the same way as the sheet query, so only this customer's (or the office's)
            // records match.
            string sQuery2 = string.Empty;

            if (_isExist)
            {   
                DataTable dtInfo = null;
                sQuery = "SELECT midx FROM " + MST_TABLE_NAME + " AS a";
                sQuery += " WHERE";
                sQuery += " a.ocode = " + m_iOcode;
                // The row's dealdate must parse as a date here. For rows saved in this session,
                // the INSERT branch below stores it for that reason.
                sQuery += " AND a.dealdate = '" + System.Convert.ToDateTime(_nRow["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'";
                sQuery += " AND a.pallet_code = " + _nRow["pallet_code"].ToString();
                if (m_iCcode != -1)
                    sQuery += " AND a.ccode = " + m_iCcode;
                else
                    sQuery += " AND a.ccode is null ";
                sQuery += " ORDER BY a.midx DESC";                
                dtInfo = GVar.Db.GetDataTable(sQuery);

                if (dtInfo == null)                
                    return false;                

                if (dtInfo.Rows.Count == 0)                
                    return false;                

                // Example: if the lookup returns midx 42, 37 and 30 in that order, 37 and 30 are
                // deleted inside the loop, and the UPDATE for 42 runs afterwards at the common
                // ExecuteNonQuery.
                for (int i = 0; i < dtInfo.Rows.Count; i++)
                {
                    DataRow dr = dtInfo.Rows[i];

                    if (i == 0)
                    {
                        sQuery = "UPDATE " + MST_TABLE_NAME + " SET";
                        sQuery += " pallet_qty = " + _nRow["pallet_qty"].ToString();
                        sQuery += " , data_updater = " + GVar.LoginUser.UserCode;
                        sQuery += " WHERE";
                        sQuery += " midx = " + dr["midx"];
                    }
                    else
                    {
                        sQuery2 = "DELETE FROM " + MST_TABLE_NAME + "  WHERE midx = " + dr["midx"];
                        GVar.Db.ExecuteNonQuerySilent(sQuery2);
                    }
                }                                
            }
            else
            {
                sQuery = "INSERT INTO " + MST_TABLE_NAME + " (ocode, dealdate, pallet_code, pallet_qty,";
                // The ccode column is added only for a customer. Office-level records therefore
                // get NULL, which is what the "ccode is null" filters match.
                if (m_iCcode != -1)            
                    sQuery += " ccode,";
                // data_creator and data_updater both receive the logged-in user's code.
                // data_created is set by the database's now().
                sQuery += "data_created, data_creator, data_updater) VALUES (";

                sQuery += m_iOcode;
                sQuery += " , '" + dtpDate.DateTime.ToString("yyyy-MM-dd") + "'";
                sQuery += " , '" + _nRow["code"].ToString() + "'";
                sQuery += " , " + _nRow["pallet_qty"].ToString();
                if (m_iCcode != -1)            
                    sQuery += " , " + m_iCcode;
                sQuery += " , now()";
                sQuery += " ," + GVar.LoginUser.UserCode;
                sQuery += " ," + GVar.LoginUser.UserCode;
                sQuery += ")";
            }

            // A result of zero or fewer affected rows is treated as failure, so an UPDATE that
            // changes no row also reports a failed save.
            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                return false;

            m_bChangeYn = true;

            if (!_isExist)
            {
                // After an insert, the row is marked as existing with a parsable date. A further
                // edit of the same pallet then takes the UPDATE path instead of inserting again.
                _nRow["pallet_code"] = _nRow["code"];
                _nRow["dealdate"] = dtpDate.DateTime.ToString("yyyy-MM-dd");
            }

            return true;
        }

        private void tableView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor finishes its own
            // setup. The whole current value is then replaced by the next keystroke.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                e.Editor.SelectAll();
            }));
        }
    }
}
