/*
 * Lists Cafe24 shop-mall orders in a DevExpress grid and turns the selected rows into sales or
 * orders. On load, filter choices (sites, order status, date type, processed flag, row limit) are
 * restored from the per-user form config, and the site selection is saved back on close.
 * Window_ContentRendered closes the screen unless a Cafe24 site is registered and the user has
 * view rights. Trans runs the conversion: TransValid checks the selection and customers, rows from
 * OrderProdMapingCheck go through a mapping dialog, and a dialog picks the date and storehouse.
 * Each unprocessed row then goes through Trans_Main, and failures gathered in m_dtTable_Err are
 * shown at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// Interaction logic for Cafe24OrderManageUC.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class Cafe24OrderManageUC : MdiChildCommon
    {
        /// <summary>
        /// Search result table; TransValid treats null as "nothing searched yet" and refuses to
        /// convert.
        /// </summary>
        DataTable m_dtTable = null;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Per-run error table, built in InitControls as a copy of the module's empty error table,
        /// cleared at the start of each Trans and filled through SetErrDataTable.
        /// </summary>
        DataTable m_dtTable_Err = null;
        int m_iPcode_Delivery = -1;
        string m_sPname_Delivery = String.Empty;
        /// <summary>
        /// Passed to ShopMallOrderToSaleDialog when a conversion starts.
        /// </summary>
        int m_iOcode;
        DataTable m_dtTableRecTemp;
        // 카드명, 수수료 전역변수 공통 선언
        private string m_sShopCardCode;
        private string m_sShopCardText;
        private double m_dShopCardFee;
        // 가상계좌명, 수수료 전역변수 공통 선언
        private string m_sShopVirtualCode;
        private string m_sShopVirtualText;
        private double m_dShopVirtualFee;
        // 계좌이체명, 수수료 전역변수 공통 선언
        private string m_sShopTransCode;
        private string m_sShopTransText;
        private double m_dShopTransFee;
        // 네이버포인트, 수수료 전역변수 공통 선언
        private string m_sShopNaverPointCode;
        private string m_sShopNaverPointText;
        private double m_dShopNaverPointFee;

        /// <summary>
        /// Shared module instance taken from ModCafe24.Instance, used for the API check and the
        /// error table template.
        /// </summary>
        ModCafe24 m_modCafe24;


        public Cafe24OrderManageUC()
        {
            InitializeComponent();
            // The grid config is keyed by the form config's ID, so m_cfgForm must be loaded before
            // m_cfgGrid.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable_Err = null;
            m_modCafe24 = ModCafe24.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed initialisation closes the screen before it is used.
            if (!InitControls()) Close();
        }

        private bool InitControls()
        {
            // If the common load fails, no combo box is filled and the caller closes the window.
            if (!LoadedCommon(m_cfgForm)) return false;
            
            FillComboBoxUtil.Fill(cmbCafe24_Key, Cafe24KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // 카페24 관리사이트 이전에 조회한 관리사이트 설정 데이터를 가져와 셋팅한다.
            string sCafeKeys = m_cfgForm.GetValue("카페24_관리사이트선택내역", "");
            // No saved selection (first use, or everything was cleared on close) means all sites
            // are selected.
            if (string.IsNullOrEmpty(sCafeKeys))
            {
                cmbCafe24_Key.SelectAllItems();
            }
            else
            {                
                cmbCafe24_Key.SelectedItems.Clear();
                
                // Saved keys are trimmed and empty entries dropped, e.g. "A, B,,C" gives {A, B,
                // C}; saved keys with no matching row are ignored.
                var lstKeys = new HashSet<string>(sCafeKeys.Split(',').Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)));

                foreach (DataRowView row in (DataView)cmbCafe24_Key.ItemsSource)
                {
                    string keyValue = row.Row[cmbCafe24_Key.ValueMember].ToString();
                    if (lstKeys.Contains(keyValue))
                    {
                        cmbCafe24_Key.SelectedItems.Add(row);
                    }
                }
            }          
            
            FillComboBoxUtil.Fill(cmbOrderStatus, Cafe24KeyTable.GetFillComboBoxData_Code(1), FillComboBoxUtil.TopItemType.ALL);

            string sOrderStatusCodes = m_cfgForm.GetValue("카페24_주문상태", string.Empty);
            // The saved status list is split on commas and assigned as the edit value;
            // StringSplitOptions.None keeps empty entries.
            if(sOrderStatusCodes == string.Empty)
                cmbOrderStatus.SelectAllItems();
            else
            {
                string[] sSplitText = sOrderStatusCodes.Split(new string[] { "," }, StringSplitOptions.None);
                cmbOrderStatus.EditValue = sSplitText;
            }           

            FillComboBoxUtil.Fill(cmbOrderChannel, Cafe24KeyTable.GetFillComboBoxData_Code(2), FillComboBoxUtil.TopItemType.ALL);

            FillComboBoxUtil.Fill(cmbSearchType, Cafe24KeyTable.GetFillComboBoxData_Code(3), FillComboBoxUtil.TopItemType.NONE);

            FillComboBoxUtil.Fill(cmbPayMethod, Cafe24KeyTable.GetFillComboBoxData_Code(8), FillComboBoxUtil.TopItemType.ALL);
            // Payment methods are not restored from config; every load starts with all of them
            // selected.
            cmbPayMethod.SelectAllItems();

            // int.Parse throws if the stored value is not a number, so the config must hold a
            // valid index.
            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("카페24날짜Type", "0")); ;
            dtpDate.ToDay();
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));
            
            cmbTrans.SelectedIndex = int.Parse(m_cfgForm.GetValue("처리여부", "0"));

            // 출고요청 애드온 사용하면, 출고요청처리 관련 컨트롤 노출
            if (GVar.ConfigDB.AddonChltmdans)
            {
                btnSaleRequest.Visibility = Visibility.Visible;
                cmbSaleRequest.Visibility = Visibility.Visible;
                btnSaleRequestDel.Visibility = Visibility.Visible;
                cmbSaleRequest.SelectedIndex = int.Parse(m_cfgForm.GetValue("출고요청처리여부", "0"));
                dpSaleRequest.Visibility = Visibility.Visible;
            }

            // The row limit is kept as text, defaulting to 500.
            txtCount.Text = m_cfgForm.GetValue("자료제한수", "500");
            InitSpread();
            InitFormConfig();
            // Copy() gives this screen its own table, so rows added here do not land in the
            // module's template.
            m_dtTable_Err = m_modCafe24.GetSLErrEmptyTable().Copy();

            return true;
        }

		private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // Quantity uses the quantity decimal setting; the amount columns below use the amount
            // decimal setting.
            dataGrid1.SetColumnTypeNumber("quantity", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("order_price_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("total_amount_due", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("membership_discount_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("coupon_discount_price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("coupon_shipping_fee_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("shipping_fee", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("market_discount_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("payment_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("naver_point", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            if (!GVar.ConfigDB.AddonAllalor)
            {
                // Hiding the column and removing it from the column chooser keeps users from
                // turning it back on.
                dataGrid1.Columns.GetColumnByFieldName("addfield1").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("addfield1").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("addfield2").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("addfield2").ShowInColumnChooser = false;
            }
            // 출고요청 애드온 사용하면, 출고요청현황 컬럼 노출 아니면 숨기기
            if (!GVar.ConfigDB.AddonChltmdans)
            {
                // request_trans is set in both branches, so saved grid layouts cannot leave it in
                // the wrong state.
                dataGrid1.Columns.GetColumnByFieldName("request_trans").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("request_trans").ShowInColumnChooser = false;
                
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("request_trans").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("request_trans").ShowInColumnChooser = true;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The site check runs before the rights check, and SetCafeKey runs only when both
            // pass.
            if (!m_modCafe24.CheckApiYn(GVar.Db))
            {
                MessageBox.Show("카페24 사이트가 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에 사이트를 등록하여 주십시오.", Properties.Resources.Str01055);
                Close();
                return;
            }

            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            SetCafeKey();                             
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // After the common close handling, the selected site keys are stored as a comma list
            // such as "A,B".
            ClosingCommon(m_cfgForm);

            // 컨트롤 닫힘시 관리사이트 선택 내역 저장
            var selectedValues = cmbCafe24_Key.SelectedItems.Cast<DataRowView>()
                                .Select(drv => drv.Row[cmbCafe24_Key.ValueMember].ToString())
                                .Where(v => v != FillComboBoxUtil.TOP_ITEM_VALUE.ToString());
            string sSelectedCafeKeys = string.Join(",", selectedValues);
            m_cfgForm.SetValue("카페24_관리사이트선택내역", sSelectedCafeKeys);            
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Shortcuts fire only without modifier keys; marking them handled stops the key
                // reaching other controls.
                case Key.F4: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnDel); e.Handled = true; } break;
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; } break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; } break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; } break;
                case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; } break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print right; without it an information message is shown and
            // nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            var content = new MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.IsUseHeaderTop();
            // The top header shows the searched date range.
            content.Header_Top.CenterText = "(" + dtpDate.Text1 + "~" + dtpDate.Text2 + ")";
            content.IsLandscape = true;
            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) { Close(); }

        /// <summary>
        /// _bSaleYn true converts to sales, false to orders; both paths share validation, mapping
        /// and the result report.
        /// </summary>
        void Trans(bool _bSaleYn = true)
        {
            // Clears errors from the previous run so the final report covers only this one.
            m_dtTable_Err.Clear();

            if (!TransValid()) return;

            // 매출넘김을 하면 true
            string sTitle;
            if (_bSaleYn)
                sTitle = "정말 선택한 주문자료를 천년매출로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
            else
                sTitle = "정말 선택한 주문자료를 천년주문으로 처리하시겠습니까?\n\n이미 넘기 자료는 건너뜁니다";
            if (MsgBox.ShowYesNo(sTitle, "주문처리") == MessageBoxResult.No)
                return;


            // ToTable(true) removes duplicate rows; if any are left, the mapping dialog must end
            // with true or the run stops.
            DataTable dt = OrderProdMapingCheck().DefaultView.ToTable(true);
            if (dt.Rows.Count > 0)
            {
                // 매핑창 열기
                bool? dlgResult = new Cafe24MappingWindow() { Owner = this.Owner, m_dtTable = dt }.ShowDialog();
                if(!dlgResult.HasValue || dlgResult == false)
                {
                    return;
                }   
            }
            
            var dlg = new ShopMallOrderToSaleDialog(true, true, true);
            dlg.Owner = this.Owner;
            // Order mode is signalled to the dialog through m_bOrdYn.
            if (!_bSaleYn) dlg.m_bOrdYn = true;
            dlg.m_iOcode = m_iOcode;
            if (dlg.ShowDialog() != true) return;

            DateTime destDate = dlg.ResultDate;
            int iDateType = dlg.ResultDateType;
            int scode = dlg.ResultStorehouseCode;

            //매출전환작업
            double doSuccessCount;
            int ile, ecnt;
            // The progress maximum is the whole selection, while Increase is called only for rows
            // not yet transferred.
            doSuccessCount = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ile = 0;
            ecnt = 0;

            MjWpfForms.ProgressDialog prog = new MjWpfForms.ProgressDialog();
            prog.Show(this.Owner, "주문자료처리중...",doSuccessCount);
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (var drv in dataGrid1.SelectedItems)
                {
                    DataRow row = ((DataRowView)drv).Row;
                    // Rows with sale_midx or ord_midx set were already transferred and are
                    // skipped. ecnt counts attempts and ile successes: 5 selected, 2 already done,
                    // 1 failing gives "3건 중 2건".
                    if (row["sale_midx"].ToString() == "" && row["ord_midx"].ToString() == "")
                    {
                        prog.Increase();
                        ecnt++;
                        if (Trans_Main(row, destDate, iDateType, scode,_bSaleYn))
                        {
                            ile++;
                        }
                    }
                }
            }
            prog.Close();
            if (m_dtTable_Err != null)
            {
                // If any row failed, the error table dialog shows the summary; otherwise a
                // floating message does.
                if (m_dtTable_Err.Rows.Count > 0)  //오류메시지 출력
                    ShowErrDataTable("※ 처리대상 " + ecnt.ToString() + "건 중 " + ile.ToString() + "건 성공");
                else
                    FloatMsg.Show("※ 처리대상 " + ecnt.ToString() + "건 중 " + ile.ToString() + "건 성공", this);
            }
            else
                FloatMsg.Show("※ 처리대상 " + ecnt.ToString() + "건 중 " + ile.ToString() + "건 성공", this);

            dataGrid1.Focus();
        }

        /// <summary>
        /// Returns true only if a search has run, rows are selected, at least one selected row is
        /// untransferred and every such row has a customer.
        /// </summary>
        private bool TransValid()
        {
            int ile = 0;
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[매출/주문 넘김] 처리할 주문자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count > 0)
            {
                // 검증
                foreach (var drv in dataGrid1.SelectedItems)
                {
                    DataRow row = ((DataRowView)drv).Row;
                    // Already transferred rows are neither checked nor counted.
                    if (row["sale_midx"].ToString() != "" || row["ord_midx"].ToString() != "")
                        continue;

                    // A row with no ccode passes only if GetCafe24_Cust_Valid finds a customer;
                    // the first row that fails stops the whole run.
                    if (row["ccode"].ToString() == string.Empty && GetCafe24_Cust_Valid(row) == -1)
                    {
                        MessageBox.Show("주문자명: [" + row["ordername"] + "]에 대한 거래처를 설정하지 않았습니다.", Properties.Resources.Str01055);
                        return false;
                    }

                    ile++;
                }
            }

            // Reached when every selected row was already transferred.
            if (ile == 0)
            {
                MessageBox.Show("매출/주문으로 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts one order row; returns false after logging an error or when the sale/order step
        /// fails, and the caller counts successes from this result.
        /// </summary>
        private bool Trans_Main(DataRow _nRow, DateTime _destDate, int _iDateType, int _scode, bool _bSaleYn)
        {
            DataRow crow;
            // Without a linked code the customer is looked up from the order itself; otherwise the
            // linked customer is used.
            if (_nRow["ccode"].ToString() == string.Empty)
                crow = GetCafe24_Cust(_nRow);
            else
                crow = GetCafe24_LinkCust(_nRow);


            // A missing customer is written to the error table so it appears in the final report.
            if (crow == null)
            {
                SetErrDataTable(_nRow, "주문자: [" + _nRow["orderName"].ToString() + "]에 대한 거래처정보를 가져오지 못했습니다.");
                return false;
            }

            if (_bSaleYn)
            {
                // The wait cursor is reset on both the success and failure paths; the storehouse
                // code is used only for sales.
                Cursor = Cursors.Wait;
                if (!TransSaleMain(_nRow, _destDate, _iDateType, _scode, crow))
                {
                    Cursor = Cursors.Arrow;
                    return false;
                }
                Cursor = Cursors.Arrow;
            }
            else
            {
                Cursor = Cursors.Wait;
                if (!TransOrdMain(_nRow, _destDate, _iDateType, crow))
                {
                    Cursor = Cursors.Arrow;
                    return false;
                }
                Cursor = Cursors.Arrow;
            }

            return true;
        }       
    }
}
