/*
 * Shows one online-shop order fetched through the ModGodo5 helper: order-level fields go into text
 * boxes and every detail row into a grid. A caller must set m_sOrdNo, m_sPartner_key and
 * m_sApi_key before the window loads, because Window_Loaded fetches with them. Loading runs the
 * common window setup, then LoadDataTable, InitSpread and RefreshData, and closes the window if
 * any step fails. For three database users, btnSaleLink hands the fetched table to the owner's
 * Godo5OrderManageUC screen through Trans and then closes.
 */
#pragma warning disable 1591

namespace J3Main {
    
    
    /// <summary>
    /// Godo5OrderSaveWindow
    /// </summary>
    public partial class Godo5OrderSaveWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        #region 필드

        /// <summary>
        /// Fetched order data, null until LoadDataTable succeeds; row 0 feeds the header text boxes
        /// and all rows feed the grid.
        /// </summary>
        public System.Data.DataTable m_dtTable;
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings are looked up by the form config's ID, so m_cfgForm must be assigned
        /// first.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Owner screen, passed back to MdiChildShow when rows are handed over.
        /// </summary>
        MdiChildCommon m_Owner;

        /// <summary>
        /// Set by the caller before showing the window; LoadDataTable passes these three values to
        /// the fetch.
        /// </summary>
        public string m_sOrdNo { get; set; }
        public string m_sPartner_key { get; set; }
        public string m_sApi_key { get; set; }

        #endregion

        #region Godo5OrderSaveWindow (생성자)
        public Godo5OrderSaveWindow(MdiChildCommon _Owner) {
            this.InitializeComponent();

            // 폼기본 세팅
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = null;

            m_Owner = _Owner;


        }
        #endregion

        #region Window_Loaded (폼로드 이벤트)
        /// <summary>
        /// Any failing step closes the window. InitSpread runs before RefreshData so column number
        /// formats are in place before the table is bound.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            // 폼로드 - 윈도우기본작업
            if(! GMod.WindowLoadedCommon(this, m_cfgForm)) {
                this.Close();
                return;
            }

            // SET. - LoadDataTable
            if(! LoadDataTable()) {
                this.Close();
                return;
            };

            // SET. - 그리드 초기화
            InitSpread();

            // SET. - RefreshData
            if(! RefreshData()) {
                this.Close();
                return;
            };

        }
        #endregion

        #region InitSpread (스프레드 초기화)
        private void InitSpread() {
            // Applies the saved grid layout in view style; the number columns after it use
            // quantity decimals for counts and amount decimals for prices and discounts.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("detail_goodsCnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("detail_goodsPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("detail_optionPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("detail_goodsDcPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("detail_memberDcPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("detail_memberOverlapDcPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("detail_couponGoodsDcPrice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("detail_enuri", GVar.ConfigDB.OptAmtDecNum);

            // Only these three database users see the editable quantity column and the link
            // button. For other users the column is hidden and the button's visibility is not
            // changed here.
            if (GVar.Db.DbUser == "shopuser1" || GVar.Db.DbUser == "shopuser1b" || GVar.Db.DbUser == "shopuser2")
            {
                dataGrid1.SetColumnHidden("detail_goodsCnt_edit", false);
                dataGrid1.SetColumnTypeNumber("detail_goodsCnt_edit", GVar.ConfigDB.OptQtyDecNum);

                this.btnSaleLink.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                dataGrid1.SetColumnHidden("detail_goodsCnt_edit", true);
            }

        }
        #endregion

        #region Window_Closing (폼닫을때 이벤트)
        /// <summary>
        /// Saves the window state and then the grid's column layout, so later opens restore them.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // 폼닫기 - 윈도우기본작업
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region Window_PreviewKeyDown (폼키다운)
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if((e.Key == System.Windows.Input.Key.F2) && (System.Windows.Input.ModifierKeys.Control == e.KeyboardDevice.Modifiers)) {
            }
        }
        #endregion

        #region Window_ContentRendered (폼표시후 이벤트)
        private void Window_ContentRendered(object sender, System.EventArgs e) {
            // WPF raises ContentRendered after Loaded, so this registration check runs after the
            // fetch has already happened. If it fails, a message is shown and the window closes.
            if(!J3Main.BaseClasses.ModGodo5.CheckApiYn()) {
                System.Windows.MessageBox.Show("고도몰5 사이트가 등록되지 않았습니다." + "\n" + "\n" + "환경설정 [일반>1-9.기타>고도몰5관련설정]에 사이트를 등록하여 주십시오.", J3Main.Properties.Resources.Str01055);
                this.Close();
                return;
            }
        }
        #endregion

        #region LoadDataTable (데이터테이블 로드)
        /// <summary>
        /// Disposes any earlier table, then fetches again by order number with the seven remaining
        /// filters left blank. Returns false when the fetch yields null, which makes Window_Loaded
        /// close the window.
        /// </summary>
        private bool LoadDataTable() {
            // SET. - 이전 포인터 제거
            m_dtTable?.Dispose();

            // 기간에 대한 값 Y라고 다 뽑는게 아니라서 빈값으로 처리함
            m_dtTable = J3Main.BaseClasses.ModGodo5.GodoOrderSearchDetail(m_sPartner_key, m_sApi_key, m_sOrdNo, "", "", "", "", "", "", "", true);

            if(m_dtTable == null) {
                return false;
            }

            return true;
        }
        #endregion

        #region RefreshData (데이터 리프레시)
        private bool RefreshData() {
            // With zero rows the text boxes keep their current text and the grid is still bound to
            // the empty table. This method never returns false.
            if(m_dtTable.Rows.Count > 0) {
                System.Data.DataRow drM = m_dtTable.Rows[0];

                // Order-level values are read from the first row only; a DBNull cell shows as an
                // empty string.
                txtorderNo.Text = drM["orderNo"].ToString();
                txtorderStatusNm.Text = drM["orderStatusNm"].ToString();
                txtorderChannelFlNm.Text = drM["orderChannelFlNm"].ToString();
                txtorderGoodsNm.Text = drM["orderGoodsNm"].ToString();
                txtorderGoodsCnt.Text = drM["orderGoodsCnt"].ToString();
                txtsettlePrice.Text = drM["settlePrice"].ToString();
                txttaxSupplyPrice.Text = drM["taxSupplyPrice"].ToString();
                txttaxVatPrice.Text = drM["taxVatPrice"].ToString();
                txttaxFreePrice.Text = drM["taxFreePrice"].ToString();
                txtuseMileage.Text = drM["useMileage"].ToString();
                txtuseDeposit.Text = drM["useDeposit"].ToString();
                txttotalGoodsPrice.Text = drM["totalGoodsPrice"].ToString();
                txttotalDeliveryCharge.Text = drM["totalDeliveryCharge"].ToString();
                txttotalGoodsDcPrice.Text = drM["totalGoodsDcPrice"].ToString();
                txttotalMemberDcPrice.Text = drM["totalMemberDcPrice"].ToString();
                txttotalMemberOverlapDcPrice.Text = drM["totalMemberOverlapDcPrice"].ToString();
                txttotalCouponGoodsDcPrice.Text = drM["totalCouponGoodsDcPrice"].ToString();
                txttotalCouponOrderDcPrice.Text = drM["totalCouponOrderDcPrice"].ToString();
                txttotalCouponDeliveryDcPrice.Text = drM["totalCouponDeliveryDcPrice"].ToString();
                txttotalMileage.Text = drM["totalMileage"].ToString();
                txttotalEnuriDcPrice.Text = drM["totalEnuriDcPrice"].ToString();
                txtpaymentDt.Text = drM["paymentDt"].ToString();
                txtinvoiceDt.Text = drM["invoiceDt"].ToString();
                txtdeliveryDt.Text = drM["deliveryDt"].ToString();
                txtdeliveryCompleteDt.Text = drM["deliveryCompleteDt"].ToString();
                txtfinishDt.Text = drM["finishDt"].ToString();
                txtcancelDt.Text = drM["cancelDt"].ToString();
                txtorderName.Text = drM["orderName"].ToString();
                txtorderInfoEmail.Text = drM["orderInfoEmail"].ToString();
                txtorderPhone.Text = drM["orderPhone"].ToString();
                txtorderCellPhone.Text = drM["orderCellPhone"].ToString();
                txtorderZipcode.Text = drM["orderZipcode"].ToString();
                txtorderZonecode.Text = drM["orderZonecode"].ToString();
                txtorderAddress.Text = drM["orderAddress"].ToString();
                txtorderAddressSub.Text = drM["orderAddressSub"].ToString();
                txtreceiverName.Text = drM["receiverName"].ToString();
                txtreceiverPhone.Text = drM["receiverPhone"].ToString();
                txtreceiverCellPhone.Text = drM["receiverCellPhone"].ToString();
                txtreceiverZipcode.Text = drM["receiverZipcode"].ToString();
                txtreceiverZonecode.Text = drM["receiverZonecode"].ToString();
                txtreceiverAddress.Text = drM["receiverAddress"].ToString();
                txtreceiverAddressSub.Text = drM["receiverAddressSub"].ToString();
                txtdeliveryFixFl.Text = drM["deliveryFixFl"].ToString();
                txtdeliveryCollectFl.Text = drM["deliveryCollectFl"].ToString();
                txtorderMemo.Text = drM["orderMemo"].ToString();
            }


            // 그리드 리프레시
            dataGrid1.ItemsSource = m_dtTable;

            // Always true, so the failure branch in Window_Loaded for this step is never taken.
            return true;
        }
        #endregion

        private void btnSaleLink_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Requires input authority on this form; without it the click does nothing.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.INPUT, false, true, true)) return;
            if (m_dtTable == null) return;
            if (m_dtTable.Rows.Count == 0) return;

            // Commits pending grid edits, such as edited quantities, so every row is in the
            // Unchanged state before the table is handed over.
            m_dtTable.AcceptChanges();

            // Opens or activates the owner's screen. Rows are passed to Trans only when the
            // returned screen is a Godo5OrderManageUC.
            if (((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(m_Owner, false, true) is Godo5OrderManageUC Obj)//처리창 호출하고 가져옴
            {
                Obj.Trans(true, m_dtTable);//하단 더블클릭 이벤트
            }

            // Closes even when the returned screen was not a Godo5OrderManageUC and no rows were
            // passed.
            this.Close();
        }
    }
}

#pragma warning restore 1591
