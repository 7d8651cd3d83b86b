/*
 * A product-import screen hosted as an MDI child: the constructor loads the user's form and grid
 * settings and creates one table object per product-related table, and optional tables only when
 * their addon is enabled. On load the controls are set up, and after rendering the screen checks
 * write rights and addon rules before going on. Opening a file, pressing F5 or having a path
 * already filled in all lead to btnRefresh_Click. That handler first prepares the sheet and then
 * loads it, and either step failing resets the controls.
 */
#region Using Directives
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Data;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using System.Windows.Input;
using System.ComponentModel;

using Newtonsoft.Json;

using J3Main.BaseClasses;
#endregion

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class ProductImportUC : MdiChildCommon
    {
        #region "속성변수

        //콘피그
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid settings are looked up by the form config's ID, so each form's grid layout is tied
        /// to its form config.
        /// </summary>
        IConfigManager m_cfgGrid = null;

        //DB
        ProductTable m_dbObject = null;
        DataTable m_dtImport = null;

        ProductCategoryTable m_dbObject_P = null;
        DataTable m_dtImport_P = null;

        MultpriceTable m_dbObject_M = null;
        DataTable m_dtImport_M = null;

        MultiPriceNameTable m_dbObject_Name = null;
        DataTable m_dtImport_Name = null;

        ProductSetTable m_dbObject_ProductSet = null;
        DataTable m_dtTable_ProductSet = null;

        OmProductTable m_dbObject_OmProd = null;
        CallaVel.DbObject.PlayAuto20ProductLinkTable m_dbObject_PlayAuto20 = null;

        int m_fromIndex = 0;
        int m_toIndex = 0;

        //카테고리
        string m_ProdCate1_Name = "";
        string m_ProdCate2_Name = "";
        string m_ProdCate_FullPath = "";
        //외부지정코드
        public int iCode_P = 0; //상품별지정코드

        private int m_CntMPrice = 0;

        //이미지 웹서버 공유 유무
        private bool m_bImageFtp = false;

        private MjComboBox[] mjCombosArray;

        ProductBuyTable m_dbObject_Product_Buy = null;

        ProductLoadTable m_dbObject_Product_Load = null;
        int m_iScode = 0;

        ProductLoadTable m_dbObject_Product_Optimum = null;

        bool m_bAllalorOptionYn = false;

        ProductShopTable m_dbObject_Product_Shop = null;

        CallaVel.DbObject.Cafe24ProductLinkTable m_dbObject_Product_Cafe24 = null;

        ModRenlevik m_modmdeq = null;

        private const double MAPPING_CONFIDENCE_THRESHOLD = 0.8;

        private string m_helpAddr = "http://help.example/faq/excel_item.html";

        private double[] m_MPrice = new double[255];

        #endregion

        #region "생성자
        
        public ProductImportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // This must follow the previous line, because the grid lookup needs m_cfgForm to
            // already exist.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // 상품
            m_dbObject = new ProductTable(GVar.Db);

            // 상품카테골
            m_dbObject_P = new ProductCategoryTable(GVar.Db);

            // 다중가격
            m_dbObject_M = new MultpriceTable(GVar.Db);
            m_dbObject_Name = new MultiPriceNameTable(GVar.Db);

            m_dbObject_Product_Buy = new ProductBuyTable(GVar.Db);

            m_dbObject_Product_Load = new ProductLoadTable(GVar.Db);

            m_dbObject_Product_Optimum = new ProductLoadTable(GVar.Db);

            m_dbObject_Product_Shop = new ProductShopTable(GVar.Db);

            m_dbObject_Product_Cafe24 = new CallaVel.DbObject.Cafe24ProductLinkTable(GVar.Db);

            m_dbObject_ProductSet = new ProductSetTable(GVar.Db);

            m_bImageFtp = false;
            // Boolean.Parse accepts only "true" or "false", ignoring case; any other stored value
            // throws here, inside the constructor.
            m_bImageFtp = Boolean.Parse(GVar.ConfigDB.GetValue("상품이미지웹공유", "False"));

            m_modmdeq = J3Main.BaseClasses.ModRenlevik.Instance;

            // The open-market and PlayAuto link tables stay null unless their addon is on, so any
            // code that uses them must check the matching flag or test for null.
            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                m_dbObject_OmProd = new OmProductTable(GVar.Db);
            }

            if (GVar.ConfigDB.AddonPlayAuto)
            {
                m_dbObject_PlayAuto20 = new CallaVel.DbObject.PlayAuto20ProductLinkTable(GVar.Db);
            }
        }

        #endregion
        
        #region "이벤트메서드"

        private void ProductImport_Loaded(object sender, RoutedEventArgs e)
        {
            // If control setup fails, the screen closes before the user can work with it.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void ProductImport_ContentRendered(object sender, EventArgs e)
        {
            //화면 쓰기권한 확인
            if (!GVar.Auth.CheckAuth(typeof(ProductManageUC).Name, AuthorityType.INPUT, false, true, true) ||
                !GVar.Auth.CheckAuth(typeof(ProductManageUC).Name, AuthorityType.EDIT, false, true, true))
            {
                this.Close();
                return;
            }

            // With the ValriNor addon on, only office code 1 may register or edit products, so
            // every other office is turned away here.
            if (GVar.ConfigDB.AddonHanForYu == true && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("상품등록/수정은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }

            //이전 연동코드 체크
            if (GVar.ConfigDB.AddonShopLinker == true && J3Main.BaseClasses.ModShopLinker.GetShopLinkerCertYn() == false)
            {
                // The certification call blocks, so a wait cursor is shown during it; it only runs
                // when the addon is on and not yet certified.
                this.Cursor = Cursors.Wait;
                J3Main.BaseClasses.ModShopLinker.ShopLinkerCertYn(GVar.ConfigDB.GetValue("샵링커연동코드", ""), false);
                this.Cursor = Cursors.Arrow;
            }


            // When a path is already present once the screen renders, the sheet is loaded without
            // any action by the user.
            if (txtPath.Text != "")
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Passes the form config to ClosingCommon as the screen closes.
            ClosingCommon(m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
	                // Only a bare F2 acts; with Ctrl, Shift or Alt held, the key passes on
	                // unhandled. Setting Handled keeps other controls from also reacting.
	                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) 
	                {
	                    ControlsUtil.PerformClick(btnOpen);
	                    e.Handled = true;
	                }	                
	                break;
                case Key.F5:
	                if(e.KeyboardDevice.Modifiers == ModifierKeys.None) 
	                {
	                    ControlsUtil.PerformClick(btnRefresh);
	                    e.Handled = true;
	                }	                
	                break;
            }
        }

        #endregion

        #region "버튼클릭이벤트"
        
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            //엑셀열기
            if (OpenFile())
            {
                // The refresh runs only when OpenFile reports success, so a cancelled open leaves
                // the current sheet and grid as they are.
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            //엑셀초기화
            if (!InitExcelSheet())
            {
                // When setup fails, loading is skipped and the cursor is restored here, because
                // this path returns before the shared restore at the end.
                ResetControls();
                this.Cursor = Cursors.Arrow;
                return;
            }

            //엑셀 리로드
            if (!LoadExcelSheet())
            {
                // A failed load also resets the controls, and the cursor is still restored below.
                ResetControls();
            }

            this.Cursor = Cursors.Arrow;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help page is always opened with IEXPLORE.EXE, whatever the default browser is.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        #endregion
    }
}
