/*
 * Shows the detail of one marketplace order, choosing its panels, grid and data source by
 * m_iSite_key, which is handled for the values 1, 3 and 6. The caller sets the public properties
 * (above all m_iSite_key, m_sOrdNo, m_iOm_Key and m_dtMainRow) before the window loads, because
 * Window_Loaded reads them straight away. On load the window runs the shared setup and fetches the
 * detail rows into m_dtTable through the site's API module. It then shows only that site's tab and
 * group box, formats the site's grid, fills the text boxes from m_dtMainRow and binds the grid to
 * m_dtTable. A failure at any step closes the window, and closing saves the layout of the site's
 * grid.
 */
using MjWpfControls;
using MjLib;
using System;
using System.Windows;
using J3Main.BaseClasses;
using System.Data;
using J3Main.DbObject;
using MjLib.DB;

namespace J3Main
{
    /// <summary>
    /// OMOrderSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMOrderSaveWindow : Window
    {
        /// <summary>
        /// Order number input. For site key 1 it is a comma-separated list that is split into an
        /// array, while sites 3 and 6 pass it through whole. Site 6 fails the load when it is
        /// empty, and site 3 fails when it is null or empty.
        /// </summary>
        public string m_sOrdNo { get; set; }
        public string m_sApi_key { get; set; }
        /// <summary>
        /// Selects the marketplace. Every switch in the window handles only 1, 3 and 6, and any
        /// other value does nothing in the init, refresh and closing steps.
        /// </summary>
        public int m_iSite_key { get; set; }
        /// <summary>
        /// Passed to each site's API module as its key. For site 3 it is converted to a string to
        /// fetch the key row held in dr_11st_Key.
        /// </summary>
        public int m_iOm_Key { get; set; }

        /// <summary>
        /// Header row for the order, supplied by the caller. Its column names differ by site and
        /// must match the names read in the matching RefreshSheet method.
        /// </summary>
        public System.Data.DataRow m_dtMainRow { get; set; }
        /// <summary>
        /// Detail rows bound to the site's grid. LoadDataTable disposes the previous table before
        /// replacing it.
        /// </summary>
        public DataTable m_dtTable;
        /// <summary>
        /// Form configuration from GMod. The grid configuration below is looked up by this object's
        /// ID, so it must be created first.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Each field holds the module's shared Instance. The window uses only the one that matches
        /// m_iSite_key.
        /// </summary>
        J3Main.BaseClasses.ModNaverMarketApi m_modNaverApi;
        J3Main.BaseClasses.ModCoupangWingMarketApi m_modCoupangApi;
        J3Main.BaseClasses.Mod11STMarketApi m_mod11stApi;

        /// <summary>
        /// Key row fetched for site key 3 in LoadDataTable. Its "key2" column is the first argument
        /// of the detail search.
        /// </summary>
        System.Data.DataRow dr_11st_Key = null;

        public OMOrderSaveWindow()
        {
            InitializeComponent();
            // The grid config depends on m_cfgForm.GetID(), so this call must come before the next
            // line.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Starts as null, so the first LoadDataTable disposes nothing. An unhandled site key
            // then leaves it null, which makes the load fail.
            m_dtTable = null;
            m_modNaverApi = ModNaverMarketApi.Instance;
            m_modCoupangApi = ModCoupangWingMarketApi.Instance;
            m_mod11stApi = Mod11STMarketApi.Instance;
        }//endcon

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The shared setup decides whether the window may open at all. A false result closes
            // it before any data is fetched.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }//endif

            // Data is fetched before the controls are built, so a failed search closes the window
            // without touching the site panels.
            if (!LoadDataTable())
            {
                Close();
                return;
            }//endif

            InitControls_Main();

            // The grid is styled and its numeric columns typed before RefreshSheet_Main sets its
            // ItemsSource.
            InitSpread_Main();

            if (!RefreshSheet_Main())
            {
                Close();
                return;
            }
            
        }//endevt

        /// <summary>
        /// Hides the tab and group box of all three sites, then shows the pair for m_iSite_key.
        /// Sites 1 and 3 also fill their combo boxes, while site 6 has none. With any other key,
        /// every panel stays hidden.
        /// </summary>
        private void InitControls_Main()
        {
            tcNaver.Visibility = System.Windows.Visibility.Hidden; gbNaver.Visibility = System.Windows.Visibility.Hidden;
            tcCoupang.Visibility = System.Windows.Visibility.Hidden; gbCoupang.Visibility = System.Windows.Visibility.Hidden;
            tc11st.Visibility = System.Windows.Visibility.Hidden; gb11st.Visibility = System.Windows.Visibility.Hidden;

            switch (m_iSite_key)
            {
                case 1:
                    tcNaver.Visibility = System.Windows.Visibility.Visible; gbNaver.Visibility = System.Windows.Visibility.Visible;
                    InitControls_Naver();
                    break;
                case 3:
                    tc11st.Visibility = System.Windows.Visibility.Visible; gb11st.Visibility = System.Windows.Visibility.Visible;
                    InitControls_11st();
                    break;
                case 6:
                    tcCoupang.Visibility = System.Windows.Visibility.Visible; gbCoupang.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }
        }
        private void InitControls_Naver()
        {
            // Items come from OmSiteKeyTable.GetGridComboBoxItems for site 1 and group 8 in the
            // database GVar.Db.
            cmbProductOrderStatus_Naver.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 1, 8);
        }//endcon
        private void InitControls_11st()
        {
            // Both combo boxes are filled for site 3, one from group 7 and one from group 8.
            cmbOrdPrdStat.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 7);
            cmbDlvCstType.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 8);
        }//endcon
        /// <summary>
        /// Only the grid of the active site is styled. The other two grids keep their defaults, and
        /// Window_Closing saves the layout of this one grid only.
        /// </summary>
        private void InitSpread_Main()
        {
            switch (m_iSite_key)
            {
                case 1:
                    InitSpread_Naver();
                    break;
                case 3:
                    InitSpread_11st();
                    break;
                case 6:
                    InitSpread_Coupang();
                    break;
                default:
                    break;
            }
        }
        private void InitSpread_Naver()
        {
            // SetMjStyle applies m_cfgGrid in VIEW style. Each SetColumnTypeNumber then sets a
            // column's decimal places from GVar.ConfigDB, with quantity, price and amount each
            // having their own setting.
            dataGrid_Naver.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_Naver.SetColumnTypeNumber("p_quantity", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Naver.SetColumnTypeNumber("p_unitPrice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_Naver.SetColumnTypeNumber("p_totalProductAmount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Naver.SetColumnTypeNumber("p_productDiscountAmount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Naver.SetColumnTypeNumber("p_sellerBurdenDiscountAmount", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Naver.SetColumnTypeNumber("p_sellerBurdenStoreDiscountAmount", GVar.ConfigDB.OptAmtDecNum);
        }//endcon
        private void InitSpread_Coupang()
        {
            dataGrid_Coupang.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_Coupang.SetColumnTypeNumber("shippingCount", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Coupang.SetColumnTypeNumber("cancelCount", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Coupang.SetColumnTypeNumber("holdCountForCancel", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Coupang.SetColumnTypeNumber("salesPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Coupang.SetColumnTypeNumber("orderPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Coupang.SetColumnTypeNumber("discountPrice", GVar.ConfigDB.OptAmtDecNum);
        }//endcon
        private void InitSpread_11st()
        {
            dataGrid_11st.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_11st.SetColumnTypeNumber("ordQty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_11st.SetColumnTypeNumber("selPrc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_11st.SetColumnTypeNumber("ordOptWonStl", GVar.ConfigDB.OptAmtDecNum);        
            dataGrid_11st.SetColumnTypeNumber("ordAmt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_11st.SetColumnTypeNumber("DscPrc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_11st.SetColumnTypeNumber("lstTmallDscPrc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_11st.SetColumnTypeNumber("lstSellerDscPrc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_11st.SetColumnTypeNumber("ordPayAmt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_11st.SetColumnTypeNumber("dlvCst", GVar.ConfigDB.OptAmtDecNum);
        }//endcon
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The shared closing step runs first, then the layout of whichever grid m_iSite_key
            // selected is saved.
            GMod.WindowClosingCommon(this, m_cfgForm);
            switch (m_iSite_key)
            {
                case 1:
                    dataGrid_Naver.MjSaveLayout();
                    break;
                case 3:
                    dataGrid_11st.MjSaveLayout();
                    break;
                case 6:
                    dataGrid_Coupang.MjSaveLayout();
                    break;
                default:
                    break;
            }
            
        }//endevt

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F2)
            {
                var kb = e.KeyboardDevice;
                var ctl = System.Windows.Input.ModifierKeys.Control;

                if (0 != (kb.Modifiers & ctl))
                {

                }
            }
        }//endevt

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }//endevt

        /// <summary>
        /// Loads the detail rows for the current site into m_dtTable and returns false when nothing
        /// usable was loaded. The caller closes the window on false.
        /// </summary>
        private bool LoadDataTable()
        {
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }//endif

            string[] ordnos;
            switch (m_iSite_key)
            {
                case 1:
                    // For example, "A1,A2" becomes two order numbers, which are passed as an array
                    // to the search together with m_iOm_Key.
                    ordnos = m_sOrdNo.Split(',');
                    if (ordnos == null) return false;
                    m_dtTable = m_modNaverApi.NaverDetOrderSearch(GVar.Db, ordnos, false, true, m_iOm_Key,false,false);
                    break;
                case 3:
                    // The key row is fetched before the order number is checked. Its "key2" column
                    // authenticates the detail search that follows.
                    dr_11st_Key = m_mod11stApi.Set11stKeyTable(m_iOm_Key.ToString());
                    ordnos = m_sOrdNo.Split(',');
                    if (string.IsNullOrEmpty(m_sOrdNo)) return false;
                    // The whole m_sOrdNo string is sent to the search, not the split array.
                    m_dtTable = m_mod11stApi.SearchOrderDetail_Complete_Each(dr_11st_Key["key2"].ToString(), m_sOrdNo, "", "");

                    // The search result lacks these three date columns' values, so each detail row
                    // is given the header row's values. This makes them appear in every grid row.
                    if(m_dtTable != null)
                    {
                        if(m_dtTable.Rows.Count > 0)
                        {
                            foreach(DataRow row in m_dtTable.Rows)
                            {
                                row["dlvEndDt"] = m_dtMainRow["dlvEndDt"].ToString();
                                row["pocnfrmDt"] = m_dtMainRow["pocnfrmDt"].ToString();
                                row["cnTrtEndDt"] = m_dtMainRow["cnTrtEndDt"].ToString();
                            }//endfor
                        }//endif
                    }//endif
                    break;
                case 6:
                    string dtOrder = m_sOrdNo;
                    // An empty order string fails the load before the API is called.
                    if (dtOrder.Length == 0) return false;
                    m_dtTable = m_modCoupangApi.OrderSheetDetailSearch(GVar.Db, false, m_iOm_Key, dtOrder);
                    break;
                default:
                    break;
            }
            // A null table means the search failed or the site key was not handled. Either way,
            // the window will close.
            if (m_dtTable == null) return false;

            return true;
        }//endcon


        /// <summary>
        /// Dispatches to the active site's refresh. A false result makes Window_Loaded close the
        /// window, and unhandled site keys return true with nothing filled.
        /// </summary>
        private bool RefreshSheet_Main()
        {
            switch (m_iSite_key)
            {
                case 1:
                    if (!RefreshSheet_Naver()) return false;
                    break;
                case 3:
                    if (!RefreshSheet_11st()) return false;
                    break;
                case 6:
                    if (!RefreshSheet_Coupang()) return false;
                    break;
                default:
                    break;
            }
            return true;
        }//endcon
        private bool RefreshSheet_Naver()
        {
            // The header fields are filled only when a header row exists and has columns. The grid
            // is bound and true is returned either way.
            if(m_dtMainRow != null && m_dtMainRow.ItemArray.Length > 0)
            {
                DataRow r = m_dtMainRow;
                txtorderNo.Text = r["o_orderId"].ToString();
                // Status and delivery-method codes are shown through
                // OmSiteKeyTable.GetDictionaryCode, called with the site key and a group number,
                // instead of as raw values.
                txtorderStatusNm.Text = OmSiteKeyTable.GetDictionaryCode(m_iSite_key, 7,false,r["lastChangedType"].ToString());
                txtorderStatus.Text = OmSiteKeyTable.GetDictionaryCode(m_iSite_key, 14,false, r["p_placeOrderStatus"].ToString());
                txtsettlePrice.Text = r["p_totalPaymentAmount"].ToString();
                txttotalGoodsPrice.Text = r["p_totalProductAmount"].ToString();
                txttotalDeliveryCharge.Text = r["p_deliveryFeeAmount"].ToString();
                txtaddDeliveryCharge.Text = r["p_sectionDeliveryFee"].ToString();
                txttotalGoodsDcPrice.Text = r["o_orderDiscountAmount"].ToString();
                txtpaymentDt.Text = r["o_paymentDate"].ToString();
                txtpaymentMethod.Text = r["o_paymentMeans"].ToString();
                txtinvoiceDt.Text = r["d_pickupDate"].ToString();
                txtdeliveryDt.Text = r["d_sendDate"].ToString();
                txtdeliveryCompleteDt.Text = r["d_deliveredDate"].ToString();
                txtfinishDt.Text = r["p_decisionDate"].ToString();
                txtcancelDt.Text = r["c_cancelCompletedDate"].ToString();
                txtorderId.Text = r["o_ordererId"].ToString();
                txtorderName.Text = r["o_ordererName"].ToString();
                txtorderPhone.Text = r["o_ordererTel"].ToString();
                txtreceiverName.Text = r["p_s_name"].ToString();
                txtreceiverPhone.Text = r["p_s_tel1"].ToString();
                txtreceiverCellPhone.Text = r["p_s_tel2"].ToString();
                txtreceiverZipcode.Text = r["p_s_zipCode"].ToString();
                txtreceiverAddress.Text = r["p_s_baseAddress"].ToString();
                txtreceiverAddressSub.Text = r["p_s_detailedAddress"].ToString();
                txtdeliveryFixFl.Text = r["p_deliveryPolicyType"].ToString();
                txtdeliveryCollectFl.Text = OmSiteKeyTable.GetDictionaryCode(m_iSite_key, 2, false, r["d_deliveryMethod"].ToString());
            }

            // The grid is bound to the table loaded by LoadDataTable, so the header fields and
            // detail rows come from different sources.
            dataGrid_Naver.ItemsSource = m_dtTable;

            return true;
        }//endcon
        private bool RefreshSheet_Coupang()
        {
            // Unlike the other two sites, a missing header row fails here, which closes the
            // window.
            if (m_dtMainRow == null || m_dtTable == null) return false;

            txtCoupangOrderId.Text = m_dtMainRow["orderId"].ToString();
            txtCoupangOrdererName.Text = m_dtMainRow["ordererName"].ToString();
            // The status goes through GetDictionaryCode with group 23. Every other field is copied
            // as text.
            txtCoupangOrderStatus.Text = OmSiteKeyTable.GetDictionaryCode(m_iSite_key, 23,false, m_dtMainRow["status"].ToString());
            txtCoupangPaidAt.Text = m_dtMainRow["paidAt"].ToString();
            txtCoupangTotalOrderPrice.Text = m_dtMainRow["totalOrderPrice"].ToString();
            txtCoupangTotalDiscountPrice.Text = m_dtMainRow["totalDiscountPrice"].ToString();
            txtCoupangTotalShippingCount.Text = m_dtMainRow["totalShippingCount"].ToString();
            txtCoupangTotalCancelCount.Text = m_dtMainRow["totalCancelCount"].ToString();
            txtCoupangTotalHoldCountForCancel.Text = m_dtMainRow["totalHoldCountForCancel"].ToString();
            txtCoupangShipmentBoxId.Text = m_dtMainRow["shipmentBoxId"].ToString();
            txtCoupangShippingPrice.Text = m_dtMainRow["shippingPrice"].ToString();
            txtCoupangRemotePrice.Text = m_dtMainRow["remotePrice"].ToString();
            txtCoupangReceiverName.Text = m_dtMainRow["receiverName"].ToString();
            txtCoupangReceiverSafeNumber.Text = m_dtMainRow["receiverSafeNumber"].ToString();
            txtCoupangReceiverNumber.Text = m_dtMainRow["receiverNumber"].ToString();
            txtCoupangReceiverPostCode.Text = m_dtMainRow["receiverPostCode"].ToString();
            txtCoupangReceiverAdd.Text = m_dtMainRow["receiverAdd"].ToString();
            txtCoupangParcelPrintMessage.Text = m_dtMainRow["parcelPrintMessage"].ToString();

            dataGrid_Coupang.ItemsSource = m_dtTable;
            return true;
        }//endcon
        private bool RefreshSheet_11st()
        {
            // Same pattern as site 1: the fields are filled only when a non-empty header row
            // exists, and the grid is always bound.
            if (m_dtMainRow != null && m_dtMainRow.ItemArray.Length > 0)
            {
                DataRow r = m_dtMainRow;
                txtordNo.Text = r["ordNo"].ToString();
                // Order status, delivery-cost type and delivery method are shown through
                // GetDictionaryCode with groups 7, 8 and 10.
                txtordPrdStat.Text = OmSiteKeyTable.GetDictionaryCode(m_iSite_key, 7, false, r["ordPrdStat"].ToString());
                txtplcodrCnfDt.Text = r["plcodrCnfDt"].ToString();
                txtordSumPayAmt.Text = r["ordSumPayAmt"].ToString();
                txtordSumAmt.Text = r["ordSumAmt"].ToString();
                txtdlvCst.Text = r["dlvCst"].ToString();
                txtbmDlvCst.Text = r["bmDlvCst"].ToString();
                // The discount shown is the seller discount plus the market discount, parsed from
                // their text values. For example, sellerDscPrc "1000" and tmallDscPrc "500" give
                // "1500". An empty column counts as zero; otherwise it must hold numeric text.
                txtDscPrc.Text = ((string.IsNullOrWhiteSpace(r["sellerDscPrc"].ToString()) ? 0 : Convert.ToDouble(r["sellerDscPrc"].ToString())) + (string.IsNullOrWhiteSpace(r["tmallDscPrc"].ToString()) ? 0 : Convert.ToDouble(r["tmallDscPrc"].ToString()))).ToString();
                txtordStlEndDt.Text = r["ordStlEndDt"].ToString();
                txtordDt.Text = r["ordDt"].ToString();
                txtsndEndDt.Text = r["sndEndDt"].ToString();
                // These three dates come from the header row, the same values LoadDataTable copied
                // into every detail row.
                txtdlvEndDt.Text = r["dlvEndDt"].ToString();
                txtpocnfrmDt.Text = r["pocnfrmDt"].ToString();
                txtcnTrtEndDt.Text = r["cnTrtEndDt"].ToString();
                txtmemID.Text = r["memID"].ToString();
                txtordNm.Text = r["ordNm"].ToString();
                txtordPrtblTel.Text = r["ordTlphnNo"].ToString();
                txtrcvrNm.Text = r["rcvrNm"].ToString();
                txtrcvrTlphn.Text = r["rcvrTlphn"].ToString();
                txtrcvrPrtblNo.Text = r["rcvrPrtblNo"].ToString();
                txtrcvrMailNo.Text = r["rcvrMailNo"].ToString();
                txtrcvrBaseAddr.Text = r["rcvrBaseAddr"].ToString();
                txtrcvrDtlsAddr.Text = r["rcvrDtlsAddr"].ToString();
                txtbmDlvCstType.Text = OmSiteKeyTable.GetDictionaryCode(m_iSite_key, 8, false, r["bmDlvCstType"].ToString());
                txtdlvMthdCd.Text = OmSiteKeyTable.GetDictionaryCode(m_iSite_key, 10, false, r["dlvMthdCd"].ToString());
            }

            // Binds the detail rows, whose three date columns were overwritten from the header row
            // during loading.
            dataGrid_11st.ItemsSource = m_dtTable;
            return true;
        }//endcon

        /// <summary>
        /// Sets label captions and chooses which of two grids and the payment-method panel are
        /// visible, for site keys 1 and 3. Keys of 0 or below return at once, and any other key
        /// falls through unchanged.
        /// </summary>
        private void SetSiteValue()
        {
            if (m_iSite_key <= 0)
            {
                return;
            }//endif

            switch (m_iSite_key)
            {
                case 1:
                    lblOrderStatus.Content = "발주상태:";
                    lblInvoiceDt.Content = "집화일자:";
                    dplPaymentMethod.Visibility = System.Windows.Visibility.Visible;
                    dataGrid_Naver.Visibility = System.Windows.Visibility.Visible;
                    dataGrid_11st.Visibility = System.Windows.Visibility.Hidden;

                    break;
                case 3:

                    lblOrderStatus.Content = "발주확인일시:";
                    lblInvoiceDt.Content = "주문일시:";
                    dplPaymentMethod.Visibility = System.Windows.Visibility.Hidden;
                    dataGrid_Naver.Visibility = System.Windows.Visibility.Hidden;
                    dataGrid_11st.Visibility = System.Windows.Visibility.Visible;
                    break;

                default:
                    break;
            }//endif

        }//endcon
    }//endclass
}//endns
