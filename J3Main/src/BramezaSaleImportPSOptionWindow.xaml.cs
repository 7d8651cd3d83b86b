/*
 * Maintains two mapping tables. brameza_cust_sync ties a site customer name (custname) to a
 * customer code. A product table ties a product name to a product code: brameza_prod_sync
 * normally, or brameza_prod_stay_sync with an extra option name (opname) when the window is opened
 * with _bStayCallYn. Each grid is filled by its RefreshSheet_* method, which joins the mapping to
 * the master table and filters by the text boxes and find boxes. Adding, deleting and re-pointing
 * a row each run SQL at once and then reload the grid. Re-pointing goes through the grid: the cell
 * validator opens a find window, InitData_* saves the row's old key before the cells are
 * overwritten, and CellValueChanged then runs an UPDATE matched on that old key.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;      // IConfigManager
using MjWpfForms; // GridConfigWindow, FloatMsg
using J3Main.BaseClasses;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// 주문서(판매) 연동 거래처/상품 매핑 옵션 윈도우
    /// </summary>
    public partial class BramezaSaleImportPSOptionWindow : Window
    {
        #region 윈도우 멤버

        OptionWindowHelper m_helper;

        IConfigManager m_cfgForm;         // 폼 설정값
        IConfigManager m_cfgGrid_Prod;    // 상품 그리드 설정값
        IConfigManager m_cfgGrid_Cust;    // 거래처 그리드 설정값
        
        /// <summary>
        /// Each table is owned by the window, disposed and replaced on every refresh, and bound
        /// directly as its grid's ItemsSource.
        /// </summary>
        DataTable m_dtTable_Prod;
        DataTable m_dtTable_Cust;

        /// <summary>
        /// Set true after a mapping row is updated or deleted. Inserts leave it unchanged.
        /// IsChanged reads it.
        /// </summary>
        bool m_ChangeYn = false;
        /// <summary>
        /// Selects the product table, the product grid layout key, the title, the opname column and
        /// the opname filter.
        /// </summary>
        bool m_bStayCallYn = false;
        /// <summary>
        /// These hold the key of the focused row as it was before the user picked a new customer or
        /// product. InitData_* fills them, and RecSave_* uses them in its WHERE clause.
        /// </summary>
        string m_OldCname = "";
        string m_OldCcode = "";
        string m_OldPname = "";
        string m_OldPcode = "";
        string m_OldOpname = "";
        /// <summary>
        /// Set in Window_Loaded only when the Quick find windows are used. It tags this window's
        /// find requests so ReturnProdDataTable can ignore results meant for other callers.
        /// </summary>
        string m_sProdUuid;
        string m_ProdMainTable = "";
        /// <summary>
        /// Only changes the layout in Window_Loaded, and _bStayCallYn takes precedence over it
        /// there.
        /// </summary>
        bool m_bStayCustYn = false;

        /// <summary>
        /// Turns strings such as "0" and "90" into GridLength values for the layout changes in
        /// Window_Loaded.
        /// </summary>
        GridLengthConverter m_glc = new GridLengthConverter();

        #endregion

        /// <summary>
        /// BramezaSaleImportPSOptionWindow 생성자
        /// </summary>
        /// <param name="_cfgForm">폼 설정값</param>
        public BramezaSaleImportPSOptionWindow(IConfigManager _cfgForm, bool _bStayCallYn = false, bool _bStayCustYn = false)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);

            m_cfgForm = _cfgForm;
            
            // The product grid keeps a separate saved layout in the opname mode, because that mode
            // shows an extra column.
            if (_bStayCallYn)
            {
                m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd_S");
            }
            else
            {
                m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");
            }

            m_cfgGrid_Cust = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionCust");

            m_ChangeYn = false;
            m_bStayCallYn = _bStayCallYn;

            // The opname mode writes to its own product table, so the two mapping sets never mix.
            if (m_bStayCallYn)
            {
                this.Title = "상품매핑설정";
                m_ProdMainTable = "brameza_prod_stay_sync";
            }
            else
            {
                m_ProdMainTable = "brameza_prod_sync";
            }
            m_bStayCustYn = _bStayCustYn;
        }

        #region 윈도우 이벤트 펑션

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // In the opname mode column definitions cdf_1 and cdf_2 are collapsed to zero width,
            // the product add button and dck_stat are shown, and row cdr_1 is set to 90. In the
            // customer-add mode cdf_2 and cdf_3 are collapsed instead and the customer add button
            // is shown.
            if (m_bStayCallYn)
            {
                cdf_1.Width = (GridLength)m_glc.ConvertFromString("0");
                cdf_2.Width = (GridLength)m_glc.ConvertFromString("0");
                this.btnAdd_Prod.Visibility = Visibility.Visible;

                this.cdr_1.Height = (GridLength)m_glc.ConvertFromString("90");
                this.dck_stat.Visibility = Visibility.Visible;
            }
            else if (m_bStayCustYn)
            {
                cdf_2.Width = (GridLength)m_glc.ConvertFromString("0");
                cdf_3.Width = (GridLength)m_glc.ConvertFromString("0");
                this.btnAdd_Cust.Visibility = Visibility.Visible;
            }

            bool bIsOldProdWindow = false;

            // When the "(구)상품검색창사용" PC setting reads False, the Quick find windows are used. Their
            // results come back through the OnResult event tagged with a new uuid.
            if (bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")) == false)
            {
                bIsOldProdWindow = true;
                m_sProdUuid = Guid.NewGuid().ToString() + "_BRAMEZA_PROD_MAPPING";
            }
            else
            {
                bIsOldProdWindow = false;
            }

            // The second PC setting chooses between the regular and the informal find window. Both
            // allow only one product.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (bIsOldProdWindow)
                {
                    ProductFindWindow_Quick.Params prodParm = new ProductFindWindow_Quick.Params("");
                    prodParm.IsAllowMultiSelect = false;
                    prodParm.IsMultiQtyView = false;
                    prodParm.sCallType = "11|1|0|" + m_sProdUuid;
                    // A single subscription links the find box to this window. Window_Closing and
                    // ReturnProdDataTable remove it again.
                    prodParm.OnResult += ReturnProdDataTable;
                    this.fbProduct.Parms = prodParm;
                }
                else
                {
                    ProductFindWindow.Params prodParm = new ProductFindWindow.Params("");
                    prodParm.IsAllowMultiSelect = false;
                    prodParm.IsMultiQtyView = false;

                    this.fbProduct.Parms = prodParm;
                }
            }
            else
            {
                if (bIsOldProdWindow)
                {
                    ProductInformalFindWindow_Quick.Params prodParm = new ProductInformalFindWindow_Quick.Params("");
                    prodParm.IsAllowMultiSelect = false;
                    prodParm.IsMultiQtyView = false;
                    prodParm.sCallType = "11|1|0|" + m_sProdUuid;
                    prodParm.OnResult += ReturnProdDataTable;
                    this.fbProduct.Parms = prodParm;
                }
                else
                {
                    ProductInformalFindWindow.Params prodParm = new ProductInformalFindWindow.Params("");
                    prodParm.IsAllowMultiSelect = false;
                    prodParm.IsMultiQtyView = false;

                    this.fbProduct.Parms = prodParm;
                }
            }
            
            // The customer find box searches in sale mode.
            CustomersFindWindow.Params custParms = new CustomersFindWindow.Params("");
            custParms.BizMode = BizMode.SALE;
            this.fbCustomer.Parms = custParms;
                        
            // Supplies the employee list that shows the creator code in the product grid as a
            // name.
            cmbColPDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            InitSpread();
            InitControls();
        }

        private void InitSpread()
        {
            dataGrid_Cust.SetMjStyle(m_cfgGrid_Cust, this);
            dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this);

            // Outside the opname mode the product table has no opname, so the column is hidden and
            // kept out of the column chooser.
            if (!m_bStayCallYn)
            {                
                dataGrid_Prod.Columns.GetColumnByFieldName("opname").Visible = false;
                dataGrid_Prod.Columns.GetColumnByFieldName("opname").ShowInColumnChooser = false;
            }               
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid_Cust.MjSaveLayout();            
            dataGrid_Prod.MjSaveLayout();

            // These branches repeat the setting checks of Window_Loaded so that each cast matches
            // the Params type created there. Removing the handler stops the Params object from
            // keeping a delegate to this window.
            if (bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")) == false)
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ((ProductFindWindow_Quick.Params)this.fbProduct.Parms).OnResult -= ReturnProdDataTable;
                }
                else
                {
                    ((ProductInformalFindWindow_Quick.Params)this.fbProduct.Parms).OnResult -= ReturnProdDataTable;
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion
        
        #region 컨트롤 초기화

        private bool InitControls()
        {
            this.Cursor = Cursors.Wait;

            LoadSettings();

            this.Cursor = Cursors.Arrow;

            return true;
        }

        private void LoadSettings()
        {
            string sSQL = string.Empty;

            // data_created값이 0000-00-00 00:00:00 자료 현재일자로 변경

            sSQL = "UPDATE " + m_ProdMainTable + " AS a";
            sSQL += " SET";
            sSQL += " a.data_created = NOW()";
            sSQL += " WHERE";
            sSQL += " a.data_created = '0000-00-00 00:00:00'";
            // Runs on every load, before the grids are filled, and its row count is not checked.
            // The customer table gets the same update next.
            GVar.Db.ExecuteNonQuerySilent(sSQL);

            sSQL = "UPDATE brameza_cust_sync AS a";
            sSQL += " SET";
            sSQL += " a.data_created = NOW()";
            sSQL += " WHERE";
            sSQL += " a.data_created = '0000-00-00 00:00:00'";
            GVar.Db.ExecuteNonQuerySilent(sSQL);

            // Both grids are filled with no filter text and no chosen code, so every mapping row
            // is listed.
            RefreshSheet_Cust();
            RefreshSheet_Prod();
        }


        #endregion

        #region 컨트롤 데이터 확인

        private bool IsChanged()
        {
            if (this.m_ChangeYn == true)
            {
                return true;
            }

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        #endregion

        #region 설정 저장

        private bool SaveSettings()
        {
            if (IsValid() == false)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region 거래처 매핑정보

        private void RefreshSheet_Cust()
        {
            string sSQL = this.GetSqlSelect_Cust();

            string sWhere = string.Empty;
                        
            // Each filter adds a piece starting with " AND".
            if (this.txtCustName.Text != "")
            {
                sWhere += string.Format(" AND a.custname LIKE '%{0}%'", SqlEscape(this.txtCustName.Text));
            }
            if (this.fbCustomer.Code != "")
            {
                // The find box's code is written into the SQL unquoted, as a number.
                sWhere += string.Format(" AND a.ccode = {0}", this.fbCustomer.Code);
            }
            
            if (sWhere != string.Empty)
            {
                // Substring(4) drops the leading " AND" so the pieces form a valid WHERE clause.
                // Example: " AND a.custname LIKE '%x%'" becomes " WHERE a.custname LIKE '%x%'".
                sSQL = sSQL + " WHERE" + sWhere.Substring(4);
            }

            sSQL += " ORDER BY a.custname";

            if (m_dtTable_Cust != null)
            {
                m_dtTable_Cust.Dispose();
            }
            // The old table is disposed before the new one replaces it.
            m_dtTable_Cust = GVar.Db.GetDataTable(sSQL, true, false);

            this.dataGrid_Cust.ItemsSource = m_dtTable_Cust;
        }

        private string GetSqlSelect_Cust()
        {
            string sSQL = string.Empty;

            // b.code equals a.ccode through the join. The inner joins leave out mappings whose
            // customer or office row cannot be found.
            sSQL = "SELECT b.code, a.ccode, a.custname, b.code1, b.comp_name, a.data_created, a.data_creator, a.data_updated, a.data_updater, o.comp_name AS oname";
            sSQL += " FROM brameza_cust_sync AS a";
            sSQL += " INNER JOIN customers AS b ON a.ccode = b.code";
            sSQL += " INNER JOIN offices AS o ON b.ocode = o.code";

            return sSQL;
        }


        #endregion

        #region 상품 매핑정보

        private void RefreshSheet_Prod()
        {
            string sSQL = this.GetSqlSelect_Prod();

            string sWhere = string.Empty;

            if (this.txtProdName.Text != "")
            {
                sWhere += string.Format(" AND a.prodname LIKE '%{0}%'", SqlEscape(this.txtProdName.Text));
            }
            // The opname filter applies only in the opname mode, because only that table has the
            // column.
            if(m_bStayCallYn == true)
            {
                if (this.txtOpName.Text != "")
                {
                    sWhere += string.Format(" AND a.opname LIKE '%{0}%'", SqlEscape(this.txtOpName.Text));
                }
            }
            if (this.fbProduct.Code != "")
            {
                sWhere += string.Format(" AND a.pcode = {0}", this.fbProduct.Code);
            }

            if (sWhere != string.Empty)
            {
                sSQL = sSQL + " WHERE" + sWhere.Substring(4);
            }

            sSQL += " ORDER BY a.prodname";

            if(m_dtTable_Prod != null)
            {
                m_dtTable_Prod.Dispose();
            }
            // The old table is disposed before the new one is loaded.
            m_dtTable_Prod = GVar.Db.GetDataTable(sSQL, true, false);

            this.dataGrid_Prod.ItemsSource = m_dtTable_Prod;
        }

        private string GetSqlSelect_Prod()
        {
            string sSQL = string.Empty;

            // b.code equals a.pcode through the join. Del_Prod later uses it as the key, and
            // RecSave_Prod uses it as the new pcode after the validator overwrites it.
            sSQL = "SELECT b.code, a.prodname, a.pcode, b.code1, b.name AS pname_real, b.norm, b.unit, a.data_created, a.data_creator, a.data_updated, a.data_updater";


            if (m_bStayCallYn)
            {
                sSQL += " , a.opname";
            }

            sSQL += " FROM " + m_ProdMainTable + " AS a";
            sSQL += " INNER JOIN product_m AS b ON a.pcode = b.code";

            return sSQL;
        }

        private void btnAdd_Prod_Click(object sender, RoutedEventArgs e)
        {
            // A new mapping needs both the site product name typed in txtProdName and a product
            // chosen in fbProduct.
            if (this.txtProdName.Text == "")
            {
                MessageBox.Show("추가할 매핑상품명을 입력하여 주십시오.", "확인");
                this.txtProdName.Focus();
                return;
            }
            if(this.fbProduct.Code == "")
            {
                MessageBox.Show("추가할 천년상품을 선택하여 주십시오.", "확인");
                this.fbProduct.Focus();
                return;
            }

            // The grid is reloaded only when the INSERT reports at least one row. Any other result
            // shows the failure message.
            if(InsertImProdMapping(int.Parse(this.fbProduct.Code), this.txtProdName.Text, this.txtOpName.Text) == true)
            {
                FloatMsg.Show("정상적으로 저장되었습니다.", this.Owner);

                this.Cursor = Cursors.Wait;
                RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                MessageBox.Show("신규매핑등록이 실패하였습니다.\n기존 매핑여부를 확인 후\n다시 시도하여 주십시오.", "확인");
            }
        }

        private bool InsertImProdMapping(int _iPcode, string _sMk_pname, string _sMk_opname)
        {
            string sSQL = string.Empty;

            // The name and option text are escaped with SqlEscape. "now()" is inserted unquoted,
            // so the database supplies the creation time. opname is always written from txtOpName,
            // even when empty.
            sSQL = "INSERT INTO `" + m_ProdMainTable + "` (`pcode`, `prodname`, `opname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            sSQL += string.Format("{0}, '{1}', '{2}', {3}, '{4}', '{5}')",
                _iPcode,
                SqlEscape(_sMk_pname),
                SqlEscape(_sMk_opname),
                "now()", 
                GVar.LoginUser.UserCode,
                GVar.LoginUser.UserCode
                );

            if (GVar.Db.ExecuteNonQuerySilent(sSQL) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            // Deletes every selected row, not only the focused one.
            if (this.dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;

            this.DeleteProdMain();

            this.Cursor = Cursors.Arrow;
            this.dataGrid_Prod.View.Focus();
        }

        private bool DeleteProdMain()
        {
            bool result = true;

            string sCode = string.Empty;
            string sPname = string.Empty;
            string sOpname = string.Empty;

            if (MsgBox.ShowYesNo("정말 매핑된 상품자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No)
            {
                return false;
            }

            // The progress dialog is sized to the number of selected rows.
            double fProcessCount = double.Parse(this.dataGrid_Prod.SelectedItems.Count.ToString());

            ProgressDialog pd = new ProgressDialog();
            pd.Show(this.Owner, "매핑삭제중...", fProcessCount);

            // The loop stops at the first failed delete. Rows deleted before it stay deleted, and
            // the grid is reloaded only when every delete succeeded.
            foreach (DataRowView r in this.dataGrid_Prod.SelectedItems)
            {
                sCode = r.Row["code"].ToString();
                sPname = r.Row["prodname"].ToString();

                if (m_bStayCallYn)
                {
                    sOpname = r.Row["opname"].ToString();
                }
                                
                pd.Increase();
                if (! Del_Prod(sCode, sPname, sOpname))
                {
                    this.Cursor = Cursors.Arrow;
                    pd.Close();
                    result = false;
                    break;
                }
            }
            pd.Close();

            if (result)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
                RefreshSheet_Prod();
            }

            return result;
        }

        /// <summary>
        /// Removes every mapping row with this pcode and prodname, and with this opname in the
        /// opname mode. A statement that matches no row still counts as success, because only a
        /// negative result is a failure.
        /// </summary>
        private bool Del_Prod(string _scode, string _sPname, string _sOpname)
        {
            string sSQL = string.Empty;

            sSQL = "DELETE FROM";
            sSQL = sSQL + " " + m_ProdMainTable;
            sSQL += " WHERE";
            sSQL = sSQL + " pcode = " + _scode;
            sSQL = sSQL + " AND prodname = '" + SqlEscape(_sPname) + "'";

            if (m_bStayCallYn)
            {
                sSQL = sSQL + " AND opname = '" + SqlEscape(_sOpname) + "'";
            }

            if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
            {
                return false;
            }

            m_ChangeYn = true;
            return true;            
        }

        /// <summary>
        /// Choosing a product in the find box narrows the product grid to mappings of that product
        /// code.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet_Prod();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The row at the last list index gets a fixed result whose sign follows the sort
        /// direction, so it is not compared by its values. Every other pair goes back to the grid's
        /// normal comparison because Handled is reset to false.
        /// </summary>
        private void dataGrid_Prod_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int lastRih = m_dtTable_Prod.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == lastRih)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
                return;
            }
            if (e.ListSourceRowIndex2 == lastRih)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
                return;
            }
            e.Handled = false; ;
        }

        /// <summary>
        /// Runs when the product name cell is left. The typed text seeds a product search that also
        /// matches barcodes and is limited to the login office. The PC setting again chooses the
        /// regular or the informal find window.
        /// </summary>
        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                parms.IsShowBoxData = false;
                parms.IsGetByBarCode = true;
                parms.IsAllowMultiSelect = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;

                DataRow row = ProductTable.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));
                if (row != null)
                {
                    // The old key has to be saved before the cells below are overwritten.
                    // Otherwise RecSave_Prod would match the UPDATE on the new pcode instead of
                    // the stored one.
                    InitData_Prod();
                    dataGrid_Prod.View.ActiveEditor.EditValue = row["name"];
                    // code and pcode both get the chosen product's code. RecSave_Prod reads code
                    // as the new pcode.
                    dataGrid_Prod.SetFocusedRowCellValue("code", row["code"]);
                    dataGrid_Prod.SetFocusedRowCellValue("code1", row["code1"]);
                    dataGrid_Prod.SetFocusedRowCellValue("pcode", row["code"]);
                    dataGrid_Prod.SetFocusedRowCellValue("norm", row["norm"]);
                }
                else
                {
                    // With no product chosen the edit is dropped. After Enter the focus stays on
                    // the same cell.
                    dataGrid_Prod.View.HideEditor();

                    if (dataGrid_Prod.IsEnterKeyPressed)
                    {
                        dataGrid_Prod.StayCurrentCell(e);
                    }
                }
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                parms.IsShowBoxData = false;
                parms.IsGetByBarCode = true;
                parms.IsAllowMultiSelect = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;

                DataRow row = ProductTable.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));
                if (row != null)
                {
                    InitData_Prod();
                    dataGrid_Prod.View.ActiveEditor.EditValue = row["name"];
                    dataGrid_Prod.SetFocusedRowCellValue("code", row["code"]);
                    dataGrid_Prod.SetFocusedRowCellValue("code1", row["code1"]);
                    dataGrid_Prod.SetFocusedRowCellValue("pcode", row["code"]);
                }
                else
                {
                    dataGrid_Prod.View.HideEditor();

                    if (dataGrid_Prod.IsEnterKeyPressed)
                    {
                        dataGrid_Prod.StayCurrentCell(e);
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to Enter in the pname_real column, and only when both the stored value and
        /// the editor are empty.
        /// </summary>
        private void DataView_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (!new string[] { "pname_real" }.Contains(dataGrid_Prod.CurrentColumn.FieldName)) return;

            string sOrgValue = string.Empty;
            string sNewValue = string.Empty;

            if (dataGrid_Prod.GetFocusedValue() != null)
            {
                sOrgValue = ((dynamic)dataGrid_Prod.GetFocusedValue()).ToString();
            }
            if (dataGrid_Prod.View.ActiveEditor != null && dataGrid_Prod.View.ActiveEditor.EditValue != null)
            {
                sNewValue = ((dynamic)dataGrid_Prod.View.ActiveEditor.EditValue).ToString();
            }

            if (sOrgValue == string.Empty && sNewValue == string.Empty)
            {
                if (dataGrid_Prod.View.ActiveEditor != null)
                {
                    // Passes the editor through another value and back to empty, so it holds an
                    // edit even though nothing was typed.
                    dataGrid_Prod.View.ActiveEditor.EditValue = 1;
                    dataGrid_Prod.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Only a change to pname_real leads to a database update. This change comes from
        /// GridColumnPname_Validate after a product was chosen.
        /// </summary>
        private void DataView_Prod_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;
            if (e.Column.FieldName != "pname_real") return;

            dataGrid_Prod.GetRow(e.RowHandle);

            // The list index is used as the DataTable row index, since the grid is bound straight
            // to m_dtTable_Prod. On success the focus moves to the next row. On failure the grid
            // is reloaded, which throws away the edited cells.
            if (RecSave_Prod(dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle)) == true)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this);
                DataView_Prod.MoveNextRow();
                dataGrid_Prod.View.Focus();
            }
            else
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this);

                this.Cursor = Cursors.Wait;
                RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Only pcode and data_updater change. The row is found by the old pcode and prodname (and
        /// opname) that InitData_Prod saved, so the site name stays the same and now points at the
        /// new product.
        /// </summary>
        private bool RecSave_Prod(int _iRow)
        {
            string sSQL = string.Empty;
            DataRow row = m_dtTable_Prod.Rows[_iRow];

            sSQL = "UPDATE " + m_ProdMainTable + " SET";
            sSQL = sSQL + " pcode = " + row["code"].ToString();

            sSQL = sSQL + " , data_updater = " + GVar.LoginUser.UserCode.ToString();

            sSQL += " WHERE ";
            sSQL = sSQL + " pcode = " + m_OldPcode;
            sSQL = sSQL + " AND prodname = '" + SqlEscape(m_OldPname) + "'";

            if (m_bStayCallYn)
            {
                sSQL = sSQL + " AND opname = '" + SqlEscape(m_OldOpname) + "'";
            }
            
            if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
            {
                return false;
            }

            m_ChangeYn = true;
            return true;            
        }

        private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
        {
            // With at least one row, focusing the grid opens an editor at once, so typing goes
            // straight into the cell.
            if ((m_dtTable_Prod != null) && (m_dtTable_Prod.Rows.Count >= 1))
            {
                // Editor가 액티브하게 만들자!!!
                if (DataView_Prod.ActiveEditor == null) DataView_Prod.ShowEditor();
            }
        }

        private void DataView_Prod_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView r = (DataRowView)e.Row;
            // SelectAll is posted to the dispatcher so it runs after the editor finishes showing,
            // and typed text then replaces the whole value.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #endregion

        #region 상수품 매핑정보 NEW
                
        private void txtProdName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reloads the product grid filtered by the typed name.
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;

                if (m_dtTable_Prod == null)
                {
                    txtProdName.Focus();
                    return;
                }
            }
        }

        #endregion

        #region 거래처 매핑정보

        private void txtCustName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Cust();
                this.Cursor = Cursors.Arrow;

                if (m_dtTable_Cust == null)
                {
                    txtCustName.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// Choosing a customer in the find box narrows the customer grid to that customer code.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;
            RefreshSheet_Cust();
            this.Cursor = Cursors.Arrow;
        }


        private void btnDel_Cust_Click(object sender, RoutedEventArgs e)
        {
            if (this.dataGrid_Cust.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", J3Main.Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;

            this.DeleteCustMain();

            this.Cursor = Cursors.Arrow;
            this.dataGrid_Cust.View.Focus();
        }

        /// <summary>
        /// Works like DeleteProdMain: one confirmation, a progress dialog sized to the selection, a
        /// stop at the first failure, and a reload only on full success.
        /// </summary>
        private bool DeleteCustMain()
        {
            bool result = true;

            string sCustname = string.Empty;
            int iCcode;

            if (MsgBox.ShowYesNo("정말 매핑된 거래처 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No)
            {
                return false;
            }

            double fProcessCount = double.Parse(this.dataGrid_Cust.SelectedItems.Count.ToString());

            ProgressDialog pd = new ProgressDialog();
            pd.Show(this.Owner, "매핑삭제중...", fProcessCount);

            foreach (DataRowView r in this.dataGrid_Cust.SelectedItems)
            {
                sCustname = r.Row["custname"].ToString();
                // ccode is parsed as an int before it is used in the DELETE.
                iCcode = int.Parse(r.Row["ccode"].ToString());

                pd.Increase();
                if (! Del_Cust(sCustname, iCcode))
                {
                    this.Cursor = Cursors.Arrow;
                    pd.Close();
                    result = false;
                    break;
                }
            }
            pd.Close();

            if (result)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
                RefreshSheet_Cust();
            }

            return result;
        }

        /// <summary>
        /// Removes every row with this custname and ccode. A delete that matches nothing still
        /// returns true.
        /// </summary>
        private bool Del_Cust(string _sName, int _iCcode)
        {
            string sSQL = string.Empty;

            sSQL = "DELETE FROM";
            sSQL += " brameza_cust_sync";
            sSQL += " WHERE";
            sSQL = sSQL + " custname = '" + SqlEscape(_sName) + "'";
            sSQL = sSQL + " AND ccode = " + _iCcode.ToString();

            if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
            {
                return false;
            }

            m_ChangeYn = true;
            return true;            
        }

        /// <summary>
        /// Same rule as dataGrid_Prod_CustomColumnSort: only the row at the last list index gets a
        /// fixed, direction-dependent result.
        /// </summary>
        private void dataGrid_Cust_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int lastRih = m_dtTable_Cust.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == lastRih)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
                return;
            }
            if (e.ListSourceRowIndex2 == lastRih)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
                return;
            }
            e.Handled = false; ;
        }
        
        private void DataView_Cust_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (!new string[] { "comp_name" }.Contains(dataGrid_Cust.CurrentColumn.FieldName)) return;

            string sOrgValue = string.Empty;
            string sNewValue = string.Empty;

            if (dataGrid_Cust.GetFocusedValue() != null)
            {
                sOrgValue = ((dynamic)dataGrid_Cust.GetFocusedValue()).ToString();
            }
            if (dataGrid_Cust.View.ActiveEditor != null && dataGrid_Cust.View.ActiveEditor.EditValue != null)
            {
                sNewValue = ((dynamic)dataGrid_Cust.View.ActiveEditor.EditValue).ToString();
            }

            if (sOrgValue == string.Empty && sNewValue == string.Empty)
            {
                if (dataGrid_Cust.View.ActiveEditor != null)
                {
                    dataGrid_Cust.View.ActiveEditor.EditValue = 1;
                    dataGrid_Cust.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        private void DataView_Cust_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;
            // Only a change to comp_name, set by GridColumnCname_Validate, triggers the update.
            if (e.Column.FieldName != "comp_name") return;

            dataGrid_Cust.GetRow(e.RowHandle);

            if (RecSave_Cust(dataGrid_Cust.GetListIndexByRowHandle(e.RowHandle)) == true)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this);
                DataView_Cust.MoveNextRow();
                dataGrid_Cust.View.Focus();
            }
            else
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this);

                this.Cursor = Cursors.Wait;
                RefreshSheet_Cust();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// ccode in the row already holds the newly chosen customer's code. The WHERE clause uses
        /// the old custname and ccode saved by InitData_Cust.
        /// </summary>
        private bool RecSave_Cust(int _iRow)
        {
            string sSQL = string.Empty;
            DataRow row = m_dtTable_Cust.Rows[_iRow];

            sSQL = "UPDATE brameza_cust_sync SET";
            sSQL = sSQL + " ccode = " + row["ccode"].ToString();

            sSQL = sSQL + " , data_updater = " + GVar.LoginUser.UserCode.ToString();

            sSQL += " WHERE ";
            sSQL = sSQL + " custname = '" + SqlEscape(m_OldCname) + "'";
            sSQL = sSQL + " AND ccode = " + m_OldCcode;

            if (GVar.Db.ExecuteNonQuerySilent(sSQL) < 0)
            {
                return false;
            }

            m_ChangeYn = true;
            return true;            
        }

        private void DataView_Cust_GotFocus(object sender, RoutedEventArgs e)
        {
            if ((m_dtTable_Cust != null) && (m_dtTable_Cust.Rows.Count >= 1))
            {
                // Editor가 액티브하게 만들자!!!
                if (DataView_Cust.ActiveEditor == null) DataView_Cust.ShowEditor();
            }
        }

        private void DataView_Cust_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView r = (DataRowView)e.Row;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        
        private void GridColumnCname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The typed text seeds a customer search limited to the login office and sale mode,
            // and the find window may also add a new customer.
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.Ocode = GVar.LoginUser.OfficeCode;
            parms.BizMode = BizMode.SALE;

            DataRow row = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));
            
            if (row != null)
            {
                // The old ccode and custname must be saved before ccode is overwritten.
                // RecSave_Cust relies on them to find the row.
                InitData_Cust();
                dataGrid_Cust.View.ActiveEditor.EditValue = row["comp_name"];
                dataGrid_Cust.SetFocusedRowCellValue("ccode", row["code"]);
                dataGrid_Cust.SetFocusedRowCellValue("code1", row["code1"]);
                dataGrid_Cust.SetFocusedRowCellValue("code", row["code"]);
            }
            else
            {
                dataGrid_Cust.View.HideEditor();

                if (dataGrid_Cust.IsEnterKeyPressed)
                {
                    dataGrid_Cust.StayCurrentCell(e);
                }
            }
        }

        #endregion

        /// <summary>
        /// Reads the key of the focused product row as it is before the find window's choice is
        /// written into it.
        /// </summary>
        private void InitData_Prod()
        {
            m_OldPcode = dataGrid_Prod.GetFocusedRowCellValue("pcode").ToString();
            m_OldPname = dataGrid_Prod.GetFocusedRowCellValue("prodname").ToString();
            if (m_bStayCallYn)
            {
                m_OldOpname = dataGrid_Prod.GetFocusedRowCellValue("opname").ToString();
            }
        }

        private void InitData_Cust()
        {
            m_OldCcode = dataGrid_Cust.GetFocusedRowCellValue("ccode").ToString();            
            m_OldCname = dataGrid_Cust.GetFocusedRowCellValue("custname").ToString();
        }

        /// <summary>
        /// Results carrying another uuid are ignored, because they belong to a different caller. An
        /// empty or null result clears the find box.
        /// </summary>
        public void ReturnProdDataTable(DataTable _dtTable, int _iIndex, bool _isUpdateMode, string _sUuid)
        {
            if (this.m_sProdUuid != _sUuid)
            {
                return;
            }
            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                this.fbProduct.SetTextCode(_dtTable.Rows[0]["code"], _dtTable.Rows[0]["name"]);
            }
            else
            {
                this.fbProduct.SetTextCode(null, null);
            }

            // In the Quick find mode the old Params lose the handler and a new Params with the
            // same uuid gets it. This keeps exactly one subscription for the next search.
            if (bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")) == false)
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ((ProductFindWindow_Quick.Params)this.fbProduct.Parms).OnResult -= ReturnProdDataTable;
                    ProductFindWindow_Quick.Params parms = new ProductFindWindow_Quick.Params("");
                    parms.IsAllowMultiSelect = false;
                    parms.IsMultiQtyView = false;
                    parms.sCallType = "11|1|0|" + m_sProdUuid;
                    parms.OnResult += ReturnProdDataTable;
                    this.fbProduct.Parms = parms;
                }
                else
                {
                    ((ProductInformalFindWindow_Quick.Params)this.fbProduct.Parms).OnResult -= ReturnProdDataTable;
                    ProductInformalFindWindow_Quick.Params parms = new ProductInformalFindWindow_Quick.Params("");
                    parms.IsAllowMultiSelect = false;
                    parms.IsMultiQtyView = false;
                    parms.sCallType = "11|1|0|" + m_sProdUuid;
                    parms.OnResult += ReturnProdDataTable;
                    this.fbProduct.Parms = parms;
                }
            }

            // The product grid is then reloaded with the new find box code as a filter.
            this.Cursor = Cursors.Wait;
            this.RefreshSheet_Prod();
            this.Cursor = Cursors.Arrow;
        }

        private void btnAdd_Cust_Click(object sender, RoutedEventArgs e)
        {
            // A new customer mapping needs both the site name typed in txtCustName and a customer
            // chosen in fbCustomer.
            if (this.txtCustName.Text == "")
            {
                MessageBox.Show("추가할 판매사이트명을 입력하여 주십시오.", "확인");
                this.txtCustName.Focus();
                return;
            }
            if (this.fbCustomer.Code == "")
            {
                MessageBox.Show("추가할 천년 거래처명을 선택하여 주십시오.", "확인");
                this.fbCustomer.Focus();
                return;
            }

            if (InsertImCustMapping(int.Parse(this.fbCustomer.Code), this.txtCustName.Text) == true)
            {
                FloatMsg.Show("정상적으로 저장되었습니다.", this.Owner);

                this.Cursor = Cursors.Wait;
                RefreshSheet_Cust();
                this.Cursor = Cursors.Arrow;              
            }
            else
            {
                MessageBox.Show("신규매핑등록이 실패하였습니다.\n기존 매핑여부를 확인 후\n다시 시도하여 주십시오.", "확인");
            }
        }

        private bool InsertImCustMapping(int _iCcode, string _sMk_site)
        {
            string sSQL = string.Empty;

            // The site name is escaped, and "now()" is left unquoted so the database fills
            // data_created. Success needs at least one inserted row.
            sSQL = "INSERT INTO `brameza_cust_sync` (`ccode`, `custname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            sSQL += string.Format("{0}, '{1}', {2}, '{3}', '{4}')",
                _iCcode,                
                SqlEscape(_sMk_site),
                "now()",
                GVar.LoginUser.UserCode,
                GVar.LoginUser.UserCode
                );

            if (GVar.Db.ExecuteNonQuerySilent(sSQL) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted SQL literal, so O'Brien
        /// becomes O''Brien. Null is returned unchanged.
        /// </summary>
        private static string SqlEscape(string _sValue)
        {
            if (_sValue == null) return _sValue;
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
