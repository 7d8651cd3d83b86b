using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using OpenNETCF.ActiveSync;
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// ProductMutilSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMutilSaveWindow : Window
    {
        /// <summary>
        /// Barcode length limit in characters, kept as a named constant so every check uses the
        /// same value.
        /// </summary>
        private const int BARCODE_MAX_LENGTH = 50;

        /// <summary>
        /// Main product table object and the grid and config managers used while the window is
        /// open.
        /// </summary>
        J3Main.DbObject.ProductTable m_dbObject;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        GridControl m_Grid;

        /// <summary>
        /// Supplier (buy) rows shown in the supplier tab, with the flag kept alongside them.
        /// </summary>
        J3Main.DbObject.ProductBuyTable m_dbObject_Product_Buy;
        DataTable m_dtTable_Product_Buy;
        bool m_bBuyTouch;

        /// <summary>
        /// Storage-place rows for the load grid, with their own table object and flag.
        /// </summary>
        J3Main.DbObject.ProductLoadTable m_dbObject_Product_Load;
        DataTable m_dtTable_Product_Loadplace;
        bool m_bLoadTouch;

        /// <summary>
        /// Stock-limit rows use the same ProductLoadTable type as the storage places but keep a
        /// separate instance, table and flag. Changing one set of rows therefore never touches the
        /// other.
        /// </summary>
        private J3Main.DbObject.ProductLoadTable m_dbObject_Product_Optimum;
        private DataTable m_dtTable_Product_Optimum;
        private Boolean m_bOptimumTouch;

        /// <summary>
        /// Online-shop rows and the flags kept with them.
        /// </summary>
        J3Main.DbObject.ProductShopTable m_dbObject_Product_Shop;
        DataTable m_dtTable_Product_Shop;
        Boolean m_bSetYn;
        Boolean m_bImageFtp;

        bool m_bAllalorOptionYn;

        /// <summary>
        /// Public so the caller can set it before the window is shown. It defaults to false.
        /// </summary>
        public Boolean isHideProduct = false;

        /// <summary>
        /// A pair of config tables, kept as a before and an after snapshot.
        /// </summary>
        DataTable dtConfigBefore;
        DataTable dtConfigAfter;

        /// <summary>
        /// Table for child product rows, held privately by this window.
        /// </summary>
        private DataTable m_dtChildProdTable;

        /// <summary>
        /// Each field below follows the same pattern: a chk_ checkbox marks the field to apply, a
        /// dcp_ panel holds the editor, and a txt, cmb, chk or rad control holds the value.
        /// Renaming one part of a set breaks the pairing by name.
        /// </summary>
        internal ItemsControl @field;
        internal CheckBox chk_Name;
        internal DockPanel dcp_Name;
        internal MjWpfControls.MjTextBox txtName;
        internal DockPanel dck_Code2;
        internal CheckBox chk_Code2;
        internal DockPanel dcp_Code2;
        internal MjWpfControls.MjTextBox txtCode2;
        internal CheckBox chk_Norm;
        internal DockPanel dcp_Norm;
        internal MjWpfControls.MjTextBox txtNorm;
        internal CheckBox chk_Prod_cate_code;
        internal DockPanel dcp_Prod_cate_code;
        internal Button btnProd;
        internal MjWpfControls.MjComboBox cmbProd_cate_code;
        internal CheckBox chk_ProdCateGroup1;
        internal DockPanel dcp_ProdCateGroup1;
        internal Button btnProdCateGroup1;
        internal MjWpfControls.MjComboBox cmbProdCateGroup1;
        internal CheckBox chk_ProdCateGroup2;
        internal DockPanel dcp_ProdCateGroup2;
        internal Button btnProdCateGroup2;
        internal MjWpfControls.MjComboBox cmbProdCateGroup2;
        internal CheckBox chk_Remarks1;
        internal DockPanel dcp_Remarks1;
        internal MjWpfControls.MjTextBox txtRemarks1;
        internal CheckBox chk_Color_name;
        internal DockPanel dcp_Color_name;
        internal MjWpfControls.MjTextBox txtColor_name;
        internal CheckBox chk_Color_code;
        internal DockPanel dcp_Color_code;
        internal DevExpress.Xpf.Editors.PopupColorEdit pceColer_code;
        internal CheckBox chk_Maker;
        internal DockPanel dcp_Maker;
        internal Button btnMaker;
        internal MjWpfControls.MjComboBox cmbMaker;
        internal CheckBox chk_Stock;
        internal DockPanel dcp_Stock;
        /// <summary>
        /// The two radio buttons together give the stock-management setting for the Stock field.
        /// </summary>
        internal RadioButton radStock_mng_n;
        internal RadioButton radStock_mng_y;
        internal DockPanel dplBowl;
        internal CheckBox chk_Bowlpackqty;
        internal DockPanel dcp_bowlpackqty;
        internal MjWpfControls.MjNumericBox txtBowlpackqty;
        internal DockPanel dplBox;
        internal CheckBox chk_Packqty;
        internal DockPanel dcp_Packqty;
        internal Button btnPackqty;
        internal MjWpfControls.MjNumericBox txtPackqty;
        internal CheckBox chk_TaxYn;
        internal DockPanel dcp_TaxYn;
        internal MjWpfControls.MjComboBox cmbTaxYn;
        internal CheckBox chk_Unit;
        internal DockPanel dcp_Unit;
        internal Button btnUnit;
        internal MjWpfControls.MjComboBox cmbUnit;
        internal CheckBox chk_Prod_wt;
        internal DockPanel dcp_Prod_wt;
        internal MjWpfControls.MjNumericBox txtProd_wt;
        internal DockPanel dck_Stockuseup;
        internal CheckBox chk_Stockuseup;
        internal DockPanel dcp_Stockuseup;
        internal MjWpfControls.MjNumericBox txtStockuseup;
        internal DockPanel dck_Distribute;
        internal CheckBox chk_Distribute;
        internal DockPanel dcp_Distribute;
        internal CheckBox chkDistribute;
        internal DockPanel dck_MainPos;
        internal CheckBox chk_PosMain;
        internal DockPanel dcp_PosMain;
        internal CheckBox chkPosMain;
        internal DockPanel dck_Shop;
        internal CheckBox chk_ShopHidden;
        internal DockPanel dcp_ShopHidden;
        internal CheckBox chkShopHidden;
        internal DockPanel dcp_Image;
        internal CheckBox chk_Image1;
        internal DockPanel dcp_Image1;
        internal Button btnPic1;
        /// <summary>
        /// There are six image slots. Each has a pick button, a preview Image and a delete button,
        /// numbered 1 to 6.
        /// </summary>
        internal System.Windows.Controls.Image img1;
        internal Button btnDelete1;
        internal CheckBox chk_Image2;
        internal CheckBox chk_Image3;
        internal DockPanel dcp_Image2;
        internal Button btnPic2;
        internal System.Windows.Controls.Image img2;
        internal Button btnDelete2;
        internal CheckBox chk_Image4;
        internal CheckBox chk_Image5;
        internal DockPanel dcp_Image3;
        internal Button btnPic3;
        internal System.Windows.Controls.Image img3;
        internal Button btnDelete3;
        internal CheckBox chk_Image6;
        internal DockPanel dcp_Image4;
        internal Button btnPic4;
        internal System.Windows.Controls.Image img4;
        internal Button btnDelete4;
        internal DockPanel dcp_Image5;
        internal Button btnPic5;
        internal System.Windows.Controls.Image img5;
        internal Button btnDelete5;
        internal DockPanel dcp_Image6;
        internal Button btnPic6;
        internal System.Windows.Controls.Image img6;
        internal Button btnDelete6;
        internal DockPanel dck_Allalor;
        internal CheckBox chk_UseStock;
        internal DockPanel dcp_UseStock;
        internal CheckBox chkUseStock;
        internal CheckBox chk_Ordersum_Except;
        internal DockPanel dcp_Ordersum_Except;
        internal CheckBox chkOrdersum_Except;
        internal CheckBox chk_Pinking_Except;
        internal DockPanel dcp_Pinking_Except;
        internal CheckBox chkPinking_Except;
        internal DockPanel dck_Melsavia;
        internal CheckBox chk_Nopicking;
        internal DockPanel dcp_Nopicking;
        internal CheckBox chkNopicking;
        internal DockPanel dck_Melsavia_2;
        internal CheckBox chk_Pce_bcode3_qty;
        internal DockPanel dcp_Pce_bcode3_qty;
        internal MjWpfControls.MjNumericBox txtPce_bcode3_qty;
        internal DockPanel dck_Melsavia_3;
        internal CheckBox chk_PackageType;
        internal DockPanel dcp_PackageType;
        internal Button btnPackageType;
        internal MjWpfControls.MjComboBox cmbPackageType;
        internal DockPanel dpFish_use_yn;
        internal CheckBox chk_Fish_use_yn;
        internal DockPanel dcp_Fish_use_yn;
        internal CheckBox chkFish_use_yn;
        internal DockPanel dpMarsaProdPart;
        internal CheckBox chk_MarsaProdPart;
        internal DockPanel dcp_MarsaProdPart;
        internal Button btnMarsaProdPart;
        internal MjWpfControls.MjComboBox cmbMarsaProdPart;
        internal DockPanel dpBrinelixMiscMast;
        internal CheckBox chk_BrinelixMiscMast;
        internal DockPanel dcp_BrinelixMiscMast;
        internal MjWpfControls.MjComboBox cmbBrinelixMiscMast;
        internal DockPanel dpBrinelixMiscDet;
        internal CheckBox chk_BrinelixMiscDet;
        internal DockPanel dcp_BrinelixMiscDet;
        internal MjWpfControls.MjComboBox cmbBrinelixMiscDet;
        internal DockPanel dpZalletra_del_type;
        internal CheckBox chk_Zalletra_del_type;
        internal DockPanel dcp_Zalletra_del_type;
        internal CheckBox chkZalletra_del_type;
        internal DockPanel dpZalletra_prod_volume;
        internal CheckBox chk_Zalletra_prod_volume;
        internal DockPanel dcp_Zalletra_prod_volume;
        internal MjWpfControls.MjNumericBox txtZalletra_prod_volume;
        internal DockPanel dpZalletra_freeze_type;
        internal CheckBox chk_Zalletra_freeze_type;
        internal DockPanel dcp_Zalletra_freeze_type;
        internal CheckBox chkZalletra_freeze_type;
        internal DockPanel dpZalletra_freeze_price;
        internal CheckBox chk_Zalletra_freeze_price;
        internal DockPanel dcp_Zalletra_freeze_price;
        internal MjWpfControls.MjNumericBox txtZalletra_freeze_price;
        internal DockPanel dck_Allalor_2;
        internal CheckBox chk_Ccc_except;
        internal DockPanel dcp_Ccc_except;
        internal CheckBox chkCcc_except;
        internal CheckBox chk_Eord;
        internal DockPanel dcp_Eord;
        internal CheckBox chkEord_hidden;
        internal CheckBox chkEord_Stop_yn;
        internal CheckBox chkEord_infinite_Stock;
        internal DockPanel dpEordBoxOnlyOrd;
        internal CheckBox chkEord_IsBoxOnlyOrd;
        internal CheckBox chk_Eord_stop_reason;
        internal DockPanel dcp_Eord_stop_reason;
        internal MjWpfControls.MjTextBox txtEord_stop_reason;
        internal DockPanel dplOrderMinQty;
        internal CheckBox chk_OrderMinQty;
        internal Button btnOrderMinQty;
        internal DockPanel dcp_OrderMinQty;
        internal MjWpfControls.MjNumericBox txtOrderMinQty;
        internal DockPanel dplOrderMaxQty;
        internal CheckBox chk_OrderMaxQty;
        internal Button btnOrderMaxQty;
        internal DockPanel dcp_OrderMaxQty;
        internal MjWpfControls.MjNumericBox txtOrderMaxQty;
        internal DockPanel dpOrderTimeYn;
        internal CheckBox chkOrderTimeYn;
        internal DockPanel dcp_OrderTimeYn;
        internal CheckBox chkOrderTimeYnUse;
        internal DockPanel dpOrderTime;
        internal CheckBox chkOrderTime;
        internal MjWpfControls.MjTextBox txtOrderStart;
        internal MjWpfControls.MjTextBox txtOrderEnd;
        internal TabItem tab1;
        internal DockPanel dock_sale1;
        internal CheckBox chk_SalePrice;
        internal DockPanel dcp_SalePrice;
        internal MjWpfControls.MjNumericBox txtSalePrice;
        internal DockPanel dock_sale2;
        internal CheckBox chk_SalePrice2;
        internal DockPanel dcp_SalePrice2;
        /// <summary>
        /// Sale prices come as a display, bowl and box value, plus a percentage with its own combo
        /// box for the rate mode.
        /// </summary>
        internal System.Windows.Controls.Grid grd_Sale;
        internal MjWpfControls.MjNumericBox txtSalePrice_Display;
        internal DockPanel dplSalePriceBowl;
        internal DockPanel dplSalePriceBowltxt;
        internal MjWpfControls.MjNumericBox txtSalePrice_Bowl;
        internal DockPanel dplSalePriceBox;
        internal DockPanel dplSalePriceBoxTxt;
        internal MjWpfControls.MjNumericBox txtSalePrice_Box;
        internal CheckBox chk_SalePrice_Pct;
        internal MjWpfControls.MjComboBox cmb_SalePrice_Pct;
        internal DockPanel dcp_SalePrice_Pct;
        internal MjWpfControls.MjNumericBox txtSalePrice_Pct;
        /// <summary>
        /// The Y and N radio buttons under chkSaleAuto hold the automatic sale-price choice.
        /// </summary>
        internal DockPanel dpSaleAuto;
        internal CheckBox chkSaleAuto;
        internal RadioButton rbSaleAutoY;
        internal RadioButton rbSaleAutoN;
        internal DockPanel dock_buy1;
        internal CheckBox chk_BuyPrice;
        internal DockPanel dcp_BuyPrice;
        internal MjWpfControls.MjNumericBox txtBuyPrice;
        internal DockPanel dock_buy2;
        internal CheckBox chk_BuyPrice2;
        internal DockPanel dcp_BuyPrice2;
        /// <summary>
        /// The buy-price group mirrors the sale-price group: display, bowl and box values, a
        /// percentage, and an auto Y/N choice.
        /// </summary>
        internal System.Windows.Controls.Grid grd_buy;
        internal MjWpfControls.MjNumericBox txtBuyPrice_Display;
        internal DockPanel dplBuyPriceBowl;
        internal DockPanel dplBuyPriceBowltxt;
        internal MjWpfControls.MjNumericBox txtBuyPrice_Bowl;
        internal DockPanel dplBuyPriceBox;
        internal DockPanel dplBuyPriceBoxTxt;
        internal MjWpfControls.MjNumericBox txtBuyPrice_Box;
        internal CheckBox chk_BuyPrice_Pct;
        internal MjWpfControls.MjComboBox cmb_BuyPrice_Pct;
        internal DockPanel dcp_BuyPrice_Pct;
        internal MjWpfControls.MjNumericBox txtBuyPrice_Pct;
        internal DockPanel dpBuyAuto;
        internal CheckBox chkBuyAuto;
        internal RadioButton rbBuyAutoY;
        internal RadioButton rbBuyAutoN;
        internal CheckBox chk_BasePirce;
        internal DockPanel dcp_BasePirce;
        internal MjWpfControls.MjNumericBox txtBasePirce;
        internal CheckBox chk_BasePrice_Pct;
        internal DockPanel dcp_BasePrice_Pct;
        internal MjWpfControls.MjNumericBox txtBasePrice_Pct;
        internal CheckBox chk_Employees;
        internal DockPanel dcp_Employees;
        internal J3Main.UserControls.FindBox fbEmployees;
        internal Button btnDec;
        internal MjWpfControls.MjComboBox cmbPrice_Decimals;
        internal CheckBox chk_Hide;
        internal DockPanel dcp_Hide;
        internal CheckBox chkHideData;
        internal DockPanel dcp_PointRate;
        internal CheckBox chk_Point;
        internal DockPanel dcp_Point;
        internal MjWpfControls.MjNumericBox txtPointRate;
        internal TabItem tab2;
        internal ItemsControl field_tab2;
        internal CheckBox chk_Cust;
        internal CheckBox chk_Cust_Delete;
        internal DockPanel dcp_Cust;
        /// <summary>
        /// Supplier grid. chk_Cust_Delete sits next to chk_Cust, so the supplier grid has separate
        /// apply and delete checkboxes.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid_Cust;
        internal GridColumn col_ocode;
        internal GridColumn col_pcode;
        internal GridColumn col_ccode;
        internal GridColumn col_code1;
        internal GridColumn col_cname;
        internal GridColumn col_main_yn;
        internal TableView tableView_Cust;
        internal TabItem tab3;
        internal ItemsControl field_tab3;
        internal CheckBox chk_Load;
        internal CheckBox chk_Load_Delete;
        internal DockPanel dcp_Load;
        /// <summary>
        /// Storage-place grid. Its place column is edited through the cmbLoadPlace combo settings.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid_Load;
        internal GridColumn col2_ocode;
        internal GridColumn col2_pcode;
        internal GridColumn col2_scode;
        internal GridColumn col2_sname;
        internal GridColumn col_loadplace;
        internal DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings cmbLoadPlace;
        internal TableView tableView_Load;
        internal TabItem tab4;
        internal ItemsControl field_tab4;
        internal CheckBox chk_Optimum;
        internal CheckBox chk_Optimum_Delete;
        internal DockPanel dcp_Optimum;
        /// <summary>
        /// Stock-limit grid, with separate min and max optimum quantity columns per storage row.
        /// </summary>
        internal MjWpfControls.MjDataGrid dataGrid_Optimum;
        internal GridColumn col3_ocode;
        internal GridColumn col3_pcode;
        internal GridColumn col3_scode;
        internal GridColumn col3_sname;
        internal GridColumn col3_min_optimum_qty;
        internal GridColumn col3_max_optimum_qty;
        internal TableView tableView_Optimum;
        internal TabItem tab5;
        internal ItemsControl field_tab5;
        internal CheckBox chk_UserDefine1;
        internal DockPanel dcp_UserDefine1;
        internal MjWpfControls.MjTextBox txtUserDefine1;
        internal CheckBox chk_UserDefine2;
        internal DockPanel dcp_UserDefine2;
        internal MjWpfControls.MjTextBox txtUserDefine2;
        internal CheckBox chk_UserDefine3;
        internal DockPanel dcp_UserDefine3;
        internal MjWpfControls.MjTextBox txtUserDefine3;
        internal CheckBox chk_UserDefine4;
        internal DockPanel dcp_UserDefine4;
        internal MjWpfControls.MjTextBox txtUserDefine4;
        internal CheckBox chk_UserDefine5;
        internal DockPanel dcp_UserDefine5;
        internal MjWpfControls.MjTextBox txtUserDefine5;
        internal CheckBox chk_UserDefine6;
        internal DockPanel dcp_UserDefine6;
        internal MjWpfControls.MjTextBox txtUserDefine6;
        internal CheckBox chk_UserDefine7;
        internal DockPanel dcp_UserDefine7;
        internal MjWpfControls.MjTextBox txtUserDefine7;
        internal CheckBox chk_UserDefine8;
        internal DockPanel dcp_UserDefine8;
        internal MjWpfControls.MjTextBox txtUserDefine8;
        internal CheckBox chk_UserDefine9;
        internal DockPanel dcp_UserDefine9;
        internal MjWpfControls.MjTextBox txtUserDefine9;
        internal CheckBox chk_UserDefine10;
        internal DockPanel dcp_UserDefine10;
        internal MjWpfControls.MjTextBox txtUserDefine10;
        internal TabItem tabAcnt;
        internal ItemsControl field_tab6;
        internal CheckBox chk_BuyAcntCode;
        internal DockPanel dcp_BuyAcntCode;
        internal J3Main.UserControls.FindBox fbBuyAcntCode;
        internal CheckBox chk_SaleAcntCode;
        internal DockPanel dcp_SaleAcntCode;
        internal J3Main.UserControls.FindBox fbSaleAcntCode;
        internal CheckBox chk_acnt_tax_non;
        internal DockPanel dcp_acnt_tax_non;
        internal CheckBox chkacnt_tax_non;
        internal TabItem tabBritetia;
        internal ItemsControl field_tab7;
        internal CheckBox chk_cst_mix;
        internal DockPanel dcp_cst_mix;
        internal MjWpfControls.MjTextBox txtcst_mix;
        internal CheckBox chk_cst_mix_color;
        internal DockPanel dcp_cst_mix_color;
        internal DevExpress.Xpf.Editors.PopupColorEdit pcecst_mix_color;
        internal CheckBox chk_cst_min_safe_qty;
        internal DockPanel dcp_cst_min_safe_qty;
        internal MjWpfControls.MjNumericBox txtcst_min_safe_qty;
        internal CheckBox chk_cst_max_safe_qty;
        internal DockPanel dcp_cst_max_safe_qty;
        internal MjWpfControls.MjNumericBox txtcst_max_safe_qty;
        internal CheckBox chk_cst_angle_norm;
        internal DockPanel dcp_cst_angle_norm;
        internal MjWpfControls.MjTextBox txtcst_angle_norm;
        internal CheckBox chk_cst_angle_qty;
        internal DockPanel dcp_cst_angle_qty;
        internal MjWpfControls.MjNumericBox txtcst_angle_qty;
        internal CheckBox chk_cst_angle_per_qty;
        internal DockPanel dcp_cst_angle_per_qty;
        internal MjWpfControls.MjNumericBox txtcst_angle_per_qty;
        internal CheckBox chk_cst_pack_qty;
        internal DockPanel dcp_cst_pack_qty;
        internal MjWpfControls.MjNumericBox txtcst_pack_qty;
        internal CheckBox chk_cst_pack_box_qty;
        internal DockPanel dcp_cst_pack_box_qty;
        internal MjWpfControls.MjNumericBox txtcst_pack_box_qty;
        internal CheckBox chk_cst_cycle_time;
        internal DockPanel dcp_cst_cycle_time;
        internal MjWpfControls.MjNumericBox txtcst_cycle_time;
        internal CheckBox chk_cst_cycle_rate;
        internal DockPanel dcp_cst_cycle_rate;
        internal MjWpfControls.MjNumericBox txtcst_cycle_rate;
        internal CheckBox chk_cst_produce_yn;
        internal DockPanel dcp_cst_produce_yn;
        internal CheckBox chkcst_produce_yn;
        internal CheckBox chk_cst_cutting_yn;
        internal DockPanel dcp_cst_cutting_yn;
        internal CheckBox chkcst_cutting_yn;
        internal CheckBox chk_cst_oneshot_yn;
        internal DockPanel dcp_cst_oneshot_yn;
        internal CheckBox chkcst_oneshot_yn;
        internal TabItem tab6;
        internal ItemsControl field_tab8;
        /// <summary>
        /// Six checkboxes, one for each barcode slot numbered 1 to 6.
        /// </summary>
        internal CheckBox chk_SPce_bcode1;
        internal CheckBox chk_SPce_bcode2;
        internal CheckBox chk_SPce_bcode3;
        internal CheckBox chk_SPce_bcode4;
        internal CheckBox chk_SPce_bcode5;
        internal CheckBox chk_SPce_bcode6;
        internal TabItem tbExpriation;
        internal ItemsControl field_tab9;
        internal CheckBox chk_Expriation_yn;
        internal DockPanel dcp_Expriation_yn;
        internal CheckBox chkExpriation_yn;
        internal CheckBox chk_Expriation_type;
        internal DockPanel dcp_Expriation_type;
        /// <summary>
        /// The two radio buttons select the expiry type. The day count is entered separately in
        /// txtExpriation_day.
        /// </summary>
        internal RadioButton radExpriation_type1;
        internal RadioButton radExpriation_type2;
        internal CheckBox chk_Expriation_day;
        internal DockPanel dcp_Expriation_day;
        internal MjWpfControls.MjNumericBox txtExpriation_day;
        internal TabItem tbMake;
        internal ItemsControl field_tab10;
        internal CheckBox chk_ProdType;
        internal Button btnProdType;
        internal MjWpfControls.MjComboBox cmbProdType;
        internal TabItem tbShop;
        internal ItemsControl field_tab11;
        internal CheckBox chk_MultiKeyword;
        internal DockPanel dcp_MultiKeyword;
        internal MjWpfControls.MjTextBox txtMultiKeyword;
        internal CheckBox chk_ShopRemarks;
        internal DockPanel dcp_ShopRemarks;
        internal MjWpfControls.MjTextBox txtShopRemarks;
        internal CheckBox chk_PSoldout;
        internal DockPanel dcp_PSoldout;
        internal CheckBox chkPSoldout;
        internal CheckBox chk_PUse;
        internal DockPanel dcp_PUse;
        internal CheckBox chkPUse;
        internal CheckBox chk_PType1;
        internal DockPanel dcp_PType1;
        internal CheckBox chkPType1;
        internal CheckBox chk_PType2;
        internal DockPanel dcp_PType2;
        internal CheckBox chkPType2;
        internal CheckBox chk_PType3;
        internal DockPanel dcp_PType3;
        internal CheckBox chkPType3;
        internal CheckBox chk_PType4;
        internal DockPanel dcp_PType4;
        internal CheckBox chkPType4;
        internal CheckBox chk_PNaver;
        internal DockPanel dcp_PNaver;
        internal CheckBox chkPNaver;
        internal CheckBox chk_P_deli_type;
        internal DockPanel dcp_P_deli_type;
        internal MjWpfControls.MjComboBox cmbP_deli_type;
        /// <summary>
        /// Named items inside the delivery-type combo box, so the code can refer to them directly.
        /// </summary>
        internal ComboBoxItem cmbiQtySetOver;
        internal ComboBoxItem cmbiOnlyVisitAndErrand;
        internal CheckBox chk_PMinBuy;
        internal DockPanel dcp_PMinBuy;
        internal MjWpfControls.MjNumericBox txtPMinBuy;
        internal CheckBox chk_PMaxBuy;
        internal DockPanel dcp_PMaxBuy;
        internal MjWpfControls.MjNumericBox txtPMaxBuy;
        internal CheckBox chk_Marketprice;
        internal DockPanel dcp_Marketprice;
        internal MjWpfControls.MjNumericBox txtMarketprice;
        internal CheckBox chk_OptYn;
        internal DockPanel dcp_OptYn;
        internal RadioButton radOptYn1;
        internal RadioButton radOptYn2;
        internal DockPanel dcp_RepProd;
        internal CheckBox chkRepProd;
        internal CheckBox chk_POrigin;
        internal DockPanel dcp_POrigin;
        internal MjWpfControls.MjTextBox txtPOrigin;
        internal CheckBox chk_PJegomax;
        internal DockPanel dcp_PJegomax;
        internal CheckBox chkPJegomax;
        internal TabItem tbLotCode;
        internal ItemsControl field_tab12;
        internal CheckBox chk_LotCode_yn;
        internal DockPanel dcp_LotCode_yn;
        internal CheckBox chkLotCode_yn;
        /// <summary>
        /// chkAllCheck and chkAllOffice are window-wide options that sit outside the field tabs.
        /// </summary>
        internal CheckBox chkAllCheck;
        internal CheckBox chkAllOffice;
        internal Button btnSave;
        internal Button btnClose;
    }
}
