/*
 * Lets the user maintain three sets of mappings: external products to internal products, and
 * external customer data to internal customers, where the customer side is shown either per shop
 * site (map_type 0) or per recipient (map_type 1). A combo box picks which customer grid is
 * visible, and its index is kept in the form config. Each grid is filled by a RefreshSheet_*
 * method that builds SQL from the filter controls and binds a fresh DataTable. Choosing a name in
 * a grid cell opens a find window, writes the chosen codes into the focused row, and saves that
 * row at once with an UPDATE; deletions run one DELETE per selected row. m_iPt_Kcode filters the
 * recipient query and the customer-mapping writes, so it must be set before the window loads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using DevExpress.Xpf.Docking;
using MjWpfForms;
using MjWpfControls;

using CallaVel.BaseClasses;
using CallaVel.Properties;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// 오픈마켓 매핑창
    /// </summary>
    public partial class PlayAuto20MappingWindow : Window
    {
        /// <summary>
        /// Reads and writes the map-type combo index under a form-config key, both on load and on
        /// every selection change.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager     m_cfgForm;              // 폼 레이아웃관리자
        private IConfigManager     m_cfgGrid;              // 그리드 레이아웃관리자
        private IConfigManager     m_cfgGrid_Prod;			// 상품 매핑그리드 레이아웃관리자
        private IConfigManager     m_cfgGrid_Cust;			// 거래처 매핑그리드 레이아웃관리자
        private IConfigManager     m_cfgGrid_Order;			// 수령자 매핑그리드 레이아웃관리자

        /// <summary>
        /// Rows of the recipient grid (dataGrid). It is replaced, and the old table disposed, on
        /// each RefreshSheet_Order call, and it is keyed on "code" so rows can be removed by code
        /// after a delete.
        /// </summary>
        private DataTable          m_dtTable;			    // 매핑그리드 결과 테이블 (DataTable)
        /// <summary>
        /// Rows of the shop grid (dataGrid_Shop). It is rebuilt by RefreshSheet_Shop and keyed on
        /// "code" like the recipient table.
        /// </summary>
        private DataTable          m_dtTable_Shop;			// 쇼핑몰 매핑그리드 결과 테이블 (DataTable)
        /// <summary>
        /// Rows of the product grid. It is rebuilt by RefreshSheet_Prod, and its row index is what
        /// RecSave_Prod uses to locate the edited record.
        /// </summary>
        private DataTable          m_dtTable_Prod;			// 상품 매핑그리드 결과 테이블 (DataTable)

        /// <summary>
        /// Set to true after any successful UPDATE or DELETE in this window, and by IsChanged when
        /// the stored map type differs from the combo; nothing resets it after the constructor.
        /// </summary>
        private bool               m_ChangeYn = false;

        /// <summary>
        /// 플레이 고유번호
        /// </summary>
        public int m_iPt_Kcode = 0;

        /// <summary>
        /// 생성자
        /// </summary>
        public PlayAuto20MappingWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            // The helper and the form config share the same IConfigManager, so a combo index saved
            // through the helper is what later m_cfgForm.GetValue calls read back.
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            // Each grid layout is stored under the form ID plus a suffix, giving every grid its
            // own saved layout per form.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Option");
            m_cfgGrid_Prod = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionProd");     //그리드 레이아웃 불러오기(상품)
            m_cfgGrid_Cust = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionCust");		//그리드 레이아웃 불러오기(거래처)
            m_cfgGrid_Order = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OptionOrder");   //그리드 레이아웃 불러오기(수령자)

            m_ChangeYn = false;
        }

        #region 창이벤트
        /// <summary>
        /// 창을 로딩할때 발생합니다.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine reports failure, the window closes before any grid is
            // styled or queried.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            //코파스 여부에 따른 검색창 구분
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) //체크이면(Y)
            {
                // Two PC settings choose which product search window fbProduct opens. The first
                // setting wins when true; otherwise the full window is used unless the second
                // setting is true, in which case the informal one is used. bool.Parse throws if a
                // stored value is not "True" or "False".
                ProductDalvazoFindWindow.Params formParams = new ProductDalvazoFindWindow.Params("");
                // Multi-select lets fbProduct return several products at once, which
                // RefreshSheet_Prod reads through ResultMutiCode.
                formParams.IsAllowMultiSelect = true;
                formParams.IsMultiQtyView = false;
                fbProduct.Parms = formParams;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params formParams = new ProductFindWindow.Params("");
                formParams.IsAllowMultiSelect = true;
                formParams.IsMultiQtyView = false;
                fbProduct.Parms = formParams;
            }
            else
            {
                ProductInformalFindWindow.Params formParams = new ProductInformalFindWindow.Params("");
                formParams.IsAllowMultiSelect = true;
                formParams.IsMultiQtyView = false;
                fbProduct.Parms = formParams;
            }

            // 스프레드 초기화
            this.InitSpread();

            // 컨트롤 초기화
            this.InitControls();
        }

        /// <summary>
        /// 오픈마켓 그리드를 초기화 합니다.
        /// </summary>
        private void InitSpread()
        {
            // The "_OptionCust" layout is applied to the shop grid and "_OptionOrder" to the
            // recipient grid. Window_Closing saves each grid back to the config it was given here.
            dataGrid_Prod.SetMjStyle(m_cfgGrid_Prod, this);                                                         //그리드 레이아웃 세팅(상품)
            dataGrid_Shop.SetMjStyle(m_cfgGrid_Cust, this);                                                         //그리드 레이아웃 세팅(거래처)
            dataGrid.SetMjStyle(m_cfgGrid_Order, this);                                                             //그리드 레이아웃 세팅(수령자)
        }

        /// <summary>
        /// 창이 닫힐때 발생합니다.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The shared closing routine runs first, and then each grid writes its current column
            // layout to the config it got in InitSpread.
            GMod.WindowClosingCommon(this, m_cfgForm);

            this.dataGrid_Prod.MjSaveLayout();                                                                      //그리드 레이아웃 저장(상품)
            this.dataGrid_Shop.MjSaveLayout();                                                                      //그리드 레이아웃 저장(거래처)
            this.dataGrid.MjSaveLayout();                                                                           //그리드 레이아웃 저장(수령자)
        }

        /// <summary>
        /// 창에서 키보드 키를 누를때 발생합니다.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys presses the save button. Marking the event handled stops
            // the key from reaching the focused grid or editor.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
                return;
            }
        }
        #endregion

        #region 버튼 클릭
        /// <summary>
        /// 확인 버튼 클릭
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // SaveSettings currently returns IsValid, which is always true, so OK always reaches
            // the success message. Mapping edits were already written as they were made.
            if (SaveSettings() == false) return;

            // The message is anchored to the owner because setting DialogResult next closes this
            // window; WPF only allows that when the window was opened with ShowDialog.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            this.DialogResult = true;
            return;
        }
        #endregion

        #region 기타 이벤트
        /// <summary>
        /// 전체적으로 쓰이는 컨트롤의 초기화
        /// </summary>
        private bool InitControls()
        {
            // A wait cursor is shown while the first queries run, and the arrow is restored
            // afterwards.
            this.Cursor = Cursors.Wait;

            // 설정값 불러오기
            LoadSettings();

            this.Cursor = Cursors.Arrow;

            return true;
        }
        #endregion

        #region 서브 루틴
        /// <summary>
        /// 폼 설정에서 옵션을 읽어 적용합니다.
        /// </summary>
        private void LoadSettings()
        {
            // Restores the combo index from the form config, defaulting to "0" (shop mapping) when
            // nothing is stored.
            m_helper.LoadSettingComboBoxIndex(cmbMapType, "플레이오토20_거래처매핑타입", "0");		    //매핑 타입

            //상품매핑
            RefreshSheet_Prod();

            // Picks the customer grid to fill from the stored setting, not from the combo. Grid
            // visibility itself is switched only in cmbMapType_SelectionChanged.
            if (m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0") == "0")
            {
                //쇼핑몰 매핑
                RefreshSheet_Shop();
            }
            else
            {
                //수령자 매핑
                RefreshSheet_Order();
            }
        }

        /// <summary>
        /// 값이 변경되었는지 확인
        /// </summary>
        /// <returns></returns>
        private bool IsChanged()
        {
            // The stored index is parsed with Convert.ToInt32, which throws on a non-numeric
            // value. A mismatch with the combo sets m_ChangeYn, and once that flag is true it is
            // never cleared here.
            if (Convert.ToInt32(m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0")) != cmbMapType.SelectedIndex)
                m_ChangeYn = true;

            if (m_ChangeYn) return true;

            return false;
        }

        /// <summary>
        /// 현재 화면의 값에 대해 변경/확인 합니다.
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            // There are no field checks; this always returns true.
            return true;
        }

        /// <summary>
        /// 현재 화면의 값을 확인합니다.
        /// </summary>
        private bool SaveSettings()
        {
            // Nothing is written here, because every mapping change is saved row by row as it
            // happens.
            if (IsValid() == false) return false;

            return true;
        }

        /// <summary>
        /// 상품매핑 그리드를 다시 조회(Refresh)합니다.
        /// </summary>
        private void RefreshSheet_Prod()
        {
            // Every filter fragment begins with " AND", so Substring(4) later removes exactly the
            // first " AND" once "WHERE" is prepended.
            string sSql = GetSqlSelect_Prod();
            string sWhere = string.Empty;

            if (txtProdName.Text != "")
            {
                // The parenthesis opened here is closed by the next line, so the OR between
                // product name and SKU name stays inside one condition. For "abc" the result is "
                // AND (a.pt_prod_name LIKE '%abc%' OR a.pt_sku_name LIKE '%abc%')".
                sWhere += string.Format(" AND (a.pt_prod_name LIKE '%{0}%'", GVar.Db.AddSlashes(txtProdName.Text));
                sWhere += string.Format(" OR a.pt_sku_name LIKE '%{0}%')", GVar.Db.AddSlashes(txtProdName.Text));
            }

            // A non-empty ResultMutiCode is appended straight after "a.pcode", so it must carry
            // its own operator and value list. Otherwise a single fbProduct.Code is compared
            // unquoted as a number.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != "")
                {
                    sWhere += String.Format(" AND a.pcode = {0}", fbProduct.Code);
                }
            }
            else
                sWhere += String.Format(" AND a.pcode {0}", fbProduct.ResultMutiCode);
            
            // This exclusion is always appended, so sWhere is never empty at this point and the
            // WHERE clause is always produced. Rows whose product name is the shipping-fee marker
            // never appear in the grid.
            sWhere += " AND a.pt_prod_name <> '배송비매핑'";

            if (sWhere != string.Empty)
            {
                // Example: sWhere " AND a.pt_prod_name <> 'x'" becomes " WHERE a.pt_prod_name <>
                // 'x'", because Substring(4) drops " AND" but keeps the leading space of the next
                // part.
                sSql += " WHERE" + sWhere.Substring(4);
            }
            sSql += " ORDER BY a.pt_prod_name, a.pt_sku_name"; // 정렬순서

            // The previous table is disposed before the new query result replaces it as the grid
            // source.
            if (m_dtTable_Prod != null)
                m_dtTable_Prod.Dispose();

            m_dtTable_Prod = GVar.Db.GetDataTable(sSql, true, false);

            // The primary key spans the mapping's external identifiers plus pt_kcode and pcode,
            // matching the columns that RecSave_Prod and Del_Prod use to locate a record.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "pt_kcode", "pcode", "pt_prod_no", "pt_prod_name", "pt_sku_cd", "pt_sku_name" }); // TablePrimaryKey 생성
            dataGrid_Prod.ItemsSource = m_dtTable_Prod;
        }

        /// <summary>
        /// '상품매핑' SQL
        /// </summary>
        /// <returns>sSql</returns>
        private string GetSqlSelect_Prod()
        {
            string sSql, sWhere = string.Empty;

            // a.pcode is read as pt_pcode, the code currently stored on the mapping row, and
            // b.code as pcode. RecSave_Prod finds the row by pt_pcode and writes the edited pcode.
            // Because of the INNER JOIN, mappings with no matching product_m row are not listed,
            // and autoyn shows text only when it equals 1; otherwise it is NULL.
            sSql = String.Format("SELECT a.pt_kcode, a.pcode as pt_pcode, a.pt_prod_no, a.pt_prod_name, a.pt_sku_cd, a.pt_sku_name"
                + " , b.code as pcode, b.code1,  b.name AS pname_real, b.norm, b.unit"
                + " , a.data_created, a.data_updated"
                + " , CASE WHEN a.autoyn = 1 THEN '자동' END AS autoyn"
                + " FROM playauto20_prod AS a"
                + " INNER JOIN product_m AS b ON a.pcode = b.code");
            return sSql;
        }

        /// <summary>
        /// 데이터 그리드 컬럼 정렬시 생기는 이벤트
        ///  그리드 행 맨 아래 합계를 정렬 시 항상 맨 아래로 정렬 되도록 수정.
        /// </summary>
        private void dataGrid_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // Treats the last row of m_dtTable as a total row and keeps it at the bottom. Example
            // with 5 rows: totalIndex is 4, and any comparison involving list row 4 gets 1 when it
            // is the first operand in ascending order; the sign flips for descending order. Pairs
            // that do not involve that row fall back to the grid's default comparison.
            int totalIndex = this.m_dtTable.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == totalIndex)
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            else if (e.ListSourceRowIndex2 == totalIndex)
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            else
                e.Handled = false;
        }

        /// <summary>
        /// 데이터 그리드 컬럼 정렬시 생기는 이벤트
        /// 그리드 행 맨 아래 합계를 정렬 시 항상 맨 아래로 정렬 되도록 수정.
        /// </summary>
        private void dataGrid_Shop_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            // Same rule as the recipient grid, applied to the shop table: its last list row is
            // kept after every other row.
            int totalIndex = this.m_dtTable_Shop.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == totalIndex)
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            else if (e.ListSourceRowIndex2 == totalIndex)
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            else
                e.Handled = false;
        }

        private void DataView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView _row = (DataRowView)e.Row;

            // SelectAll is queued on the dispatcher so it runs after the grid has finished showing
            // the editor; run immediately, it could act before the editor text is in place.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 셀의 Editor에 커서를 추가하여 포커스를 고정 시킴
                e.Editor.SelectAll();
            }));
        }

        private void DataView_Shop_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView _row = (DataRowView)e.Row;

            // Same deferred select-all as the recipient grid, so typing in a shop cell replaces
            // the whole existing value.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 셀의 Editor에 커서를 추가하여 포커스를 고정 시킴
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// 텍스트박스에 엔터 눌렀을 경우
        /// </summary>
        private void txtProdName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reruns the product query using the current name text together with any product
            // chosen in fbProduct.
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;

                // If the query left no table, focus goes back to the name box so the user can
                // adjust the filter.
                if (this.m_dtTable_Prod == null) { this.txtProdName.Focus(); return; }
            }

        }

        /// <summary>
        /// 상품 검색창 검색 후
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // The product grid is requeried after every search, whether or not the search
            // succeeded, so clearing the search box also clears that filter.
            this.Cursor = Cursors.Wait;
            RefreshSheet_Prod();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 상품매핑 그리드 컬럼 정렬시 생기는 이벤트
        /// 그리드 행 맨 아래 합계를 정렬 시 항상 맨 아래로 정렬 되도록 수정.
        /// </summary>
        private void dataGrid_Prod_CustomColumnSort(object sender, DevExpress.Xpf.Grid.CustomColumnSortEventArgs e)
        {
            int totalIndex = this.m_dtTable_Prod.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == totalIndex)
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            else if (e.ListSourceRowIndex2 == totalIndex)
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            else
                e.Handled = false;
        }

        /// <summary>
        /// 상품명 컬럼 입력시 상품 검색창 오픈
        /// </summary>
        private void GridColumnPname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Validating the product-name cell opens the same search window kind as fbProduct,
            // with the typed text as its starting term. On a pick, the name goes into the active
            // editor and the product's code and code1 go into the row. Writing pcode here lets the
            // save that follows the pname_real change read the new code.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) //체크이면(Y)
            {
                var formParms = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                // Each branch searches by barcode, allows a single pick only, and limits the
                // search to the logged-in user's office.
                formParms.IsShowBoxData = false;    // 시작 시 박스 검색은 하지 않는다. (박스 버튼 클릭 시에만...)
                formParms.IsGetByBarCode = true;
                formParms.IsAllowMultiSelect = false;  // 멀티 선택 안됨
                formParms.Ocode = GVar.LoginUser.OfficeCode;
                var currRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), formParms, Window.GetWindow(this));
                if (currRow != null)
                {
                    dataGrid_Prod.View.ActiveEditor.EditValue = currRow["name"];                    //파인드 row 상품명

                    // 상품 정보 셋팅
                    this.dataGrid_Prod.SetFocusedRowCellValue("pcode", currRow["code"]);            //파인드 row의 code
                    this.dataGrid_Prod.SetFocusedRowCellValue("code1", currRow["code1"]);           //파인드 row의 code1
                }
                else
                {
                    // When nothing is picked, the editor is closed without a new value. If
                    // validation came from Enter, the grid stays on the current cell instead of
                    // moving on.
                    this.dataGrid_Prod.View.HideEditor();
                    if (dataGrid_Prod.IsEnterKeyPressed)
                        dataGrid_Prod.StayCurrentCell(e);
                }
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // This branch is used when the first setting is false and the informal-search
                // setting is not true; its parameters are identical to the other branches.
                var formParms = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                formParms.IsShowBoxData = false;    // 시작 시 박스 검색은 하지 않는다. (박스 버튼 클릭 시에만...)
                formParms.IsGetByBarCode = true;
                formParms.IsAllowMultiSelect = false;  // 멀티 선택 안됨
                formParms.Ocode = GVar.LoginUser.OfficeCode;
                var currRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), formParms, Window.GetWindow(this));
                if (currRow != null)
                {
                    dataGrid_Prod.View.ActiveEditor.EditValue = currRow["name"];                    //파인드 row 상품명

                    // 상품 정보 셋팅
                    this.dataGrid_Prod.SetFocusedRowCellValue("pcode", currRow["code"]);            //파인드 row의 code
                    this.dataGrid_Prod.SetFocusedRowCellValue("code1", currRow["code1"]);           //파인드 row의 code1
                }
                else
                {
                    this.dataGrid_Prod.View.HideEditor();
                    if (dataGrid_Prod.IsEnterKeyPressed)
                        dataGrid_Prod.StayCurrentCell(e);
                }
            }
            else
            {
                // This branch is used only when the informal-search setting is true.
                var formParms = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                formParms.IsShowBoxData = false;    // 시작 시 박스 검색은 하지 않는다. (박스 버튼 클릭 시에만...)
                formParms.IsGetByBarCode = true;
                formParms.IsAllowMultiSelect = false;  // 멀티 선택 안됨
                formParms.Ocode = GVar.LoginUser.OfficeCode;
                var currRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.ProductTable.DataFind(), formParms, Window.GetWindow(this));
                if (currRow != null)
                {
                    dataGrid_Prod.View.ActiveEditor.EditValue = currRow["name"];                    //파인드 row 상품명

                    // 상품 정보 셋팅
                    this.dataGrid_Prod.SetFocusedRowCellValue("pcode", currRow["code"]);            //파인드 row의 code
                    this.dataGrid_Prod.SetFocusedRowCellValue("code1", currRow["code1"]);           //파인드 row의 code1
                }
                else
                {
                    this.dataGrid_Prod.View.HideEditor();
                    if (dataGrid_Prod.IsEnterKeyPressed)
                        dataGrid_Prod.StayCurrentCell(e);
                }
            }
        }
         
        /// <summary>
        /// 상품명 컬럼에서 엔터를 입력한 경우
        /// </summary>
        private void DataView_Prod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter matters here, and only in the product-name column.
            if (e.Key != Key.Return) return;

            string[] titemp = new string[] { "pname_real" };                                            //컬럼명

            if (!titemp.Contains(this.dataGrid_Prod.CurrentColumn.FieldName)) return;

            string sValue1 = string.Empty;
            string sValue2 = string.Empty;

            if (this.dataGrid_Prod.GetFocusedValue() != null)
                sValue1 = this.dataGrid_Prod.GetFocusedValue().ToString();

            if (this.dataGrid_Prod.View.ActiveEditor != null && this.dataGrid_Prod.View.ActiveEditor.EditValue != null)
                sValue2 = this.dataGrid_Prod.View.ActiveEditor.EditValue.ToString();

            // When both the stored cell value and the editor text are empty, the editor is given 1
            // and then an empty string. It ends up empty but has gone through a value change; the
            // order matters because the last assignment decides the final text.
            if (sValue1 == string.Empty && sValue2 == string.Empty && this.dataGrid_Prod.View.ActiveEditor != null)
            {
                this.dataGrid_Prod.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Prod.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 상품명 컬럼 변경시 매핑 상품 자동저장
        /// </summary>
        private void DataView_Prod_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Both values are typed object, so this is a reference comparison and returns early
            // only when the very same instance is passed.
            if (e.OldValue == e.Value) return;

            var c = (e.Column as DevExpress.Xpf.Grid.GridColumn);
            string _scol = c.FieldName;

            // Only the name column triggers a save. The pcode and code1 values written during
            // validation do not reach this point.
            if (_scol != "pname_real")
            {
                return;
            }

            DataRowView _row = (DataRowView)this.dataGrid_Prod.GetRow(e.RowHandle);

            // The row handle reflects the grid's sorting and filtering, so it is turned into a
            // list index, which RecSave_Prod uses as an index into m_dtTable_Prod.Rows.
            int iIndex = dataGrid_Prod.GetListIndexByRowHandle(e.RowHandle);

            // On success the focus moves to the next row, ready for the next mapping. On failure
            // the table is reloaded, which throws away the row's unsaved cell values.
            if (RecSave_Prod(iIndex) == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView_Prod.MoveNextRow();
                this.dataGrid_Prod.View.Focus();
            }
            else
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 상품매핑 그리드 변경 후 단건 저장
        /// </summary>
        private bool RecSave_Prod(int _iRow)
        {
            string _sSql = string.Empty;

            // 상품 정보
            System.Data.DataRow row_prod = m_dtTable_Prod.Rows[_iRow];

            // The UPDATE finds the database row by its stored code (pt_pcode) and its external
            // keys, then writes the newly chosen pcode. Example: pt_pcode 100 and chosen pcode 200
            // gives "SET pcode = '200' WHERE ... and pcode = 100 ...".
            _sSql = "UPDATE playauto20_prod SET";                                                   // 쇼핑몰 상품 DB 매핑처리
            _sSql += " pcode = '" + GVar.Db.AddSlashes(row_prod["pcode"].ToString()) + "'";         // 상품코드
            _sSql += " WHERE pt_kcode = " + row_prod["pt_kcode"].ToString();                        // 플레이오토 고유번호
            _sSql += " and pcode = " + row_prod["pt_pcode"].ToString();
            _sSql += " and pt_prod_no = '" + GVar.Db.AddSlashes(row_prod["pt_prod_no"].ToString()) + "'";
            _sSql += " and pt_sku_cd = '" + GVar.Db.AddSlashes(row_prod["pt_sku_cd"].ToString()) + "'";
            // When the external product number is empty, the product and SKU names are added to
            // the WHERE clause as well, to narrow the match.
            if(row_prod["pt_prod_no"].ToString() == string.Empty)
            {
                _sSql += " and pt_prod_name = '" + GVar.Db.AddSlashes(row_prod["pt_prod_name"].ToString()) + "'";
                _sSql += " and pt_sku_name = '" + GVar.Db.AddSlashes(row_prod["pt_sku_name"].ToString()) + "'";
            }

            // ExecuteNonQuerySilent signals an error with a negative result; an update that
            // matches no row returns 0 and still counts as success here.
            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0)
            {
                return false;
            }
            // After a save, the row's stored code equals the new code, so a second edit of the
            // same row, or a later Del_Prod call that filters on pcode, matches the updated
            // database row.
            row_prod["pt_pcode"] = row_prod["pcode"];
            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 상품매핑 그리드 포커스 IN
        /// </summary>
        private void DataView_Prod_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering the product grid opens the cell editor at once, but only when there are
            // rows and no editor is already open.
            if (m_dtTable_Prod != null && m_dtTable_Prod.Rows.Count >= 1 &&
                this.DataView_Prod.ActiveEditor == null) { this.DataView_Prod.ShowEditor(); }
        }

        /// <summary>
        /// 선택된 Row 에 Editor 활성화 및 Focus
        /// </summary>
        private void DataView_Prod_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            DataRowView _row = (DataRowView)e.Row;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // 셀의 Editor에 커서를 추가하여 포커스를 고정 시킴
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// 삭제 버튼 클릭
        /// </summary>
        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            // Deleting with no rows selected only shows a prompt to select rows.
            if (dataGrid_Prod.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            this.DeleteProdMain();
            this.Cursor = Cursors.Arrow;
            this.dataGrid_Prod.View.Focus();
        }

        /// <summary>
        /// 상품매핑 그리드 매핑삭제
        /// </summary>
        private bool DeleteProdMain()
        {
            bool _Succ = true;

            // Answering No returns false before any row is touched.
            if (MsgBox.ShowYesNo("정말 매핑된 상품자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No) return false;

            // The progress total is the number of selected rows, and each row advances it by one.
            double _dTotal = double.Parse(dataGrid_Prod.SelectedItems.Count.ToString());
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "매핑삭제중...", _dTotal);

            // Rows are deleted one at a time. The first failure stops the loop, rows deleted
            // before it stay deleted, and the grid is not reloaded in that case.
            foreach (DataRowView row in dataGrid_Prod.SelectedItems)
            {
                dialog.Increase();

                if (Del_Prod(row) == false)
                {
                    this.Cursor = Cursors.Arrow;
                    dialog.Close();
                    _Succ = false;
                    break;
                }
            }
            dialog.Close();
            if (_Succ) 
            { 
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000); 
                // After a full success the grid is requeried, so the deleted rows disappear from
                // the screen.
                this.RefreshSheet_Prod(); 
            } //삭제했다는 메시지를 보여준뒤 다시 조회

            return _Succ;
        }

        /// <summary>
        /// 상품매핑 그리드 삭제 수행
        /// </summary>
        private bool Del_Prod(DataRowView _row)
        {
            // This filters on the row's pcode column, which comes from product_m. That equals the
            // stored mapping code whenever the row was loaded or saved through RecSave_Prod.
            string _sSql = string.Empty;

            //제품삭제
            _sSql = "DELETE FROM";
            _sSql += " playauto20_prod";
            _sSql += " WHERE pt_kcode = " + _row.Row["pt_kcode"].ToString();    //플레이오토 고유번호
            _sSql += " and pcode = " + _row.Row["pcode"].ToString();
            _sSql += " and pt_prod_no = '" + GVar.Db.AddSlashes(_row.Row["pt_prod_no"].ToString()) + "'";
            _sSql += " and pt_sku_cd = '" + GVar.Db.AddSlashes(_row.Row["pt_sku_cd"].ToString()) + "'";
            // As in RecSave_Prod, an empty product number makes the names part of the match.
            if (_row.Row["pt_prod_no"].ToString() == string.Empty)
            {
                _sSql += " and pt_prod_name = '" + GVar.Db.AddSlashes(_row.Row["pt_prod_name"].ToString()) + "'";
                _sSql += " and pt_sku_name = '" + GVar.Db.AddSlashes(_row.Row["pt_sku_name"].ToString()) + "'";
            }

            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0)
            {
                return false;
            }
            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 수령자 매핑그리드 거래처명 입력시 거래처 검색창 오픈
        /// </summary>
        private void GridColumnCname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Validating the recipient grid's customer-name cell opens a single-select sales
            // customer search for the user's office, starting from the typed text. A pick writes
            // comp_name into the editor and ccode and code1 into the row;
            // DataView_CellValueChanged then saves ccode.
            var formParms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            formParms.IsAllowAddNew = true;
            formParms.IsAllowMultiSelect = false;           // 멀티 선택 안됨
            formParms.BizMode = BizMode.SALE;
            formParms.Ocode = GVar.LoginUser.OfficeCode;
            var currRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.CustomersTable.DataFind(), formParms, Window.GetWindow(this));
            if (currRow != null)
            {
                dataGrid.View.ActiveEditor.EditValue = currRow["comp_name"];
                this.dataGrid.SetFocusedRowCellValue("ccode", currRow["code"]);
                this.dataGrid.SetFocusedRowCellValue("code1", currRow["code1"]);
            }
            else
            {
                // When nothing is picked, the editor is closed, and an Enter-triggered validation
                // keeps the grid on the current cell.
                this.dataGrid.View.HideEditor();
                if (dataGrid.IsEnterKeyPressed)
                    dataGrid.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// 쇼핑몰 매핑그리드 거래처명 입력시 거래처 검색창 오픈
        /// </summary>
        private void GridColumnCname_Shop_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Same customer search as the recipient grid, but the values are written to the shop
            // grid's focused row; DataView_Shop_CellValueChanged saves them.
            var formParms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            formParms.IsAllowAddNew = true;
            formParms.IsAllowMultiSelect = false;           // 멀티 선택 안됨
            formParms.BizMode = BizMode.SALE;
            formParms.Ocode = GVar.LoginUser.OfficeCode;
            var currRow = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.CustomersTable.DataFind(), formParms, Window.GetWindow(this));
            if (currRow != null)
            {
                dataGrid_Shop.View.ActiveEditor.EditValue = currRow["comp_name"];
                this.dataGrid_Shop.SetFocusedRowCellValue("ccode", currRow["code"]);
                this.dataGrid_Shop.SetFocusedRowCellValue("code1", currRow["code1"]);
            }
            else
            {
                this.dataGrid_Shop.View.HideEditor();
                if (dataGrid_Shop.IsEnterKeyPressed)
                    dataGrid_Shop.StayCurrentCell(e);
            }
        }

        /// <summary>
        /// 수령자 매핑그리드 값 변경후 처리
        /// </summary>
        private void DataView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Same reference comparison as in the product handler; equal values held in different
            // instances still continue.
            if (e.OldValue == e.Value) return;

            var c = (e.Column as DevExpress.Xpf.Grid.GridColumn);   //화면상 컬럼
            string _scol = c.FieldName;                             //컬럼명

            // Only the customer-name column leads to a save; the ccode value set during validation
            // is read from the row by RecSave.
            if (_scol != "comp_name")
            {
                return;
            }

            DataRowView _row = (DataRowView)this.dataGrid.GetRow(e.RowHandle);

            int iIndex = dataGrid.GetListIndexByRowHandle(e.RowHandle);

            // On failure the recipient grid is requeried, which discards the unsaved customer
            // choice.
            if (RecSave(iIndex) == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView.MoveNextRow();
                this.dataGrid.View.Focus();
            }
            else
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Order();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 수령자 매핑그리드 변경 후 단건 저장
        /// </summary>
        private bool RecSave(int _iRow)
        {
            string _sSql = string.Empty;

            // 수령자 정보
            System.Data.DataRow row_prod = m_dtTable.Rows[_iRow];

            // ccode, code and pt_kcode are written unquoted, so all three must be numeric.
            // Example: ccode 15, code 3, pt_kcode 7 gives "SET ccode = 15 WHERE  code = 3 AND
            // pt_kcode = 7".
            _sSql = "UPDATE playauto20_custmap SET";                                                // 플레이오토20 수령자 DB 매핑처리
            _sSql += " ccode = " + row_prod["ccode"]?.ToString();                                   // 거래처코드                
            _sSql += " WHERE ";
            _sSql += " code = " + row_prod["code"]?.ToString();                                     // 수령자코드
            _sSql += " AND pt_kcode = " + m_iPt_Kcode.ToString();                                   // 플레이오토 코드

            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0)
            {
                return false;
            }
            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 거래처 매핑그리드 삭제버튼 클릭
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // The branch follows the stored map type. cmbMapType_SelectionChanged saves the index
            // before switching grids, so this matches the visible grid.
            if (this.m_cfgForm.GetValue("플레이오토20_거래처매핑타입", "0") == "0") // 쇼핑몰 매핑인 경우
            {
                if (dataGrid_Shop.SelectedItems.Count == 0)                          // 선택값이 없어도 삭제버튼 누를 시 팝업 출력 
                {
                    System.Windows.MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                    return;
                }

                this.Cursor = Cursors.Wait;
                this.DeleteOrderMain_Shop();                                        // 삭제작업 수행
                this.Cursor = Cursors.Arrow;
                this.dataGrid_Shop.View.Focus();
            }
            else                                                                    // 수령자 매핑인 경우
            {
                if (dataGrid.SelectedItems.Count == 0) 
                {
                    System.Windows.MessageBox.Show("삭제할 매핑자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                    return;
                }

                this.Cursor = Cursors.Wait;
                this.DeleteOrderMain();                                             // 삭제작업 수행
                this.Cursor = Cursors.Arrow;
                this.dataGrid.View.Focus();
            }
        }

        /// <summary>
        /// 수령자 매핑 삭제
        /// </summary>
        private bool DeleteOrderMain()
        {
            // Unlike the product delete, this removes rows from the local table instead of
            // requerying.
            bool _Succ = true;

            string listsCode = string.Empty;
            string sCode = string.Empty;

            // 선택된 항목들 삭제하겠냐는 안내메시지 팝업
            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No) return false;

            // The first progress dialog counts the selected rows; a second one later counts the
            // rows removed from the table.
            double _dTotal = double.Parse(dataGrid.SelectedItems.Count.ToString());
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "매핑삭제중...", _dTotal);

            // 선택 항목별 삭제 수행
            foreach (object row in dataGrid.SelectedItems)
            {
                //삭제로우에서 인덱스번호(코드값) 가져오기
                sCode = ((DataRowView)row).Row["code"].ToString();

                dialog.Increase();

                if (Del(sCode) == false)
                {
                    //삭제에 실패하면 강제 종료시키고
                    this.Cursor = Cursors.Arrow;
                    dialog.Close();
                    _Succ = false;
                    break;
                }
                // Only codes whose DELETE succeeded are collected, each prefixed with a comma.
                // Example: codes 4 and 9 give ",4,9".
                listsCode += String.Format(",{0}", sCode); //성공했을 때만 순차순으로 추가(삭제한 인덱스 번호)
            }
            dialog.Close();

            if (listsCode != string.Empty)
            {
                // Substring(1) drops the leading comma, so ",4,9" splits into ["4", "9"]. When the
                // first delete fails, listsCode stays empty and this block is skipped.
                string[] sCodeAfter = listsCode.Substring(1).Split(','); //삭제한 코드를 배열 형태로 넣어주기
                dialog = new ProgressDialog();
                dialog.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(sCodeAfter.Length.ToString()));

                for (int i = 0; i < sCodeAfter.Length; i++)
                {
                    // for문을 돌면서 순차순으로 row값 삭제
                    dialog.Increase();
                    // Rows are removed by code after the loop over SelectedItems has finished,
                    // using the "code" primary key set in RefreshSheet_Order. Codes deleted before
                    // a failure are removed here as well.
                    GVar.Db.DataRowDelete(m_dtTable, sCodeAfter[i]);
                }
                dialog.Close();
            }

            if (_Succ) FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

            return _Succ;
        }

        /// <summary>
        /// 수령자 매핑 삭제 수행
        /// </summary>
        private bool Del(string _scode)
        {
            string _sSql = string.Empty;

            _sSql = "DELETE FROM";
            _sSql += " playauto20_custmap";
            _sSql += " WHERE";
            // Deletes by mapping code, restricted to the current m_iPt_Kcode.
            _sSql += " code = " + _scode;
            _sSql += " AND pt_kcode = " + m_iPt_Kcode.ToString();

            // A result of 0 rows still returns true; only a negative result counts as a failure.
            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0) // ExecuteNonQuerySilent : DB쿼리 처리결과를 int형으로 반환.(에러날 경우 -1 반환)
            {
                return false;
            }

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 쇼핑몰 매핑그리드 값 변경후 처리
        /// </summary>
        private void DataView_Shop_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;

            var c = (e.Column as DevExpress.Xpf.Grid.GridColumn);
            string _scol = c.FieldName;

            if (_scol != "comp_name")
            {
                return;
            }

            DataRowView _row = (DataRowView)this.dataGrid_Shop.GetRow(e.RowHandle);

            int iIndex = dataGrid_Shop.GetListIndexByRowHandle(e.RowHandle);

            // The same save-then-advance pattern as the recipient grid, but a failure reloads the
            // shop grid.
            if (RecSave_Shop(iIndex) == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this, false, 1000);
                this.DataView_Shop.MoveNextRow();
                this.dataGrid_Shop.View.Focus();
            }
            else
            {
                FloatMsg.Show("매핑정보 수정이 실패하였습니다.", this, false, 1000);
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Shop();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// 쇼핑몰 매핑그리드 변경 후 단건 저장
        /// </summary>
        private bool RecSave_Shop(int _iRow)
        {
            string _sSql = string.Empty;

            System.Data.DataRow row_prod = m_dtTable_Shop.Rows[_iRow];

            // Unlike RecSave, the WHERE clause uses only the mapping code. Both values are numeric
            // and unquoted.
            _sSql = "UPDATE playauto20_custmap SET";                                                // 쇼핑몰 DB 매핑처리
            _sSql += " ccode = " + row_prod["ccode"]?.ToString();                                   // 거래처코드                
            _sSql += " WHERE code = " + row_prod["code"]?.ToString();                               // 매핑코드

            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0)
            {
                return false;
            }
            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 쇼핑몰 매핑 삭제
        /// </summary>
        private bool DeleteOrderMain_Shop()
        {
            // Mirrors DeleteOrderMain: rows are deleted one by one, the loop stops at the first
            // failure, and the successfully deleted codes are removed from m_dtTable_Shop by key.
            bool _Succ = true;

            string listsCode = string.Empty;
            string sCode = string.Empty;

            // 선택된 항목들 삭제하겠냐는 안내메시지 팝업
            if (MsgBox.ShowYesNo("정말 매핑된 자료를 삭제하시겠습니까?", "매핑 삭제") == MessageBoxResult.No) return false;

            double _dTotal = double.Parse(dataGrid_Shop.SelectedItems.Count.ToString());
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, "매핑삭제중...", _dTotal);

            // 선택 항목별 삭제 수행
            foreach (object row in dataGrid_Shop.SelectedItems)
            {
                //삭제로우에서 인덱스번호(코드값) 가져오기
                sCode = ((DataRowView)row).Row["code"].ToString();
                dialog.Increase();

                if (Del_Shop(sCode) == false)
                {
                    //삭제에 실패하면 강제 종료시키고
                    this.Cursor = Cursors.Arrow;
                    dialog.Close();
                    _Succ = false;
                    break;
                }
                // Codes are appended only after a successful DELETE, so the removal step below
                // never drops a row that is still in the database.
                listsCode += String.Format(",{0}", sCode); //성공했을 때만 순차순으로 추가(삭제한 인덱스 번호)
            }
            dialog.Close();

            if (listsCode != string.Empty)
            {
                string[] sCodeAfter = listsCode.Substring(1).Split(','); //삭제한 코드를 배열 형태로 넣어주기
                dialog = new ProgressDialog();
                dialog.Show(this.Owner, "거래처매핑 그리드에 적용중..", double.Parse(sCodeAfter.Length.ToString()));

                for (int i = 0; i < sCodeAfter.Length; i++)
                {
                    // for문을 돌면서 순차순으로 row값 삭제
                    dialog.Increase();
                    // This relies on the "code" primary key that RefreshSheet_Shop sets on
                    // m_dtTable_Shop.
                    GVar.Db.DataRowDelete(m_dtTable_Shop, sCodeAfter[i]);
                }
                dialog.Close();
            }

            if (_Succ) FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);

            return _Succ;
        }

        /// <summary>
        /// 쇼핑몰 매핑 삭제 수행
        /// </summary>
        private bool Del_Shop(string _scode)
        {
            string _sSql = string.Empty;

            _sSql = "DELETE FROM";
            _sSql += " playauto20_custmap";
            _sSql += " WHERE";
            // The shop delete also filters on m_iPt_Kcode, the same as the recipient delete.
            _sSql += " code = " + _scode;
            _sSql += " AND pt_kcode = " + m_iPt_Kcode.ToString();

            if (GVar.Db.ExecuteNonQuerySilent(_sSql) < 0)
            {
                return false;
            }

            m_ChangeYn = true;

            return true;
        }

        /// <summary>
        /// 거래처 검색창 검색 후
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // After a customer search the recipient grid is requeried, with fbCustomer.Code
            // applied as a filter.
            this.Cursor = Cursors.Wait;
            RefreshSheet_Order();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 수령자 매핑그리드 내용 조회(pt_kcode)
        /// </summary>
        private void RefreshSheet_Order()
        {
            // Both conditions are always added, so only recipient-type rows (map_type 1) for the
            // current m_iPt_Kcode are listed. With m_iPt_Kcode 7 the result reads " WHERE
            // a.map_type = 1 AND a.pt_kcode = 7 ...".
            string sSql = GetSqlSelect();
            string sWhere = string.Empty;

            sWhere += " AND a.map_type = 1";
            sWhere += String.Format(" AND a.pt_kcode = {0}", m_iPt_Kcode);

            if (txtOrder.Text != "")
            {
                // The shared name box filters recipients by order_name. The label above it reads
                // as a recipient name in this mode.
                sWhere += string.Format(" AND a.order_name LIKE '%{0}%'", GVar.Db.AddSlashes(txtOrder.Text));
            }
            if (fbCustomer.Code != "")
            {
                // The customer code is inserted unquoted, as a numeric comparison on ccode.
                sWhere += String.Format(" AND a.ccode = {0}", fbCustomer.Code);
            }

            if (sWhere != string.Empty)
            {
                sSql += " WHERE" + sWhere.Substring(4);
            }
            sSql += " ORDER BY a.order_name"; // 정렬순서

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // The key on "code" is what DeleteOrderMain relies on when it removes deleted rows
            // from this table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" }); // TablePrimaryKey 생성
            dataGrid.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// '수령자 매핑조회' SQL
        /// </summary>
        /// <returns>sSql</returns>
        private string GetSqlSelect()
        {
            string sSql, sWhere = string.Empty;

            // The INNER JOIN to customers hides recipient rows whose ccode has no matching
            // customer; the shop query uses a LEFT JOIN instead.
            sSql = "" 
            + "SELECT a.pt_kcode, a.code, a.ccode, a.order_name, b.code1, b.comp_name" //거래처코드, 상점명
            + " , a.order_tel, a.order_htel"
            + " FROM playauto20_custmap AS a"
            + " INNER JOIN customers AS b ON a.ccode = b.code";
            return sSql;
        }

        /// <summary>
        /// 텍스트박스에 엔터 눌렀을 경우
        /// </summary>
        private void txtOrder_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter requeries the recipient grid only, using the name and customer filters.
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                this.RefreshSheet_Order();
                this.Cursor = Cursors.Arrow;

                if (this.m_dtTable == null) { this.txtOrder.Focus(); return; }
            }

        }

        /// <summary>
        /// 쇼핑몰 매핑그리드 내용 조회
        /// </summary>
        private void RefreshSheet_Shop()
        {
            // Builds the shop-grid query. Unlike RefreshSheet_Order, it does not filter on
            // m_iPt_Kcode.
            string sSql = GetSqlSelect_Shop(); // site_code : playauto_code
            string sWhere = string.Empty;

            sWhere += " AND a.map_type = 0"; //맵타입 ; 쇼핑몰 매핑 0 / 수령자 매핑 1

            if (txtOrder.Text != "")
            {
                // In shop mode the same text box filters by site name (b.name), and the combo
                // handler relabels it to match.
                sWhere += string.Format(" AND b.name LIKE '%{0}%'", GVar.Db.AddSlashes(txtOrder.Text)); // 사이트명
            }

            if (fbCustomer.Code != "")
            {
                sWhere += String.Format(" AND a.ccode = {0}", fbCustomer.Code); // 거래처
            }


            if (sWhere != string.Empty)
            {
                sSql += " WHERE" + sWhere.Substring(4);
            }

            sSql += " ORDER BY b.name"; // 정렬순서

            if (m_dtTable_Shop != null)
                m_dtTable_Shop.Dispose();

            m_dtTable_Shop = GVar.Db.GetDataTable(sSql, true, false);

            // Keyed on code so DeleteOrderMain_Shop can remove deleted rows locally.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Shop, new string[] { "code" }); // TablePrimaryKey 생성
            dataGrid_Shop.ItemsSource = m_dtTable_Shop;
        }

        /// <summary>
        /// '쇼핑몰 매핑조회' 쿼리문
        /// </summary>
        /// <returns>sSql</returns>
        private string GetSqlSelect_Shop()
        {
            string sSql, sWhere = string.Empty;

            // The LEFT JOIN keeps sites that have no customer yet; their ccode, code1 and
            // comp_name columns are empty until one is chosen.
            sSql = ""
                + "SELECT a.code, a.site_code, a.site_id, b.name AS site_name" // 사이트코드, 쇼핑몰ID, 사이트명
                + ", a.ccode, c.code1, c.comp_name" // 거래처코드, 거래처명
                + " FROM playauto20_custmap AS a"
                + " INNER JOIN playauto_code AS b ON a.site_code=b.code" //사이트코드
                + " LEFT JOIN customers AS c ON a.ccode = c.code"; //거래처코드
            return sSql;
        }

        /// <summary>
        /// 수령자 매핑그리드 키보드 눌렀을 때 이벤트
        /// </summary>
        private void DataView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same empty-cell handling as the product grid, applied to the recipient grid's
            // customer-name column.
            if (e.Key != Key.Return) return;

            string[] titemp = new string[] { "comp_name" };

            if (!titemp.Contains(this.dataGrid.CurrentColumn.FieldName)) return;

            string sValue1 = string.Empty;
            string sValue2 = string.Empty;

            if (this.dataGrid.GetFocusedValue() != null)
                sValue1 = this.dataGrid.GetFocusedValue().ToString();

            if (this.dataGrid.View.ActiveEditor != null && this.dataGrid.View.ActiveEditor.EditValue != null)
                sValue2 = this.dataGrid.View.ActiveEditor.EditValue.ToString();

            // When both the cell and the editor are empty, the editor is set to 1 and then back to
            // empty, so it ends up empty after a value change; the last assignment decides the
            // final text.
            if (sValue1 == string.Empty && sValue2 == string.Empty && this.dataGrid.View.ActiveEditor != null)
            {
                this.dataGrid.View.ActiveEditor.EditValue = 1;
                this.dataGrid.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 쇼핑몰 매핑그리드 키보드 눌렀을 때 이벤트
        /// </summary>
        private void DataView_Shop_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling for the shop grid's customer-name column.
            if (e.Key != Key.Return) return;

            string[] titemp = new string[] { "comp_name" };

            if (!titemp.Contains(this.dataGrid_Shop.CurrentColumn.FieldName)) return;

            string sValue1 = string.Empty;
            string sValue2 = string.Empty;

            if (this.dataGrid_Shop.GetFocusedValue() != null)
                sValue1 = this.dataGrid_Shop.GetFocusedValue().ToString();

            if (this.dataGrid_Shop.View.ActiveEditor != null && this.dataGrid_Shop.View.ActiveEditor.EditValue != null)
                sValue2 = this.dataGrid_Shop.View.ActiveEditor.EditValue.ToString();

            // Same two-step assignment on the shop editor, done only when both values are empty
            // and an editor is open.
            if (sValue1 == string.Empty && sValue2 == string.Empty && this.dataGrid_Shop.View.ActiveEditor != null)
            {
                this.dataGrid_Shop.View.ActiveEditor.EditValue = 1;
                this.dataGrid_Shop.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 수령자 매핑그리드 포커스 IN
        /// </summary>
        private void DataView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering the recipient grid opens an editor when rows exist and none is already
            // active.
            if (m_dtTable != null && m_dtTable.Rows.Count >= 1 &&
                this.DataView.ActiveEditor == null) { this.DataView.ShowEditor(); }
        }

        /// <summary>
        /// 쇼핑몰 매핑그리드 포커스 IN
        /// </summary>
        private void DataView_Shop_GotFocus(object sender, RoutedEventArgs e)
        {
            // Same auto-edit behavior for the shop grid.
            if (m_dtTable_Shop != null && m_dtTable_Shop.Rows.Count >= 1 &&
                this.DataView_Shop.ActiveEditor == null) { this.DataView_Shop.ShowEditor(); }
        }

        /// <summary>
        /// cmbbox 선택 
        /// </summary>
        private void cmbMapType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The new index is saved before anything else, so LoadSettings and btnDel_Click, which
            // read the stored value, agree with the visible grid.
            this.m_helper.SaveSettingComboBoxIndex(this.cmbMapType, "플레이오토20_거래처매핑타입");

            // Index 0 shows the shop grid and relabels the name box as a shop name; any other
            // index shows the recipient grid. Each switch requeries the grid that becomes visible.
            if (this.cmbMapType.SelectedIndex == 0) // 쇼핑몰매핑-0 수령자매핑-1
            {
                this.dataGrid.Visibility = Visibility.Hidden;
                this.dataGrid_Shop.Visibility = Visibility.Visible;
                this.lblName.Content = "쇼핑몰명";
                this.RefreshSheet_Shop();
            }
            else
            {
                this.dataGrid.Visibility = Visibility.Visible;
                this.dataGrid_Shop.Visibility = Visibility.Hidden;
                this.lblName.Content = "수령자명";
                this.RefreshSheet_Order();
            }
        }
        #endregion

        /// <summary>
        /// 엑셀 내보내기 버튼 클릭 (상품)
        /// </summary>
        private void btnExcel_Prod_Click(object sender, RoutedEventArgs e)
        {
            // Exports the product grid as currently displayed.
            GMod.ExportToExcel(dataGrid_Prod);       
        }

        /// <summary>
        /// 엑셀 내보내기 버튼 클릭 (거래처)
        /// </summary>
        private void btnExcel_Cust_Click(object sender, RoutedEventArgs e)
        {
            // The export follows the live combo index, so it always exports whichever customer
            // grid is visible.
            if (this.cmbMapType.SelectedIndex == 0) // 쇼핑몰매핑-0 수령자매핑-1
            {
                GMod.ExportToExcel(dataGrid_Shop);
            }
            else
            {
                GMod.ExportToExcel(dataGrid);
            }
        }
    }
}
