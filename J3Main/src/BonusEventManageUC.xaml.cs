/*
 * Maintains bonus events as a master grid (dataGrid1 over bonus_event_m) and a detail grid
 * (dataGrid2 over bonus_event_d joined to products for the login office). Loading or querying
 * fills the master table and appends a blank row whose midx is the next sequence value. Moving the
 * current master row reloads the detail rows for that midx, again with a blank row at the end.
 * Masters are added and edited through BonusEventSaveWindow, whose save callback reloads the
 * master list. Detail rows are written one product at a time when the product cell is validated,
 * and both grids delete through BonusEventUtill.Delete.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.Properties;

namespace J3Main
{
    [DesignTimeVisible(false)]
    /// <summary>
    /// BonusEventManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BonusEventManageUC : MdiChildCommon
    {
        DbObject.ProductTable m_dbObject = null;
        DataTable m_dtTable = null;

        /// <summary>
        /// Per-user form settings; its ID is the key for the grid settings and, with "_FindSetup"
        /// added, for the find-setup settings, so it must be loaded before the other two.
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        FindSetupWindow m_FindSetupWindow = null;

        /// <summary>
        /// Master rows from bonus_event_m plus one trailing blank row; replaced as a whole by every
        /// RefreshEventList, so grid row indices are always resolved against the latest query.
        /// </summary>
        private DataTable m_dtTable_M = null;
        /// <summary>
        /// Detail rows of the selected master plus a trailing blank row carrying the next seq;
        /// replaced as a whole by every RefreshSheet_D.
        /// </summary>
        private DataTable m_dtTable_D = null;
        /// <summary>
        /// Next midx from GetNextSeq, written only into the blank master row for display.
        /// </summary>
        private int mNextMidx=0;
        private bool m_bRefreshSheetYn = false;

        public BonusEventManageUC()
        {
            InitializeComponent();

            m_dbObject = new ProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(
                GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            m_bRefreshSheetYn = false;
        }

        #region Form 이벤트 처리기
        private void Window_Loaded(object obj, RoutedEventArgs ee)
        {
            RefreshEventList();

            // Each lambda passes a code: "M" or "D" picks the table and grid that Deletedata works
            // on, and "Add" or "Edit" picks the save mode in AddData.
            btnDel_Master.Click += (sender, e) => Deletedata(sender, e, "M");
            btnDel_Detail.Click += (sender, e) => Deletedata(sender, e, "D");
            btnAdd.Click += (sender, e) => AddData(sender, e, "Add");
            btnEdit.Click += (sender, e) => AddData(sender, e, "Edit");
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
        }
        #endregion

        #region LeftPanel Event
        /// <summary>
        /// 조회버튼 클릭
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshEventList();
        }

        /// <summary>
        /// 닫기버튼 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// 묶음할인 마스터 행 변경
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // A change that arrives without a RoutedEvent is ignored and leaves the detail grid as
            // it was.
            if (e.RoutedEvent == null)
            {
                return;
            }

            // The blank master row also carries a midx (the next sequence value), so selecting it
            // loads no stored details and shows only a blank detail row.
            DataRowView row = e.NewItem as DataRowView;
            string _midx = row.Row["midx"].ToString();

            RefreshSheet_D(_midx);
        }

        /// <summary>
        /// 행사명 입력검증
        /// </summary>
        private void GridColumn_discountName_Validate(object sender, GridCellValidationEventArgs e)
        {
         
        }

        /// <summary>
        /// 행사수량
        /// </summary>
        private void GridColumn_qty_Validate(object sender, GridCellValidationEventArgs e)
        {
        }

        /// <summary>
        /// 행사수량 입력검증
        /// </summary>
        private void GridColumn_discountqty_Validate(object sender, GridCellValidationEventArgs e)
        {
          
        }

        /// <summary>
        /// 행사가격 입력검증
        /// </summary>
        private void GridColumn_price_Validate(object sender, GridCellValidationEventArgs e)
        {
        }

        /// <summary>
        /// 행사시작일 입력검증
        /// </summary>

        private void GridColumn_startdate_Validate(object sender, GridCellValidationEventArgs e)
        {
           
        }
        private void GridColumn_enddate_Validate(object sender, GridCellValidationEventArgs e)
        {
          
        }
        /// <summary>
        /// 묶음할인 상세보기 행 변경
        /// </summary>
        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
        }

        /// <summary>
        /// 묶음할인 상세보기 Grid 키입력 PreView Event
        /// </summary>
        private void tableView2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter, pressed while an editor is open in the pname column, goes any further.
            if (e.Key != Key.Return) return;
            if (dataGrid2.View.ActiveEditor == null) return;
            if (!new string[] { "pname" }.Contains(dataGrid2.CurrentColumn.FieldName)) return;

            string value1 = string.Empty;
            string value2 = string.Empty;

            // value1 is the value stored in the cell, and value2 is what the open editor holds
            // now.
            if ((dataGrid2.GetFocusedValue() != null))
            {
                value1 = dataGrid2.GetFocusedValue().ToString();
            }

            if ((dataGrid2.View.ActiveEditor != null) && (dataGrid2.View.ActiveEditor.EditValue != null))
            {
                value2 = dataGrid2.View.ActiveEditor.EditValue.ToString();
            }

            // When both are empty, the editor value is set to 1 and then back to an empty string,
            // so it ends empty after two assignments instead of none.
            if ((value1 == string.Empty) && (value2 == string.Empty))
            {
                dataGrid2.View.ActiveEditor.EditValue = 1;
                dataGrid2.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// Opens BonusEventSaveWindow modally, with SaveWindowHandler as the callback, so a
        /// successful save reloads the master list. Add passes "-1", which matches no row, so the
        /// window starts blank. Edit passes the midx of the focused master row.
        /// </summary>
        private void AddData(object sender, RoutedEventArgs e, string type)
        {
            BonusEventSaveWindow dlg = new BonusEventSaveWindow();
            dlg.Owner = Owner;
            dlg.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            switch (type)
            {
                case "Add":
                    dlg.midx = "-1";
                    dlg.m_saveMode = SaveMode.ADDNEW;
                    break;
                case "Edit":
                    // The focused row handle is mapped to its list index in the data source, so
                    // the lookup follows the grid's sorting back to the right row of m_dtTable_M.
                    DataRow row = m_dtTable_M.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
                    dlg.midx = row["midx"].ToString();
                    dlg.m_saveMode = SaveMode.EDIT;
                    break;
            }

            dlg.ShowDialog();
        }

        private void Deletedata(object sender, RoutedEventArgs e, string type)
        {
            DataRow row = null;

            switch (type)
            {
                case "M":
                    row = m_dtTable_M.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];

                    if (row == null) return;

                    // The trailing blank master row has an empty name, so it returns here and is
                    // never sent to Delete.
                    if (string.IsNullOrEmpty(row["name"].ToString())) return;

                    // Deletes the master together with its detail rows, then reloads the master
                    // list, which also adds a new blank row.
                    BonusEventUtill.Delete(row, type);
                    RefreshEventList();
                    break;
                case "D":
                    row = m_dtTable_D.Rows[dataGrid2.GetListIndexByRowHandle(dataGrid2.View.FocusedRowHandle)];

                    if (row == null) return;

                    // Removes the single detail row identified by midx, type and seq, then reloads
                    // the details of the same master.
                    BonusEventUtill.Delete(row, type);
                    RefreshSheet_D(row["midx"].ToString());
                    break;
            }
        }

        /// <summary>
        /// 시트 새로고침
        /// </summary>
        private void RefreshEventList()
        {
            string _sql = "";

            // Reads every master row without a filter or ORDER BY; the blank row is appended after
            // the query result.
            _sql = "SELECT b.midx AS midx, b.qty AS qty, b.name AS name, b.start_date AS start_date, b.end_date AS end_date";
            _sql += " FROM bonus_event_m AS b";

            m_dtTable_M = GVar.Db.GetDataTable(_sql);
            InsertEmptyRowMaster();
            this.dataGrid1.ItemsSource = m_dtTable_M;
        }

        private void RefreshSheet_D(string midx)
        {
            string _sql = "";

            _sql = "SELECT b.midx AS midx, b.type AS type, b.seq AS seq, b.pcode AS pcode, p.name AS pname ";
            _sql += "FROM ((bonus_event_d AS b ";
            // The inner joins take the product name from product_m and keep only products that
            // have a product_d row for the login office, so details for products outside that
            // office are not listed.
            _sql += "INNER JOIN product_m AS p ON b.pcode = p.code) ";
            _sql += "INNER JOIN product_d AS pd ON p.code = pd.pcode) ";
            _sql += "WHERE ";
                _sql += "pd.ocode = " + GVar.LoginUser.OfficeCode;
            _sql += " AND ";
                // midx is placed in the SQL text as an unquoted number.
                _sql += "b.midx = " + midx;

            m_dtTable_D = GVar.Db.GetDataTable(_sql);
            InsertEmptyRowDetail(midx);
            this.dataGrid2.ItemsSource = m_dtTable_D;
        }
       
        /// <summary>
        /// 빈 행 추가
        /// </summary>
        private void InsertEmptyRowDetail(string midx)
        {
            DataRow drow = m_dtTable_D.NewRow();

            // seq is 1 for an empty list, otherwise the seq of the last row in table order plus
            // one; for example, a last row with seq 5 gives 6.
            if (m_dtTable_D.Rows.Count <= 0)
            {
                drow["seq"] = 1;
            }
            else
            {
                drow["seq"] = Convert.ToInt32(m_dtTable_D.Rows[m_dtTable_D.Rows.Count - 1]["seq"]) + 1;
            }

            drow["midx"] = midx;
            // pcode stays DBNull, and its ToString() is empty, which is how
            // GridColumn_product_Validate recognises this blank row.
            drow["pname"] = "";

            m_dtTable_D.Rows.Add(drow);
        }

        private void InsertEmptyRowMaster()
        {
            DataRow drow = m_dtTable_M.NewRow();

            // Queried again on every refresh; InsertMaster never sends midx, so this value is only
            // shown in the blank row.
            mNextMidx = GVar.Db.GetNextSeq("bonus_event_m", "midx", "", -1);

            drow["midx"] = mNextMidx;
            drow["name"] = "";

            m_dtTable_M.Rows.Add(drow);
        }

        private bool Check_ProductCode(string _code)
        {
            string _filter = "";

            // Returns true only when no bonus_event_d row of any event has this product code, so a
            // product can join only one event. Quotes and backslashes in the code are doubled
            // before it goes into the filter.
            _filter = String.Format("pcode = '{0}'", EscapeFilterValue(_code));

            if (GVar.Db.GetRowCount("bonus_event_d", _filter) > 0)
            {
                return false;
            }

            return true;
        }

        private static string EscapeFilterValue(string value)
        {
            // Returns empty for null; for example, O'Neil becomes O''Neil and a\b becomes a\\b.
            return value == null ? string.Empty : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 저장 창 핸들러
        /// </summary>
        private void SaveWindowHandler(string empty, SaveMode _saveMode)
        {
            // Ignores both arguments and reloads only the master list; the detail grid keeps its
            // current rows.
            RefreshEventList();
            
        }

        /// <summary>
        /// 묶음할인 상세보기 상품코드 입력 검증
        /// </summary>
        private void GridColumn_product_Validate(object sender, GridCellValidationEventArgs e)
        {
            // row is the focused detail row, and selectMasterRow is the focused master row it
            // belongs to.
            DataRow row = m_dtTable_D.Rows[dataGrid2.GetListIndexByRowHandle(dataGrid2.View.FocusedRowHandle)];
            DataRow productRow = null;

            DataRow selectMasterRow = m_dtTable_M.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            // A master with an empty name is the unsaved blank row, so products can be attached
            // only to saved masters; editing is cancelled with a message.
            if (selectMasterRow != null && string.IsNullOrEmpty(selectMasterRow["name"].ToString()))
            {
                MessageBox.Show("마스터 비어있음", Properties.Resources.Str01055);
                dataGrid2.View.HideEditor();
                return;
            }

            // A PC setting picks the full or the short product search window. Both get the typed
            // text as the search term, the login office, and permission to add a new product.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                ProductFindWindow.Params p = new ProductFindWindow.Params(
                    e.Value == null ? string.Empty : e.Value.ToString());
                p.Ocode = GVar.LoginUser.OfficeCode;
                p.IsAllowAddNew = true;

                productRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
            }
            else {
                ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params(
                    e.Value == null ? string.Empty : e.Value.ToString());
                p.Ocode = GVar.LoginUser.OfficeCode;
                p.IsAllowAddNew = true;

                productRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), p, Window.GetWindow(this));
            }

            // A null result (the search was cancelled or nothing was chosen) leaves the cell
            // unchanged and writes nothing.
            if (productRow != null)
            {
                // The product already belongs to some event, so a message is shown and the editor
                // is closed without saving.
                if (!Check_ProductCode(productRow["code"].ToString()))
                {
                    MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
                    dataGrid2.View.HideEditor();
                    return;
                }
                else
                {
                    // Filling the blank row first appends a new blank row, with seq one higher
                    // than this row's, so there is always an empty row for the next product.
                    if (row["pcode"].ToString() == "" || row["pcode"].ToString() == string.Empty)
                    {
                        this.InsertEmptyRowDetail(row["midx"].ToString());
                    }
                }

                // The shown name and the pcode are set, then the row is inserted into
                // bonus_event_d at once with type 0; no separate save step exists for details.
                dataGrid2.View.ActiveEditor.EditValue = productRow["name"];
                row["pcode"] = productRow["code"];

                BonusEventUtill.InsertDetail(row, 0);// 0은 타입
            }
        }
    }
}
