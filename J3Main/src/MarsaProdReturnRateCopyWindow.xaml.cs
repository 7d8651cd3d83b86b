/*
 * Copies a set of product return-rate rows, passed in by the caller, from one source customer to
 * one or more target customers picked in a grid. After rendering, the window checks input
 * authority and queries customers with the same ocode, leaving out the source customer. Saving
 * takes each selected customer in turn. For each source row it looks up an existing
 * marsa_prod_returnrate row for that (customer, product) pair, then updates that row or inserts a
 * new one. The lookup result is kept in the shared m_dtTable_Save field, so Check_Save_Mode must
 * run right before the row is assigned and saved.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using DevExpress.Xpf.Editors;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjWpfForms.ZipCode;

namespace J3Main
{
    /// <summary>
    /// MarsaProdReturnRateCopyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaProdReturnRateCopyWindow : Window
    {
        #region Fields
        /// <summary>
        /// Table helper that performs the inserts and updates of return-rate rows.
        /// </summary>
        BramezaProdReturnrateTable m_dbObject = null;
        /// <summary>
        /// Customer list bound to the grid; each query disposes the old table and replaces it.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Result of the latest Check_Save_Mode lookup; Copy_Returnrate reads it straight after
        /// each lookup.
        /// </summary>
        DataTable m_dtTable_Save = null;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Source return-rate rows from the caller; rows are read through their nidx, pcode and
        /// returnrate columns.
        /// </summary>
        DataTable m_dtSP = null;

        /// <summary>
        /// Code of the source customer; the query excludes it so it can never be chosen as a copy
        /// target.
        /// </summary>
        int m_strPreCode = 0;
        string m_strPreName;
        /// <summary>
        /// ocode that limits the customer list to one group.
        /// </summary>
        int m_strPreOCode = 0;
        /// <summary>
        /// Authority key checked with INPUT rights once the window has rendered.
        /// </summary>
        string m_Title_Name = string.Empty;
        #endregion

        /// <summary>
        /// Keeps the caller's rows and the source identity, then loads the per-user form config.
        /// The grid config is keyed by the form config's ID, so the form config must load first.
        /// </summary>
        public MarsaProdReturnRateCopyWindow(DataTable _dtTable, string _preName,int _PreCode, int _PreOcode)
        {
            InitializeComponent();

            m_dtSP = _dtTable;
            m_strPreName = _preName;
            m_strPreCode = _PreCode;
            m_strPreOCode = _PreOcode;

            m_dbObject = new BramezaProdReturnrateTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_Title_Name = "MarsaProdReturnRateUC";     //반품비율
        }

        #region Control EventHandlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before the grid or the filters are
            // set up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitSpread();

            txtPreName.Content = m_strPreName;
            // 거래처 숨김
            if (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString())
            {
                // The stored value is compared with the text of false. A missing key (default
                // "False") leaves the box unchecked, and any other stored text checks it.
                chkHide.IsChecked = false;
            }
            else
            {
                chkHide.IsChecked = true;
            }
            // 거래처 구분
            cmbCustomerType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCustomerType", "0"));

            CustomersFindWindow.Params f = new CustomersFindWindow.Params("");

            f.Ocode = m_strPreOCode;  //프로시저에서 넘어온 거래처
        }

        // 스프레드 초기화
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the form settings first, then the grid's column order and widths.
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Grid 컬럼순서, 너비등 저장
            dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without INPUT authority the window closes before the first query runs.
            if (!GVar.Auth.CheckAuth(this.m_Title_Name, AuthorityType.INPUT))
            {
                this.Close();
                return;
            }

            // Raising Click directly runs the first query as if the user had pressed the button.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 saves, F5 queries and Esc closes, only when no modifier is held. Marking the key
            // handled keeps it from reaching the focused control.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string sql = this.GetSqlSelect();
            string sqlWhere = string.Empty;

            // 조회조건
            sqlWhere += string.Format(" AND a.ocode = {0}", m_strPreOCode);
            // 숨김 포함
            if (chkHide.IsChecked == false)
            {
                sqlWhere += string.Format(" AND a.hidden = {0}", 0);
            }

            // 거래처명으로 조회
            if (txtName.Text != string.Empty)
            {
                // Single quotes are doubled so the typed name can sit inside the LIKE literal.
                sqlWhere += string.Format(" AND a.comp_name like '%{0}%' ", txtName.Text.Replace("'", "''"));
            }

            // Every condition starts with " AND", and Substring(4) drops the first one. For
            // example, " AND a.ocode = 5 AND a.code <> 12" becomes " WHERE a.ocode = 5 AND a.code
            // <> 12".
            sqlWhere += string.Format(" AND a.code <> {0}", m_strPreCode);

            // where 문이 있으면 where절 추가 (앞 and는 제거)
            if (sqlWhere != string.Empty)
                sql = sql + " WHERE" + sqlWhere.Substring(4);

            // 정렬
            sql += " ORDER BY a.code";

            // 실행
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql);
            dataGrid1.ItemsSource = m_dtTable;

            // When no rows come back, the grid stays bound to the empty table and a short floating
            // message appears.
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        }

        private string GetSqlSelect()
        {
            // The left join keeps customers that have no category, with cust_cate_name left null.
            return "select a.code, a.code1, a.cust_cate_code, b.name as cust_cate_name ,a.comp_name, a.comp_alias, a.remarks, a.hidden " +
                "from customers a left join customer_category b on a.cust_cate_code = b.code ";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            Copy_Returnrate_Mast();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Asks for confirmation, then copies to each selected customer under a progress dialog.
        /// </summary>
        private void Copy_Returnrate_Mast()
        {
            int iRow;
            string strTemp;
            string strCust;
            bool bResult = false;

            strCust = "";

            // ROW선택
            iRow = dataGrid1.SelectedItems.Count;

            if (iRow == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04419, "");             // 복사할 거래처를 선택해 주세요.
                return;
            }

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                strCust = row.Row["comp_name"].ToString();

                if (dataGrid1.SelectedItems.Count > 1)
                {
                    // With several rows selected, only the first name is shown plus the count of
                    // the others. For example, three selected gives "[A] " + Str04418 + "2" +
                    // Str04417, and the loop stops there.
                    strCust = "[" + strCust + "] " + Properties.Resources.Str04418 + (dataGrid1.SelectedItems.Count - 1) + Properties.Resources.Str04417;  //'외 n개 거래처'
                    break;
                }
                else
                {
                    strCust = "[" + strCust + "]";
                }
            }

            strTemp = String.Format("정말 반품비율를 {0} 거래처에 복사하시겠습니까?", strCust);

            if (MsgBox.ShowYesNo(strTemp, "반품 비율 복사") == MessageBoxResult.No)
                return;

            ProgressDialog f = new ProgressDialog();
            // The progress maximum is the number of selected customers, with one Increase per
            // customer.
            f.Show(this.Owner, "반품비율 복사중...", double.Parse(iRow.ToString()));
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                bResult = Copy_Returnrate(int.Parse(row.Row["code"].ToString()));

                f.Increase();
                // The first customer that fails stops the loop; customers copied before it stay
                // written.
                if (bResult == false)
                {
                    f.Close();
                    break;
                }

            }
            f.Close();


            // Since the loop stops on failure, false here means one customer failed and the rest
            // were not tried.
            if (bResult == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);

                return;
            }
            else
            {
                // 성공
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            }
        }

        /// <summary>
        /// Goes through the caller's rows that have a non-null nidx. For each one it updates the
        /// existing row for (target, pcode) or inserts a new row. Returns false at the first failed
        /// assign, update or insert.
        /// </summary>
        private bool Copy_Returnrate(int _Code)
        {
            for (int i = 0; i < m_dtSP.Rows.Count - 1; i++)
            {
                DataRow dt = m_dtSP.Rows[i];

                //신규로 입력된 Data인지? 수정된 Data인지?

                if (dt["nidx"] != DBNull.Value)
                {
                    // This call refreshes m_dtTable_Save. The update branch reads its first row,
                    // and the insert branch passes the same table to GetNewRow.
                    if (Check_Save_Mode(_Code, int.Parse(dt["pcode"].ToString())))
                    {
                        DataRow row = m_dtTable_Save.Rows[0];

                        if (!AssignData(row, dt, _Code, int.Parse(dt["pcode"].ToString())))
                            return false;

                        if (m_dbObject.UpdateRow(row) == false)
                            return false;
                    }
                    else
                    {

                        DataRow row = m_dbObject.GetNewRow(m_dtTable_Save);

                        if (!AssignData(row, dt, _Code, int.Parse(dt["pcode"].ToString())))
                            return false;

                        if (m_dbObject.InsertRow(row) == false)
                            return false;
                    }
                }
            }
            return true;
        }

        private bool Check_Save_Mode(int _Code, int _Pcode)
        {
            // SQL문
            string sql = " SELECT a.nidx, a.pcode, a.ccode, a.returnrate, a.data_created, a.data_creator, a.data_updated, a.data_updater FROM marsa_prod_returnrate a";
            // Both codes are ints, so they are joined into the SQL text as plain numbers.
            sql += " WHERE a.ccode = " + _Code.ToString();
            sql = sql + " and a.pcode = " + _Pcode.ToString();

            if (m_dtTable_Save != null)
                m_dtTable_Save.Dispose();

            m_dtTable_Save = GVar.Db.GetDataTable(sql);

            // True means at least one row already exists for this customer and product pair.
            if (m_dtTable_Save.Rows.Count > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Copies a source row into a target row. nidx is written back from the target row itself,
        /// and pcode and ccode come from the arguments. Both creator and updater are set to the
        /// logged-in user. It returns true whenever it finishes.
        /// </summary>
        private bool AssignData(DataRow dtRow, DataRow dtRow_A, int _Code, int _Pcode)
        {
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", _Pcode);
            TableBase.ChangedAssign(dtRow, "ccode", _Code);


            // DBNull.ToString() gives an empty string, so a null source rate is copied as 0.
            if (dtRow_A["returnrate"].ToString() == "" || dtRow_A["returnrate"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "returnrate", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "returnrate", dtRow_A["returnrate"]);
            }

            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // A finished customer search runs the query again.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustomerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no previously selected item is ignored, so the setting is neither
            // saved nor queried for it.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("cmbCustomerType", cmbCustomerType.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            // Stores the checked state as text, which Window_Loaded reads back, then runs the
            // query again.
            m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            //dataGrid.SelectedItems.Count--로 foreach문을 사용하지마세요.(마커가 초기화되는 현상발생)
            dataGrid1.BeginSelection();
            // Wrapping the change in Begin/End applies it as one batch.
            dataGrid1.UnselectAll();
            dataGrid1.EndSelection();
        }

        /// <summary>
        /// Inverts the selection. It records the codes of the selected rows, selects all rows, then
        /// unselects the data rows whose code was recorded. For example, with rows 1–5 and rows 2
        /// and 4 selected, rows 1, 3 and 5 end up selected.
        /// </summary>
        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {

            // The number of selected rows can't exceed the total row count, so this array always
            // has room.
            string[] strGUIDATA = new string[m_dtTable.Rows.Count];     // 배열의 크기는 총갯수, 
            int i = 0;

            dataGrid1.BeginSelection();

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                strGUIDATA[i] = row["code"].ToString();
                i++;
            }
            dataGrid1.SelectAll();

            for (int j = 0; j < dataGrid1.VisibleRowCount; j++)
            {
                int rowHandle = dataGrid1.GetRowHandleByVisibleIndex(j);
                // Group rows are skipped; only data rows have a code cell, which is read as an
                // int.
                if (dataGrid1.IsGroupRowHandle(rowHandle) == false)
                {
                    int strGuid = (int)dataGrid1.GetCellValue(rowHandle, dataGrid1.Columns["code"]);

                    for (int k = 0; k < i; k++)
                    {
                        if (strGuid.ToString() == strGUIDATA[k])
                            dataGrid1.UnselectItem(rowHandle);
                    }
                }
            }
            dataGrid1.EndSelection();
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the name box runs the query with the typed filter.
            if (e.Key == Key.Return)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }


        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing triggers Window_Closing, which saves the form and grid settings.
            this.Close();
        }
    }
}
