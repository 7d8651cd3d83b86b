/*
 * Builds an order-entry screen that works in buy or sale mode. The constructor picks the table
 * names, lock mode, window title, unique Name, auth key, detail table variant and stored user
 * settings from the biz mode, the two type arguments and the database add-on flags. When the
 * window loads, Window_Loaded runs LoadedCommon with the chosen form config, shows or hides
 * toolbar buttons and panels, calls InitControls to set field limits, captions, finder parameters
 * and grid column visibility, and then calls RefreshDataTable with the index given to the
 * constructor. If any of those three calls returns false, the window closes, so later steps can
 * rely on the earlier ones having succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using ICSharpCode.SharpZipLib.Zip;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using File = System.IO.File;

namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        private double[] m_total = new double[ 6 ];
        private double[] m_boxqty = new double[ 3 ];

        private double[] columnWidth = new double[ 11 ];        

        System.Collections.Generic.Dictionary<string,object> m_Items = new System.Collections.Generic.Dictionary<string,object>();

        private int m_detailPanelTabIndex = -1; // "주문 내역" 탭 인덱스

        private GridLength m_oldGridLen = new GridLength( 1, GridUnitType.Star );

        private string m_sLocalFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\첨부파일";
        private string[] m_DownFileName = new string[ 1 ];

        private string m_getSerialNo = "";  // 사용자 컴퓨터 serial number

        private int[] m_iTmpPcode = new int[] { -1 };

        private List<int> intermediate_list = new List<int>();
        /// <summary>
        /// Shared converter that turns the string "1*" into a star GridLength, used in the
        /// constructor to give rows space when an add-on reveals their docks.
        /// </summary>
        private GridLengthConverter m_glc = new GridLengthConverter();

        /// <summary>
        /// Sets the title, unique Name, auth name, table names, lock table and stored settings from
        /// the biz mode and the type arguments. _iAllalorType only matters for BUY with its addon
        /// on. _m_iBelnenorType only matters for SALE with its addon on.
        /// </summary>
        public SaleOrderSaveUC( BizMode _bizMode, int _masterIndex, int _iAllalorType = 0, int _m_iBelnenorType = 0 )
        {
            // Must run first: every named control referenced below, such as cmbOrdRoute_Online,
            // comes from the markup and is only created by this call.
            InitializeComponent();

            ( cmbOrdRoute_Online as ComboBox ).Items.Add( new ComboBoxItem() { Content = J3Main.Properties.Resources.Str01687 } ); // 온라인몰
            ( cmbOrdRoute_Online as ComboBox ).Items.Add( new ComboBoxItem() { Content = J3Main.Properties.Resources.DB_CD_0760 } ); // 쇼핑몰
            ( cmbOrdRoute_Online as ComboBox ).Items.Add( new ComboBoxItem() { Content = J3Main.Properties.Resources.Str09317 } ); // 일반
            ( cmbOrdRoute_Online as ComboBox ).Items.Add( new ComboBoxItem() { Content = J3Main.Properties.Resources.Str09318 } ); // 홈페이지

            if( GVar.ConfigDB.AddonChatAccount )
            {
                ( cmbOrdRoute_Online as ComboBox ).Items.Add( new ComboBoxItem() { Content = "톡채널주문" } );
            }

            // MasterIndex is kept here only until Window_Loaded moves it into a local and passes
            // it to RefreshDataTable.
            this.MasterIndex = _masterIndex;
            this.m_isClosedData     = false;
            this.m_isReadOnlyAuth   = false;
            // Array order maps state index 0..4 onto rdoOrdState0..rdoOrdState4, so code indexing
            // this array depends on that ordering.
            this.m_rdoOrdStates     = new RadioButton[] { rdoOrdState0, rdoOrdState1, rdoOrdState2, rdoOrdState3, rdoOrdState4 };

            this.m_bizMode = _bizMode;
            this.m_iAllalorType = _iAllalorType;
            this.m_iBelnenorType = _m_iBelnenorType;

            // Stays 0 unless the buy branch with AddonAllalor sets 1 (domestic) or 2 (foreign);
            // InitControls later copies it into both customer finder parameter sets when
            // AddonAllalor is on.
            this.m_iCustType = 0;

            if( this.m_bizMode == BizMode.BUY )
            {
                if( GVar.ConfigDB.AddonAllalor )
                {
                    // Any non-zero value counts as foreign, not just 1: for example _iAllalorType
                    // = 3 still sets m_iCustType to 2 and the "_Foreign" suffixes.
                    if( this.m_iAllalorType != 0 ) // 해외인 경우
                    {
                        this.m_iCustType = 2;

                        this.Title      = J3Main.Properties.Resources.Str04293 + "[해외]";
                        this.Name       = BizMode.BUY.ToString() + "_Foreign"; // 화면마다 고유해야함
                        // This config is not final: the block after the table setup assigns
                        // m_cfgForm again for every buy path, so the value set here is replaced.
                        this.m_cfgForm  = GMod.GetUserConfig( this.GetType().Name + "_" + _bizMode.ToString() + "_Foreign" , 1 );

                        this.dck_PurchaseType_Allalor.Visibility = System.Windows.Visibility.Visible;
                        // The auth key gets the same "_Foreign" suffix as Name, so foreign and
                        // domestic buy screens are checked against separate permission entries.
                        this.m_sCheckAuthName = this.m_bizMode.ToString() + "_Foreign";
                    }
                    else
                    {
                        this.m_iCustType = 1;

                        this.Title      = J3Main.Properties.Resources.Str04293;
                        this.Name       = BizMode.BUY.ToString(); // 화면마다 고유해야함
                        this.m_sCheckAuthName = this.m_bizMode.ToString();
                    }

                    // Shown for both domestic and foreign buy screens; only the decimal places of
                    // its price box differ by customer type.
                    this.dck_AllalorPriceChange.Visibility = System.Windows.Visibility.Visible;

                    if( this.m_iCustType == 2 ) // 해외인 경우
                    {
                        // Foreign buy prices allow two decimals; domestic ones keep the control's
                        // default precision.
                        this.txtChangeBuyPrice.DecimalPlaces = 2;
                    }

                    this.btnDeadlineOrder.Visibility = System.Windows.Visibility.Visible;

                    //기본값 : 국내매출
                    m_iPurchasetype = 0;
                }
                else
                {
                    this.Title      = J3Main.Properties.Resources.Str04293;
                    this.Name       = BizMode.BUY.ToString(); // 화면마다 고유해야함
                    this.m_sCheckAuthName = this.m_bizMode.ToString();
                }

                if(GVar.ConfigDB.AddonAllalor)
                {
                    txtAllalorOrderDraft.Text = "발주서출력(가로)";
                }


                // Buy mode uses the buy_ord_* master, detail and sub-detail tables and buy_d as
                // the related sale-detail table; DELIV_TABLE_NAME is only assigned when
                // AddonOrdProdDelivery is on and is otherwise left untouched here.
                this.MST_TABLE_NAME = "buy_ord_m";
                this.DET_TABLE_NAME = "buy_ord_d";
                this.SUB_TABLE_NAME = "buy_ord_sd";
                if( GVar.ConfigDB.AddonOrdProdDelivery )
                {
                    this.DELIV_TABLE_NAME = "buy_ord_p";
                }
                this.DET_SALE_TABLE_NAME = "buy_d";

                // Customer locking for buy orders pairs the BUY_ORD lock mode with the buy-order
                // lock option from the database config.
                this.m_dbLock = new CustomerLockTable( GVar.Db, LockMode.BUY_ORD );
                this.m_bOptLock = GVar.ConfigDB.OptCustLock_BuyOrd;
            }
            else
            {
                // Belnenor type 0 is the plain screen, 1 the door screen and 2 the frame screen;
                // any other non-zero value shows the Belnenor docks but matches neither inner
                // branch, so Title, Name and m_sCheckAuthName are not set by this block.
                if( GVar.ConfigDB.AddonBelnenor )
                {
                    if( this.m_iBelnenorType == 0 ) // 일반인 경우
                    {
                        this.Title      = "수주 등록 [일반]";
                        this.Name       = BizMode.SALE.ToString(); // 화면마다 고유해야함
                        this.m_sCheckAuthName = this.m_bizMode.ToString();
                    }
                    else
                    {
                        this.sepMakeOrdBelnenor.Visibility = System.Windows.Visibility.Visible;
                        this.btnExportToMakeOrdBelnenorAll.Visibility = System.Windows.Visibility.Visible;

                        this.dck_Belnenor_Status.Visibility = System.Windows.Visibility.Visible;
                        this.dck_Belnenor_Memo.Visibility = System.Windows.Visibility.Visible;

                        if( this.m_iBelnenorType == 1 ) // 문짝인 경우
                        {
                            this.Title = "수주 등록 [문짝]";
                            this.Name = BizMode.SALE.ToString() + "_Door"; // 화면마다 고유해야함
                            this.m_sCheckAuthName = this.m_bizMode.ToString() + "_Door";

                            dpDoorType.Visibility = System.Windows.Visibility.Visible;
                        }
                        else if( this.m_iBelnenorType == 2 ) // 문틀인 경우
                        {
                            this.Title = "수주 등록 [문틀]";
                            this.Name = BizMode.SALE.ToString() + "_Frame"; // 화면마다 고유해야함
                            this.m_sCheckAuthName = this.m_bizMode.ToString() + "_Frame";
                        }
                    }
                }
                else
                {
                    // Without Belnenor, AddonAllalor only changes the title text; Name and the
                    // auth key stay the plain SALE values.
                    if( GVar.ConfigDB.AddonAllalor )
                    {
                        this.Title = "수주(반품) 등록";
                    }
                    else
                    {
                        this.Title      = J3Main.Properties.Resources.Str04294;
                    }

                    this.Name       = BizMode.SALE.ToString(); // 화면마다 고유해야함
                    this.m_sCheckAuthName = this.m_bizMode.ToString();
                }

                // Sale mode mirrors the buy layout with the sale_ord_* tables and sale_d, again
                // with the delivery table only when AddonOrdProdDelivery is on.
                this.MST_TABLE_NAME = "sale_ord_m";
                this.DET_TABLE_NAME = "sale_ord_d";
                this.SUB_TABLE_NAME = "sale_ord_sd";
                if( GVar.ConfigDB.AddonOrdProdDelivery )
                {
                    this.DELIV_TABLE_NAME = "sale_ord_p";
                }
                this.DET_SALE_TABLE_NAME = "sale_d";

                // Besides showing the docks, the discount-change row gets a star height so the
                // newly visible dock receives space in the grid layout.
                if( GVar.ConfigDB.AddonAllalor )
                {
                    this.dck_Return.Visibility = System.Windows.Visibility.Visible;

                    this.dck_AllalorDcChange.Visibility = System.Windows.Visibility.Visible;
                    this.rdf_AllalorDcChange.Height = (GridLength)m_glc.ConvertFromString( "1*" );
                }

                // Both extra rows are given star heights and the four charge boxes take the price
                // decimal count from the database config, so they round like other prices.
                if( GVar.ConfigDB.AddonAskjay )
                {
                    var gridLengthConverter = new GridLengthConverter();

                    this.rdf_ask1.Height = (GridLength)m_glc.ConvertFromString( "1*" );
                    this.rdf_ask2.Height = (GridLength)m_glc.ConvertFromString( "1*" );

                    this.dck_ask1.Visibility = System.Windows.Visibility.Visible;
                    this.dck_ask2.Visibility = System.Windows.Visibility.Visible;

                    this.txtAsk_price      .DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                    this.txtAsk_ship_charge.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                    this.txtAsk_special_charge.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                    this.txtAsk_etc_charge.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
                }

                if( GVar.ConfigDB.AddonChltmdans )
                {
                    this.btnInvnMoveWork_Ch.Visibility = System.Windows.Visibility.Visible;
                }

                // These three buttons are hidden only on sale screens; buy screens keep their
                // markup visibility.
                this.btnBizMoashot_log.Visibility = System.Windows.Visibility.Collapsed;
                this.btnShare.Visibility = System.Windows.Visibility.Collapsed;
                this.btnhelp.Visibility = System.Windows.Visibility.Collapsed;
                
                // Customer locking for sale orders uses the SALE_ORD lock mode and the sale-order
                // lock option.
                this.m_dbLock = new CustomerLockTable( GVar.Db, LockMode.SALE_ORD );
                this.m_bOptLock = GVar.ConfigDB.OptCustLock_SaleOrd;

                // DEV-3953
                this.m_dbSubDet = new SaleOrderSubDetTable( GVar.Db, this.m_bizMode );
            }

            // With AddonCp2201Yn, both combo type selectors start at index 0.
            if( GVar.ConfigDB.AddonCp2201Yn )
            {
                this.m_iCombobigotype   = 0;
                this.m_iDelstatustype   = 0;
            }

            // Master and detail table objects are created for both modes; the detail object starts
            // as BASIC and is replaced below for Belnenor door or frame screens.
            this.m_dbMst = new SaleOrderMstTable( GVar.Db, this.m_bizMode );
            this.m_dbDet = new SaleOrderDetTable( GVar.Db, this.m_bizMode, BelnenorMakeType.BASIC );

            // Final choice of m_cfgForm. With Belnenor on, the key depends only on the Belnenor
            // type, even on buy screens: a buy screen with both Belnenor and AddonAllalor on and
            // _iAllalorType = 1 still ends with key "SaleOrderSaveUC_BUY", because m_iBelnenorType
            // defaults to 0. Without Belnenor, a non-zero Allalor type adds "_Foreign".
            if( GVar.ConfigDB.AddonBelnenor )
            {
                if( this.m_iBelnenorType == 0 ) // 일반인 경우
                {
                    this.m_dbDet = new SaleOrderDetTable( GVar.Db, this.m_bizMode, BelnenorMakeType.BASIC );
                    this.m_cfgForm = GMod.GetUserConfig( this.GetType().Name + "_" + _bizMode.ToString(), 1 );
                }
                else
                {
                    if( this.m_iBelnenorType == 1 ) // 문짝인 경우
                    {
                        this.m_dbDet = new SaleOrderDetTable( GVar.Db, this.m_bizMode, BelnenorMakeType.DOOR );
                        this.m_cfgForm = GMod.GetUserConfig( this.GetType().Name + "_" + _bizMode.ToString() + "_Door" , 1 );
                    }
                    else if( this.m_iBelnenorType == 2 ) // 문틀인 경우
                    {
                        this.m_dbDet = new SaleOrderDetTable( GVar.Db, this.m_bizMode, BelnenorMakeType.FRAME );
                        this.m_cfgForm = GMod.GetUserConfig( this.GetType().Name + "_" + _bizMode.ToString() + "_Frame" , 1 );
                    }
                }
            }
            else
            {
                if( GVar.ConfigDB.AddonAllalor )
                {
                    if( this.m_iAllalorType != 0 )
                    {
                        this.m_cfgForm  = GMod.GetUserConfig( this.GetType().Name + "_" + _bizMode.ToString() + "_Foreign" , 1 );
                    }
                    else
                    {
                        this.m_cfgForm  = GMod.GetUserConfig( this.GetType().Name + "_" + _bizMode.ToString(), 1 );
                    }
                }
                else
                {
                    this.m_cfgForm = GMod.GetUserConfig( this.GetType().Name + "_" + _bizMode.ToString(), 1 );
                }
            }

            // The grid config key comes from the form config's ID, so m_cfgForm must already be
            // assigned when this line runs.
            this.m_cfgGrid = GMod.GetUserGridConfig( this.m_cfgForm.GetID() );

            //DEV-2417 웹발주 적용
            if( GVar.ConfigDB.AddonWeblink && this.m_bizMode == BizMode.SALE )
            {
                this.ucSaleCustomerInfoPanel = new CallaVel.SaleCustomerInfoPanel( this.m_bizMode );
                this.rightPanel.Children.Add( this.ucSaleCustomerInfoPanel );
                this.rightPanel.Visibility = System.Windows.Visibility.Visible;
            }

            // The mail grid config key combines the form config ID, the biz mode and a fixed
            // suffix, so each screen variant keeps its own mail grid layout.
            this.m_cfgGridMail = GMod.GetUserGridConfig( this.m_cfgForm.GetID() + "_" + _bizMode.ToString() + "_mail_cust_user_grid" );

            // The helper wraps the final form config; InitControls uses it to restore the saved
            // print-order selection in cmbSort.
            this.m_helper = new J3Main.OptionWindowHelper( this.m_cfgForm );

            // Starts as null and only gets an empty error table in InitControls when AddonAllalor
            // or AddonChltmdans is on.
            this.m_dtTable_Err = null;

           
        }

        /// <summary>
        /// Stores the caller's dictionary reference, replacing any earlier one.
        /// </summary>
        public void SetArgs( Dictionary<string, object> args )
        {
            this.m_args = args;
        }

        /// <summary>
        /// Load order matters: common setup, add-on visibility, InitControls, then the data load.
        /// Each step that returns false closes the window and stops the remaining steps.
        /// </summary>
        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // LoadedCommon gets the form config chosen in the constructor; on failure the window
            // closes before any control is initialised.
            if( !LoadedCommon( this.m_cfgForm ) )
            {
                this.Close();
                return;
            }

            // The three make-order export buttons are visible only when AddonJejoPro is on, the
            // screen is in sale mode and Belnenor is off; every other combination collapses them.
            if(GVar.ConfigDB.AddonJejoPro)
            {
                if( this.m_bizMode == BizMode.SALE)
                {
                    if (GVar.ConfigDB.AddonBelnenor)    //외주 발주버튼 미표시
                    {
                        this.btnExportToMakeRequestAll.Visibility = Visibility.Collapsed;
                        this.btnExportToMakePlanAll.Visibility = Visibility.Collapsed;
                        this.btnExportToMakeOrdAll.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.btnExportToMakeRequestAll.Visibility = Visibility.Visible;
                        this.btnExportToMakePlanAll.Visibility = Visibility.Visible;
                        this.btnExportToMakeOrdAll.Visibility = Visibility.Visible;
                    }                    
                }
                else
                {
                    this.btnExportToMakeRequestAll.Visibility = Visibility.Collapsed;
                    this.btnExportToMakePlanAll.Visibility = Visibility.Collapsed;
                    this.btnExportToMakeOrdAll.Visibility = Visibility.Collapsed;
                }                
            }
            else
            {
                this.btnExportToMakeRequestAll.Visibility = Visibility.Collapsed;
                this.btnExportToMakePlanAll.Visibility = Visibility.Collapsed;
                this.btnExportToMakeOrdAll.Visibility = Visibility.Collapsed;
            }

            //해상물류 묶기 미리 설정해 둠
            m_bAllalorOptionYn

                = GVar.ConfigDB.AddonAllalor;
            // The cached flag drives the office and store-house docks, attachment, invoice and
            // extra field docks, the inventory-move button, and the swap from the rate field to
            // the email field.
            if( m_bAllalorOptionYn ) // 해상물류인 경우
            {
                this.dckOfficeOut.Visibility = System.Windows.Visibility.Visible;
                this.dckOfficeIn.Visibility = System.Windows.Visibility.Visible;

                this.btnInvnMoveWork.Visibility = System.Windows.Visibility.Visible;

                dck_Attachment_moto.Visibility = System.Windows.Visibility.Visible;

                dpAllalor_Invoiceno.Visibility = System.Windows.Visibility.Visible;

                dck_Addfield1_moto.Visibility = System.Windows.Visibility.Visible;
                dck_Addfield2_moto.Visibility = System.Windows.Visibility.Visible;

                // Each office combo is filled and its login-office selection set before the
                // matching store-house combo is filled, because that fill parses the office
                // combo's SelectedValue as an int; an empty or non-numeric selection would throw.
                J3Main.Modules.FillComboBoxUtil.Fill( this.cmbOffice_in, J3Main.DbObject.OfficesTable.GetFillComboBoxData( false, 0, "" ), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode );
                J3Main.Modules.FillComboBoxUtil.Fill( this.cmbStoreHouses_in , J3Main.DbObject.StoreHousesTable.GetFillComboBoxData( int.Parse( this.cmbOffice_in.SelectedValue.ToString() ), "" ), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, null );

                J3Main.Modules.FillComboBoxUtil.Fill( this.cmbOffice_out , J3Main.DbObject.OfficesTable.GetFillComboBoxData( false, 0, "" ), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode );
                J3Main.Modules.FillComboBoxUtil.Fill( this.cmbStoreHouses_out, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData( int.Parse( this.cmbOffice_out.SelectedValue.ToString() ), "" ), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, null );

                //DEV-3986 환율 숨김, 이메일 항목 표출
                this.dckRate.Visibility = Visibility.Collapsed;
                this.dckEmail.Visibility = Visibility.Visible;
            }
            else
            {
                // This branch does not touch the two additional-field docks or the rate and email
                // docks, so they keep their markup visibility.
                this.dckOfficeOut.Visibility = System.Windows.Visibility.Collapsed;
                this.dckOfficeIn.Visibility = System.Windows.Visibility.Collapsed;

                this.btnInvnMoveWork.Visibility = System.Windows.Visibility.Collapsed;

                dck_Attachment_moto.Visibility = System.Windows.Visibility.Collapsed;

                dpAllalor_Invoiceno.Visibility = System.Windows.Visibility.Collapsed;
            }

            // No else branch: without AddonCp2201Yn these three controls keep their markup
            // visibility.
            if( GVar.ConfigDB.AddonCp2201Yn )
            {
                this.dck_Dealtime       .Visibility = System.Windows.Visibility.Visible;
                this.cmbCp_combobigo    .Visibility = System.Windows.Visibility.Visible;
                this.dpCp_del_status    .Visibility = System.Windows.Visibility.Visible;
            }

            // 사용자 코드내역컬럼 설정
            if( GVar.Db.DbUser == "custuser01" || GVar.Db.DbUser == "custuser02" || GVar.Db.DbUser == "custuser03" )
            {
                ( this.dataGrid1.Columns[ "jqty_qty"     ] as GridColumn ).ShowInColumnChooser = true;
                ( this.dataGrid1.Columns[ "jqty_pce_qty" ] as GridColumn ).ShowInColumnChooser = true;
                ( this.dataGrid1.Columns[ "jqty_box_qty" ] as GridColumn ).ShowInColumnChooser = true;
            }

            // 사용자 코드내역컬럼 설정
            if( GVar.Db.DbUser == "custuser04" || GVar.Db.DbUser == "custuser05" || GVar.Db.DbUser == "custuser06" )
            {
                // Store-house place handling is switched on only for the listed database users.
                this.m_bUseStoreHousePlace = true;
            }


            // Controls and grid columns are set up before the data load, so RefreshDataTable fills
            // an initialised grid.
            if( !InitControls() )
            {
                this.Close();
                return;
            }

            // The constructor's index is moved into a local and MasterIndex is reset to -1, so the
            // load starts with no current index on the screen.
            int iMasterIndex = this.MasterIndex;
            this.MasterIndex = -1;

            if( !RefreshDataTable( iMasterIndex, false ) )
            {
                this.Close();
                return;
            }

            // The quick-return accept button needs the listed database user, sale mode and the
            // view-or-use permission on QuickOrderReturnAcceptWindow.
            if( GVar.Db.DbUser == "custuser07" || GVar.Db.DbUser == "custuser08" )
            {
                if( m_bizMode == BizMode.SALE
                    && GVar.Auth.GetValue( "QuickOrderReturnAcceptWindow" , AuthorityType.VIEW_OR_USE, false, true ) )
                {
                    btnReturnAccept.Visibility = Visibility.Visible;

                    // The stored setting defaults to "False" and is compared as a string with
                    // true.ToString(), so only the exact value "True" opens the unapproved returns
                    // automatically.
                    if( GMod.GetUserConfig( "QuickOrderReturnAcceptWindow" , 1 ).GetValue( "발주퀵반품_미승인내역자동화면띄우기" , false.ToString() ) == true.ToString() )
                        LoadQuickOrderReturn();
                }
            }
        }

        #region 컨트롤 초기화

        
        /// <summary>
        /// Returns false only when the biz mode is neither BUY nor SALE, after showing a message;
        /// every other path ends at the final return true.
        /// </summary>
        private bool InitControls()
        {

            //--- 최대길이(MaxLength) 
            this.txtRemarks           .MaxLength =500;
            // Length limits cap what users can type; the telephone numbers are limited to 20
            // characters to match the database check, as noted.
            this.txtConsigneeAddrM    .MaxLength =150;
            this.txtConsigneeAddrD    .MaxLength =100;
            this.txtConsigneeTelno.MaxLength = 20; //UI최대길이,DB검사가 20 맞지 않아 변경
            this.txtConsigneeHpno.MaxLength = 20; //UI최대길이,DB검사가 20 맞지 않아 변경
            this.txtTrackingNumber.MaxLength = 50; //송장번호최대길이
            
            this.txtTransportMsg.MaxLength =  100;
            // For the listed database users, the transport message limit is raised from 100 to 500
            // characters.
            if( GVar.Db.DbUser == "custuser09" || GVar.Db.DbUser == "custuser10" )
            {
                this.txtTransportMsg      .MaxLength =  500;
            }
            
            if( GVar.ConfigDB.AddonAllalor )
            {
                this.txtAttachment_moto .MaxLength = 100;
                this.txtInvoiceno_moto  .MaxLength = 100;
            }

            if( GVar.ConfigDB.AddonCp2201Yn )
            {
                this.txtDealtime        .MaxLength = 5;
            }

            // The print-status panel appears only on sale screens with AddonWeblink.
            if( this.m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonWeblink )
            {
                this.pnlPrintYn.Visibility = System.Windows.Visibility.Visible;
            }

            // AddonToolSmart hides the copy button in both modes, but shows its own panel and the
            // receipt print button only on sale screens.
            if( GVar.ConfigDB.AddonToolSmart )
            {
                this.btnCopy.Visibility = Visibility.Collapsed; //복사버튼 숨기기

                if( m_bizMode == BizMode.SALE )
                {
                    this.pnlToolSmart.Visibility = Visibility.Visible;
                    btnReciptPrint.Visibility = Visibility.Visible;
                }
            }

            // The link button's icon and caption follow the mode: sale screens link to sale
            // registration and buy screens to purchase registration. Without AddonWeblink the
            // button is collapsed.
            if( GVar.ConfigDB.AddonWeblink )
            {
                if ( m_bizMode == BizMode.SALE )
                {
                    this.ImgSaleLink.Source = new BitmapImage( new Uri( "/Images/매출등록_32.png", UriKind.Relative ) );
                    this.txtSaleLink.Text = J3Main.Properties.Resources.Str00542; //매출등록
                }
                else
                {
                    this.ImgSaleLink.Source = new BitmapImage( new Uri( "/Images/매입등록_32.png", UriKind.Relative ) );
                    this.txtSaleLink.Text = J3Main.Properties.Resources.Str00771; //매입등록
                }

                this.dpEmployee_Delivery.Visibility = Visibility.Visible;
                this.dpEmployee_Vehicle.Visibility = Visibility.Visible;

                // Users flagged with the weblink limit see the delivery employee field but cannot
                // change it.
                if( GVar.LoginUser.IsWeblinkLimitYn )
                {
                    this.dpEmployee_Delivery.IsEnabled = false;
                }
            }
            else
            {
                this.btnSaleLink.Visibility = Visibility.Collapsed;
            }

            // The expander state is saved as text; only the exact string "True" expands it, and
            // the default "False" leaves it collapsed.
            this.expander1.IsExpanded = m_cfgForm.GetValue( "expander1.IsExpanded", "False" ) == "True";
            J3Main.Modules.ControlsUtil.SetExpanderTabStopFalse( this.expander1 );

            // Background colour follows the screen variant: domestic buy uses BUY, foreign buy
            // uses BOTH, Belnenor door uses BUY, Belnenor frame uses BOTH, and other sale screens
            // use SALE.
            switch( this.m_bizMode )
            {
                case BizMode.BUY:
                    if( GVar.ConfigDB.AddonAllalor )
                    {
                        if( this.m_iAllalorType == 0 ) // 국내인 경우
                        {
                            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground( backPanel, BizMode.BUY, true );
                        }
                        else
                        {
                            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground( backPanel, BizMode.BOTH, true );
                        }
                    }
                    else
                    {
                        J3Main.Modules.ControlsUtil.SetDocumentPanelBackground( backPanel, BizMode.BUY, true );
                    }

                    lblBalanceCaption.Content = J3Main.Properties.Resources.Str03209;   // 발주잉여금
                    this.txtPayCaption.Text = J3Main.Properties.Resources.Str00804;   // 발주금액

                    this.btnExportToBuyOrder.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case BizMode.SALE:

                    // A Belnenor type above 2 matches neither inner branch, so no background is
                    // set and the three Belnenor fields stay hidden.
                    if( GVar.ConfigDB.AddonBelnenor && m_iBelnenorType > 0 )
                    {
                        if( m_iBelnenorType == 1 ) // 문짝인 경우
                        {
                            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground( backPanel, BizMode.BUY, true );

                            dpBelnenor_DocNo  .Visibility = Visibility.Visible;
                            dpBelnenor_CustNm .Visibility = Visibility.Visible;
                            dpBelnenor_Addr   .Visibility = Visibility.Visible;
                        }
                        else if( m_iBelnenorType == 2 ) // 문틀인 경우
                        {
                            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground( backPanel, BizMode.BOTH , true);

                            dpBelnenor_DocNo  .Visibility = Visibility.Visible;
                            dpBelnenor_CustNm .Visibility = Visibility.Visible;
                            dpBelnenor_Addr   .Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        J3Main.Modules.ControlsUtil.SetDocumentPanelBackground( backPanel, BizMode.SALE, true );
                    }

                    if ( GVar.ConfigDB.AddonAllalor )
                    {
                        this.btnTransInvoice.Visibility = Visibility.Visible;
                    }
                    this.btnSendEmail.Visibility = System.Windows.Visibility.Collapsed;

                    // 발주 전환 설정 시 버튼 없앰
                    if( GVar.ConfigDB.AddonAutoBuyOrder == false )
                        this.btnExportToBuyOrder.Visibility = System.Windows.Visibility.Collapsed;

                    break;
                default:
                    // Unsupported modes show the message with the mode name and make InitControls
                    // return false, which closes the window.
                    MessageBox.Show( J3Main.Properties.Resources.Str04210 + this.m_bizMode.ToString() + ")" );
                    return false;
            }

            // The main customer finder searches in the screen's own mode and may add new
            // customers; the second finder searches both modes without that flag. Customer type is
            // passed to both only when AddonAllalor is on.
            CustomersFindWindow.Params custParms = new CustomersFindWindow.Params("");
            custParms.BizMode = this.m_bizMode;
            custParms.IsAllowAddNew = true;
            if( GVar.ConfigDB.AddonAllalor )
            {
                custParms.iCustType = m_iCustType;
            }
            this.fbCustomer .Parms = custParms;

            CustomersFindWindow.Params custBothParms = new CustomersFindWindow.Params("");
            custBothParms.BizMode = BizMode.BOTH;
            if( GVar.ConfigDB.AddonAllalor )
            {
                custBothParms.iCustType = m_iCustType;
            }
            this.fbCustomer2.Parms = custBothParms;

            // Without project management, the project panel collapses and the customer panel spans
            // three columns to take its space; otherwise the project finder allows new entries and
            // requires a customer search.
            if( GVar.ConfigDB.AddonProjectManage == false )
            {
                pnlProject.Visibility = System.Windows.Visibility.Collapsed;
                pnlCustomer.SetValue( Grid.ColumnSpanProperty, 3 );
            }
            else
            {
                ProjectFindWindow.Params projectParms = new ProjectFindWindow.Params("");
                projectParms.IsAllowAddNew = true;
                projectParms.IsMustCustomerSearch = true;
                this.fbProject.Parms = projectParms;
            }

            // Columns are created by InitSpread before InitFormConfig applies the stored
            // configuration, and the visibility changes below assume both have run.
            InitSpread( this.dataGrid1 );
            InitFormConfig(true);

            //--- 원가 보기 권한 제한
            if (! GVar.Auth.IsShowBuyPrice)
            {
                // On buy screens, users without buy-price permission lose every price and amount
                // column and the totals. Hidden, rather than Collapsed, keeps the totals' layout
                // space. The buyprice column is hidden in both modes.
                if(this.m_bizMode == BizMode.BUY)
                {
                    dataGrid1.SetColumnHidden("price", true);
                    dataGrid1.SetColumnHidden("sup_amt", true);
                    dataGrid1.SetColumnHidden("vat", true);
                    dataGrid1.SetColumnHidden("dc", true);
                    dataGrid1.SetColumnHidden("tot_amt", true);
                    if( GVar.ConfigDB.AddonBoxPrice ) // 박스단가를 가지고 있는 업체인 경우에만
                    {
                        dataGrid1.SetColumnHidden( "box_price", true );
                    }

                    this.txtTotSupl.Visibility = Visibility.Hidden;
                    this.txtTotVat.Visibility = Visibility.Hidden;
                    this.txtTotDc.Visibility = Visibility.Hidden;
                    this.txtTotAmt.Visibility = Visibility.Hidden;
                    this.txtBalance.Visibility = Visibility.Hidden;

                    //DEV-4472 원가보기 문구 수정
                    MjWpfForms.FloatMsg.Show( J3Main.Properties.Resources.Str04213 , this ); //원가정보 보기 권한이 없으므로 SKIP!
                }

                dataGrid1.SetColumnHidden( "buyprice", true );
            }

            // Multi-print and weblink registration print are offered only on sale screens with
            // AddonWeblink.
            if(this.m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonWeblink)
            {
                this.btnMultiPrint.Visibility = System.Windows.Visibility.Visible;
                this.btnWeblinkRegPrint.Visibility = System.Windows.Visibility.Visible;     // DEV-4038 추가
            }

            // With AddonAllalor, buy screens swap the normal print button for the two order-draft
            // buttons, and sale screens keep print and add the proforma and commercial buttons;
            // without it all four extra buttons collapse.
            if( GVar.ConfigDB.AddonAllalor )
            {
                if( this.m_bizMode == BizMode.BUY ) // 구매인 경우
                {
                    this.btnPrint.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnAllalorOrderDraft.Visibility = System.Windows.Visibility.Visible;
                    this.btnAllalorOrderDraft_New.Visibility = System.Windows.Visibility.Visible;
                    this.btnAllalorProforma.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnAllalorCommercial.Visibility = System.Windows.Visibility.Collapsed;
                }
                else // 판매인 경우
                {
                    this.btnPrint.Visibility = System.Windows.Visibility.Visible;
                    this.btnAllalorOrderDraft.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnAllalorOrderDraft_New.Visibility = System.Windows.Visibility.Collapsed;
                    this.btnAllalorProforma.Visibility = System.Windows.Visibility.Visible;
                    this.btnAllalorCommercial.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                this.btnAllalorOrderDraft.Visibility = System.Windows.Visibility.Collapsed;
                this.btnAllalorOrderDraft_New.Visibility = System.Windows.Visibility.Collapsed;
                this.btnAllalorProforma.Visibility = System.Windows.Visibility.Collapsed;
                this.btnAllalorCommercial.Visibility = System.Windows.Visibility.Collapsed;
            }

            if( GVar.ConfigDB.AddonDeliveryilogen)
            {
                btnPrint_ilogen.Visibility = Visibility.Collapsed;
                btnEdi_ilogen.Visibility = Visibility.Collapsed;
            }
            else
            {
                btnPrint_ilogen.Visibility = Visibility.Collapsed;
                btnEdi_ilogen.Visibility = Visibility.Collapsed;
            }


            // With AddonMarsaYn, the copy button's caption names the opposite mode as the target;
            // the default branch cannot be reached because unsupported modes have already returned
            // above.
            if ( GVar.ConfigDB.AddonMarsaYn )
            {
                btnCopyData.Visibility = Visibility.Visible;

                switch ( this.m_bizMode )
                {
                    case BizMode.BUY:
                        this.txtCopyData.Text = "수주로 복사";
                        break;
                    case BizMode.SALE:
                        this.txtCopyData.Text = "발주로 복사";
                        break;
                    default:
                        MessageBox.Show( J3Main.Properties.Resources.Str04210 + this.m_bizMode.ToString() + ")" );
                        return false;
                }
            }

            // The estimate-save button is added only on sale screens with AddonCp2201Yn.
            if ( GVar.ConfigDB.AddonCp2201Yn && m_bizMode == BizMode.SALE ) // 청구버튼 생김(매출)
            {
                this.btnEstimateSave.Visibility = Visibility.Visible;
            }

            if( GVar.License.RegisterID == "custuser11" || GVar.License.RegisterID == "custuser12"
            )
            {
                if( m_bizMode == BizMode.SALE )
                {
                    // m_bTalderio815Yn is set only here, for the listed register IDs on sale screens,
                    // and it controls whether cbmCode2 is shown.
                    m_bTalderio815Yn = true;
                }
            }

            if ( m_bTalderio815Yn )
            {
                cbmCode2.Visibility = Visibility.Visible;
            }
            else
            {
                cbmCode2.Visibility = Visibility.Collapsed;
            }

            // DEV-4272 인쇄순서 불러오기
            m_helper.LoadSettingComboBoxIndex( cmbSort, "수주인쇄순서", "0", null );

            // DEV-2387 업체별 buy_code 표시 유무
            if ( !GVar.Auth.IsVisibleCustBuyInfo )
            {
                // Per-customer buy names are hidden unless the user may see customer buy info.
                dataGrid1.SetColumnHidden( "cust_buy_name", true );
            }

            // DEV-3843 수익율 보기 권한이 없으면 숨김처리
            switch ( m_bizMode )
            {
                // Buy screens always hide the profit-rate column; sale screens hide it only for
                // users without buy-price permission.
                case BizMode.BUY:
                    dataGrid1.SetColumnHidden( "buy_profit_rate", true );
                    break;
                case BizMode.SALE:
                    if ( !GVar.Auth.IsShowBuyPrice )
                    {
                        dataGrid1.SetColumnHidden( "buy_profit_rate", true ); 
                    }
                    break;
            }

            // Under AddonGoldentr, the total-weight label is relabelled as the overall weight.
            if ( GVar.ConfigDB.AddonGoldentr )
            {
                lblTotWtLabel.Content = "전체무게:";
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // Copy gives this screen its own error table with the shared empty table's
                // structure, so rows added here stay local.
                m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            }

            //DEV-3974
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // AddonChltmdans shows the transfer and manual sale-request buttons, creates its
                // own empty error table, replacing the one made for AddonAllalor, and creates the
                // sale-request table object.
                btnTransOrder.Visibility = Visibility.Visible;
                btnSaleReq_Manual.Visibility = Visibility.Visible;
                m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
                m_dbSaleReq     = new SaleRequestTable( GVar.Db );
            }

            return true;
        }

        #endregion

    }
}
