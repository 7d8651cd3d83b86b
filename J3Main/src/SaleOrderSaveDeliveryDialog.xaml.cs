/*
 * Runs a dialog that records progress on one line of a sale or purchase order and can also post
 * the delivered quantity into a sale document. The constructor stores the order keys and table
 * helpers. Window_Loaded calls InitControls, which first calls RefreshOrderInfo to load the order
 * master and detail rows that every later step reads through m_dtRowMst and m_dtRowDet. On OK,
 * IsValid checks the date, the quantity sign and the limits. ExportToSale may then find a sale
 * master through GetSaleMidx and GetSaleSameConditions, or create one, and insert one sale detail
 * row; OrderDelivery then records the delivery with the resulting sale keys. Store-house, rack and
 * rack-case combo boxes cascade when the WMS add-on is on, and the date option and the export
 * checkbox default come from per-form user settings.
 */
namespace J3Main
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    using J3Main.DbObject;
    using J3Main.Modules;

    using MjLib;
    using MjWpfControls;

    using J3Main;

    using MjWpfForms;
    using MjWpfForms.ZipCode;

    /// <summary>
    /// 주문내역에서 일부 진행을 처리하는 대화상자(판매/구매)
    /// </summary>
    public partial class SaleOrderSaveDeliveryDialog : Window
    {
        /// <summary>
        /// Per-form settings store, keyed by the class name plus the business mode so sale and buy
        /// dialogs keep separate saved options. It is read in InitControls and rdoDateTypes_Checked
        /// and saved through WindowClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm = null;
        BizMode m_bizMode;
        /// <summary>
        /// Order master key and detail sequence from the constructor; together they select the
        /// single order line this dialog works on, and m_midx alone also keys the sub-detail lookup
        /// in GetSaleMidx.
        /// </summary>
        int m_midx = -1;
        int m_seq = -1;
        /// <summary>
        /// Proceed-type radio buttons; their checked index is cast straight to OrderProceedType in
        /// btnOK_Click, and index 0 is the only case in which a sale document is exported.
        /// </summary>
        RadioButton[] m_rdoOutTypes = null;
        SaleOrderMstTable m_dbOrderMst = null;
        SaleOrderDetTable m_dbOrderDet = null;
        /// <summary>
        /// The master row is joined with the customer alias, vattype and optional columns; the
        /// detail row is joined with product pack sizes. Both stay null until RefreshOrderInfo
        /// succeeds, and most later methods read them.
        /// </summary>
        DataRow m_dtRowMst = null;
        DataRow m_dtRowDet = null;
        /// <summary>
        /// Quantity still open when the dialog loaded, computed as qty minus out_tot_qty. For
        /// example, 10 ordered with 4 already out gives 6, which becomes the default entry and is
        /// shown in the over-quantity message.
        /// </summary>
        double m_beforeRemainderQty = 0;

        /// <summary>
        /// Sequence returned by OrderDelivery for the recorded delivery; the dialog reports success
        /// only when this is greater than zero.
        /// </summary>
        public int SubDetailSeq { get; private set; }

        /// <summary>
        /// When true, IsValid accepts a zero quantity instead of rejecting it.
        /// </summary>
        public bool bZeroQty { get; set; }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_bizMode">업무모드(판매/구매)</param>
        /// <param name="_midx">판매/구매 주문 마스터 Idx</param>
        /// <param name="_seq">판매/구매 주문 상세 Seq</param>
        public SaleOrderSaveDeliveryDialog(BizMode _bizMode, int _midx, int _seq)
        {
            InitializeComponent();

            m_bizMode = _bizMode;
            m_midx = _midx;
            m_seq = _seq;

            // Both helpers are bound to the business mode, so their table names follow the sale or
            // purchase mode.
            m_dbOrderMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            m_dbOrderDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 0);

            m_rdoOutTypes = new RadioButton[] { rdoOutType1, rdoOutType2 };

            // Buy mode relabels the export checkbox and the group box; an unknown mode only shows
            // a message, and loading still continues.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    this.chkExportToSale.Content = Properties.Resources.Str04251;// "구매전표와 연결&&연동"
                    this.groupboxSale.Header = Properties.Resources.Str02084;// "구매전표정보"
                    break;
                case BizMode.SALE:
                    break;
                default:
                    MessageBox.Show(Properties.Resources.Str04250);// "BizMode is not Accord.");
                    break;
            }

            // Assigned last; the saved index is applied to these buttons later, at the end of
            // InitControls.
            m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2 };
        }

        /// <summary>
        /// 화면이 로드되었을때 실행된다.
        /// 화면을 초기화 한다 (필드, 리스트뷰 내용...)
        /// </summary>
        /// <param name="sender">param not used</param>
        /// <param name="e">param not used</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼이 화면에 그려질때 공통적으로 처리해야 하는 항목(권한체크, 폼 설정)
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                // A failed common load step closes the dialog before any order data is read.
                this.Close();
                return;
            }

            // 컨트롤 초기화
            if (InitControls() == false)
            {
                // A missing order master or detail row, already reported inside RefreshOrderInfo,
                // ends the dialog here.
                this.Close();
                return;
            }

            txtOutQty.Focus();
        }

        /// <summary>
        /// 컨트롤을 초기화 한다.
        /// 필드 내용으로 처리되는 표시되는 콤보박스(판매처구분/담당자/분류...), 출고창고 콤보박스등 아이템 초기화...)
        /// </summary>
        /// <returns>true(정상) / false(오류)</returns>
        private bool InitControls()
        {
            // Everything below reads m_dtRowMst and m_dtRowDet, so the order rows must load first.
            if (RefreshOrderInfo() == false)
            {
                return false;
            }

            // Today is only the initial date; the saved date option applied at the end of this
            // method can replace it with the delivery date.
            this.dtpDate.ToDay();
            this.txtOutQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            // Defaults the entry to the whole remaining quantity.
            this.txtOutQty.Text = m_beforeRemainderQty.ToString();

            //xml 설정-매출전표 생성여부값이 True일때
            chkExportToSale.IsChecked = m_cfgForm.GetValue("매출전표자동생성", "True") == "True";


            // Chooses the initially selected store house. With this add-on in sale mode, the
            // order's own out_stock wins when it is set; every other case falls back to the
            // logged-in user's store house. The list itself is always the store houses for the
            // order's ocode.
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    //주문에 출고창고가 있으면 해당 창고를 선택
                    bool bNotExistsStock = true;
                    if (m_dtRowMst["out_stock"] != null && m_dtRowMst["out_stock"].ToString() != "")
                    {
                        FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(System.Convert.ToInt32(m_dtRowMst["ocode"]), "s.code"), FillComboBoxUtil.TopItemType.NONE, GMod.ConvertToInt(m_dtRowMst["out_stock"].ToString()));
                        bNotExistsStock = false;
                    }

                    if (bNotExistsStock)
                    {

                        FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(System.Convert.ToInt32(m_dtRowMst["ocode"]), "s.code"), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
                    }
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(System.Convert.ToInt32(m_dtRowMst["ocode"]), "s.code"), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
                }
            }
            else // 기존방식
            {
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(System.Convert.ToInt32(m_dtRowMst["ocode"]), "s.code"), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);
            }




            // Fills rack and rack-case lists in cascade from the current store-house and rack
            // selections; their SelectionChanged handlers return early on a first selection
            // because no item was removed.
            if (GVar.ConfigDB.AddonWms)
            {
                pnlRack.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(this.cmbRack, WmsRackTable.GetFillComboBoxData(System.Convert.ToInt32(cmbStoreHouses.SelectedValue), ""), FillComboBoxUtil.TopItemType.NONE);

                pnlRackCase.Visibility = Visibility.Visible;
                FillComboBoxUtil.Fill(this.cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(System.Convert.ToInt32(cmbRack.SelectedValue), ""), FillComboBoxUtil.TopItemType.NONE);
            }




            // In sale mode a negative ordered quantity is handled as a return. With the return
            // store-house option on, the configured return store house replaces the earlier choice
            // and rack and rack case are reset to 0.
            if (m_bizMode == BizMode.SALE && System.Convert.ToDouble(m_dtRowDet["qty"]) < 0 && GVar.ConfigDB.OptReturnStoreHouseUse)
            {
                cmbStoreHouses.SelectedValue = GVar.ConfigDB.OptReturnStoreHouseCode;
                if (GVar.ConfigDB.AddonWms)
                {
                    cmbRack.SelectedValue = 0;
                    cmbRackCase.SelectedValue = 0;
                }
            }

            // 구매단가 숨김
            if (m_bizMode == BizMode.BUY)
            {
                // Hides purchase price and total from users not allowed to see buy prices;
                // RefreshOrderInfo has already put the values into these labels.
                if (!GVar.Auth.IsShowBuyPrice)
                {
                    lblOrder_Price.Visibility = System.Windows.Visibility.Hidden;
                    lblOrder_Total.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            // Restores the last date option; checking the button fires rdoDateTypes_Checked, which
            // sets the date now that m_dtRowMst is loaded.
            int iIndex = System.Convert.ToInt32(m_cfgForm.GetValue("일자옵션Index", "0"));
            ControlsUtil.SetRadioButtonCheckedIndex(m_rdoDateTypes, iIndex);

            return true;
        }

        /// <summary>
        /// Loads the order master and the one detail line, fills the read-only labels and computes
        /// m_beforeRemainderQty; returns false after a message when either row is missing.
        /// </summary>
        private bool RefreshOrderInfo()
        {
            StringBuilder sb = new StringBuilder();

            // vattype from the customer is later cast to TaxCalculateType in ExportToSale; the
            // optional columns exist only when their add-on is on, so code reading them checks the
            // same flags.
            sb.Append("SELECT s.*, c.comp_alias, c.vattype");
            if (GVar.ConfigDB.AddonModuSign)
            {
                sb.Append(", IFNULL(c.ms_doc_id, '') AS ms_doc_id");
                sb.Append(", IFNULL(c.ms_doc_status, '') AS ms_doc_status");
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                sb.Append(", c.brinelix_temp_allow");
            }

            sb.AppendFormat(" from {0} s", m_dbOrderMst.TableName);
            sb.Append(" inner join customers c on s.ccode = c.code");
            sb.AppendFormat(" where s.midx={0}", m_midx);
            m_dtRowMst = GVar.Db.GetDataRow(sb.ToString());
            if (m_dtRowMst == null)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str04254, m_midx));
                return false;
            }


            sb.Clear();
            // packqty and bowlpackqty come from the product and feed the box, bowl and piece split
            // when a partial quantity is exported.
            sb.Append("select s.*, p.packqty, p.bowlpackqty");
            sb.AppendFormat(" from {0} as s", m_dbOrderDet.TableName);
            sb.Append(" inner join product_m as p on s.pcode = p.code");
            sb.AppendFormat(" where s.midx={0} and s.seq={1}", m_midx, m_seq);
            m_dtRowDet = GVar.Db.GetDataRow(sb.ToString());
            if (m_dtRowDet == null)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str04255, m_midx, m_seq));
                return false;
            }

            this.lblOrder_CustName.Content = m_dtRowMst["comp_alias"];
            this.lblOrder_OrderDate.Content = DateTimeUtil.GetDate(m_dtRowMst["orddate"]);
            this.lblOrder_DeliveryDate.Content = DateTimeUtil.GetDate(m_dtRowMst["deliverydate"]);
            this.lblOrder_ProdName.Content = m_dtRowDet["pname"];
            this.lblOrder_ProdNorm.Content = m_dtRowDet["pnorm"];
            this.lblOrder_OrderQty.Content = ControlsUtil.GetNumComma(m_dtRowDet["qty"]);
            this.lblOrder_Price.Content = ControlsUtil.GetNumComma(m_dtRowDet["price"]);
            this.lblOrder_Total.Content = ControlsUtil.GetNumComma(m_dtRowDet["tot_amt"]);
            this.lblOrder_Remarks.Content = m_dtRowDet["remarks"];
            // For a return line, qty -5 and out_tot_qty -2 give a remainder of -3.
            m_beforeRemainderQty = System.Convert.ToDouble(m_dtRowDet["qty"]) - System.Convert.ToDouble(m_dtRowDet["out_tot_qty"]);
            this.lblOrder_RemainderQty.Content = ControlsUtil.GetNumComma(m_beforeRemainderQty);


            return true;
        }

        /// <summary>
        /// 화면이 닫기 전에 실행된다.
        /// 폼의 상태를 XML파일로 저장한다. (윈도우 위치/크기, 컨트롤의 설정내용 - 체크박스 상태/콤보박스 선택값 등)
        /// </summary>
        /// <param name="sender">param not used</param>
        /// <param name="e">param not use</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves window placement and control state into m_cfgForm.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 저장버튼 클릭시 동작한다.
        /// 폼의 유효성 검사 항목 확인후 모든 항목이 정상이면 저장을 진행한다.
        /// 저장이 정상적으로 완료되면 창닫기 동작을 진행한다.
        /// </summary>
        /// <param name="sender">param not used</param>
        /// <param name="e">param not used</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Steps run in order: validation, the optional sign-document check, the sale export,
            // then the delivery record. Any early return leaves the dialog open, and nothing after
            // that point runs.
            if (IsValid() == false) return;

            if (GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                if (m_bizMode == BizMode.SALE && !CustomersTable.CheckModuSignDoc(this.m_dtRowMst, true)) return;
            }

            // These stay 0 when no sale document is exported and are passed to OrderDelivery as 0.
            int sale_mst_seq = 0;
            int sale_det_seq = 0;
            // Export happens only with the checkbox on and proceed-type index 0; the sale rows are
            // inserted before the delivery is recorded below.
            if (this.chkExportToSale.IsChecked.Value && ControlsUtil.GetRadioButtonCheckedIndex(m_rdoOutTypes) == 0) // 완납
            {
                if (ExportToSale(out sale_mst_seq, out sale_det_seq) == false)
                {
                    return;
                }
            }

            // 저장시작
            this.SubDetailSeq = m_dbOrderDet.OrderDelivery(
                m_dtRowDet,
                this.txtOutQty.Value,
                (OrderProceedType)ControlsUtil.GetRadioButtonCheckedIndex(m_rdoOutTypes),
                this.dtpDate.DateTime,
                string.Empty, sale_mst_seq, sale_det_seq, false, true);
            // 저장 끝

            if (this.SubDetailSeq <= 0) return;

            // Setting DialogResult closes the dialog and tells the caller that the delivery was
            // saved.
            this.DialogResult = true;
        }


        /// <summary>
        /// Declared here but assigned at the end of the constructor.
        /// </summary>
        RadioButton[] m_rdoDateTypes = null;
        /// <summary>
        /// Only checks the sender type; selecting a proceed type changes nothing else on screen.
        /// </summary>
        private void rdoOutTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdo = sender as RadioButton;
            if (rdo == null) return;
        }

        /// <summary>
        /// Unchecking asks for confirmation; answering No re-checks the box, which fires the
        /// Checked handler and shows the sale group box again.
        /// </summary>
        private void chkExportToSale_Click(object sender, RoutedEventArgs e)
        {
            if (chkExportToSale.IsChecked == false)
            {
                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04253 + "\n" + "\n" + Properties.Resources.Str04256, chkExportToSale.Content), "") == MessageBoxResult.No)
                {
                    chkExportToSale.IsChecked = true;
                    return;
                }
            }
        }

        private void chkExportToSale_Checked(object sender, RoutedEventArgs e)
        {
            // The group box field can still be null if the event fires while InitializeComponent
            // is building the window.
            if (groupboxSale == null) return;

            groupboxSale.Visibility = System.Windows.Visibility.Visible;
        }

        private void chkExportToSale_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same null guard as the Checked handler; unchecking collapses the sale information
            // group.
            if (groupboxSale == null) return;

            groupboxSale.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 입력 유효성 검사 - 마감일, 진행수량, 여신한도 등을 확인한다.
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            // 전표일이 마감일 이내인가 체크
            if (dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // A date on or before the last closing date is rejected.
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04017, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
                return false;
            }

            // out_tot_qty is what earlier deliveries on this line have already consumed; the
            // checks below compare it with the ordered quantity.
            double outQty = this.txtOutQty.Value;
            double orderQty = System.Convert.ToDouble(m_dtRowDet["qty"]);
            double outTotQty = System.Convert.ToDouble(m_dtRowDet["out_tot_qty"]);

            // Zero is allowed only when the caller set bZeroQty.
            if (bZeroQty == false && outQty == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04257, "");
                txtOutQty.Focus();
                return false;
            }


            // A normal line (qty >= 0) cannot take a negative delivery, and a return line (qty <
            // 0) cannot take a positive one.
            if (orderQty >= 0 && outQty < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04296, "");
                txtOutQty.Focus();
                return false;
            }
            if (orderQty < 0 && outQty > 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04355, "");
                txtOutQty.Focus();
                return false;
            }

            // Compares magnitudes so returns work too. Ordered 10, already 4, entering 7 gives
            // |11| > 10 and is rejected; ordered -5, already -2, entering -3 gives exactly 5 and
            // passes.
            if (Math.Abs(orderQty) < Math.Abs(outTotQty + outQty))
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04356, m_beforeRemainderQty, outQty), "");
                txtOutQty.Focus();
                return false;
            }

            // BUY - IsOverCreditLimit -> in ExportToSale() 체크안함.
            if (this.m_bizMode == BizMode.SALE)
            {
                // Checks the credit limit only when a sale document will actually be created,
                // using the amount the export is about to post.
                if (this.chkExportToSale.IsChecked.Value && ControlsUtil.GetRadioButtonCheckedIndex(m_rdoOutTypes) == 0) // 완납
                {
                    double newTotAmt = 0;
                    // When outQty equals the ordered qty, tot_amt is reused as is. Otherwise the
                    // total is prorated and rounded: tot_amt 11000 over qty 10 with outQty 4 gives
                    // 11000 / 10 * 4 = 4400.
                    if (System.Convert.ToDouble(m_dtRowDet["qty"]) == outQty)
                    {
                        newTotAmt = System.Convert.ToDouble(m_dtRowDet["tot_amt"]);
                    }
                    else
                    {
                        newTotAmt = Math.Round(System.Convert.ToDouble(m_dtRowDet["tot_amt"]) / System.Convert.ToDouble(m_dtRowDet["qty"]) * outQty);
                    }
                    // A true result blocks the save; no message is shown by this method.
                    if (CustomersTable.IsOverCreditLimit(GVar.Db, System.Convert.ToInt32(m_dtRowMst["ccode"]), newTotAmt, false))
                    {
                        return false;
                    }
                }
            }


            // 반품시 체크
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    // A negative sale quantity must pass the return check for this customer and
                    // product before saving.
                    if (outQty < 0)
                    {
                        if (CustomersTable.ProdReturnCheck(m_dtRowMst["ccode"].ToString(), m_dtRowDet["pcode"].ToString(), m_dtRowDet["pname"].ToString(), outQty, 0, 0, true) == false)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }



        /// <summary>
        /// Writes the delivered quantity to a sale document by reusing a matching open sale master
        /// or inserting a new one, then inserting one detail row. Both outputs start at -1. A false
        /// result can come after a new master was already inserted, because the detail is validated
        /// and inserted afterwards.
        /// </summary>
        private bool ExportToSale(out int saleMstIndex, out int saleDetIndex)
        {
            saleMstIndex = -1;
            saleDetIndex = -1;

            // 해당 전표(입력일, 거래처, 사업장)의 같은 전표가 있는지 체크한다.
            DataRow dtRowMst = GetSaleMidx();
            // 같은 전표가 없다면 매출전표 마스터를 새로 생성한다.
            if (dtRowMst == null)
            {
                // A new master takes the date from the dialog and the customer and ocode from the
                // order, and is marked as created from an order detail.
                TableBase tb = new SaleMstTable(GVar.Db, this.m_bizMode);

                DataTable dtTemp = GVar.Db.GetEmptyDataTable(tb.TableName);
                dtRowMst = tb.GetNewRow(dtTemp);
                dtRowMst["dealdate"] = this.dtpDate.DateTime;
                dtRowMst["ccode"] = m_dtRowMst["ccode"];
                dtRowMst["ocode"] = m_dtRowMst["ocode"];
                dtRowMst["input_type"] = DataInputPath.ORDER_DETAIL_TO_SALE;

                //매출전표비고처리 - 매출비고받음
                int vSaleRemakrs = GMod.ConvertToInt(GMod.GetUserConfig("SaleOrderSaveUC_SALE", 0).GetValue("완납시전표비고처리", "0"));

                // The remarks mode is read from the sale-order form's settings in both business
                // modes. 0 copies the order remarks. Any other value writes a route label when
                // route is 1, and 2 also appends the order remarks after a space; other routes
                // copy the remarks.
                if (vSaleRemakrs == 0)
                {
                    dtRowMst["remarks"] = m_dtRowMst["remarks"];
                }
                else
                {
                    //B-1(비고에 경로표시)
                    if (GMod.ConvertToInt(m_dtRowMst["route"]) == 1)
                    {
                        string sMsg1 = string.Empty;
                        // route_online values 0 to 3 each select a fixed bracketed label; any
                        // other value leaves the label empty, so with mode 2 only a space and the
                        // remarks remain.
                        switch (GMod.ConvertToInt(m_dtRowMst["route_online"]))
                        {
                            case 0:
                                sMsg1 = "[온라인수발주 주문자료]";
                                break;

                            case 1:
                                sMsg1 = "[스마트발주 주문자료]";
                                break;

                            case 2:
                                sMsg1 = "[발주퀵(Web) 주문자료]";
                                break;

                            case 3:
                                sMsg1 = "[발주퀵(App) 주문자료]";
                                break;
                        }

                        //B-2(경로+비고)
                        if (vSaleRemakrs == 2)
                        {
                            if (m_dtRowMst["remarks"].ToString().Length > 0)
                            {
                                sMsg1 += (" " + m_dtRowMst["remarks"]?.ToString());
                            }
                        }

                        dtRowMst["remarks"] = sMsg1;
                    }
                    else
                    {
                        dtRowMst["remarks"] = m_dtRowMst["remarks"];
                    }


                }

                dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
                dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

                // Validation runs before insertion; the table's own message is shown when it has
                // one, otherwise a generic message.
                if (tb.IsValidInput(SaveMode.ADDNEW, dtRowMst) == false)
                {
                    if (tb.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(tb.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }

                if (tb.InsertRow(dtRowMst, true) == false) return false;
            }
            // Either the found master or the newly inserted one supplies midx; -1 stops the
            // export.
            saleMstIndex = System.Convert.ToInt32(dtRowMst["midx"]);
            if (saleMstIndex == -1)
            {
                return false;
            }

            // 매출전표로 출력
            TableBase tbBill = null;
            DataTable dtBill = null;
            tbBill = new SaleDetTable(GVar.Db, this.m_bizMode);
            dtBill = GVar.Db.GetEmptyDataTable(tbBill.TableName);

            double outQty = this.txtOutQty.Value;
            // Store house, and rack and rack case under WMS, come from the combo selections and
            // are written to the detail row.
            int iOutStoreHouse = (int)(this.cmbStoreHouses.SelectedValue);

            int iRackCode = 0;
            int iRackCase = 0;
            if (GVar.ConfigDB.AddonWms)
            {
                iRackCode = (int)(this.cmbRack.SelectedValue);
                iRackCase = (int)(this.cmbRackCase.SelectedValue);
            }
            // 선택한 품목 정보 를 얻어온다
            DataRow dtRow2 = tbBill.GetNewRow(dtBill);
            // These six columns are copied unchanged from the order line.
            string[] columns = new string[] { "pcode", "pname", "pnorm", "price", "remarks", "pricetype" };
            // The customer's vattype and the line's tax_type decide both the tax type stored below
            // and the amount calculation for partial quantities.
            TaxCalculateType taxCalcType = (TaxCalculateType)System.Convert.ToSByte(m_dtRowMst["vattype"]);
            TaxType taxType = (TaxType)System.Convert.ToSByte(m_dtRowDet["tax_type"]);
            for (int i = 0; i < columns.Length; i++)
            {
                dtRow2[columns[i]] = m_dtRowDet[columns[i]];

                if (columns[i] == "pricetype" && string.IsNullOrEmpty(m_dtRowDet[columns[i]].ToString()))
                {
                    m_dtRowDet[columns[i]] = "";
                }

            }

            // Box price and the other add-on columns below are copied only when their add-on flag
            // is on, since the columns depend on it.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dtRow2["box_price"] = m_dtRowDet["box_price"];
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                dtRow2["fish_qty"] = m_dtRowDet["fish_qty"];
            }

            //고도비고
            if (GVar.ConfigDB.AddonAllalor)
            {
                dtRow2["dc_bigo"] = m_dtRowDet["dc_bigo"];
            }

            // 고객사E상품비고 - 판매전표 상품 비고에 출력할 고객사E상품비고를 가져옴 (공통적용)
            if (GVar.ConfigDB.AddonCustomerProductBigo && dtRow2.Table.Columns.Contains("cust_product_bigo"))
            {
                int pcode = GMod.ConvertToInt(m_dtRowDet["pcode"]);  // 제품코드
                int ccode = GMod.ConvertToInt(m_dtRowMst["ccode"]);  // 거래처코드
                if (pcode > 0 && ccode > 0)
                {
                    string remarks = GVar.Db.ExecuteScalar(
                        String.Format("SELECT remarks FROM customer_x_product_bigo WHERE pcode = {0} AND ccode = {1} LIMIT 1", pcode, ccode)
                    );
                    dtRow2["cust_product_bigo"] = remarks ?? String.Empty;
                }
            }

            // 과세구분- 부가세
            // 거래처 과세구분이 영세율이고 품목 과세구분이 과세이면 영세율로 변경하여 입력한다.
            // 그렇지 않으면 품목의 과세구분으로 저장한다.
            TaxType newTxType;
            // A zero-rate customer with a normally taxed item stores ZERO_TAX; every other pair
            // keeps the item's tax type.
            if (taxCalcType == TaxCalculateType.ZERO_TAX && taxType == TaxType.NORMAL_TAX)
            {
                newTxType = TaxType.ZERO_TAX;
            }
            else
            {
                newTxType = taxType;
            }

            dtRow2["midx"] = saleMstIndex;
            // seq is set to 0 here; the value read back after InsertRow is returned as
            // saleDetIndex.
            dtRow2["seq"] = 0;
            dtRow2["tax_type"] = newTxType;

            // Starts from the order line's own amounts and pack counts, which are kept as is when
            // outQty equals the ordered qty.
            double sup_amt = System.Convert.ToDouble(m_dtRowDet["sup_amt"]);
            double vat = System.Convert.ToDouble(m_dtRowDet["vat"]);
            double dc = System.Convert.ToDouble(m_dtRowDet["dc"]);
            double tot_amt = System.Convert.ToDouble(m_dtRowDet["tot_amt"]);
            double box_qty = System.Convert.ToDouble(m_dtRowDet["box_qty"]);
            double bowl_qty = System.Convert.ToDouble(m_dtRowDet["bowl_qty"]);
            double pce_qty = System.Convert.ToDouble(m_dtRowDet["pce_qty"]);

            double qty = System.Convert.ToDouble(m_dtRowDet["qty"]);

            int iPackQty = System.Convert.ToInt32(m_dtRowDet["packqty"]);
            int iBowlPackQty = System.Convert.ToInt32(m_dtRowDet["bowlpackqty"]);

            // For a partial quantity, the amount is rebuilt from outQty and the discount is
            // prorated; supply amount, VAT and total are then recomputed.
            if (qty != outQty)
            {
                double dbPrice = System.Convert.ToDouble(m_dtRowDet["price"]);
                double newPrice = 0;
                
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    // With box pricing, the amount is boxes at box price, plus bowls at bowl pack
                    // size times unit price, plus loose pieces at unit price. For example, 1 box,
                    // 2 bowls and 3 pieces with box price 50000, bowl pack 6 and price 1000 gives
                    // 50000 + 12000 + 3000 = 65000.
                    double dbBoxPrice = System.Convert.ToDouble(m_dtRowDet["box_price"]);

                    double PriceAmt = 0;
                    double PriceBowlAmt = 0;
                    double PriceQtyAmt = 0;

                    GMod.CalculateQtyToBox(outQty, iPackQty, iBowlPackQty, out box_qty, out bowl_qty, out pce_qty);

                    PriceAmt = box_qty * dbBoxPrice;
                    PriceBowlAmt = iBowlPackQty * bowl_qty * dbPrice;
                    PriceQtyAmt = pce_qty * dbPrice;

                    newPrice = PriceAmt + PriceBowlAmt + PriceQtyAmt;
                }
                else
                {
                    // Without box pricing the split still fills the box, bowl and piece counts,
                    // but the amount is simply unit price times outQty.
                    GMod.CalculateQtyToBox(outQty, iPackQty, iBowlPackQty, out box_qty, out bowl_qty, out pce_qty);
                    newPrice = dbPrice * outQty;
                }

                // The discount is prorated by quantity: dc 1000 on qty 10 with outQty 3 gives 300.
                dc = Math.Round(System.Convert.ToDouble(m_dtRowDet["dc"]) / qty * outQty);
                // Recomputes sup_amt, vat and tot_amt from the new amount and discount, using the
                // line's tax_type and the customer's vattype.
                FnPrice.GetAmtVatTot(newPrice, taxType, taxCalcType, out sup_amt, out vat, out tot_amt, dc, this.m_bizMode);
            }

            dtRow2["qty"] = outQty;
            dtRow2["sup_amt"] = sup_amt;
            dtRow2["vat"] = vat;
            dtRow2["dc"] = dc;
            dtRow2["tot_amt"] = tot_amt;
            dtRow2["box_qty"] = box_qty;
            dtRow2["bowl_qty"] = bowl_qty;
            dtRow2["pce_qty"] = pce_qty;
            dtRow2["scode"] = iOutStoreHouse;

            if (GVar.ConfigDB.AddonWms)
            {
                dtRow2["rcode"] = iRackCode;
                dtRow2["rccode"] = iRackCase;
            }

            // Person in charge and gcode come from the order master.
            dtRow2["charge_code"] = m_dtRowMst["charge_code"];
            dtRow2["gcode"] = m_dtRowMst["gcode"]; // 부가관계처 추가


            dtRow2["input_type"] = DataInputPath.ORDER_DETAIL_TO_SALE;
            dtRow2["data_creator"] = GVar.LoginUser.UserCode;
            dtRow2["data_updater"] = GVar.LoginUser.UserCode;

            // Delivery address, contacts, message and tracking number are carried over from the
            // order master when the delivery add-on is on.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                dtRow2["consignee_name"] = m_dtRowMst["consignee_name"];
                dtRow2["consignee_zipcode"] = m_dtRowMst["consignee_zipcode"];
                dtRow2["consignee_addr_m"] = m_dtRowMst["consignee_addr_m"];
                dtRow2["consignee_addr_d"] = m_dtRowMst["consignee_addr_d"];
                dtRow2["consignee_telno"] = m_dtRowMst["consignee_telno"];
                dtRow2["consignee_hpno"] = m_dtRowMst["consignee_hpno"];
                dtRow2["transport_msg"] = m_dtRowMst["transport_msg"];
                dtRow2["tracking_number"] = m_dtRowMst["tracking_number"];
            }

            //고도몰주문고유번호
            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                // Shop order numbers are copied only in sale mode, and only when AddonAllalor is
                // also on.
                dtRow2["godo5_orderno_mast"] = m_dtRowDet["godo5_orderno_mast"];
                dtRow2["godo5_orderno_det"] = m_dtRowDet["godo5_orderno_det"];
            }

            //cafe24 주문고유번호
            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                dtRow2["cafe24_orderno_mast"] = m_dtRowDet["cafe24_orderno_mast"];
                dtRow2["cafe24_orderno_det"] = m_dtRowDet["cafe24_orderno_det"];
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                dtRow2["fish_qty"] = m_dtRowDet["fish_qty"];
            }

            //고도비고
            if (GVar.ConfigDB.AddonAllalor)
            {
                dtRow2["dc_bigo"] = m_dtRowDet["dc_bigo"];
            }


            //판매전표-입력시 원가 계산
            if (this.m_bizMode == BizMode.SALE)
            {
                // In sale mode the cost is looked up by product and by the sale master's ocode
                // when the row is inserted.
                SaleDetTable CBM = new SaleDetTable(GVar.Db, BizMode.SALE);
                dtRow2["cost_self"] = CBM.selectBuyprice(Convert.ToInt32(m_dtRowDet["pcode"]), Convert.ToInt32(dtRowMst["ocode"]));
            }

            if (tbBill.IsValidInput(SaveMode.ADDNEW, dtRow2) == false)
            {
                if (tbBill.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(tbBill.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            // Inserts the detail together with its master row; a failure returns false with
            // saleDetIndex still -1.
            if (tbBill.InsertRow(dtRow2, dtRowMst, true, false) == false) return false;



            saleDetIndex = System.Convert.ToInt32(dtRow2["seq"]);
            return true;
        }


        /// <summary>
        /// 매출전표에 동일한 내용의 전표가 있는 경우 해당 전표의 midx를 리턴하고,
        /// 동일한 내용의 전표가 없으면 null을 리턴한다.
        /// </summary>
        /// <returns>midx or null</returns>
        private DataRow GetSaleMidx()
        {
            StringBuilder sb = new StringBuilder();
            // First looks for sale documents already produced from this order: the highest
            // dest_midx among sub-detail rows for this order on the chosen date with dealtype 0.
            TableBase tbOrderDetail = new SaleOrderSubDetTable(GVar.Db, this.m_bizMode);
            // 1. 주문전표에 의해 작성된 판매전표의 번호를 찾는다.
            // 2. 내용으로 찾지 않고 주문전표정보로 찾음.
            sb.Append("SELECT MAX(sd.dest_midx)");
            sb.AppendFormat(" FROM {0} sd", tbOrderDetail.TableName);
            sb.AppendFormat(" WHERE sd.midx = {0}", m_midx);
            sb.AppendFormat(" AND sd.dealdate = '{0}'", this.dtpDate.DateText);
            sb.Append(" AND sd.dealtype = 0");

            object value = GVar.Db.ExecuteScalarObject(sb.ToString());

            // 없다면?
            if (value == null || value == System.DBNull.Value || System.Convert.ToInt32(value) == 0)
            {
                // 기존에 입력된 판매전표와 연결여부 판단
                if (GVar.ConfigDB.AddonToolSmart && this.m_bizMode == BizMode.SALE)
                {
                    // Only with AddonToolSmart in sale mode does the search fall back to matching
                    // existing sale documents by content.
                    return GetSaleSameConditions();
                }

                return null;
            }
            //있다면 판매전표의 마스터 index를 이용하여
            //올바른 판매전표 정보를 얻어와 리턴한다.
            TableBase tbSaleMst = new SaleMstTable(GVar.Db, this.m_bizMode);
            // The found master is reused only if it still has the same date, customer and ocode,
            // was created from an order, and has receipt_yn 0; otherwise no row comes back and
            // ExportToSale creates a new master.
            sb.Clear();
            sb.AppendFormat("SELECT * FROM {0}", tbSaleMst.TableName);
            sb.AppendFormat(" WHERE midx = {0}", value);
            sb.AppendFormat(" AND dealdate = '{0}'", this.dtpDate.DateText);
            sb.AppendFormat(" AND ccode = {0}", m_dtRowMst["ccode"]);
            sb.AppendFormat(" AND ocode = {0}", m_dtRowMst["ocode"]);
            sb.AppendFormat(" AND input_type IN ({0}, {1})", (int)DataInputPath.ORDER_DETAIL_TO_SALE, (int)DataInputPath.ORDER_SUB_DETAIL_TO_SALE);
            sb.Append(" AND receipt_yn = 0");

            return GVar.Db.GetDataRow(sb.ToString());
        }

        /// <summary>
        /// 매출전표에 주문정보로 찾은게 없으면, 동일한 내용의 전표가 있는 경우 해당 전표의 midx를 리턴하고,
        /// 동일한 내용의 전표가 없으면 null을 리턴한다.
        /// </summary>
        /// <returns>midx or null</returns>
        private DataRow GetSaleSameConditions()
        {
            // Picks the highest midx among open, order-created sale masters with the same date,
            // customer and ocode that have a detail row with the order's gcode.
            StringBuilder sb = new StringBuilder();
            TableBase tbSaleMst = new SaleMstTable(GVar.Db, this.m_bizMode);
            TableBase tbSaleDet = new SaleDetTable(GVar.Db, this.m_bizMode);

            sb.Append("SELECT MAX(m.midx)");
            sb.AppendFormat(" FROM {0} m", tbSaleMst.TableName);
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", tbSaleDet.TableName);
            sb.AppendFormat(" WHERE m.dealdate = '{0}'", this.dtpDate.DateText);
            sb.AppendFormat(" AND m.ccode = {0}", m_dtRowMst["ccode"]);
            sb.AppendFormat(" AND d.gcode = {0}", m_dtRowMst["gcode"]);
            sb.AppendFormat(" AND m.ocode = {0}", m_dtRowMst["ocode"]);
            sb.AppendFormat(" AND m.input_type IN ({0}, {1})", (int)DataInputPath.ORDER_DETAIL_TO_SALE, (int)DataInputPath.ORDER_SUB_DETAIL_TO_SALE);
            sb.Append(" AND m.receipt_yn = 0");

            object value = GVar.Db.ExecuteScalarObject(sb.ToString());

            // 조건별 매출전표 없다면?
            if (value == null || value == System.DBNull.Value || System.Convert.ToInt32(value) == 0)
            {
                return null;
            }

            //판매전표의 마스터 index를 이용하여 올바른 판매전표 정보를 얻어와 리턴한다.
            sb.Clear();
            // The second query filters on midx alone, because the first query already applied the
            // matching conditions.
            sb.AppendFormat("SELECT * FROM {0}", tbSaleMst.TableName);
            sb.AppendFormat(" WHERE midx = {0}", value);

            return GVar.Db.GetDataRow(sb.ToString());
        }

        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the event when nothing was selected before, such as during the first fill in
            // InitControls.
            if (e.RemovedItems.Count == 0) return;//초기화 걸릴 프로시저 보호

            if (!GVar.ConfigDB.AddonWms) return;

            // Store-house changes matter only under WMS, where racks depend on the selected store
            // house.
            this.SetRackCom();
        }

        /// <summary>
        /// Refills racks for the selected store house, then always refills rack cases so they
        /// follow the new rack selection.
        /// </summary>
        private void SetRackCom()
        {
            if (cmbStoreHouses.SelectedValue != null)
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(System.Convert.ToInt32(cmbStoreHouses.SelectedValue), ""), FillComboBoxUtil.TopItemType.NONE);

            this.SetRackCaseCom();
        }



        private void cmbRack_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;//초기화 걸릴 프로시저 보호

            if (!GVar.ConfigDB.AddonWms) return;

            // Rack changes refill only the rack-case list.
            this.SetRackCaseCom();
        }


        private void SetRackCaseCom()
        {
            // Leaves the rack-case list unchanged when no rack is selected.
            if (cmbRack.SelectedValue != null)
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(System.Convert.ToInt32(cmbRack.SelectedValue), ""), FillComboBoxUtil.TopItemType.NONE);
        }


        /// <summary>
        /// Option 1 and any unknown button set today; option 2 uses the order's delivery date, so
        /// m_dtRowMst must be loaded before a button is checked.
        /// </summary>
        private void rdoDateTypes_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdo = sender as RadioButton;
            if (rdo == null) return;

            if (rdo.Name == this.rdoDateType1.Name)
            {
                this.dtpDate.ToDay();

            }
            else if (rdo.Name == this.rdoDateType2.Name)
            {
                this.dtpDate.DateTime = System.Convert.ToDateTime(m_dtRowMst["deliverydate"]);
            }
            else
            {
                this.dtpDate.ToDay();
            }

            // The chosen index is saved to m_cfgForm only while the window is active.
            if (IsActive)
            {
                m_cfgForm.SetValue("일자옵션Index", Modules.ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes).ToString());
            }
        }
    }
}
