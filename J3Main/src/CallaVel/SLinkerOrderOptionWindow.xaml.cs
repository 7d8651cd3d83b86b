/*
 * Edits the order-import mapping options: three grids write customer, mall and product mappings
 * straight to the database, and a few form settings (a radio pair and three check boxes) are
 * stored only when Save is pressed. Window_Loaded reads the configuration, sets up the search
 * boxes and grids, and then calls LoadSettings, which fills the controls and queries each grid. In
 * a grid, the cell validate handler opens a find window, CellValueChanged calls a RecSave_* method
 * that runs an UPDATE or INSERT, and each successful write sets m_ChangeYn. IsChanged combines
 * that flag with the check box and radio states, and both Save and window closing depend on it.
 * m_bSellerYn is set once on load and chooses which mall table, key column and queries the mall
 * grid uses.
 */
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using CallaVel.BaseClasses;
using CallaVel.DbObject;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// SLinkerOrderOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SLinkerOrderOptionWindow : System.Windows.Window
    {
        /// <summary>
        /// Loads and saves the m_CustSync radio pair under a config key of m_cfgForm, so this class
        /// never reads the radio tags itself on load.
        /// </summary>
        private J3Main.OptionWindowHelper m_helper;

        /// <summary>
        /// Settings store for this form; the option keys below and the form ID that names each
        /// grid's layout config come from it.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Layout config for the order mapping grid, keyed by the form ID plus "_OptionOrd";
        /// applied in InitSpread and written back by MjSaveLayout on close.
        /// </summary>
        private IConfigManager m_cfgGrid_Order;
        /// <summary>
        /// Layout config for the mall mapping grid ("_OptionMall" suffix); used the same way as
        /// m_cfgGrid_Order.
        /// </summary>
        private IConfigManager m_cfgGrid_Mall;
        /// <summary>
        /// Layout config for the product mapping grid ("_OptionProd" suffix); used the same way as
        /// m_cfgGrid_Order.
        /// </summary>
        private IConfigManager m_cfgGrid_Prod;

        /// <summary>
        /// Rows bound to dataGrid_Order; replaced on each RefreshSheet_Order, which disposes the
        /// old table first, and indexed by list row in RecSave_Order.
        /// </summary>
        private DataTable m_dtTable_Order;
        /// <summary>
        /// Rows bound to dataGrid_Mall; may be replaced by a filtered copy or set to null by the
        /// mall text filter, so readers must allow for null.
        /// </summary>
        private DataTable m_dtTable_Mall;
        /// <summary>
        /// Rows bound to dataGrid_Prod; only filled when the SKU setting is "False", otherwise it
        /// stays null.
        /// </summary>
        private DataTable m_dtTable_Prod;

        /// <summary>
        /// The two customer-mapping radio buttons, in the order they are built in the constructor;
        /// the checked one's tag is compared with the stored value in IsChanged.
        /// </summary>
        private RadioButton[] m_CustSync;
        
        /// <summary>
        /// Set to true by every successful insert, update or delete in the grids; those writes are
        /// already in the database, so this only makes IsChanged report a change for Save and for
        /// the close prompt.
        /// </summary>
        private bool m_ChangeYn;

        /// <summary>
        /// True when the DB setting 샵링커거래처매핑셀러사용 is "1"; it is set in Window_Loaded before
        /// InitSpread and LoadSettings, which both read it, and it switches the mall grid between
        /// slinker_mall keyed by mall_id and slinker_mall_new keyed by code with a seller_id
        /// column.
        /// </summary>
        private bool m_bSellerYn;
        
        /// <summary>
        /// Builds the helper and the three grid configs from the form config; controls are filled
        /// later in Window_Loaded, not here.
        /// </summary>
        public SLinkerOrderOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            this.m_helper = new OptionWindowHelper(_cfgForm);
            
            this.m_cfgForm = _cfgForm;
            // Grid config IDs are derived from the form ID, for example form ID "F1" gives
            // "F1_OptionOrd", "F1_OptionMall" and "F1_OptionProd".
            this.m_cfgGrid_Order = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionOrd");
            this.m_cfgGrid_Mall = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionMall");
            this.m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");

            // 쇼핑몰,거래구분
            m_CustSync = new System.Windows.Controls.RadioButton[] { this.rdoCustSync_Order, this.rdoCustSync_Mall };
            // Starts unchanged; only the DB write methods set it to true, and nothing in this
            // class resets it.
            this.m_ChangeYn = false;
        }

        #region [ 폼 / 컨트롤 이벤트 ]

        /// <summary>
        /// Runs the shared load step, reads the DB and PC settings that shape the controls, then
        /// builds the grids and loads values; the order matters because InitSpread and LoadSettings
        /// read m_bSellerYn and the find-box parameters set here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails the window closes at once and nothing below runs, so
            // the tables stay null.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // 쇼핑몰 셀러아이디별 매핑 적용여부
            if (GVar.ConfigDB.GetValue("샵링커거래처매핑셀러사용", "0", true) == "1")
                m_bSellerYn = true;
            else
                m_bSellerYn = false;

            // 주문 - 거래처검색 - 초기 사업장 셋팅
            int iOcode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            // The customer find boxes that filter the order and mall grids are both limited to the
            // site number from 샵링커관할사업장 (default "1", which must parse as an integer) and to sales
            // customers.
            CustomersFindWindow.Params fbCustomerParms = new CustomersFindWindow.Params("");
            fbCustomerParms.Ocode = iOcode;
            fbCustomerParms.BizMode = BizMode.SALE;
            this.fbCustomer_Order.Parms = fbCustomerParms;

            // 쇼핑몰 - 거래처검색 - 초기 사업장 셋팅
            CustomersFindWindow.Params fbCustomer_Mall_Parms = new CustomersFindWindow.Params("");
            fbCustomer_Mall_Parms.Ocode = iOcode;
            fbCustomer_Mall_Parms.BizMode = BizMode.SALE;
            this.fbCustomer_Mall.Parms = fbCustomer_Mall_Parms;

            // SKU 셋팅여부
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == false.ToString())
                grbProd.Visibility = Visibility.Visible;

            // 상품검색 코파스/약식
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params fbProductParms = new ProductDalvazoFindWindow.Params("");
                fbProductParms.IsAllowMultiSelect = true;
                fbProductParms.IsMultiQtyView = false;
                fbProduct.Parms = fbProductParms;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params fbProductParms = new ProductInformalFindWindow.Params("");
                fbProductParms.IsAllowMultiSelect = true;
                fbProductParms.IsMultiQtyView = false;
                fbProduct.Parms = fbProductParms;
            }
            else
            {
                ProductFindWindow.Params fbProductParms = new ProductFindWindow.Params("");
                fbProductParms.IsAllowMultiSelect = true;
                fbProductParms.IsMultiQtyView = false;
                fbProduct.Parms = fbProductParms;
            }

            // 세트상품 구성품처리 표시여부
            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == true.ToString())
            {
                chkNoSkuSetYn.Visibility = Visibility.Collapsed;
            }
            else
            {
                chkNoSkuSetYn.Visibility = Visibility.Visible;
            }

            // Grids are styled before LoadSettings binds data to them.
            this.InitSpread();
            this.InitControls();
        }

        /// <summary>
        /// Applies the saved layout and style to each grid; in the non-seller mode the seller_id
        /// column of the mall grid is hidden and also removed from the column chooser, so the user
        /// cannot bring it back.
        /// </summary>
        private void InitSpread()
        {
            // 주문동기화 그리드
            this.dataGrid_Order.SetMjStyle(m_cfgGrid_Order, this);

            // 쇼핑몰 그리드
            this.dataGrid_Mall.SetMjStyle(m_cfgGrid_Mall, this);

            // 셀러아이디별 매핑 미사용시 셀러아이디 숨김
            if (!m_bSellerYn)
            {
                this.dataGrid_Mall.Columns.GetColumnByFieldName("seller_id").Visible = false;
                this.dataGrid_Mall.Columns.GetColumnByFieldName("seller_id").ShowInColumnChooser = false;
            }

            // SKU 셋팅여부 그리드
            this.dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this);
        }

        /// <summary>
        /// If the dialog was not closed by Save and IsChanged is true, the user is asked whether to
        /// close anyway; answering No cancels the close. Otherwise the shared closing step runs and
        /// every grid saves its layout.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is true only after btnSave_Click succeeds, so a saved dialog never
            // prompts; because grid edits set m_ChangeYn, closing after a grid edit without
            // pressing Save still prompts even though that edit is already stored.
            if (this.DialogResult != true && this.IsChanged() &&
                MsgBox.ShowYesNo(this, CallaVel.Properties.Resources.MSG_NOT_SAVED_CLOSE) == System.Windows.MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid_Order.MjSaveLayout();
            dataGrid_Mall.MjSaveLayout();
            dataGrid_Prod.MjSaveLayout();
        }

        /// <summary>
        /// F2 with no modifier key acts as the Save button, and the key is marked handled so it
        /// goes no further.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// With nothing changed, an information message is shown and the window stays open;
        /// otherwise SaveSettings writes the form values and DialogResult true closes the window
        /// without the unsaved prompt.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            if (!this.SaveSettings())
                return;

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
            this.DialogResult = true;
        }
    
        /// <summary>
        /// Shows the wait cursor while LoadSettings queries the grids; the return value is always
        /// true.
        /// </summary>
        private bool InitControls()
        {
            this.Cursor = Cursors.Wait;
            this.LoadSettings();
            this.Cursor = Cursors.Arrow;
            
            return true;
        }

        /// <summary>
        /// Each check box's Tag holds its loaded state, for example Tag true and IsChecked true
        /// after loading "1"; IsChanged compares the two. The product grid is queried only when the
        /// SKU setting is "False", which matches the visibility set in Window_Loaded.
        /// </summary>
        private void LoadSettings()
        {
            this.chkNoSkuSetYn.IsChecked = (m_cfgForm.GetValue("샵링커주문_세트상품구성품처리", "0") == "1");
            this.chkNoSkuSetYn.Tag = chkNoSkuSetYn.IsChecked;
            // Checks the radio button that matches the stored mapping value, with "쇼핑몰" when no
            // value is stored; IsChanged compares against the same key and default.
            this.m_helper.LoadSettingRadioButton(this.m_CustSync, "샵링커주문_거래처매핑구분", "쇼핑몰");

            this.RefreshSheet_Order();
            this.RefreshSheet_Mall();

            if (GVar.ConfigDB.GetValue("샵링커SKU여부", true.ToString()) == false.ToString())
                this.RefreshSheet_Prod();

            this.chkTranType.IsChecked = (m_cfgForm.GetValue("샵링커주문_매핑상품단가사용", "0") == "1");
            this.chkTranType.Tag = chkTranType.IsChecked;

            this.chkSetExcel.IsChecked = (m_cfgForm.GetValue("샵링커주문_세트엑셀내보내기", "0") == "1");
            this.chkSetExcel.Tag = chkSetExcel.IsChecked;

            GetDeliveryCnt();
        }

        /// <summary>
        /// Returns true at the first sign of change: a DB write in a grid, a radio choice that
        /// differs from the stored value, or a check box whose IsChecked differs from the Tag set
        /// in LoadSettings.
        /// </summary>
        private bool IsChanged()
        {
            if (m_ChangeYn)
                return true;

            if (m_cfgForm.GetValue("샵링커주문_거래처매핑구분", "쇼핑몰") != ControlsUtil.GetCheckedRadioButtonTag(m_CustSync))
                return true;

            // The casts assume LoadSettings has already run and stored a bool in each Tag.
            if ((bool)chkNoSkuSetYn.Tag != chkNoSkuSetYn.IsChecked)
                return true;
            
            if ((bool)chkTranType.Tag != chkTranType.IsChecked)
                return true;

            if ((bool)chkSetExcel.Tag != chkSetExcel.IsChecked)
                return true;

            return false;
        }

        /// <summary>
        /// Always passes, so SaveSettings never stops here.
        /// </summary>
        private bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes the radio choice and the three check boxes to the form config as "1" or "0"; grid
        /// mappings are not handled here because they are written as they are edited.
        /// </summary>
        private bool SaveSettings()
        {
            if (!this.IsValid())
                return false;
            
            this.m_helper.SaveSettingRadioButton(this.m_CustSync, "샵링커주문_거래처매핑구분");

            this.m_cfgForm.SetValue("샵링커주문_세트상품구성품처리", chkNoSkuSetYn.IsChecked.Value ? "1" : "0");
            this.m_cfgForm.SetValue("샵링커주문_매핑상품단가사용", chkTranType.IsChecked.Value ? "1" : "0");
            this.m_cfgForm.SetValue("샵링커주문_세트엑셀내보내기", chkSetExcel.IsChecked.Value ? "1" : "0");

            return true;
        }
        #endregion

        #region [ 주문 ]
        /// <summary>
        /// Builds the order mapping query from the name text box and the customer filter, then
        /// reloads and rebinds the table.
        /// </summary>
        private void RefreshSheet_Order()
        {
            string sSql = this.GetSqlSelect_Order();
            string sSql_Where = string.Empty;

            // Single quotes and backslashes in the typed name are escaped before it is put into
            // the LIKE pattern.
            if (txtOrder.Text != "")
                sSql_Where += string.Format(" AND a.custname LIKE '%{0}%'", EscapeSql(txtOrder.Text));

            // 거래처검색
            if (this.fbCustomer_Order.Code != "")
                sSql_Where += string.Format(" AND a.ccode = {0}", this.fbCustomer_Order.Code);

            // Each filter begins with " AND", so Substring(4) drops the first one: " AND a.ccode =
            // 12" becomes " a.ccode = 12", giving " WHERE a.ccode = 12".
            if (sSql_Where != string.Empty)
                sSql += " WHERE" + sSql_Where.Substring(4);

            sSql += " ORDER BY a.custname";

            // The previous table is disposed before it is replaced, so no other code may keep a
            // reference to it across a refresh.
            if (this.m_dtTable_Order != null)
                this.m_dtTable_Order.Dispose();

            this.m_dtTable_Order = GVar.Db.GetDataTable(sSql, true, false);

            //1. primaryKey 설정 & dataGrid에 연결
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Order, "code");

            this.dataGrid_Order.ItemsSource = this.m_dtTable_Order;
        }

        /// <summary>
        /// Because of the INNER JOIN, mapping rows whose ccode matches no customer are not listed.
        /// </summary>
        private string GetSqlSelect_Order()
        {
            string sSql = string.Empty;

            sSql = " SELECT a.code, a.ccode, a.custname, b.code1, b.comp_name";
            sSql += " FROM slinker_cust AS a";
            sSql += " INNER JOIN customers AS b ON a.ccode = b.code";

            return sSql;
        }

        #endregion

        #region[ 쇼핑몰 ]
        /// <summary>
        /// Queries the stored mall mappings, adds malls that have no mapping when no customer
        /// filter is set, applies the mall-name filter in memory, then sets the key and rebinds the
        /// grid.
        /// </summary>
        private void RefreshSheet_Mall()
        {
            string sSql = this.GetSqlSelect_Mall();
            
            string sSql_Where = string.Empty;

            // 거래처검색
            if (this.fbCustomer_Mall.Code != "")
                sSql_Where += string.Format(" AND a.ccode = {0}", this.fbCustomer_Mall.Code);

            if (sSql_Where != string.Empty)
                sSql += " WHERE" + sSql_Where.Substring(4);

            // In seller mode a mall can have several rows, so sorting also uses seller_id to keep
            // each mall's sellers together.
            if(m_bSellerYn == false)
                sSql += " ORDER BY a.mall_id";
            else
                sSql += " ORDER BY a.mall_id, a.seller_id ASC";

            if (this.m_dtTable_Mall != null)
                this.m_dtTable_Mall.Dispose();

            this.m_dtTable_Mall = GVar.Db.GetDataTable(sSql, true, false);

            // 거래처검색이 없을 때 매핑되지 않은 쇼핑몰 추가
            if (fbCustomer_Mall.Code == "")
            {
                MallSyncGrid();
            }

            //검색어 반영
            if (txtMall.Text != "" && m_dtTable_Mall.Rows.Count > 0)
            {
                DataRow[] dr = m_dtTable_Mall.Select(string.Format(" mall_name LIKE '%{0}%'", EscapeLikeFilter(txtMall.Text)), "mall_id");

                if (dr.Length > 0)
                {
                    // On a match the grid is bound to a copy that holds only the matching rows;
                    // later edits and deletes work on that copy.
                    m_dtTable_Mall = dr.CopyToDataTable();
                }
                else
                {
                    // With no match the table is set to null and the grid emptied; txtMall_KeyDown
                    // then puts the focus back in the search box.
                    m_dtTable_Mall = null;
                    dataGrid_Mall.ItemsSource = null;
                    return;
                }
            }

            //1. primaryKey 설정 & dataGrid에 연결
            if (m_bSellerYn == false)
                GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Mall, "mall_id");
            else
                GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Mall, "code");

            this.dataGrid_Mall.ItemsSource = this.m_dtTable_Mall;
        }

        /// <summary>
        /// Takes the code list returned for "002" by ModShopLinker.SLBasicCode and adds a row for
        /// each code not yet in the mall table; the list is copied first, so this loop does not
        /// change the shared table.
        /// </summary>
        private void MallSyncGrid()
        {
            DataTable dt = null;
            dt = ModShopLinker.SLBasicCode("002", true).Copy();

            DataRow[] dr;

            //동기화 기능 쇼핑몰 매핑된 값이 없을 시 사용
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dtr = dt.Rows[i];

                // In seller mode only a row with an empty seller_id counts as the base row of a
                // mall; a mall that has only rows with seller ids still gets an empty-seller row
                // added.
                if (m_bSellerYn == false)
                    dr = m_dtTable_Mall.Select("mall_id = '" + dtr["code"] + "'");
                else
                    dr = m_dtTable_Mall.Select("mall_id = '" + dtr["code"] + "' AND seller_id = ''");

                if(dr.Length == 0)
                {
                    DataRow newrow = m_dtTable_Mall.NewRow();
                    newrow["mall_id"] = dtr["code"].ToString();
                    newrow["mall_name"] = dtr["name"].ToString();

                    // In plain mode the new row exists only in memory, with no ccode, until a
                    // customer is chosen; RecSave_Mall then uses MallInsertYn to choose INSERT for
                    // it.
                    if (m_bSellerYn == false)
                        m_dtTable_Mall.Rows.Add(newrow);
                    else
                    {
                        //거래처, 셀러 공백을 update하지 않기 위해 Insert로..(중복되는 경우만 반영 쿼리에서 막고있음)
                        if (this.InsetMall(newrow))
                            m_dtTable_Mall.Rows.Add(newrow);
                    }
                }
            }
        }

        /// <summary>
        /// In plain mode the INNER JOIN lists only malls mapped to an existing customer, and the
        /// others come from MallSyncGrid; in seller mode the LEFT JOIN keeps unmapped rows, and
        /// IFNULL turns their missing customer fields into empty strings.
        /// </summary>
        private string GetSqlSelect_Mall()
        {
            string sSql = string.Empty;
            sSql = " SELECT a.mall_id, a.mall_name, a.ccode";

            if (m_bSellerYn == false)
            {
                sSql += " , b.comp_name, b.code1";
            }
            else
            {
                sSql += " , IFNULL(b.comp_name,'') AS comp_name,  IFNULL(b.code1,'') AS code1, a.seller_id, a.code";
            }

            if (m_bSellerYn == false)
            {
                sSql += " FROM slinker_mall AS a";
                sSql += " INNER JOIN customers AS b ON a.ccode = b.code";
            }
            else
            {
                sSql += " FROM slinker_mall_new AS a";
                sSql += " LEFT JOIN customers AS b ON a.ccode = b.code";
            }

            return sSql;
        }

        #endregion

        #region [ 이벤트 처리 - 주문 ]
        /// <summary>
        /// Enter reloads the order grid with the current text; the null test puts the focus back in
        /// the text box if no table was loaded.
        /// </summary>
        private void txtOrder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.Cursor = Cursors.Wait;

                this.RefreshSheet_Order();
                this.Cursor = Cursors.Arrow;

                if (this.m_dtTable_Order == null)
                {
                    this.txtOrder.Focus();
                    return;
                }
            }
        }

        /// <summary>
        /// Runs after the customer filter box finishes a search and reloads the order grid with
        /// that filter.
        /// </summary>
        private void fbCustomer_Order_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;

            this.RefreshSheet_Order();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 상품검색 조회 (약식/정식)
        /// </summary>
        private void RefreshSheet_Prod()
        {
            string sSql = this.GetSqlSelect_Prod();
            string sSql_Where = string.Empty;

            if (this.txtProdName.Text != "")
                sSql_Where += string.Format(" AND a.pname LIKE '%{0}%'", EscapeSql(this.txtProdName.Text));

            // 상품검색
            if (this.fbProduct.Code != "")
                sSql_Where += string.Format(" AND a.pcode = {0}", this.fbProduct.Code);

            if (sSql_Where != string.Empty)
                sSql += " WHERE" + sSql_Where.Substring(4);

            sSql += " ORDER BY a.pname";

            if (this.m_dtTable_Prod != null)
                this.m_dtTable_Prod.Dispose();

            this.m_dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);

            // dataGrid에 연결
            this.dataGrid_Prod.ItemsSource = this.m_dtTable_Prod;
        }

        /// <summary>
        /// SKU 미설정 상품매핑 쿼리
        /// </summary>
        private string GetSqlSelect_Prod()
        {
            // code is the product's own code from product_m, and pname_real is that product's
            // name, kept apart from the pname and pname_op text held in the mapping row.
            string sSql = string.Empty;

            sSql = " SELECT b.code, a.pname, a.pname_op, b.name AS pname_real, b.norm AS pnorm, b.unit AS punit";
            sSql += " FROM slinker_prod_nosku AS a";
            sSql += " INNER JOIN product_m AS b ON a.pcode = b.code";

            return sSql;
        }
        #endregion


        #region [ 이벤트 처리 - 주문 그리드 ]
        /// <summary>
        /// Handles only comparisons that involve the row at the last list index: that row gets
        /// result 1 (greater) in ascending order and -1 in descending order, depending on which
        /// side it is on. Any other pair is passed back to the grid's default sort with Handled
        /// false.
        /// </summary>
        private void dataGrid_Order_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int lastRowIndex = m_dtTable_Order.Rows.Count - 1; //마지막 인덱스
            e.Handled = true;

            if (e.ListSourceRowIndex1 == lastRowIndex)  //마지막 인덱스 이거나
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == lastRowIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }
        
        /// <summary>
        /// Opens the customer find window with the typed text, allowing new customers; a choice
        /// puts comp_name into the editor and copies ccode and code1 into the focused row. On
        /// cancel the editor closes, and if Enter was pressed the focus stays on the cell.
        /// </summary>
        private void GridColumnCname_Validate1(object sender, GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = BizMode.SALE;
            // The find window is limited to the same site number used by the filter boxes in
            // Window_Loaded.
            parms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));

            DataRow dr = TableBase.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));

            if (dr != null)
            {
                dataGrid_Order.View.ActiveEditor.EditValue = dr["comp_name"];
                dataGrid_Order.SetFocusedRowCellValue("ccode", dr["code"]);
                dataGrid_Order.SetFocusedRowCellValue("code1", dr["code1"]);
            }
            else
            {
                dataGrid_Order.View.HideEditor();

                if (dataGrid_Order.IsEnterKeyPressed)
                    dataGrid_Order.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// 엔터키의 경우, 파인드 창 처리
        /// </summary>
        private void DataView_Order_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                //파인드창 컬럼 체크
                string[] findColumnArray = { "comp_name" };

                if (!findColumnArray.Contains(dataGrid_Order.CurrentColumn.FieldName))
                    return;

                string focusedValue = string.Empty;
                string editorValue = string.Empty;

                if (dataGrid_Order.GetFocusedValue() != null)
                    focusedValue = dataGrid_Order.GetFocusedValue().ToString();

                if (dataGrid_Order.View.ActiveEditor != null
                    && dataGrid_Order.View.ActiveEditor.EditValue != null)
                    editorValue = dataGrid_Order.View.ActiveEditor.EditValue.ToString();

                if (focusedValue == string.Empty
                    && editorValue == string.Empty
                    && dataGrid_Order.View.ActiveEditor != null)
                {
                    dataGrid_Order.View.ActiveEditor.EditValue = 1;         //String.Empty 값을 설정하므로, 
                    dataGrid_Order.View.ActiveEditor.EditValue = string.Empty;  //이벤트 처리가 일어나지 않는다. 임시방편으로 숫자 '1'을 설정하고, 이벤트 처리 유도.
                }
            }
        }

        /// <summary>
        /// Order 그리드에서 변경사항 확인
        /// </summary>
        private void DataView_Order_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;

            if (e.Column.FieldName != "comp_name")
                return;

            // The list index, not the row handle, is used because RecSave_Order reads
            // m_dtTable_Order.Rows by position and a sorted grid's handles differ from that order.
            int listRowIndex = (int)dataGrid_Order.GetListIndexByRowHandle(e.RowHandle);
            object dr = dataGrid_Order.GetRow(e.RowHandle);

            if (this.RecSave_Order(listRowIndex))
            {
                // 저장성공시에는 아래로 한칸 이동
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false);

                this.DataView_Order.MoveNextRow();
                this.dataGrid_Order.View.Focus();
            }
            else
            {
                // 저장실패시
                MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false);

                this.Cursor = Cursors.Wait;

                // After a failed save the grid is reloaded from the database, so the rejected edit
                // disappears from view.
                this.RefreshSheet_Order();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Writes the row's ccode to slinker_cust for the row whose code matches; a negative result
        /// from ExecuteNonQuerySilent counts as failure.
        /// </summary>
        private bool RecSave_Order(int _iRow)
        {
            string sSql = string.Empty;

            // 맵핑 수정
            DataRow dr = this.m_dtTable_Order.Rows[_iRow];
            sSql = "UPDATE slinker_cust SET";
            sSql += " ccode = " + dr["ccode"];
            sSql += " WHERE ";
            sSql += " code = " + dr["code"];

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>주문 자료 삭제</summary>
        private void btnDel_Order_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the user is told to select rows and no query runs.
            if (dataGrid_Order.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", CallaVel.Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            this.DeleteOrderMain();
            this.Cursor = Cursors.Arrow;

            dataGrid_Order.View.Focus();
        }

        /// <summary>
        /// 주문 로그 삭제 루틴
        /// </summary>
        private bool DeleteOrderMain()
        {
            bool isSucc = true;
            string id = string.Empty;
            string sCurrentCode = string.Empty;

            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No)
                return false;

            double dbMax = double.Parse(dataGrid_Order.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog progDialog = new MjWpfForms.ProgressDialog();
            progDialog.Show(Owner, "매핑삭제중...", dbMax);

            foreach (DataRowView rw in dataGrid_Order.SelectedItems)
            {
                sCurrentCode = rw.Row["code"].ToString();
                progDialog.Increase();

                if (!this.Del_Order(sCurrentCode))
                {
                    this.Cursor = Cursors.Arrow;
                    progDialog.Close();
                    isSucc = false;
                    break;
                }
                // Successful codes are collected as ",4,9", and Substring(1) then Split give
                // {"4","9"}; the rows are removed from the table only after the loop over the
                // selection has finished.
                id += string.Format(",{0}", sCurrentCode);
            }
            progDialog.Close();

            // 그리드에 적용
            if (id != string.Empty)
            {
                string[] ids = id.Substring(1).Split(',');

                progDialog = new MjWpfForms.ProgressDialog();
                progDialog.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(ids.Length.ToString()));

                for (int i = 0; i < ids.Length; i++)
                {
                    progDialog.Increase();

                    GVar.Db.DataRowDelete(m_dtTable_Order, ids[i]);
                }

                progDialog.Close();
            }

            if (isSucc)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
            }

            return isSucc;
        }

        /// <summary>
        /// 주문데이터 삭제정보
        /// </summary>
        private bool Del_Order(string _scode)
        {
            string sSql = string.Empty;

            sSql = "DELETE FROM";
            sSql += " slinker_cust";
            sSql += " WHERE";
            sSql += " code = " + _scode;

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 거래처명 수정을 위한 editor 제어
        /// </summary>
        private void DataView_Order_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.m_dtTable_Order != null && this.m_dtTable_Order.Rows.Count >= 1
                && this.DataView_Order.ActiveEditor == null)
                this.DataView_Order.ShowEditor();
        }

        /// <summary>
        /// 텍스트 컨트롤 셀렉팅
        /// </summary>
        private void DataView_Order_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;

            this.Dispatcher.BeginInvoke(new Action(()
                => { e.Editor.SelectAll(); }));
        }
        #endregion


        #region [ 이벤트 처리 - 쇼핑몰 ]

        /// <summary>
        /// Same last-row comparison as dataGrid_Order_CustomColumnSort, applied to the mall table.
        /// </summary>
        private void dataGrid_Mall_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int lastRowIndex = this.m_dtTable_Mall.Rows.Count - 1;  //마지막 인덱스
            e.Handled = true;

            if (e.ListSourceRowIndex1 == lastRowIndex)  //마지막 인덱스 이거나
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == lastRowIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Same customer selection as GridColumnCname_Validate1, but the chosen values go into the
        /// focused row of the mall grid.
        /// </summary>
        private void GridColumnCname_Validate2(object sender, GridCellValidationEventArgs e)
        {
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = BizMode.SALE;
            parms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));

            DataRow dr = TableBase.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));

            if (dr != null)
            {
                dataGrid_Mall.View.ActiveEditor.EditValue = dr["comp_name"];
                dataGrid_Mall.SetFocusedRowCellValue("ccode", dr["code"]);
                dataGrid_Mall.SetFocusedRowCellValue("code1", dr["code1"]);
            }
            else
            {
                dataGrid_Mall.View.HideEditor();

                if (dataGrid_Mall.IsEnterKeyPressed)
                    dataGrid_Mall.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// Same Enter handling as DataView_Order_PreviewKeyDown, for the comp_name column of the
        /// mall grid.
        /// </summary>
        private void DataView_Mall_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                //파인드창 컬럼 체크
                string[] findColumnArray = { "comp_name" };

                if (!findColumnArray.Contains(dataGrid_Mall.CurrentColumn.FieldName))
                    return;

                string focusedValue = string.Empty;
                string editorValue = string.Empty;

                if (dataGrid_Mall.GetFocusedValue() != null)
                    focusedValue = dataGrid_Mall.GetFocusedValue().ToString();

                if (dataGrid_Mall.View.ActiveEditor != null
                    && dataGrid_Mall.View.ActiveEditor.EditValue != null)
                    editorValue = dataGrid_Mall.View.ActiveEditor.EditValue.ToString();

                if (focusedValue == string.Empty
                    && editorValue == string.Empty
                    && dataGrid_Mall.View.ActiveEditor != null)
                {
                    dataGrid_Mall.View.ActiveEditor.EditValue = 1;         //String.Empty 값을 설정하므로, 
                    dataGrid_Mall.View.ActiveEditor.EditValue = string.Empty;  //이벤트 처리가 일어나지 않는다. 임시방편으로 숫자 '1'을 설정하고, 이벤트 처리 유도.
                }
            }
        }

        /// <summary>
        /// In plain mode only comp_name edits are saved. In seller mode every column except code1
        /// and ccode triggers a save, so editing seller_id also writes the row.
        /// </summary>
        private void DataView_Mall_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;

            //셀러아이디별 매핑시 - 거래처코드 변경은 거래처명 변경시 함께 저장
            if (m_bSellerYn == true)
            {
                if(e.Column.FieldName == "code1")
                    return;

                if (e.Column.FieldName == "ccode")
                    return;
            }
            else if (e.Column.FieldName != "comp_name")
                return;

            int listRowIndex = (int)dataGrid_Mall.GetListIndexByRowHandle(e.RowHandle);

            // On success the focus moves one row down; on failure the grid is reloaded from the
            // database.
            if (this.RecSave_Mall(listRowIndex))
            {
                // 저장성공시에는 아래로 한칸 이동
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false);

                this.DataView_Mall.MoveNextRow();
                this.dataGrid_Mall.View.Focus();
            }
            else
            {
                // 저장실패시
                MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false);

                this.Cursor = Cursors.Wait;

                this.RefreshSheet_Mall();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// In seller mode every row already exists in slinker_mall_new, because MallSyncGrid or an
        /// earlier insert created it, so the row is always updated; in plain mode MallInsertYn
        /// chooses INSERT for malls not yet stored and UPDATE for the rest.
        /// </summary>
        private bool RecSave_Mall(int _iRow)
        {
            string sSql = string.Empty;
            bool isSucc = false;

            DataRow dr = this.m_dtTable_Mall.Rows[_iRow];

            //Seller 아이디별 등록이면 항상 Update (데이터는 조회시 넣어줌)
            if (m_bSellerYn)
            {
                isSucc = this.UpdateMall(dr);
            }
            else
            {
                // 동기화 여부 확인(변경내역 있는 경우, 새롭게 들어온 데이터인지 체크)
                // 맵핑 수정 or 맵핑내역 삽입
                if (this.MallInsertYn(dr["mall_id"].ToString()))
                    isSucc = this.InsetMall(dr);
                else
                    isSucc = this.UpdateMall(dr);
            }

            return isSucc;
        }

        /// <summary>
        /// Inserts one mall row. The plain table stores mall_id, mall_name and ccode; the seller
        /// table stores mall_id, mall_name and seller_id without a customer, which is added later
        /// by UpdateMall.
        /// </summary>
        private bool InsetMall(DataRow _nRow)
        {
            string sSql = string.Empty;
            
            if (m_bSellerYn == false)
            {
                sSql = "INSERT INTO `slinker_mall` (`mall_id`, `mall_name`, `ccode`) VALUES (";
                // ccode is written without quotes, so in plain mode this runs only after a
                // customer has been chosen for the row.
                sSql += string.Format("'{0}', '{1}', {2})", EscapeSql(_nRow["mall_id"]), EscapeSql(_nRow["mall_name"]), _nRow["ccode"].ToString());
            }
            else
            {
                sSql = "INSERT INTO `slinker_mall_new` (`mall_id`, `mall_name`, `seller_id`) VALUES (";
                sSql += string.Format("'{0}', '{1}', '{2}')", EscapeSql(_nRow["mall_id"]), EscapeSql(_nRow["mall_name"]), EscapeSql(_nRow["seller_id"]));
            }

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            // 추가된 코드값 가지고오기
            if (m_bSellerYn == true)
            {
                int iCode = GVar.Db.GetLastInsertID();
                _nRow["code"] = iCode;
            }

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// In plain mode it sets ccode for the row matching mall_id; in seller mode it sets
        /// seller_id, and ccode too when one is present, for the row matching code.
        /// </summary>
        private bool UpdateMall(DataRow _nRow)
        {
            string sSql = string.Empty;

            if (m_bSellerYn == false)
            {
                sSql = "UPDATE slinker_mall SET";
                sSql += " ccode = " + _nRow["ccode"];
            }
            else
            {
                sSql = "UPDATE slinker_mall_new SET";

                // An empty ccode leaves the stored customer unchanged and updates only seller_id,
                // so clearing the seller text does not also clear the customer.
                if (_nRow["ccode"].ToString() == "")
                    sSql += " seller_id = '" + EscapeSql(_nRow["seller_id"]) + "'";
                else
                {
                    sSql += " ccode = " + _nRow["ccode"];
                    sSql += " , seller_id = '" + EscapeSql(_nRow["seller_id"]) + "'";
                }
            }

            sSql += " WHERE ";

            if (m_bSellerYn == false)
                sSql += " mall_id = '" + EscapeSql(_nRow["mall_id"]) + "'";
            else
                sSql += " code = " + _nRow["code"];


            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// Returns true when no matching row exists, meaning an INSERT is needed; in seller mode
        /// the match also includes seller_id, which defaults to "".
        /// </summary>
        private bool MallInsertYn(string _sMallId, string _sSeller_id = "")
        {
            if(m_bSellerYn == false)
            {
                if (GVar.Db.IsExistRow("slinker_mall", "mall_id = '" + EscapeSql(_sMallId) + "'"))
                    return false;
            }
            else
            {
                if (GVar.Db.IsExistRow("slinker_mall_new", "mall_id = '" + EscapeSql(_sMallId) + "' AND seller_id = '" + EscapeSql(_sSeller_id) + "'"))
                    return false;
            }

            return true;
        }

        /// <summary>쇼핑몰 자료 삭제</summary>
        private void btnDel_Mall_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the user is told to select rows and nothing is deleted.
            if (dataGrid_Mall.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", CallaVel.Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            this.DeleteMallMain();
            this.Cursor = Cursors.Arrow;

            dataGrid_Mall.View.Focus();
        }

        /// <summary>
        /// 쇼핑몰 로그 삭제 루틴
        /// </summary>
        private void DeleteMallMain()
        {
            string id = string.Empty;
            string sCurrentCode = string.Empty;

            bool isCheckSub = false;

            foreach (DataRowView rw in dataGrid_Mall.SelectedItems)
            {
                if(rw.Row["ccode"].ToString() != "")
                {
                    isCheckSub = true;
                    break;
                }
            }

            if (isCheckSub == false)
            {
                MessageBox.Show("선택한 자료 중 매핑 내역을 삭제할 데이터가 없습니다.", "매핑삭제");
                return;
            }

            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑삭제") == MessageBoxResult.No)
                return;

            double dbMax = double.Parse(dataGrid_Mall.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog progDialog = new MjWpfForms.ProgressDialog();
            progDialog.Show(Owner, "매핑삭제중...", dbMax);

            foreach (DataRowView rw in dataGrid_Mall.SelectedItems)
            {
                DataRow drr = rw.Row;
                if (drr["ccode"].ToString() != "")
                {
                    // In plain mode the mall stays listed: after the DELETE, its customer columns
                    // are cleared and AcceptChanges marks the row unchanged, so it shows as
                    // unmapped again.
                    if (m_bSellerYn == false)
                    {
                        if (this.Del_Mall(drr["mall_id"].ToString()))
                        {
                            drr["comp_name"] = System.DBNull.Value;
                            drr["ccode"] = System.DBNull.Value;
                            drr["code1"] = System.DBNull.Value;
                            drr.AcceptChanges();
                        }
                    }
                    else
                    {
                        // In seller mode the DB row is deleted by code, and its code is collected
                        // so the row can be removed from the table after the loop.
                        sCurrentCode = drr["code"].ToString();
                        if (this.Del_Mall_New(sCurrentCode))
                        {
                            id += string.Format(",{0}", sCurrentCode);
                        }
                    }
                }
                progDialog.Increase();
            }
            progDialog.Close();

            // 그리드에 적용
            if (m_bSellerYn == true)
            {
                if (id != string.Empty)
                {
                    string[] ids = id.Substring(1).Split(',');
                    for (int i = 0; i < ids.Length; i++)
                    {
                        progDialog.Increase();
                        GVar.Db.DataRowDelete(m_dtTable_Mall, ids[i]);
                    }
                }
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC);
        }

        /// <summary>
        /// 쇼핑몰데이터 삭제정보
        /// </summary>
        private bool Del_Mall(string _sMallId)
        {
            string sSql = string.Empty;
            sSql = "DELETE FROM";
            sSql += " slinker_mall";
            sSql += " WHERE";
            sSql += " mall_id = '" + EscapeSql(_sMallId) + "'";

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 쇼핑몰데이터 삭제정보
        /// </summary>
        private bool Del_Mall_New(string _sCode)
        {
            string sSql = string.Empty;
            sSql = "DELETE FROM";
            sSql += " slinker_mall_new";
            sSql += " WHERE";
            sSql += " code = " + _sCode;

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 거래처명 수정을 위한 editor 제어
        /// </summary>
        private void DataView_Mall_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.m_dtTable_Mall != null && this.m_dtTable_Mall.Rows.Count >= 1
                && this.DataView_Mall.ActiveEditor == null)
                this.DataView_Mall.ShowEditor();
        }

        /// <summary>
        /// 텍스트 컨트롤 셀렉팅
        /// </summary>
        private void DataView_Mall_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;

            this.Dispatcher.BeginInvoke(new Action(()
                => { e.Editor.SelectAll(); }));
        }

        /// <summary>
        /// 검색어 입력 및 엔터
        /// </summary>
        private void txtMall_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.Cursor = Cursors.Wait;

                this.RefreshSheet_Mall();
                this.Cursor = Cursors.Arrow;

                if (this.m_dtTable_Mall == null)
                {
                    this.txtMall.Focus();
                    return;
                }
            }
        }
        
        /// <summary>
        /// Runs after the customer filter box finishes a search; a chosen customer also stops
        /// MallSyncGrid from adding unmapped malls.
        /// </summary>
        private void fbCustomer_Mall_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;

            this.RefreshSheet_Mall();
            this.Cursor = Cursors.Arrow;
        }

        #endregion


        #region [ 이벤트 처리 - 공통 ]

        /// <summary>
        /// 배송지 동기화
        /// </summary>
        private void btnDelivery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            ModShopLinker.SyncDelivery();

            this.Cursor = Cursors.Arrow;
            GetDeliveryCnt();
        }

        /// <summary>
        /// 배송지 저장건수 조회
        /// </summary>
        private void GetDeliveryCnt()
        {
            int iCount = 0;
            iCount = GVar.Db.GetRowCount("slinker_code", "cate_code = 3", false);

            labDelivery.Content = iCount.ToString() + "건";
        }
        #endregion

        #region[ 이벤트 처리 - SKU 설정 ]

        /// <summary>상품 자료 삭제</summary>
        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the user is told to select rows and nothing is deleted.
            if (dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", CallaVel.Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            this.DeleteProdMain();
            this.Cursor = Cursors.Arrow;

            dataGrid_Prod.View.Focus();
        }

        /// <summary>
        /// 상품 로그 삭제 루틴
        /// </summary>
        private bool DeleteProdMain()
        {
            bool isSucc = true;
            string code = string.Empty;
            string pname = string.Empty;
            string pname_op = string.Empty;

            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No)
                return false;

            double dbMax = double.Parse(dataGrid_Prod.SelectedItems.Count.ToString());
            MjWpfForms.ProgressDialog progDialog = new MjWpfForms.ProgressDialog();
            progDialog.Show(Owner, "매핑삭제중...", dbMax);

            foreach (DataRowView rw in dataGrid_Prod.SelectedItems)
            {
                code = rw.Row["code"].ToString();
                pname = rw.Row["pname"].ToString();
                pname_op = rw.Row["pname_op"].ToString();
                progDialog.Increase();

                if (!this.Del_Prod(code, pname, pname_op))
                {
                    this.Cursor = Cursors.Arrow;
                    progDialog.Close();
                    isSucc = false;
                    break;
                }
            }
            progDialog.Close();

            // 그리드에 적용
            if (isSucc)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);

                this.RefreshSheet_Prod();
            }

            return isSucc;
        }

        /// <summary>
        /// 상품데이터 삭제정보
        /// </summary>
        private bool Del_Prod(string _scode, string _sPname, string _sPname_Op)
        {
            string sSql = string.Empty;

            sSql = "DELETE FROM";
            sSql += " slinker_prod_nosku";
            sSql += " WHERE";
            sSql += " pcode = " + _scode;
            sSql += " AND pname = '" + EscapeSql(_sPname) + "'";
            sSql += " AND pname_op = '" + EscapeSql(_sPname_Op) + "'";

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.Cursor = Cursors.Wait;

            this.RefreshSheet_Prod();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same last-row comparison as dataGrid_Order_CustomColumnSort, applied to the product
        /// table; it assumes m_dtTable_Prod was loaded.
        /// </summary>
        private void dataGrid_Prod_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int lastRowIndex = this.m_dtTable_Prod.Rows.Count - 1;  //마지막 인덱스
            e.Handled = true;

            if (e.ListSourceRowIndex1 == lastRowIndex)  //마지막 인덱스 이거나
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == lastRowIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Opens the product find window chosen by the same PC flags as Window_Loaded, with the
        /// typed text, single selection and barcode lookup; a choice puts the product name into the
        /// editor and copies code, norm and unit into the focused row. On cancel the editor closes
        /// and Enter keeps the focus on the cell.
        /// </summary>
        private void GridColumnPname_Validate(object sender, GridCellValidationEventArgs e)
        {
            /************ 코파스 창으로 호출 ************/
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                parms.IsShowBoxData = false;
                parms.IsGetByBarCode = true;
                parms.IsAllowMultiSelect = false;
                parms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));

                DataRow dr = TableBase.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));

                if (dr != null)
                {
                    dataGrid_Prod.View.ActiveEditor.EditValue = dr["name"];
                    dataGrid_Prod.SetFocusedRowCellValue("code", dr["code"]);
                    dataGrid_Prod.SetFocusedRowCellValue("pnorm", dr["norm"]);
                    dataGrid_Prod.SetFocusedRowCellValue("punit", dr["unit"]);
                }
                else
                {
                    dataGrid_Prod.View.HideEditor();

                    if (dataGrid_Prod.IsEnterKeyPressed)
                        dataGrid_Prod.StayCurrentCell(e);
                }
            }
            /************ 상품 약식 창 ************/
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                parms.IsShowBoxData = false;
                parms.IsGetByBarCode = true;
                parms.IsAllowMultiSelect = false;
                parms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));

                DataRow dr = TableBase.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));

                if (dr != null)
                {
                    dataGrid_Prod.View.ActiveEditor.EditValue = dr["name"];
                    dataGrid_Prod.SetFocusedRowCellValue("code", dr["code"]);
                    dataGrid_Prod.SetFocusedRowCellValue("pnorm", dr["norm"]);
                    dataGrid_Prod.SetFocusedRowCellValue("punit", dr["unit"]);
                }
                else
                {
                    dataGrid_Prod.View.HideEditor();

                    if (dataGrid_Prod.IsEnterKeyPressed)
                        dataGrid_Prod.StayCurrentCell(e);
                }
            }
            else
            {
            /************ 상품 정식 창 ************/
                ProductFindWindow.Params parms = new ProductFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());
                parms.IsShowBoxData = false;
                parms.IsGetByBarCode = true;
                parms.IsAllowMultiSelect = false;
                parms.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));

                DataRow dr = TableBase.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));

                if (dr != null)
                {
                    dataGrid_Prod.View.ActiveEditor.EditValue = dr["name"];
                    dataGrid_Prod.SetFocusedRowCellValue("code", dr["code"]);
                    dataGrid_Prod.SetFocusedRowCellValue("pnorm", dr["norm"]);
                    dataGrid_Prod.SetFocusedRowCellValue("punit", dr["unit"]);
                }
                else
                {
                    dataGrid_Prod.View.HideEditor();

                    if (dataGrid_Prod.IsEnterKeyPressed)
                        dataGrid_Prod.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// 엔터키의 경우, 파인드 창 처리
        /// </summary>
        private void DataView_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling as the other grids, here for the pname_real column.
            if (e.Key == Key.Return)
            {
                //파인드창 컬럼 체크
                string[] findColumnArray = { "pname_real" };

                if (!findColumnArray.Contains(dataGrid_Prod.CurrentColumn.FieldName))
                    return;

                string focusedValue = string.Empty;
                string editorValue = string.Empty;

                if (dataGrid_Prod.GetFocusedValue() != null)
                    focusedValue = dataGrid_Prod.GetFocusedValue().ToString();

                if (dataGrid_Prod.View.ActiveEditor != null
                    && dataGrid_Prod.View.ActiveEditor.EditValue != null)
                    editorValue = dataGrid_Prod.View.ActiveEditor.EditValue.ToString();

                if (focusedValue == string.Empty
                    && editorValue == string.Empty
                    && dataGrid_Prod.View.ActiveEditor != null)
                {
                    dataGrid_Prod.View.ActiveEditor.EditValue = 1;         //String.Empty 값을 설정하므로, 
                    dataGrid_Prod.View.ActiveEditor.EditValue = string.Empty;  //이벤트 처리가 일어나지 않는다. 임시방편으로 숫자 '1'을 설정하고, 이벤트 처리 유도.
                }
            }
        }

        /// <summary>
        /// Prod 그리드에서 변경사항 확인
        /// </summary>
        private void DataView_Prod_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;

            if (e.Column.FieldName != "pname_real")
                return;

            int listRowIndex = (int)dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle);
            object dr = dataGrid_Prod.GetRow(e.RowHandle);

            if (this.RecSave_Prod(listRowIndex))
            {
                // 저장성공시에는 아래로 한칸 이동
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false);

                this.DataView_Prod.MoveNextRow();
                this.dataGrid_Prod.View.Focus();
            }
            else
            {
                // 저장실패시
                MjWpfForms.FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false);

                this.Cursor = Cursors.Wait;

                this.RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Points every mapping row with this pname and pname_op at the chosen product code; the
        /// WHERE clause does not use the old pcode.
        /// </summary>
        private bool RecSave_Prod(int _iRow)
        {
            string sSql = string.Empty;

            // 맵핑 수정
            DataRow dr = this.m_dtTable_Prod.Rows[_iRow];
            sSql = "UPDATE slinker_prod_nosku SET";
            sSql += " pcode = " + dr["code"];
            sSql += " WHERE ";
            sSql += " pname = '" + EscapeSql(dr["pname"]) + "'";
            sSql += " AND pname_op = '" + EscapeSql(dr["pname_op"]) + "'";

            if (GVar.Db.ExecuteNonQuerySilent(sSql) < 0)
                return false;

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 상품명 수정을 위한 editor 제어
        /// </summary>
        private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.m_dtTable_Prod != null && this.m_dtTable_Prod.Rows.Count >= 1
                && this.DataView_Prod.ActiveEditor == null)
                this.DataView_Prod.ShowEditor();
        }

        /// <summary>
        /// 텍스트 컨트롤 셀렉팅
        /// </summary>
        private void DataView_Prod_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dr = (DataRowView)e.Row;

            this.Dispatcher.BeginInvoke(new Action(()
                => { e.Editor.SelectAll(); }));
        }

        /// <summary>
        /// 상품명 검색어 입력 및 엔터
        /// </summary>
        private void txtProdName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.Cursor = Cursors.Wait;

                this.RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;

                if (this.m_dtTable_Prod == null)
                {
                    this.txtProdName.Focus();
                    return;
                }
            }
        }
        #endregion

        private void chkNoSkuSetYn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSql(object _value)
        {
            // null becomes an empty string. Backslashes are doubled and single quotes doubled for
            // use inside a quoted SQL literal, for example a'b\c becomes a''b\\c.
            string sValue = (_value == null) ? string.Empty : _value.ToString();
            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// DataTable.Select LIKE 값 이스케이프
        /// </summary>
        private static string EscapeLikeFilter(string _value)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in _value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
