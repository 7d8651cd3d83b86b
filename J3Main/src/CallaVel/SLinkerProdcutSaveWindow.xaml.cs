/*
 * Creates or edits one product record for an external shop link, kept as row 0 of m_dtTable_SL.
 * There are two modes: m_iType 0 maps one local product, creating a product_m/product_d row first
 * when none is picked, and m_iType 1 builds a set from items entered in a DevExpress grid.
 * Window_Loaded reads the configured sync field, loads the tables through LoadDataTable, seeds new
 * rows and lets RefreshData copy row 0 into the controls. On save, AssignData_SL copies the
 * controls back with ChangedAssign, and ModShopLinker insert or update methods persist the row.
 * Callers set m_sPCode and m_sPCode1 before the window loads, because LoadDataTable reads them
 * then. m_ProdSyncField names the product_m column that serves as the mapping key in every lookup.
 */
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using CallaVel.BaseClasses;
using CallaVel.DbObject;
using CallaVel.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    public partial class SLinkerProdcutSaveWindow : Window
    {
        private const int CODE_MAX_LENGTH = 6;
        private const int CODE1_MAX_LENGTH = 6;
        /// <summary>
        /// Window_Loaded applies this as the input limit of txtSlinkercode.
        /// </summary>
        private const int BARCODE_MAX_LENGTH = 50;

        /// <summary>
        /// Product table helper that supplies the blank product row, the new code1 value, input
        /// validation and the insert for a new product in mode 0.
        /// </summary>
        private ProductTable m_dbObject;
        /// <summary>
        /// Saved per-user settings for this window; they also store the continue-save checkbox
        /// state as the text "True" or "False".
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, keyed by the form settings' ID, so they can only be read after
        /// m_cfgForm exists.
        /// </summary>
        private IConfigManager m_cfgGrid;

        //초기 실행모드(신규, 수정)
        private SaveMode m_saveMode;

        //기존테이블
        private DataTable m_dtTable;
        /// <summary>
        /// Linked-shop product table. Every load, refresh, assign and save path reads Rows[0], so
        /// it must hold exactly that row before RefreshData or AssignData_SL runs.
        /// </summary>
        private DataTable m_dtTable_SL;
        //단품테이블
        private DataTable m_dtTable_ProductSet;

        /// <summary>
        /// product_m code of the product being mapped. The constructor and ContinueAddNew reset it
        /// to "-1", and LoadDataTable_Prod selects the product row by it.
        /// </summary>
        public String m_sPCode { get; set; }

        /// <summary>
        /// Mapping key value of the product, read from the column named by m_ProdSyncField. EDIT
        /// mode in mode 0 refuses to load while it is empty.
        /// </summary>
        public String m_sPCode1 { get; set; }

        /// <summary>
        /// Fixed by the constructor. It decides whether the single-product dock or the set grid is
        /// shown and which insert path btnSave_Click takes.
        /// </summary>
        public Int32 m_iType = 0; //0 : 일반, 1:단품

        /// <summary>
        /// Set only when LoadDataTable fails, so Window_Closing skips its unsaved-change check on a
        /// table that may have no row 0.
        /// </summary>
        private Boolean bFreePassOut = false;

        /// <summary>
        /// InitSpread fills this only in mode 1. While it stays null, every column counts as a tab
        /// stop.
        /// </summary>
        private String[] m_gridTabStops; //탭스탑처리할 컬럼명

        /// <summary>
        /// 계속 저장 여부
        /// </summary>
        public Boolean IsShowContinue { private get; set; }

        /// <summary>
        /// Only SProdInsertMain invokes this, after a successful insert, passing the product code
        /// and the save mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; } //SendMessage()대신 prog call back로직을 넣을 수 있도록 처리한다.

        /// <summary>
        /// 1 : 상품코드로 동기화 , 2 : 임의의 상품정보 값으로 동기화
        /// </summary>
        private Int32 m_iSlinkerType;

        /// <summary>
        /// 샵링커 상품필드
        /// </summary>
        private String m_ProdSyncField = string.Empty;        //상품코드, code1, slinkercode

        /// <summary>
        /// 상품 찾음 테이블
        /// </summary>
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// 포커스처리 일시 방지 (TabCurrentCell 이동시 FocusedColumnChanged 이벤트 처리 방지용)
        /// </summary>
        private Boolean bChangedFocuse;

        //Constructor----------------------------------------------------------------------------------------     
        public SLinkerProdcutSaveWindow(SaveMode _saveMode, int _iType)
        {
            // Builds the XAML controls first, because Window_Loaded and the later handlers reach
            // them by name.
            InitializeComponent();

            m_saveMode = _saveMode;

            m_iType = _iType;

            // One helper per window, bound to the global database connection.
            m_dbObject = new ProductTable(GVar.Db);

            //저장된 폼설정 가져오기.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // This needs the form settings' ID, so it must follow the GetUserConfig call above.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());


            //코드 초기화
            m_sPCode = "-1";

            //코드 초기화
            m_sPCode1 = "";
        }

        //-Form Events------------------------------------------------------------------------------------------------

        /// <summary>
        /// 폼로딩
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared load routine can veto opening. In that case the window closes before any
            // table is loaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // Both modes read the same setting, which defaults to code1. Any value other than
            // code1 selects sync type 2, in which a dedicated mapping code is required. Only mode
            // 0 shows the dock for entering that code. Example: the value slinkercode gives
            // m_iSlinkerType 2 and shows dck_Slinker in mode 0.
            if (m_iType == 0)
            {
                //상품코드 필드 체크 - 분기처리 : 2014-10-17
                m_ProdSyncField = GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1");
                if (m_ProdSyncField == "code1")
                {
                    m_iSlinkerType = 1;
                }
                else
                {
                    m_iSlinkerType = 2;

                    dck_Slinker.Visibility = Visibility.Visible;
                }
            }
            else //단품
            {
                //상품코드 필드 체크 - 분기처리 : 2014-10-17
                m_ProdSyncField = GVar.ConfigDB.GetValue("샵링커매핑상품필드", "code1");
                if (m_ProdSyncField == "code1")
                {
                    m_iSlinkerType = 1;
                }
                else
                {
                    m_iSlinkerType = 2;
                }
            }

            //판매 여부
            FillComboBoxUtil.Fill(cmbSaleStatus, ProductTable.GetFillSaleStatus(0), FillComboBoxUtil.TopItemType.NONE);

            //과세/면세 여부
            FillComboBoxUtil.Fill(cmbTaxYn, ProductTable.GetFillSaleStatus(2), FillComboBoxUtil.TopItemType.NONE);

            //제한길이
            txtSlinkercode.MaxLength = BARCODE_MAX_LENGTH;

            txtProdName.MaxLength = 100;

            // Three finder windows are possible, chosen by two per-PC settings: the first setting
            // wins, then the informal finder, then the standard one. Each setting must parse as a
            // Boolean. Every choice is flagged with IsShopLinkerYn 1.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                fbProduct.Parms = new ProductDalvazoFindWindow.Params("") { IsShopLinkerYn = 1 };
            }
            else
            {
                //상품 검색
                if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    fbProduct.Parms = new ProductFindWindow.Params("") { IsShopLinkerYn = 1 }; //샵링커 상품 검색
                }
                else
                {
                    fbProduct.Parms = new ProductInformalFindWindow.Params("") { IsShopLinkerYn = 1 }; //샵링커 상품 검색

                }
            }

            // Set mode swaps the single-product dock for the item grid and locks the dedicated
            // code. InitSpread styles the grid before Init_SingleProd binds its table and adds the
            // entry row.
            if (m_iType == 1)
            {
                dck_Product.Visibility = Visibility.Hidden;
                Grb_SingleProd.Visibility = Visibility.Visible;

                dck_Slinker.Visibility = Visibility.Hidden; //전용코드 수정불가능
                InitSpread();
                Init_SingleProd();
            }

            // On failure bFreePassOut is set so that Window_Closing does not try to read row 0 of
            // a table that may be empty.
            if (LoadDataTable() == false)
            {
                //프로그램 종료.
                bFreePassOut = true;
                Close();
                return;
            }

            switch (m_saveMode)
            {
                // A new entry gets a fresh product row with defaults in mode 0 and a fresh linked
                // row in both modes. AcceptChanges then marks the defaults as original values, so
                // Window_Closing's Modified check reacts only to what the user changes.
                case SaveMode.ADDNEW:
                    //샵링커 - 등록,작업중,전체승인. 작성중, 전체승인여부 : 002
                    Title += Properties.Resources.Str04012;

                    if (m_iType == 0)
                    {
                        //새로운 테이블 생성
                        m_dbObject.GetNewRow(m_dtTable);

                        //기본 상품값 대입.
                        BaseProdDate();
                    }

                    //기본값 대입.
                    NewRow_SL();

                    //변경사항 초기화
                    m_dtTable_SL.Rows[0].AcceptChanges();
                    break;
                // The mapped product is fixed during an edit, so the product name, the finder and
                // the dedicated code are locked.
                case SaveMode.EDIT:
                    txtProdName.IsEnabled = false;
                    fbProduct.IsEnabled = false;
                    txtSlinkercode.IsEnabled = false;

                    Title += Properties.Resources.Str04013;
                    break;
            }

            //Data를 Form에 적용한다.
            if (RefreshData() == false)
            {
                //프로그램 종료.
                Close();
                return;
            }

            // 계속 저장버튼
            if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;

                if (this.m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    this.chkContinueSave.IsChecked = false;
                }
                else
                {
                    this.chkContinueSave.IsChecked = true;
                }
            }
            else
            {
                this.chkContinueSave.Visibility = Visibility.Hidden;
            }
        }

        private void InitSpread()
        {

            // Applies the shared grid style together with the saved layout from m_cfgGrid.
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            // Both price columns use the database's configured number of price decimals.
            dataGrid.SetColumnTypeNumber("supply_price", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);


            // Only product_name stops focus. dataview_product_FocusedColumnChanged steps past
            // every other column.
            m_gridTabStops = "product_name".Split(';');
        }

        /// <summary>
        /// 폼닫기 전
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            //변경사항이 있는지 확인..
            if (bFreePassOut == false)
            {
                // The prompt applies only when the window is not closing after a successful save
                // (DialogResult true). AssignData_SL copies the controls into row 0 first, and the
                // user is asked only if that leaves the row Modified. If AssignData_SL refuses,
                // for example because of an empty mapping key, the window closes with no prompt.
                if (this.DialogResult != true)
                {
                    //변경사항이 있고, 미저장 상태에서 창을 닫을 시도.
                    if (AssignData_SL())
                    {
                        if (m_dtTable_SL.Rows[0].RowState == DataRowState.Modified)
                        {
                            if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                            {
                                // Answering No cancels the close and keeps the user's input on
                                // screen.
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }
            }

            // Only the set mode has a styled grid whose layout can be saved.
            if (m_iType == 1)
            {
                dataGrid.MjSaveLayout();
            }

            //폼 상태 저장
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 폼 KeyDown
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // PreviewKeyDown on the window sees the keys before the focused control. F2 clicks
            // Save and F4 clicks Delete, but only with no modifier held; a modifier lets the key
            // pass through unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != 0) return;
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != 0) return;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
            }
        }


        //-Implement Events------------------------------------------------------------------------------------------------------

        /// <summary>
        /// 로딩끝난 후 거 처리
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //권한체크
            if (GVar.Auth.CheckAuth("SLinkerProdcutManageUC", AuthorityType.INPUT, false, true, true) == false)
            {
                // The permission check runs after the window has rendered. Missing input rights on
                // the manage screen close it, and this close still passes through Window_Closing.
                Close();
                return;
            }
        }

        //-Private Methods----------------------------------------------------------------------------------------------------
        /// <summary>
        /// 폼에 바운드되는 원본테이블 로딩
        /// </summary>
        /// <returns></returns>
        private Boolean LoadDataTable()
        {
            // In mode 0, EDIT first checks that a linked product exists for m_sPCode1 and that the
            // key matches exactly one of them. ADDNEW skips this step and falls through to loading
            // the product row and an empty linked table.
            if (m_iType == 0)
            {
                if (m_saveMode == SaveMode.EDIT)
                {
                    if (m_sPCode1 == "")
                    {
                        if (m_ProdSyncField == "code1")
                        {
                            MessageBox.Show("천년상품코드가 넘어오지 않았습니다.", Properties.Resources.Str01055);
                        }
                        else
                        {
                            MessageBox.Show("전용매핑코드가 공백입니다.", Properties.Resources.Str01055);
                        }

                        return false;
                    }
                    else
                    {
                        // The wait dialog covers only the remote product search and is closed
                        // right after it returns.
                        WaitDialog wd = new WaitDialog(Application.Current.MainWindow, "상품유효성체크진행중...");

                        DataTable tt = ModShopLinker.SLProdSearch(string.Empty, string.Empty, m_sPCode1);

                        wd.Close();

                        if (tt == null)
                        {
                            MessageBox.Show("매핑된 샵링커상품정보가 없습니다.", Properties.Resources.Str01055);
                            return false;
                        }
                        else
                        {
                            // A key mapped to two or more linked products is refused, because the
                            // window edits exactly one row.
                            if (tt.Rows.Count > 1)
                            {
                                MessageBox.Show("해당상품으로 매핑된 샵링커 상품이 1개 이상입니다.\n\n해당상품은 샵링커 관리자 페이지에서 수정하시길 바랍니다.", Properties.Resources.Str01055);
                                return false;
                            }
                        }
                        // The window keeps its own copy, so later ChangedAssign calls touch only
                        // this window's table.
                        m_dtTable_SL = tt.Copy();
                    }
                }

                // The product row is loaded in both save modes of mode 0. A null result aborts
                // loading.
                LoadDataTable_Prod();
                if (m_dtTable == null)
                {
                    return false;
                }

                // In ADDNEW nothing has been assigned yet, so an empty table with the search
                // result's columns is taken, and NewRow_SL adds row 0 later.
                if (m_dtTable_SL == null)
                {
                    m_dtTable_SL = ModShopLinker.GetSLProdSerchEmptyTable().Copy();

                    if (m_dtTable_SL == null)
                    {
                        MessageBox.Show("샵링커상품 기본DataTable 가져오기가 실패하였습니다.", Properties.Resources.Str01055);
                        return false;
                    }
                }
            }
            else
            {
                //단품기본값

                m_dtTable_SL = ModShopLinker.GetSLProdSerchEmptyTable().Copy();

                if (m_dtTable_SL == null)
                {
                    MessageBox.Show("샵링커상품 기본DataTable 가져오기가 실패하였습니다.", Properties.Resources.Str01055);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 기본정보 원본테이블 로딩
        /// </summary>
        /// <returns></returns>
        private void LoadDataTable_Prod()
        {
            // Selects the product master and its detail row for one branch into a single row. The
            // pic*_back and *_back aliases hold a second copy of the loaded values, and the
            // *_change columns start at 0. Inner joins to accounts for both sale and buy account
            // codes mean a product lacking either account yields no row.
            String sql = "select";

            sql += " a.code, a.code1, a.code2, a.prod_cate_code, a.prod_cate_code2,";
            sql += " a.prod_cate_code3, a.name, a.norm, a.pce_bcode1, a.pce_bcode2,";
            sql += " a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3, a.tax_yn,";
            sql += " a.packqty, a.bowlpackqty, a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, a.unit, a.stock_mng_yn, a.set_yn, a.hidden, a.remarks,";
            sql += " a.cust_buy_code, ";
            sql += " a.pic1, a.pic2, a.pic3, a.pic4, a.pic5, a.pic6,";
            sql += " a.pic1_add, a.pic2_add, a.pic3_add, a.pic4_add, a.pic5_add, a.pic6_add,";
            sql += " a.pic1 as pic1_back, a.pic2 as pic2_back, a.pic3 as  pic3_back, a.pic4 as pic4_back, a.pic5 as pic5_back, a.pic6 as pic6_back,";
            sql += " 0 as pic1_change, 0 as pic2_change, 0 as pic3_change, 0 as pic4_change, 0 as pic5_change, 0 as pic6_change,";
            sql += " a.color_code, a.color_name, a.maker_code, a.maker_name, a.prod_wt,";
            sql += " a.eord_hidden, a.eord_stop_yn, a.eord_stop_reason, a.user_define1,";
            sql += " a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7,";
            sql += " a.user_define8, a.user_define9, a.user_define10, a.boru_code, a.boru_qty, a.box_code, a.box_qty, a.boru_x_box_yn, a.pos_main_yn,";
            sql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice, ";
            sql += " b.sale_charge_code, ";

            sql += " b.pointrate, b.cust_buy_code_d, b.data_updated, b.data_updater,  ";
            sql += " c.name AS data_updater_name, d.name AS data_creator_name, e.name as sale_charge_name,";
            sql += " a.data_creator, a.data_created,";         
            sql += " b.acnt_code_sale, b.acnt_code_buy, b.acnt_tax_non, acsale.name as acnt_name_sale, acbuy.name as acnt_name_buy,";

            sql += " a.stockuseup";

            //전용몰전시제어
            sql += " , a.shop_hidden";

            //매핑관련
            sql += " , a.slinkercode, a.code1 as code1_back, a.slinkercode as slinkercode_back";

            sql += " from product_m as a";
            sql += " inner join product_d as b on a.code = b.pcode";
            sql += " inner join accounts as acsale on b.acnt_code_sale = acsale.code";
            sql += " inner join accounts as acbuy on b.acnt_code_buy = acbuy.code";
            sql += " left join employees as c on a.data_updater=c.code";
            sql += " left join employees as d on a.data_creator=d.code" ;
            sql += " left join employees as e on b.sale_charge_code = e.code";
            // SqlNumber passes a numeric code through, so the reset value "-1" becomes -1, and
            // turns text that is not numeric into NULL.
            sql += " where a.code = " + SqlNumber(m_sPCode);
            // The branch number is parsed from a database setting that defaults to 1. The same
            // setting is used for stock, new product rows and the finder windows.
            sql += " and b.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString();

            // The result may be null. LoadDataTable treats that as a load failure.
            m_dtTable = GVar.Db.GetDataTable(sql);
        }

        /// <summary>
        /// 저장된 값으로 컨트롤 초기화
        /// </summary>
        private Boolean RefreshData()
        {
            // Every control is filled from row 0, which comes from the search copy in EDIT or from
            // NewRow_SL in ADDNEW.
            DataRow drSL = m_dtTable_SL.Rows[0];
            //shop_code : 쇼핑몰 상품아이디
            txtShopCode.Text = drSL["product_id"].ToString();           

            //상품처리            
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // A new entry starts with no product picked. An edit resolves the product from the
                // stored mapping key through SetProduct.
                fbProduct.ClearTextAndCode();
            }
            else
            {
                SetProduct(drSL["partner_product_id_t"].ToString());
            }
            txtProdName.Text = drSL["product_name"].ToString();


            txtKeyWord.Text = drSL["keyword"].ToString();
            txtBrand.Text = drSL["brand"].ToString();

            txtModel.Text = drSL["model"].ToString();
            txtModel_No.Text = drSL["model_no"].ToString();
            txtAuth_No.Text = drSL["auth_no"].ToString();
            txtExpirydate.Text = drSL["expirydate"].ToString();

            //상품상태
            cmbSaleStatus.SelectedValue = drSL["sale_status"].ToString();

            //과세여부
            cmbTaxYn.SelectedValue = drSL["tax_yn"].ToString();

            txtMaker.Text = drSL["maker"].ToString();
            txtMakerDate.Text = drSL["maker_dt"].ToString();

            txtMarkerPrice_P.Text = drSL["market_price_p"].ToString();
            txtSalePrice_P.Text = drSL["sale_price_p"].ToString();
            txtSupplyPrice_p.Text = drSL["supply_price_p"].ToString();

            txtMarkerPrice.Text = drSL["market_price"].ToString();
            txtSalePrice.Text = drSL["sale_price"].ToString();
            txtSupplyPrice.Text = drSL["supply_price"].ToString();

            // Callers close the window on false, but every path shown here returns true.
            return true;
        }

        /// <summary>
        /// Finds the product whose sync-field column equals the given key and shows its code, name
        /// and dedicated code. A null or empty result leaves the controls unchanged, and with
        /// several matches only the first is used.
        /// </summary>
        private void SetProduct(String _sCode1)
        {
            String sql = String.Empty;
            DataTable tt = null;

            // The column name comes from m_ProdSyncField as it stands, while the value is escaped
            // by SqlText for the quoted literal.
            sql = "SELECT code, name, slinkercode FROM product_m WHERE " + m_ProdSyncField + " = '" + SqlText(_sCode1) + "'";
            tt = GVar.Db.GetDataTable(sql);

            if (tt == null)
            {
                return;
            }

            if (tt.Rows.Count == 0)
            {
                return;
            }

            fbProduct.SetTextCode(tt.Rows[0]["code"].ToString(), tt.Rows[0]["name"].ToString());
            txtSlinkercode.Text = tt.Rows[0]["slinkercode"].ToString();
        }

        /// <summary>
        /// 저장버튼
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves to the button before any value is read, taking it from whatever control
            // was being edited.
            if (btnSave.IsFocused == false) btnSave.Focus();

            // ADDNEW branches by mode: SProdInsertMain for a single product, MProdInsertMain for a
            // set. EDIT always goes through ProdUpdateMain. The wait cursor is set before each
            // branch and reset after it.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Cursor = Cursors.Wait;
                    if (m_iType == 0)
                    {
                        SProdInsertMain();
                    }
                    else
                    {
                        MProdInsertMain();
                    }

                    this.Cursor = Cursors.Arrow;
                    break;
                case SaveMode.EDIT:
                    this.Cursor = Cursors.Wait;

                    ProdUpdateMain();

                    this.Cursor = Cursors.Arrow;
                    break;
            }
        }

        /// <summary>
        /// Saves a set. It validates and assigns row 0, then inserts it with SLMainProdInsert.
        /// Unlike SProdInsertMain, no stock lookup, sync-flag update or CallerHandler call follows.
        /// </summary>
        private void MProdInsertMain()
        {
            //입력항목 체크---------------
            if (IsValid_SL() == false) return;

            if (AssignData_SL() == false)
            {
                return;
            }

            if (DbInsert_SLMain() == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

                //화면 초기화(신규일때)
                if (this.chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
                {
                    this.ContinueAddNew();
                }
                else
                {
                    this.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Saves a single product link. If no product is picked, a new product_m/product_d row is
        /// built and inserted first. Its mapping key then fills partner_product_id_t, its stock
        /// sets quantity, the linked row is inserted and the sync flag is updated.
        /// </summary>
        private void SProdInsertMain()
        {
            Boolean bNewProduct = true;
            String sNewPCode = string.Empty;
            Double dStockQty = 0;

            //전용코드 체크
            if (m_iSlinkerType == 2 && txtSlinkercode.Text == "")
            {
                MessageBox.Show("전용코드는 필수사항입니다.", Properties.Resources.Str01055);
                txtSlinkercode.Focus();
                return;
            }

            //상품명 체크
            if (txtProdName.Text == "")
            {
                MessageBox.Show("상품명은 필수사항입니다.", Properties.Resources.Str01055);
                txtProdName.Focus();
                return;
            }

            // A code in the finder means an existing product is mapped. An empty finder means a
            // new product will be created from the form.
            if (fbProduct.Code != "")
            {
                bNewProduct = false;
            }

            if (bNewProduct == true)
            {
                // For a new product, AssignData fills its row before anything is validated. That
                // step already queries a new code1 and, when enabled, the next barcode.
                if (AssignData() == false)
                {
                    return;
                }
            }

            if (IsValid_SL() == false)
            {
                return;
            }

            if (AssignData_SL() == false)
            {
                return;
            }

            // The new product is checked with the product table's own rules, stamped with the
            // current user as creator and updater, and inserted. A failed insert stops the save
            // before the linked row is written.
            if (bNewProduct == true)
            {
                //저장항목 Validation
                if (IsValid() == false)
                {
                    return;
                }

                //신규 등록자 대입 & 변경자 대입
                m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
                m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
                m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

                //저장실행
                if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
                {
                    MessageBox.Show("천년상품등록시 오류가 발생하였습니다.", Properties.Resources.Str01055);
                    return;
                }

                // The code is read back from the row after the insert, since AssignData cleared
                // it.
                sNewPCode = m_dtTable.Rows[0]["code"].ToString();

                // The linked row takes the new product's mapping key. AssignData_SL left this
                // field empty here, because the finder had no code.
                m_dtTable_SL.Rows[0]["partner_product_id_t"] = GetProdCode1(sNewPCode);
            }

            if (sNewPCode == "")
            {
                // For an existing product, the code comes from the finder.
                sNewPCode = fbProduct.Code;
            }

            //재고
            dStockQty = StockCurrentTable.GetQty(GVar.Db, int.Parse(sNewPCode.ToString()), int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")), 1);
            // The stock read just above, for this product in the configured branch, becomes the
            // listed quantity.
            m_dtTable_SL.Rows[0]["quantity"] = dStockQty;

            if (DbInsert_SL() == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
            }
            else
            {
                // After a successful insert the window state points at the saved product.
                // ProdSyncCheckYn receives its mapping key, code and the sync field name.
                m_sPCode = sNewPCode;
                m_sPCode1 = GetProdCode1(sNewPCode);

                //샵링커 매핑 상품 SYNCYN
                WaitDialog wd = new WaitDialog(Application.Current.MainWindow, "상품매핑테이블 업데이트중...");
                ModShopLinker.ProdSyncCheckYn(m_sPCode1, m_sPCode, m_ProdSyncField);
                wd.Close();

                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

                // The caller's callback gets the product code so it can refresh its grid.
                if (CallerHandler != null)
                {
                    //메인화면 그리드 갱신
                    CallerHandler(m_sPCode, m_saveMode);
                }

                //화면 초기화(신규일때)
                if (this.chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
                {
                    this.ContinueAddNew();
                }
                else
                {
                    this.DialogResult = true;
                }
            }
        }


        /// <summary>
        /// Saves an edit: validate, assign, then update row 0. On success the sync flag is
        /// refreshed for the finder's product and the window always closes, because continue-save
        /// applies only to new entries.
        /// </summary>
        private void ProdUpdateMain()
        {
            //입력항목 체크---------------
            if (IsValid_SL() == false) return;

            if (AssignData_SL() == false) return;

            if (DbUpdate_SL() == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
            }
            else
            {
                //샵링커 매핑 상품 SYNCYN
                WaitDialog wd = new WaitDialog(Application.Current.MainWindow, "상품매핑테이블 업데이트중...");
                ModShopLinker.ProdSyncCheckYn(GetProdCode1(fbProduct.Code), fbProduct.Code, m_ProdSyncField);
                wd.Close();

                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

                this.DialogResult = true;
            }
        }

        private Boolean DbInsert_SLMain()
        {
            string newIcode = string.Empty;
            // The out value is not used; only the success flag matters to the caller.
            return ModShopLinker.SLMainProdInsert(m_dtTable_SL.Rows[0], true, out newIcode);
        }

        private Boolean DbInsert_SL()
        {
            string newIcode = string.Empty;
            // Same call shape as DbInsert_SLMain, but for a single product link.
            return ModShopLinker.SLProdInsert(m_dtTable_SL.Rows[0], true, out newIcode);
        }

        private Boolean DbUpdate_SL()
        {
            string newIcode = string.Empty;
            // Updates the existing linked row; the out value is discarded here too.
            return ModShopLinker.SLProdUpdate(m_dtTable_SL.Rows[0], true, out newIcode);
        }

        private Boolean AssignData_SL()
        {
            // Copies the form into row 0 through ChangedAssign. Window_Closing relies on the
            // resulting RowState to decide whether to prompt.
            DataRow dr = m_dtTable_SL.Rows[0];

            // In mode 0 the mapping key is refreshed only when a product is picked. A picked
            // product with an empty key blocks the save, because the key is what links the two
            // records.
            if (m_iType == 0)
            {
                if (fbProduct.Code != "")
                {
                    String sPCode1 = GetProdCode1(fbProduct.Code);

                    //전용코드 체크
                    if (sPCode1 == "")
                    {
                        MessageBox.Show("매핑전용코드가 공백입니다.\n\n매핑전용코드를 상품수정창에서 입력하여 주십시오.", "매핑확인");
                        return false;
                    }

                    dr.ChangedAssign("partner_product_id_t", sPCode1);
                }
            }
            else
            {

                // In mode 1 the keys are built from grid rows that have a product_id. The first
                // key plus "_title" becomes the title, and all keys joined by commas become the
                // attribute list. Example: rows keyed A1, B2 and an empty entry row give
                // "A1_title" and "A1,B2".
                String spcode_title = string.Empty;
                String spcode_past = string.Empty;

                for (int i = 0; i < m_dtTable_ProductSet.Rows.Count; i++)
                {
                    if (m_dtTable_ProductSet.Rows[i]["product_id"].ToString() != "")
                    {
                        if (spcode_title == string.Empty)
                        {
                            spcode_title = m_dtTable_ProductSet.Rows[i][m_ProdSyncField].ToString();
                        }

                        spcode_past += m_dtTable_ProductSet.Rows[i][m_ProdSyncField].ToString() + ",";
                    }
                }

                if (spcode_title != "")
                {
                    spcode_title += "_title";
                }

                if (spcode_past != "")
                {
                    // Drops the trailing comma left by the loop.
                    spcode_past = spcode_past.Substring(0, spcode_past.Length - 1);
                }

                // The title is set only while empty, so a title already picked through
                // CellButtonClick is kept.
                if (dr["partner_product_id_t"].ToString() == "")
                {
                    dr.ChangedAssign("partner_product_id_t", spcode_title);
                }

                dr.ChangedAssign("attribute_partner_product_id", spcode_past);
            }

            // The remaining fields are copied the same way in both modes, as plain text or
            // selected values.
            dr.ChangedAssign("product_name", txtProdName.Text); //상품명

            dr.ChangedAssign("keyword", txtKeyWord.Text);//검색키워드
            dr.ChangedAssign("brand", txtBrand.Text);//브랜드

            dr.ChangedAssign("model", txtModel.Text);//모델명
            dr.ChangedAssign("model_no", txtModel_No.Text);//모델넘버
            dr.ChangedAssign("auth_no", txtAuth_No.Text);//인증번호
            dr.ChangedAssign("expirydate", txtExpirydate.Text);//유효일자

            dr.ChangedAssign("sale_status", cmbSaleStatus.SelectedValue);//판매상태
            dr.ChangedAssign("tax_yn", cmbTaxYn.SelectedValue);//과세여부

            dr.ChangedAssign("maker", txtMaker.Text);//제조사
            dr.ChangedAssign("maker_dt", txtMakerDate.Text);//제조일

            dr.ChangedAssign("market_price_p", txtMarkerPrice_P.Text);//시중가P
            dr.ChangedAssign("sale_price_p", txtSalePrice_P.Text);//소비자가P
            dr.ChangedAssign("supply_price_p", txtSupplyPrice_p.Text);//공급가P

            dr.ChangedAssign("market_price", txtMarkerPrice.Text);//시중가
            dr.ChangedAssign("sale_price", txtSalePrice.Text);//소비자가
            dr.ChangedAssign("supply_price", txtSupplyPrice.Text);//공급가

            return true;
        }

        private Boolean AssignData()
        {
            // Fills the new product row from the form. Only the name, code1, first barcode, tax
            // flag, three prices and dedicated code change; the other fields keep BaseProdDate's
            // defaults.
            DataRow dr = m_dtTable.Rows[0];

            //신규모드이면 code 필드 값을 지움
            dr.ChangedAssign("code", DBNull.Value);

            //code1를 자동으로 넣어줌
            dr.ChangedAssign("code1", m_dbObject.GetNewCode());

            //상품명..
            dr.ChangedAssign("name", txtProdName.Text);

            //바코드를 자동으로 넣어줌
            dr.ChangedAssign("pce_bcode1", GetNextBcode());

            //과세
            Int32 iTemp = 0;
            // Maps the tax combo code to the product's numeric flag: "001" gives 1, "002" gives 0,
            // "005" gives 3, and any other code leaves 0. After_Product applies the reverse
            // mapping.
            if (cmbTaxYn.SelectedValue.ToString() == "001")
            {
                iTemp = 1;
            }
            else if (cmbTaxYn.SelectedValue.ToString() == "002")
            {
                iTemp = 0;
            }
            else if (cmbTaxYn.SelectedValue.ToString() == "005")
            {
                iTemp = 3;
            }
            dr.ChangedAssign("tax_yn", iTemp);

            //기준단가 대입.
            dr.ChangedAssign("baseprice", txtMarkerPrice.Text);
            dr.ChangedAssign("buyprice", txtSupplyPrice.Text);
            dr.ChangedAssign("saleprice", txtSalePrice.Text);

            //전용코드
            if (txtSlinkercode.Text == System.String.Empty)
            {
                dr.ChangedAssign("slinkercode", DBNull.Value);
            }
            else
            {
                dr.ChangedAssign("slinkercode", txtSlinkercode.Text);
            }

            return true;
        }

        /// <summary>
        /// Returns the value of the sync-field column for one product code, as text from
        /// ExecuteScalar. Callers treat "" as "no mapping key". Example: with the field set to
        /// code1, it returns that product's code1.
        /// </summary>
        private String GetProdCode1(String _sCode)
        {
            string sql = string.Empty;
            String sRes = string.Empty;

            sql = "SELECT " + m_ProdSyncField + " FROM product_m WHERE code = " + SqlNumber(_sCode);
            sRes = GVar.Db.ExecuteScalar(sql);

            return sRes;
        }

        /// <summary>
        /// 숫자 코드를 SQL에 넣을 수 있는 형태로 변환
        /// </summary>
        private static String SqlNumber(String _value)
        {
            // Null or empty input produces an empty string.
            if (String.IsNullOrEmpty(_value))
            {
                return String.Empty;
            }

            Int64 iValue;
            // Surrounding spaces are trimmed before parsing, so " 42 " gives "42". Text that does
            // not parse as Int64, such as "12a", gives NULL, which compares equal to no row.
            if (Int64.TryParse(_value.Trim(), out iValue))
            {
                return iValue.ToString();
            }

            return "NULL";
        }

        /// <summary>
        /// 문자열 값을 SQL 따옴표 안에 넣을 수 있도록 변환
        /// </summary>
        private static String SqlText(String _value)
        {
            // Null produces an empty string, so the quoted literal becomes ''.
            if (_value == null)
            {
                return String.Empty;
            }

            // Doubles each backslash and each single quote so the value stays inside its quotes.
            // Example: O'Ne\il becomes O''Ne\\il.
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        //그리드 컨트롤 모드인 경우 m_dtTable_SL 테이블 신규로우 생성
        private void NewRow_SL()
        {
            // Builds row 0 of the linked table with empty texts and zero prices, tax "001" and
            // sale status "002". It is added to the table, and callers clear the table first where
            // needed, because all other code reads Rows[0].
            DataRow dr = m_dtTable_SL.NewRow();

            dr["product_name"] = "";
            dr["keyword"] = "";
            dr["brand"] = "";
            dr["quantity"] = 0;

            dr["model"] = "";
            dr["model_no"] = "";
            dr["auth_no"] = "";
            dr["expirydate"] = "";

            dr["maker"] = "";
            dr["maker_dt"] = "";

            dr["market_price"] = 0;
            dr["sale_price"] = 0;
            dr["supply_price"] = 0;

            dr["market_price_p"] = 0;
            dr["sale_price_p"] = 0;
            dr["supply_price_p"] = 0;

            dr["tax_yn"] = "001";
            dr["sale_status"] = "002"; //판매중단 : 003, 판매중 : 002


            dr["attribute_partner_product_id"] = ""; //CS-KEY
            dr["partner_product_id_t"] = ""; //CS-KEY

            m_dtTable_SL.Rows.Add(dr);
        }

        private void BaseProdDate()
        {
            // Defaults for a new product row, written before any user input. AssignData later
            // overwrites the fields it fills.
            m_dtTable.Rows[0]["code2"] = ""; //코드2
            m_dtTable.Rows[0]["prod_cate_code"] = 3; //분류1
            m_dtTable.Rows[0]["prod_cate_code2"] = 0; //분류2
            m_dtTable.Rows[0]["prod_cate_code3"] = 0; // 분류3
            m_dtTable.Rows[0]["pce_bcode1"] = ""; //바코드1
            m_dtTable.Rows[0]["pce_bcode2"] = ""; //바코드2
            m_dtTable.Rows[0]["pce_bcode3"] = ""; //바코드3
            m_dtTable.Rows[0]["box_bcode1"] = ""; //박스바코드
            m_dtTable.Rows[0]["box_bcode2"] = ""; //박스바코드
            m_dtTable.Rows[0]["box_bcode3"] = "";// 박스바코드
            m_dtTable.Rows[0]["bowl_bcode1"] = ""; //입수바코드
            m_dtTable.Rows[0]["bowl_bcode2"] = "";// 입수바코드
            m_dtTable.Rows[0]["bowl_bcode3"] = ""; //입수바코드            

            m_dtTable.Rows[0]["stock_mng_yn"] = true;
            m_dtTable.Rows[0]["set_yn"] = 0;
            m_dtTable.Rows[0]["hidden"] = false;

            m_dtTable.Rows[0]["remarks"] = ""; //비고
            m_dtTable.Rows[0]["cust_buy_code_d"] = "0";

            m_dtTable.Rows[0]["pic1"] = "";
            m_dtTable.Rows[0]["pic2"] = "";
            m_dtTable.Rows[0]["pic3"] = "";
            m_dtTable.Rows[0]["pic4"] = "";
            m_dtTable.Rows[0]["pic5"] = "";
            m_dtTable.Rows[0]["pic6"] = "";

            m_dtTable.Rows[0]["color_code"] = 0;
            m_dtTable.Rows[0]["Color_name"] = "";
            m_dtTable.Rows[0]["maker_code"] = 0;
            m_dtTable.Rows[0]["maker_name"] = "";
            m_dtTable.Rows[0]["packqty"] = 0;
            m_dtTable.Rows[0]["bowlpackqty"] = 0;
            m_dtTable.Rows[0]["sale_charge_code"] = 0;
            m_dtTable.Rows[0]["prod_wt"] = 0.0;

            m_dtTable.Rows[0]["eord_hidden"] = false;
            m_dtTable.Rows[0]["eord_stop_yn"] = false;
            m_dtTable.Rows[0]["eord_stop_reason"] = "";

            m_dtTable.Rows[0]["user_define1"] = "";
            m_dtTable.Rows[0]["user_define2"] = "";
            m_dtTable.Rows[0]["user_define3"] = "";
            m_dtTable.Rows[0]["user_define4"] = "";
            m_dtTable.Rows[0]["user_define5"] = "";
            m_dtTable.Rows[0]["user_define6"] = "";
            m_dtTable.Rows[0]["user_define7"] = "";
            m_dtTable.Rows[0]["user_define8"] = "";
            m_dtTable.Rows[0]["user_define9"] = "";
            m_dtTable.Rows[0]["user_define10"] = "";

            m_dtTable.Rows[0]["pointrate"] = 0.0;
            m_dtTable.Rows[0]["pos_main_yn"] = false; //pos_input_yn -> pos_main_yn으로 대체됨(2014-07-01)

            m_dtTable.Rows[0]["stockuseup"] = 0; //생산 유무

            // The detail row belongs to the branch from the same setting used when loading and for
            // stock.
            m_dtTable.Rows[0]["ocode"] = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
            m_dtTable.Rows[0]["acnt_code_sale"] = "40100"; //매출 기본계정
            m_dtTable.Rows[0]["acnt_code_buy"] = "14600"; //매입 기본계정
            m_dtTable.Rows[0]["acnt_name_sale"] = Properties.Resources.Str05952;
            m_dtTable.Rows[0]["acnt_name_buy"] = Properties.Resources.Str01433;
            m_dtTable.Rows[0]["acnt_tax_non"] = 0; //과,면세 구분

            //샵링커 전용코드 추가 : 2014-06-27
            m_dtTable.Rows[0]["slinkercode"] = DBNull.Value;

            // Marks these defaults as the row's original values, so later ChangedAssign calls show
            // up as changes against them.
            m_dtTable.Rows[0].AcceptChanges();
        }

        /// <summary>
        /// 계속해서 신규입력
        /// </summary>
        private void ContinueAddNew()
        {
            //code초기화
            m_sPCode = "-1";
            // Resetting both codes makes the next save in this window a fresh insert.
            m_sPCode1 = "";

            // Mode 0 repeats the ADDNEW setup of Window_Loaded. Mode 1 instead reloads the set
            // grid with a new entry row.
            if (m_iType == 0)
            {
                //전용코드 초기화
                txtSlinkercode.Text = "";

                // Both tables are emptied first, because GetNewRow and NewRow_SL add rows and the
                // rest of the code reads only Rows[0].
                m_dtTable.Rows.Clear();
                m_dtTable_SL.Rows.Clear();

                //새로운 테이블 생성
                m_dbObject.GetNewRow(m_dtTable);
                BaseProdDate();

                //기본값 대입.
                NewRow_SL();

                //변경사항 초기화
                m_dtTable_SL.Rows[0].AcceptChanges();

                //저장된 값으로 컨트롤 초기화
                if (RefreshData() == false)
                {
                    //프로그램 종료.
                    Close();
                    return;
                }
            }
            else
            {
                m_dtTable_SL.Rows.Clear();
                // Clearing the field first means Init_SingleProd skips its Dispose call on the old
                // table.
                m_dtTable_ProductSet = null;
                Init_SingleProd();

                //기본값 대입.
                NewRow_SL();

                //변경사항 초기화
                m_dtTable_SL.Rows[0].AcceptChanges();

                //저장된 값으로 컨트롤 초기화
                if (RefreshData() == false)
                {
                    //프로그램 종료.
                    Close();
                    return;
                }
            }

            //포커스
            txtProdName.Focus();
        }

        /// <summary>
        /// 입력값 체크
        /// </summary>
        private Boolean IsValid_SL()
        {
            // A new entry needs a product name, and a new set needs at least one grid row with a
            // product_id. An edit instead needs a product whose mapping key is not empty. The
            // message depends on the sync type.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                if (txtProdName.Text == "")
                {
                    MessageBox.Show("상품명은 필수 입력사항입니다.", Properties.Resources.Str04808);
                    txtProdName.Focus();

                    return false;
                }

                if (m_iType == 1)
                {
                    Boolean bCheck = false;

                    // The trailing entry row has an empty product_id, so it never satisfies this
                    // check.
                    for (int i = 0; i < m_dtTable_ProductSet.Rows.Count; i++)
                    {
                        if (m_dtTable_ProductSet.Rows[i]["product_id"].ToString() != "")
                        {
                            bCheck = true;
                            break;
                        }
                    }

                    if (bCheck == false)
                    {
                        MessageBox.Show("단품은 최소하나는 입력하여야 합니다.", Properties.Resources.Str04808);
                        return false;
                    }
                }
            }
            else
            {
                //상품이 선택되었는지 체크
                if (GetProdCode1(fbProduct.Code) == "")
                {
                    if (m_iSlinkerType == 1)
                    {
                        MessageBox.Show("매핑할 상품이 선택되지 않았습니다.", "매핑확인");
                    }
                    else
                    {
                        MessageBox.Show("매핑할 상품의 매핑전용코드가 공백입니다.", "매핑확인");
                    }
                    txtProdName.Focus();

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the product table's own checks for a new row. If they fail, it shows the stored
        /// message when there is one and focuses the control whose field name matches the failing
        /// field.
        /// </summary>
        private Boolean IsValid()
        {
            //입력값 체크
            if (m_dbObject.IsValidInput(SaveMode.ADDNEW, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable)
                {
                    ctrl.Focus();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 계속 저장 여부 설정 저장
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            //화면 상태 설정 저장.
            m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }

        /// <summary>
        /// 프로그램 설정의 체크에 따라 다음 바코드 번호 얻기
        /// </summary>
        private String GetNextBcode()
        {
            // The two options come from the settings of the "ProductSaveWindow" form, not from
            // this window, so they follow the checkboxes stored for that form.
            bool bBcodeAuto = false;
            bool bBcodeChkDgt = false;
            String sBcode = string.Empty;

            // 바코드 자동생성 여부
            if (GMod.GetUserConfig("ProductSaveWindow", 1).GetValue("chkBcodeAuto", false.ToString()) == false.ToString())
            {
                bBcodeAuto = false;
            }
            else
            {
                bBcodeAuto = true;
            }

            // 체크디짓삽입여부
            if (GMod.GetUserConfig("ProductSaveWindow", 1).GetValue("chkBCodeChkDGT", false.ToString()) == false.ToString())
            {
                bBcodeChkDgt = false;
            }
            else
            {
                bBcodeChkDgt = true;
            }

            // With automatic barcodes off, the new product gets an empty first barcode.
            if (bBcodeAuto == false) return sBcode;
            string sql;

            // For 13-digit barcodes with a check digit, the first 12 digits of the largest numeric
            // 13-digit barcode are taken and incremented, then padded to 12. Example: largest
            // 8800000000017 gives 880000000002. With no such barcode, ifnull yields 0 and the
            // result is 000000000001.
            if (GVar.ConfigDB.OptBarcodeAutoLen == 13)
            {

                if (bBcodeChkDgt == true)
                {
                    //등록된 마지막 13자리 바코드에서 12자리만 추출하여 lpad시행
                    sql = "SELECT lpad(ifnull(MAX(LEFT(pce_bcode1, 12)),0)+1,12,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = 13 AND pce_bcode1 REGEXP '^[0-9]+$'";
                }
                else
                {
                    // Without a check digit, the whole largest numeric barcode of the configured
                    // length is incremented and padded back to that length.
                    sql = "SELECT lpad(ifnull(MAX(pce_bcode1),0) + 1," + GVar.ConfigDB.OptBarcodeAutoLen.ToString() + " ,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = " + GVar.ConfigDB.OptBarcodeAutoLen.ToString() + " AND pce_bcode1 REGEXP '^[0-9]+$'";
                }

            }
            else
            {
                // For other lengths, the AddonAllalor setting chooses a variant that casts the
                // maximum to DECIMAL(30) before adding 1. Example: length 8 with largest 00001234
                // gives 00001235.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    //13자리 이하일 때 캐스팅 값이 다른 문제 해결(ITC-1087)
                    sql = "SELECT lpad(CAST(ifnull(MAX(pce_bcode1),0) AS DECIMAL(30)) + 1," + GVar.ConfigDB.OptBarcodeAutoLen.ToString() + " ,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = " + GVar.ConfigDB.OptBarcodeAutoLen.ToString() + " AND pce_bcode1 REGEXP '^[0-9]+$'";
                }
                else
                {
                    sql = "SELECT lpad(ifnull(MAX(pce_bcode1),0) + 1," + GVar.ConfigDB.OptBarcodeAutoLen.ToString() + " ,0) as bcode FROM product_m WHERE LENGTH(pce_bcode1) = " + GVar.ConfigDB.OptBarcodeAutoLen.ToString() + " AND pce_bcode1 REGEXP '^[0-9]+$'";
                }
            }

            var ds = GVar.Db.GetDataTable(sql);

            // The query always returns one row, even with no matching barcode, because it is an
            // aggregate with ifnull.
            String sTempBcode = ds.Rows[0]["bcode"].ToString();

            // With auto-length 13 and the check-digit option on, the check digit is appended only
            // when the query yields exactly 12 digits; otherwise the queried value is returned as is.
            if (GVar.ConfigDB.OptBarcodeAutoLen == 13 && bBcodeChkDgt == true)
            {
                if (sTempBcode.Length == 12)
                {
                    sBcode = Make_BarCodeChkDigit(sTempBcode);
                }
            }
            else
            {
                // In every other case, the queried value is used unchanged.
                sBcode = sTempBcode;
            }

            return sBcode;
        }


        /// <summary>
        /// 12개의 숫자에 대한 ISBN바코드 체크덤지트 생성
        /// </summary>
        /// <returns></returns>
        private String Make_BarCodeChkDigit(String _Bcode)
        {
            // The alternating sums give the rightmost digit weight 3, whatever the length: odd
            // lengths start weighting at position 1, even lengths at position 2. Example for
            // 880000000002: the even positions sum to 10, times 3 gives 30; the odd positions sum
            // to 8; the total 38 yields check digit 2, so the result is 8800000000022.
            int i, hap, n1, n2, n3;
            int iLenDigit = 0;

            n1 = 0;
            n2 = 0;
            n3 = 0;
            iLenDigit = _Bcode.Length;

            int iVar1, iVar2;
            if (iLenDigit % 2 == 1)
            {
                iVar1 = 1;
                iVar2 = 2;
            }
            else
            {
                iVar1 = 2;
                iVar2 = 1;
            }

            for (i = iVar1; i <= iLenDigit; i += 2)
            {
                n1 = (n1 + int.Parse(Mid(_Bcode, i, 1)));
            }

            n1 *= 3;

            for (i = iVar2; i <= iLenDigit; i += 2)
            {
                n2 = (n2 + int.Parse(Mid(_Bcode, i, 1)));
            }

            hap = n1 + n2;

            // A total that is already a multiple of 10 yields 10 here, which the next step turns
            // into 0. Example: a total of 40 gives check digit 0.
            n3 = 10 - hap % 10;

            if (n3 == 10)
            {
                n3 = 0;
            }

            return (_Bcode + n3.ToString());
        }

        /// <summary>
        /// Substring with a 1-based start. A start past the end returns empty, and a length running
        /// past the end is cut at the end of the string. Example: Mid("880000000002", 12, 1)
        /// returns "2".
        /// </summary>
        public string Mid(string sString, int nStart, int nLength)
        {
            // Converts the 1-based start to the 0-based index that Substring expects.
            nStart--;

            if (nStart > sString.Length)
            {
                return string.Empty;
            }
            else
            {
                if ((nStart + nLength) > sString.Length)
                {
                    return sString.Substring(nStart);
                }
                else
                {
                    return sString.Substring(nStart, nLength);
                }
            }
        }

        /// <summary>
        /// 비고: 설명
        /// </summary>
        private void btnKeyWord_Click(object sender, RoutedEventArgs e)
        {
            // Shows a fixed help text on how the keyword field is used and that entries are
            // separated by commas; nothing on the form changes.
            MsgBox.ShowInformation("인터파크,인터파크도서,디앤샵,신세계,롯데닷컴의 검색 키워드,\n\n옥션의 희망검색어로 등록되는 내용입니다. (쉼표[,]로 구분)\n\n※ 옥션의 경우 띄어쓰기, 한자, /, %, ★ 등의\n\n특수문자는 피해주세요", GMod.GetApplicationProductName());
        }

        /// <summary>
        /// isbn-상품 체크박스 클릭 시
        /// </summary>
        private void chkModel_No_Click(object sender, RoutedEventArgs e)
        {
            // Checking replaces whatever model number was typed with the prefix "isbn-".
            // Unchecking clears the field entirely.
            if (chkModel_No.IsChecked == true)
            {
                txtModel_No.Text = "isbn-";
            }
            else
            {
                txtModel_No.Text = "";
            }
        }

        #region 상품

        private void fbProduct_AfterFind(object sender, Boolean succ)
        {
            // Every finder result is handled by After_Product.
            After_Product(succ);
        }


        public void After_Product(Boolean _bsucc)
        {
            // On a successful find, the name, keyword, prices, tax and dedicated code are filled.
            // They come from the finder's result row, or from a product_m/product_d query for the
            // configured branch when the finder returns no row. The keyword starts as the product
            // name.
            if (_bsucc == true)
            {
                string taxYn = string.Empty;
                //매핑된 상품정보 보여줌

                if (fbProduct.ResultDataRow == null)
                {
                    string sql = string.Empty;

                    sql = " select m.name, m.tax_yn, d.buyprice, d.saleprice, d.baseprice, m.slinkercode from product_m as m ";
                    sql += " inner join product_d as d on (m.code = d.pcode and d.ocode = " + int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1")).ToString() + ")";
                    sql += " where";
                    sql += " m.code = " + SqlNumber(fbProduct.Code);

                    DataTable tempDt = GVar.Db.GetDataTable(sql);

                    if (tempDt != null && tempDt.Rows.Count > 0)
                    {
                        DataRow dr = tempDt.Rows[0];

                        //상품값 적용
                        if (int.Parse(dr["tax_yn"].ToString()) == 0)
                        {
                            taxYn = "002";
                        }
                        else if (int.Parse(dr["tax_yn"].ToString()) == 1)
                        {
                            taxYn = "001";
                        }
                        else
                        {
                            taxYn = "005";
                        }
                        cmbTaxYn.SelectedValue = taxYn;

                        txtProdName.Text = dr["name"].ToString();
                        txtKeyWord.Text = dr["name"].ToString();
                        txtMarkerPrice.Text = dr["baseprice"].ToString();
                        txtSalePrice.Text = dr["saleprice"].ToString();
                        txtSupplyPrice.Text = dr["buyprice"].ToString();

                        txtSlinkercode.Text = dr["slinkercode"].ToString();
                    }
                }
                else
                {
                    //상품값 가져옴
                    DataRow dr = fbProduct.ResultDataRow;

                    if (int.Parse(dr["tax_yn"].ToString()) == 0)
                    {
                        taxYn = "002";
                    }
                    else if (int.Parse(dr["tax_yn"].ToString()) == 1)
                    {
                        taxYn = "001";
                    }
                    else
                    {
                        taxYn = "005";
                    }

                    cmbTaxYn.SelectedValue = taxYn;

                    txtProdName.Text = dr["name"].ToString();
                    txtKeyWord.Text = dr["name"].ToString();
                    txtMarkerPrice.Text = dr["baseprice"].ToString();
                    txtSalePrice.Text = dr["saleprice"].ToString();
                    txtSupplyPrice.Text = dr["buyprice"].ToString();

                    txtSlinkercode.Text = dr["slinkercode"].ToString();
                }


                // In sync type 2 a product without a dedicated code cannot be mapped. The pick is
                // cleared, prices reset to 0 and the code box opens for manual entry, so the save
                // can instead create a new product carrying the typed code.
                if (m_iSlinkerType == 2)
                {
                    //전용코드가 공백이면
                    if (txtSlinkercode.Text == String.Empty)
                    {
                        MessageBox.Show("매핑할 상품의 전용코드가 공백입니다.\n\n전용코드가 있는 상품을 다시 선택하거나\n\n전용코드를 수기로 입력 후 신규등록 하세요", Properties.Resources.Str01055);
                        fbProduct.ClearTextAndCode();

                        txtProdName.Text = "";
                        txtKeyWord.Text = "";
                        txtMarkerPrice.Text = "0";
                        txtSalePrice.Text = "0";
                        txtSupplyPrice.Text = "0";

                        //전용코드 수기 입력허용
                        txtSlinkercode.IsEnabled = true;

                        fbProduct.Focus();
                    }
                    else //전용코드가 공백이 아니면
                    {
                        //전용코드 수정불가능
                        txtSlinkercode.IsEnabled = false;
                    }
                }
            }
            else
            {
                //전용코드 수기 입력허용
                txtSlinkercode.Text = "";
                // A failed or cleared find empties the dedicated code and lets the user type one.
                txtSlinkercode.IsEnabled = true;
            }
        }
        #endregion

        #region 단품

        private void Init_SingleProd()
        {
            // The default arguments query code -1 with an empty product_id. The result gives the
            // grid its columns before the entry row is added.
            string sql = GetSqlSelect_ProductSet();

            if (m_dtTable_ProductSet != null)
            {
                // Releases the previous grid table before a new one replaces it.
                m_dtTable_ProductSet.Dispose();
            }

            m_dtTable_ProductSet = GVar.Db.GetDataTable(sql);

            // The table is bound first, so the entry row added next appears in the grid.
            this.dataGrid.ItemsSource = m_dtTable_ProductSet;

            AddEmptyRow_ProductSet();
        }

        private String GetSqlSelect_ProductSet(String _spcode = "-1", String _sSLcode = "")
        {
            string sql = string.Empty;

            // The selected columns match the grid columns and the fields filled by
            // AddEmptyRow_ProductSet and InputProduct.
            sql = "SELECT a.code AS pcode, a.code1, b.product_id, b.product_name, a.norm, b.supply_price, b.sale_price, a.slinkercode";
            sql += " FROM product_m AS a";
            // Only links of the current sync type are joined, so a product linked under the other
            // type is not found.
            sql += " INNER JOIN slinker_prod AS b ON a.code = b.pcode AND b.synctype = " + m_iSlinkerType.ToString();
            sql += " WHERE";
            sql += " a.code = " + SqlNumber(_spcode);
            sql += " and b.product_id = '" + SqlText(_sSLcode) + "'";
            sql += " ORDER BY a.code";

            return sql;
        }

        /// <summary>
        /// 마지막(빈) 행은 항상 맨 아래로 정렬
        /// </summary>
        private void dataGrid_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // The last list row is the empty entry row. The comparer puts it after every other row
            // in both sort directions and leaves all other pairs to the grid's own sort.
            int count = m_dtTable_ProductSet.Rows.Count - 1;
            e.Handled = true;

            // Example: ascending with the entry row as the first operand returns 1, placing it
            // after the other row; descending returns -1, which also places it last.
            if (e.ListSourceRowIndex1 == count)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
            else if (e.ListSourceRowIndex2 == count)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
            else
                e.Handled = false;     // to delegate sorting of all the other rows to a built-in algorithm             
        }

        private void name_Validate_product(object sender, GridCellValidationEventArgs e)
        {
            // The row handle is turned into a list index, so the found products are written to the
            // right DataTable row whatever the grid's sort order.
            int editListIdx = dataGrid.GetListIndexByRowHandle(e.RowHandle);

            // Validating a product_name cell opens a multi-select finder, searched by the typed
            // text and limited to the configured branch. Adding new products is off. The choice of
            // finder follows the same two per-PC settings as Window_Loaded.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params prmsSet;

                prmsSet = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                prmsSet.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                prmsSet.IsAllowMultiSelect = true;
                prmsSet.IsAllowAddNew = false;
                prmsSet.IsMultiQtyView = false;
                //샵링커 상품검색 메시지
                prmsSet.IsShopLinkerYn = 2;

                IFindBox _findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(_findBox, prmsSet, Window.GetWindow(this));
            }
            else
            {
                if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductFindWindow.Params prmsSet;

                    prmsSet = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    prmsSet.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                    prmsSet.IsAllowMultiSelect = true;
                    prmsSet.IsAllowAddNew = false;
                    prmsSet.IsMultiQtyView = false;
                    //샵링커 상품검색 메시지
                    prmsSet.IsShopLinkerYn = 2;

                    IFindBox _findBox = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(_findBox, prmsSet, Window.GetWindow(this));
                }
                else
                {
                    ProductInformalFindWindow.Params prmsSet;

                    prmsSet = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                    prmsSet.Ocode = int.Parse(GVar.ConfigDB.GetValue("샵링커관할사업장", "1"));
                    prmsSet.IsAllowMultiSelect = true;
                    prmsSet.IsAllowAddNew = false;
                    prmsSet.IsMultiQtyView = false;
                    //샵링커 상품검색 메시지
                    prmsSet.IsShopLinkerYn = 2;

                    IFindBox _findBox = new ProductTable.DataFind();
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(_findBox, prmsSet, Window.GetWindow(this));
                }
            }

            // Each found product is written to successive rows. After each success a new entry row
            // is added and the index moves down. Example: three results at index 0 fill rows 0, 1
            // and 2 and leave row 3 as the entry row. The first failure stops the loop.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                //찾은 상품이 1개이면 포커스처리
                Boolean isActiveEditor = false;
                if (m_prodFindedTable.Rows.Count == 1)
                {
                    isActiveEditor = true;
                }

                for (int i = 0; i < m_prodFindedTable.Rows.Count; i++)
                {
                    if (InputProduct(editListIdx, m_prodFindedTable.Rows[i], isActiveEditor, i))
                    {
                        AddEmptyRow_ProductSet();
                        editListIdx++;
                    }
                    else
                    {
                        // On failure the editor is closed, and if Enter triggered the validation,
                        // the focus stays on the current cell.
                        dataGrid.View.HideEditor();
                        if (dataGrid.IsEnterKeyPressed == true)
                        {
                            dataGrid.StayCurrentCell(e);
                        }
                        break;
                    }
                }
            }
            else
            {
                // A cancelled finder or one with no result is handled the same way as a failed
                // entry.
                dataGrid.View.HideEditor();

                if (dataGrid.IsEnterKeyPressed == true)
                {
                    dataGrid.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Fills one grid row from a finder result. It refuses a product_id already in the grid,
        /// then re-reads the item by code and product_id, and accepts exactly one matching row.
        /// </summary>
        private Boolean InputProduct(int _listindex, DataRow _prodFindedRow, Boolean _isActiveEditor, int _idx)
        {
            string sql = string.Empty;
            DataTable tt = null;
            DataRow dr = m_dtTable_ProductSet.Rows[_listindex];

            //중복 체크
            if (Check_ProductCode(_prodFindedRow["product_id"].ToString()) == false)
            {
                // Because the empty entry row has product_id "", a finder row with an empty
                // product_id also counts as already entered.
                MessageBox.Show("이미 입력된 단품입니다", Properties.Resources.Str01055);
                dataGrid.View.HideEditor();

                return false;
            }

            sql = GetSqlSelect_ProductSet(_prodFindedRow["code"].ToString(), _prodFindedRow["product_id"].ToString());

            tt = GVar.Db.GetDataTable(sql);

            if (tt == null)
            {
                MessageBox.Show("단품정보를 가져오지 못하였습니다.", Properties.Resources.Str01055);
                dataGrid.View.HideEditor();
                return false;
            }

            if (tt.Rows.Count == 1)
            {
                dr["pcode"] = tt.Rows[0]["pcode"];
                dr["code1"] = tt.Rows[0]["code1"];
                dr["product_id"] = tt.Rows[0]["product_id"];
                // Only the first result belongs to the cell being validated. Its name goes through
                // the active editor, so the pending edit becomes the fetched name. Later rows take
                // the name straight from the finder row.
                if (_idx == 0)
                {
                    //검색창의 value를 직접 바인딩하지 않고 수동입력함.
                    dataGrid.View.ActiveEditor.EditValue = tt.Rows[0]["product_name"];
                }
                else
                {
                    dr["product_name"] = _prodFindedRow["name"];
                }

                dr["norm"] = tt.Rows[0]["norm"];
                dr["supply_price"] = tt.Rows[0]["supply_price"];
                dr["sale_price"] = tt.Rows[0]["sale_price"];
                dr["slinkercode"] = tt.Rows[0]["slinkercode"];
            }
            else
            {
                MessageBox.Show("단품정보를 가져오지 못하였습니다.", Properties.Resources.Str01055);
                dataGrid.View.HideEditor();
                return false;
            }

            return true;
        }

        //link 테이블에서 다음 로우 시작
        private void AddEmptyRow_ProductSet()
        {
            // An empty product_id marks the entry row. IsValid_SL, AssignData_SL and
            // CellButtonClick all treat such a row as holding no item. pcode is left unset.
            DataRow dr = m_dtTable_ProductSet.NewRow();

            dr["code1"] = "";
            dr["product_id"] = "";
            dr["product_name"] = "";
            dr["norm"] = "";
            dr["supply_price"] = 0;
            dr["sale_price"] = 0;

            m_dtTable_ProductSet.Rows.Add(dr);
        }

        private Boolean Check_ProductCode(string _code)
        {
            // Returns false as soon as any row, including the entry row, has the same product_id.
            for (int i = 0; i < m_dtTable_ProductSet.Rows.Count; i++)
            {
                if (m_dtTable_ProductSet.Rows[i]["product_id"].ToString() == _code)
                {
                    return false;
                }
            }

            return true;
        }

        private void dataview_product_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        private void dataview_product_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles Enter only in the product_name column.
            if (e.Key == Key.Return)
            {
                if (new string[] { "product_name" }.Contains(dataGrid.CurrentColumn.FieldName) == false)
                {
                    return;
                }

                //포커스 체크
                string val_text = string.Empty;
                string val_editor = string.Empty;

                if (dataGrid.GetFocusedValue() != null)
                {
                    val_text = dataGrid.GetFocusedValue().ToString();
                }

                if (dataGrid.View.ActiveEditor != null && dataGrid.View.ActiveEditor.EditValue != null)
                {
                    val_editor = dataGrid.View.ActiveEditor.EditValue.ToString();
                }

                // On a blank cell, setting the editor to 1 and back to empty leaves it empty but
                // edited, so Enter still leads to cell validation, which opens the product finder.
                if (val_text == string.Empty && val_editor == string.Empty && dataGrid.View.ActiveEditor != null)
                {
                    dataGrid.View.ActiveEditor.EditValue = 1;
                    dataGrid.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// 포커스 들어왔을 시 "편집모드"로 전환
        /// </summary>
        private void dataview_product_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the grid holds only the entry row, the editor opens as soon as the grid gets
            // focus, so the user can start typing a search at once.
            if (m_dtTable_ProductSet != null && m_dtTable_ProductSet.Rows.Count == 1)
            {
                //그리드 편집모드 시작
                if (dataview_product.ActiveEditor == null)
                {
                    dataview_product.ShowEditor();
                }
            }
        }

        private void dataview_product_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
            // Focus changes before initialization, and changes with no old or new column, are
            // ignored.
            if (!this.IsInitialized)
                return;

            if (e.NewColumn == null || e.OldColumn == null)
                return;

            // MoveNextCell raises this event again. The flag stops that nested call from moving
            // the focus once more.
            if (bChangedFocuse)
            {
                return;
            }
            bChangedFocuse = true;

            // Example: landing on norm, which is not a tab stop, moves on to the next cell.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview_product.MoveNextCell();
            }

            bChangedFocuse = false;

        }

        /// <summary>
        /// 보일컬럼 목록에 탭스탑 여부
        /// </summary>
        private Boolean IsTabStopColumn(String _fieldName)
        {
            // A null list means every column is a tab stop.
            if (m_gridTabStops == null)
            {
                return true;
            }

            return m_gridTabStops.Contains(_fieldName);
        }

        /// <summary>
        /// 상품명 셀 버튼 클릭
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The work is queued on the dispatcher, so it runs after the button click has finished
            // its own processing.
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
            // A negative handle means no data row is focused.
            if (dataGrid.View.FocusedRowHandle < 0)
                return;

            // The row handle is converted to a list index so sorting and filtering do not matter.
            DataRow dr = m_dtTable_ProductSet.Rows[dataGrid.GetListIndexByRowHandle(dataGrid.View.FocusedRowHandle)];

            // The entry row and any cleared row hold no item to take values from.
            if (dr["product_id"].ToString() == "")
            {
                MessageBox.Show("등록된 단품이 없습니다.");
                return;
            }

            // Copies the item's name and prices to the form and makes its key plus "_title" the
            // set title. Example: key A1 gives "A1_title". AssignData_SL keeps this title because
            // it is no longer empty.
            txtProdName.Text = dr["product_name"].ToString();
            txtSalePrice.Text = dr["sale_price"].ToString();
            txtSupplyPrice.Text = dr["supply_price"].ToString();

            m_dtTable_SL.Rows[0]["partner_product_id_t"] = dr[m_ProdSyncField].ToString() + "_title";
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_ProductSet == null)
            {
                return;
            }

            // The focused row handle is converted to a list index so the right DataTable row is
            // removed.
            int index = dataGrid.GetListIndexByRowHandle(dataview_product.FocusedRowHandle);

            // The last list row is the entry row, so deleting it is refused with a message. Any
            // other row is removed from the table outright.
            if (index != m_dtTable_ProductSet.Rows.Count - 1)
            {
                m_dtTable_ProductSet.Rows.RemoveAt(index);
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str05972, Properties.Resources.Str01055);
            }
        }

        #endregion
    }
}
