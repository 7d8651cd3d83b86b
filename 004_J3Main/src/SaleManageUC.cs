using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using MjLib;
using System.Data;
using DevExpress.Xpf.Grid;
using System.Drawing.Imaging;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using J3Main.DbObject;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// SaleManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial
        class SaleManageUC : J3Main.MdiChildCommon, System.Windows.Markup.IComponentConnector
    {
        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            bool isSpecial = false;

            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if ("qty" == _columnName)
                {
                    isSpecial = m_cfgForm.GetValue("수정특수기능사용", "False") == "True";
                }
            }

            if (isSpecial == false)
            {
                double supAmt = 0;
                double vat = 0;
                double dc = 0;
                double tot = 0;

                double price = (double)_dtRow["price"];
                if (price != 0)
                {
                    int cCode = fbCustomer.GetCodeToInt(0);
                    int pCode = (int)_dtRow["pcode"];
                    double qty = (double)_dtRow["qty"];
                    double totAmt = 0;

                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        int packQty = (int)_dtRow["packqty"];
                        int bowlpackQty = (int)_dtRow["bowlpackqty"];
                        double box_qty = (double)_dtRow["box_qty"];
                        double box_bowl_qty = (double)_dtRow["bowl_qty"];
                        double pce_qty = (double)_dtRow["pce_qty"];
                        double bowl_price = 0;
                        double pce_price = 0;

                        double supp_amt = box_qty * (double)_dtRow["box_price"];

                        bowl_price = bowlpackQty * box_bowl_qty * price;
                        pce_price = pce_qty * price;
                        totAmt = Math.Round(supp_amt + bowl_price + pce_price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        totAmt = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }

                    TaxType tType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                    TaxCalculateType tcalType = (TaxCalculateType)cmbVattype.SelectedIndex;

                    FnPrice.GetAmtVatTot(totAmt, tType, tcalType, out supAmt, out vat, out tot, 0, m_bizMode);

                    double defpr = FnPrice.GetSpecialPrice(GVar.Db, pCode, cCode, m_bizMode, (DateTime)_dtRow["dealdate"], true);
                    bool isDefpr = (price == defpr);

                    double mulpr = 0;
                    bool isMulpr = false;

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        mulpr = FnPrice.GetMultiPrice(GVar.Db, pCode, (int)_dtRow["price_no"], m_bizMode, (int)cmbOffice.SelectedValue, GMod.ConvertDbToDouble(_dtRow["buyprice"]), GMod.ConvertDbToDouble(_dtRow["saleprice"]), GMod.ConvertDbToDouble(_dtRow["baseprice"]), false, false);
                    }
                    else
                    {
                        mulpr = FnPrice.GetMultiPrice(GVar.Db, pCode, (int)_dtRow["price_no"], m_bizMode, GVar.LoginUser.OfficeCode, GMod.ConvertDbToDouble(_dtRow["buyprice"]), GMod.ConvertDbToDouble(_dtRow["saleprice"]), GMod.ConvertDbToDouble(_dtRow["baseprice"]), false, false);
                    }

                    isMulpr = (price == mulpr);

                    double dcAmt = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, (DateTime)_dtRow["dealdate"], cCode, pCode, Convert.ToDouble(txtDcRate.Text), qty, price, isDefpr, tot, out bool isProd, isMulpr);
                    // 단품할인 적용된 건은 특별할인에서 뺍니다.
                    if (!isProd)
                    {
                        dc = dcAmt;
                        if (dc != 0)
                        {
                            FnPrice.GetAmtVatTot(totAmt, tType, tcalType, out supAmt, out vat, out tot, dc, m_bizMode);
                        }
                    }
                }

                _dtRow["sup_amt"] = supAmt;
                _dtRow["vat"] = vat;
                _dtRow["dc"] = dc;
                _dtRow["tot_amt"] = tot;
            }
            else
            {
                double qty = (double)_dtRow["qty"];

                double sup_amt = 0;
                double price = 0;
                double vat = 0;
                double tot = (double)_dtRow["tot_amt"];

                int pCode = (int)_dtRow["pcode"];

                // 금액이 존재할경우 공급가, 포장비 , 부가세 계산을 위한 할인은 무조건 초기화 시킨다.
                if ((double)_dtRow["dc"] != 0)
                {
                    _dtRow["dc"] = 0;
                }

                TaxType tType = (TaxType)Convert.ToSByte(_dtRow["tax_type"]);
                TaxCalculateType tcalType = (TaxCalculateType)cmbVattype.SelectedIndex;

                FnPrice.GetPriceAmtVatByTotal(tot, qty, tType, tcalType, out price, out sup_amt, out vat);

                _dtRow["price"] = price;
                _dtRow["sup_amt"] = sup_amt;
                _dtRow["vat"] = vat;

                // 낱개 단가 입력
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    if ((int)_dtRow["packqty"] > 0)
                    {
                        _dtRow["box_price"] = Math.Round(price * (int)_dtRow["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        _dtRow["box_price"] = price;
                    }
                }
            }
            return true;
        }

        private void GetMainRowMst(string _midx)
        {
            var viewGroup = string.Empty;
            var tableGroup = string.Empty;

            if ((int)m_bizMode == 0)
            {
                tableGroup = "buy_m";
            }
            else
            {
                tableGroup = "sale_m";
            }

            long midx = 0;
            long.TryParse(_midx, out midx);
            m_dtRowMst = GVar.Db.GetDataRow("select * from " + tableGroup + " where midx = " + midx);
        }

        private void CustReleaseLock()
        {
            if (!m_bOptLock)
            {
                return;
            }
            int nCode = -1;
            if (m_dtRowCust != null)
            {
                nCode = int.Parse(m_dtRowCust["code"].ToString());
            }

            if (nCode != -1)
            {
                if (!string.IsNullOrEmpty(m_LockUuid))
                {
                    m_dbLock.ReleaseLock(nCode, m_LockUuid);
                }
            }
        }

        private void CustLockAcqurie()
        {
            if (!m_bOptLock)
            {
                return;
            }

            int nCode = -1;

            if (m_dtRowCust != null)
            {
                nCode = int.Parse(m_dtRowCust["code"].ToString());
            }

            if (nCode != -1)
            {
                m_LockUuid = m_dbLock.LockAcqurie(nCode, GVar.LoginUser.UserCode);
            }

            if (m_LockUuid == null || m_LockUuid == "")
            {
                System.Windows.MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                SetReadOnlyAuth(true);
            }
        }

        private bool CustRefreshLock()
        {
            bool bRet = true;
            if (!m_bOptLock)
            {
                return true;
            }
            int nCode = -1;
            if (m_dtRowCust != null)
            {
                nCode = int.Parse(m_dtRowCust["code"].ToString());
            }
            if (nCode != -1)
            {
                if (!string.IsNullOrEmpty(m_LockUuid))
                {
                    bRet = m_dbLock.RefreshLock(nCode, m_LockUuid);
                    if (bRet == false)
                    {
                        System.Windows.MessageBox.Show("해당 거래처는 다른사용자가 해당창에서 사용중에 있습니다.\n읽기모드로 전환됩니다.");
                        SetReadOnlyAuth(true);
                    }
                }
            }

            return bRet;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/J3Main;component/dev_csh/salemanageuc.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.backPanel = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 2:
                    this.toolbarPanel = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 3:
                    this.btnClose = ((System.Windows.Controls.Button)(target));
                    this.btnClose.Click += new System.Windows.RoutedEventHandler(this.btnClose_Click);
                    return;
                case 4:
                    this.btnNew = ((System.Windows.Controls.Button)(target));
                    this.btnNew.Click += new System.Windows.RoutedEventHandler(this.btnNew_Click);
                    return;
                case 5:
                    this.btnFind = ((System.Windows.Controls.Button)(target));
                    this.btnFind.Click += new System.Windows.RoutedEventHandler(this.btnFind_Click);
                    return;
                case 6:
                    this.btnPay = ((System.Windows.Controls.Button)(target));
                    this.btnPay.Click += new System.Windows.RoutedEventHandler(this.btnPay_Click);
                    return;
                case 7:
                    this.txtPayCaption = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 8:
                    this.btnPrintDeal = ((System.Windows.Controls.Button)(target));
                    this.btnPrintDeal.Click += new System.Windows.RoutedEventHandler(this.btnPrintDeal_Click);
                    return;
                case 9:
                    this.btnPrintTax = ((System.Windows.Controls.Button)(target));
                    this.btnPrintTax.Click += new System.Windows.RoutedEventHandler(this.btnPrintTax_Click);
                    return;
                case 10:
                    this.btnSaleToAcnt = ((System.Windows.Controls.Button)(target));
                    this.btnSaleToAcnt.Click += new System.Windows.RoutedEventHandler(this.btnSaleToAcnt_Click);
                    return;
                case 11:
                    this.btnCopyToOffie = ((System.Windows.Controls.Button)(target));
                    this.btnCopyToOffie.Click += new System.Windows.RoutedEventHandler(this.btnCopyToOffie_Click);
                    return;
                case 12:
                    this.txtCopyToOfficeCaption = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 13:
                    this.btnCopy = ((System.Windows.Controls.Button)(target));
                    this.btnCopy.Click += new System.Windows.RoutedEventHandler(this.btnCopy_Click);
                    return;
                case 14:
                    this.btnExcel = ((System.Windows.Controls.Button)(target));
                    this.btnExcel.Click += new System.Windows.RoutedEventHandler(this.btnExcel_Click);
                    return;
                case 15:
                    this.btnOption = ((System.Windows.Controls.Button)(target));
                    this.btnOption.Click += new System.Windows.RoutedEventHandler(this.btnOption_Click);
                    return;
                case 16:
                    this.panelMaster = ((System.Windows.Controls.Grid)(target));
                    return;
                case 17:
                    this.cmbDateKind = ((System.Windows.Controls.ComboBox)(target));
                    this.cmbDateKind.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbDateKind_SelectionChanged);
                    return;
                case 18:
                    this.pnlDateKind0 = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 19:
                    this.btnMonthPrev = ((System.Windows.Controls.Button)(target));
                    this.btnMonthPrev.Click += new System.Windows.RoutedEventHandler(this.btnMonthPrev_Click);
                    return;
                case 20:
                    this.btnDate = ((System.Windows.Controls.Button)(target));
                    this.btnDate.Click += new System.Windows.RoutedEventHandler(this.btnDate_Click);
                    return;
                case 21:
                    this.btnMonthNext = ((System.Windows.Controls.Button)(target));
                    this.btnMonthNext.Click += new System.Windows.RoutedEventHandler(this.btnMonthNext_Click);
                    return;
                case 22:
                    this.pnlDateKind1 = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 23:
                    this.dtpDate = ((MjWpfControls.MjDateEdit)(target));
                    this.dtpDate.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.dtpDate_EditValueChanged);
                    return;
                case 24:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.btnCustInfo_Click);
                    return;
                case 25:
                    this.btnMemo = ((System.Windows.Controls.Button)(target));
                    this.btnMemo.Click += new System.Windows.RoutedEventHandler(this.btnMemo_Click);
                    return;
                case 26:
                    this.fbCustomer = ((J3Main.UserControls.FindBox)(target));
                    return;
                case 27:
                    this.pnlProject = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 28:
                    this.fbProject = ((J3Main.UserControls.FindBox)(target));
                    return;
                case 29:
                    this.txtTelNo1 = ((MjWpfControls.MjTextBox)(target));
                    return;
                case 30:
                    this.txtHpNo = ((MjWpfControls.MjTextBox)(target));
                    return;
                case 31:
                    this.txtCeoName = ((MjWpfControls.MjTextBox)(target));
                    return;
                case 32:
                    this.txtCharge = ((MjWpfControls.MjTextBox)(target));
                    return;
                case 33:
                    this.txtFaxNo = ((MjWpfControls.MjTextBox)(target));
                    return;
                case 34:
                    this.txtDcRate = ((MjWpfControls.MjTextBox)(target));
                    return;
                case 35:
                    this.txtMultiPriceName = ((MjWpfControls.MjTextBox)(target));
                    return;
                case 36:
                    this.cmbVattype = ((MjWpfControls.MjComboBox)(target));
                    this.cmbVattype.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbVattype_SelectionChanged);
                    this.cmbVattype.DropDownClosed += new System.EventHandler(this.cmbVattype_DropDownClosed);
                    return;
                case 37:
                    this.cmbHideSumType = ((MjWpfControls.MjComboBox)(target));
                    this.cmbHideSumType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbHideSumType_SelectionChanged);
                    return;
                case 38:
                    this.btnRefreshSum = ((System.Windows.Controls.Button)(target));
                    this.btnRefreshSum.Click += new System.Windows.RoutedEventHandler(this.btnRefreshSum_Click);
                    return;
                case 39:
                    this.lblBalanceCaption = ((System.Windows.Controls.Label)(target));
                    return;
                case 40:
                    this.txtBalance = ((System.Windows.Controls.Label)(target));
                    return;
                case 41:
                    this.dataGridSum = ((MjWpfControls.MjDataGrid)(target));
                    return;
                case 42:
                    this.col_sum_type = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 43:
                    this.col_sum_sup = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 44:
                    this.col_sum_vat = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 45:
                    this.col_sum_dc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 46:
                    this.col_sum_tot = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 47:
                    this.col_sum_tot2 = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 48:
                    this.col_sum_tot3 = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 49:
                    this.col_sum_qty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 50:
                    this.col_sum_recv = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 51:
                    this.col_sum_recvdc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 52:
                    this.col_sum_recvtot = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 53:
                    this.col_sum_recv_cash = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 54:
                    this.col_sum_recv_card = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 55:
                    this.col_sum_recv_bankbook = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 56:
                    this.col_sum_recv_draft = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 57:
                    this.tableViewSum = ((DevExpress.Xpf.Grid.TableView)(target));
                    return;
                case 58:
                    this.btnDel = ((System.Windows.Controls.Button)(target));
                    this.btnDel.Click += new System.Windows.RoutedEventHandler(this.btnDel_Click);
                    return;
                case 59:
                    this.btnProdFilter = ((System.Windows.Controls.Button)(target));
                    this.btnProdFilter.Click += new System.Windows.RoutedEventHandler(this.btnProdFilter_Click);
                    return;
                case 60:
                    this.btnAutoBuy = ((System.Windows.Controls.Button)(target));
                    this.btnAutoBuy.Click += new System.Windows.RoutedEventHandler(this.btnAutoBuy_Click);
                    return;
                case 61:
                    this.btnFactoryReferral = ((System.Windows.Controls.Button)(target));
                    this.btnFactoryReferral.Click += new System.Windows.RoutedEventHandler(this.btnFactoryReferral_Click);
                    return;
                case 62:
                    this.btnFactoryReferral_del = ((System.Windows.Controls.Button)(target));
                    this.btnFactoryReferral_del.Click += new System.Windows.RoutedEventHandler(this.btnFactoryReferral_del_Click);
                    return;
                case 63:
                    this.btncargoinvoice = ((System.Windows.Controls.Button)(target));
                    this.btncargoinvoice.Click += new System.Windows.RoutedEventHandler(this.btncargoinvoice_Click);
                    return;
                case 64:
                    this.btncargoinvoice_del = ((System.Windows.Controls.Button)(target));
                    this.btncargoinvoice_del.Click += new System.Windows.RoutedEventHandler(this.btncargoinvoice_del_Click);
                    return;
                case 65:
                    this.dck_SelOffice = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 66:
                    this.cmbOffice = ((System.Windows.Controls.ComboBox)(target));
                    this.cmbOffice.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmbOffice_SelectionChanged);
                    return;
                case 67:
                    this.dataGrid1 = ((MjWpfControls.MjDataGrid)(target));
                    this.dataGrid1.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataGrid1_PreviewKeyDown);
                    this.dataGrid1.CurrentItemChanged += new DevExpress.Xpf.Grid.CurrentItemChangedEventHandler(this.dataGrid1_CurrentItemChanged);
                    this.dataGrid1.CustomUnboundColumnData += new DevExpress.Xpf.Grid.GridColumnDataEventHandler(this.dataGrid1_CustomUnboundColumnData);
                    return;
                case 68:
                    this.col_dealdate = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 69:
                    this.col_midx = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 70:
                    this.col_dealnum = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 71:
                    this.col_slip_type = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 72:
                    this.col_slip_typename = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 73:
                    this.col_scode = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 74:
                    this.col_sname = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 75:
                    this.col_gcode = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 76:
                    this.col_const_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 77:
                    this.col_charge_code = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 78:
                    this.col_charge_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 79:
                    this.col_pcode1 = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 80:
                    this.col_pcode2 = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 81:
                    this.col_pce_bcode1 = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 82:
                    this.col_pname = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 83:
                    this.col_pnorm = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 84:
                    this.col_unit = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 85:
                    this.col_maker_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 86:
                    this.col_cust_buy_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 87:
                    this.col_color_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 88:
                    this.col_packqty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 89:
                    this.col_bowlpackqty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 90:
                    this.col_box_qty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 91:
                    this.col_bowl_qty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 92:
                    this.col_pce_qty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 93:
                    this.col_qty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 94:
                    this.col_fish_qty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 95:
                    this.col_price = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 96:
                    this.col_box_price = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 97:
                    this.col_sup_amt = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 98:
                    this.col_vat = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 99:
                    this.col_dc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 100:
                    this.col_dc_bigo = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 101:
                    this.col_tot_amt = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 102:
                    this.col_tax_type = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 103:
                    this.cmbColTaxType = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
                    return;
                case 104:
                    this.col_remarks = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 105:
                    this.col_receipt_yn = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 106:
                    this.col_taxno = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 107:
                    this.col_factoryreferralno = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 108:
                    this.col_cargoinvoiceno = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 109:
                    this.col_acnt_stat = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 110:
                    this.cmbColAcntStat = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
                    return;
                case 111:
                    this.col_input_type = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 112:
                    this.cmbColInputType = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
                    return;
                case 113:
                    this.col_data_created = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 114:
                    this.col_data_creator = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 115:
                    this.cmbColDataCreator = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
                    return;
                case 116:
                    this.col_data_updated = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 117:
                    this.col_data_updater = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 118:
                    this.cmbColDataUpdater = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
                    return;
                case 119:
                    this.col_prod_wt = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 120:
                    this.col_buyprice = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 121:
                    this.col_cost_self = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 122:
                    this.col_buy_profit_rate = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 123:
                    this.col_cost_amt = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 124:
                    this.col_seq = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 125:
                    this.col_pcode = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 126:
                    this.col_autobuy_yn = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 127:
                    this.col_jqty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 128:
                    this.col_saleprice = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 129:
                    this.col_consignee_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 130:
                    this.col_consignee_zipcode = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 131:
                    this.col_consignee_addr_m = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 132:
                    this.col_consignee_addr_d = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 133:
                    this.col_consignee_telno = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 134:
                    this.col_consignee_hpno = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 135:
                    this.col_transport_msg = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 136:
                    this.col_tracking_number = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 137:
                    this.col_orderno = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 138:
                    this.col_saleoutresult = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 139:
                    this.col_saleoutresult_date = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 140:
                    this.col_check_qnt = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 141:
                    this.col_check_bigo = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 142:
                    this.col_checker = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 143:
                    this.cmbColChecker = ((DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings)(target));
                    return;
                case 144:
                    this.col_print_cnt = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 145:
                    this.col_office_copy_count_display = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 146:
                    this.col_inspection_qty = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 147:
                    this.col_inspection_price = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 148:
                    this.col_lossrate = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 149:
                    this.col_product_category2_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 150:
                    this.col_product_category3_name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 151:
                    this.tableView1 = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.tableView1.RowDoubleClick += new DevExpress.Xpf.Grid.RowDoubleClickEventHandler(this.dataview_RowDoubleClick);
                    return;
            }
            this._contentLoaded = true;
        }

        public class Params
        {
            public string DealYearMonth { get; set; }
            public int CustomerCode { get; set; }
            public string CustomerName { get; set; }

            public Params()
            {
                this.DealYearMonth = string.Empty;
                this.CustomerCode = 0;
                this.CustomerName = string.Empty;
            }
        }

        private enum TaxIssuedType
        {
            NONE = 0,
            PART_ISSUED = 1,
            ALL_ISSUED = 2
        }
    }
}
