/*
 * Runs a barcode inspection station for waiting shipping invoices. Scanning an invoice number
 * loads its order through RefreshDataTable (LoadMaster, RefreshMaster, RefreshSheet), and each
 * product scan then raises a line's inspqty in SetInspProdQty. Once every line's inspqty equals
 * its qty, ExportToSaleAllMain writes a new sale slip, UpdateInspInvoiceYn marks the invoice
 * inspected, and PlayAuto_Trans_Invoice_Multi may send the invoice number for the order's bundle
 * numbers. m_iMasterIndex, m_sInvoiceNo and m_sBundle_No hold the current invoice, are reset after
 * completion, and steer SetBarCodeFocus to the next scan box. Outcomes are announced by MP3
 * prompts, and a cached grid shows slip, day, month and year totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Bars;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.BaseClasses;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using J3Main.Properties;
using System.IO;
using System.Diagnostics;
using System.Speech.Synthesis;
using NAudio.Wave;

namespace J3Main
{
    /// <summary>
    /// 대기송장 검수관리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class GoldenInspectionManageUC : MdiChildCommon
    {
        #region Fields

        /// <summary>
        /// Table names fixed in the constructor. MST_TABLE_NAME feeds LoadMaster and the summary
        /// queries, and DET_TABLE_NAME feeds the summary detail join. GetSqlSelect, RefreshSheet,
        /// the invoice scan and UpdateInspInvoiceYn write sale_ord_d and sale_ord_d_invoice
        /// directly, so changing these fields does not affect those queries.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private readonly string INV_TABLE_NAME;

        /// <summary>
        /// m_dbMst saves header fields of the current order in UpdateMaster. m_dbDet supplies the
        /// key field names read by GetSelectedSeqs and performs OrderDelivery for every line
        /// exported by ExportToSaleAllMain.
        /// </summary>
        private SaleOrderMstTable m_dbMst;
        private SaleOrderDetTable m_dbDet;

        private DataTable m_dtTableMain;
        /// <summary>
        /// m_dtTableMst is the LoadMaster result and m_dtRowMst is its first row; both are replaced
        /// on every load. GetMainRowMst can also overwrite m_dtRowMst with a sale or buy slip row,
        /// after which the order-based methods read that row instead.
        /// </summary>
        private DataTable m_dtTableMst;
        /// <summary>
        /// Lines of the scanned invoice, bound to dataGrid1. Inspection changes inspqty and issucc
        /// here in place and accepts each change, so these counts exist only in memory until
        /// UpdateInspInvoiceYn writes the invoice flags to the database.
        /// </summary>
        private DataTable m_dtTableDet;
        private DataTable m_dtTableInv;
        /// <summary>
        /// Four fixed summary rows built in InitSpread2. The row index is the _rowidx used by
        /// RefreshSumGridRow and ClearSumGridRow.
        /// </summary>
        private DataTable m_dtTableSum;
        /// <summary>
        /// Customer row loaded by RefreshCustomerInfo. ExportToSaleDetail reads its vattype and
        /// btnNew_Click reads its tradestop_yn, so it must hold the current customer before either
        /// runs.
        /// </summary>
        private DataRow m_dtRowCust;
        /// <summary>
        /// Result table created in InitControls. ExportToSaleAllMain clears it before each export,
        /// SetErrDataTable appends rows, and ShowErrDataTable passes it to the error dialog.
        /// </summary>
        private DataTable m_dtTable_Err;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private BizMode m_bizMode;

        /// <summary>
        /// Keys of the summary rows last computed. RefreshSumGridAll reruns a row's query only when
        /// its key (customer, slip midx, day, month or year) differs from the value kept here.
        /// ClearSumGridAll zeroes these keys, so the next call recomputes every row.
        /// </summary>
        private int m_oldSumCCode;
        private int m_oldSumGCode;
        private int m_oldSumMidx;
        private DateTime m_oldSumDate;
        private DateTime m_oldSumMonth;
        private int m_oldSumYear;

        /// <summary>
        /// m_isFirstActivate lets Window_MdiTabActivated ignore the activation that happens when
        /// the panel first opens.
        /// </summary>
        private bool m_isFirstActivate;
        private bool m_isFirstQuery;
        private bool m_bCostSelfYn;
        private Params m_initParm;
        private DataRow m_dtRowOffice;
        /// <summary>
        /// Read-only permission and closed-period flags checked by CheckEditable. RefreshDataTable
        /// sets the first through SetReadOnlyAuth whenever a real order is loaded.
        /// </summary>
        private bool m_isReadOnlyAuth;
        private bool m_isClosedData;
        private bool m_isReceipt;
        private DataRow m_dtRowMst;
        private TaxIssuedType m_taxIssuedType;
        /// <summary>
        /// Order-state radios in index order. The checked index is ordstate + 1: RefreshMaster uses
        /// it to show the state and UpdateMasterOrdStates to write it back, so the array order must
        /// match the state numbers.
        /// </summary>
        private RadioButton[] m_rdoOrdStates;

        /// <summary>
        /// Transfer state. m_ModPlayAuto is the shared ModPlayAuto20 instance. m_dtTable_PlayAuto
        /// collects bundle_no and invc_no rows for one completed invoice, and
        /// m_dtTable_Err_PlayAuto gathers result rows that came back with a message.
        /// </summary>
        private ModPlayAuto20 m_ModPlayAuto;
        private DataTable m_dtTable_PlayAuto;
        private DataTable m_dtTable_Err_PlayAuto;

        /// <summary>
        /// Sound state. m_Mp3Resources maps prompt keys to MP3 bytes. m_WaveOut and m_Mp3Reader
        /// hold the one prompt currently playing, so StopPlayback can end it and dispose both
        /// before the next prompt starts.
        /// </summary>
        private SpeechSynthesizer m_Synth;
        private Dictionary<string, byte[]> m_Mp3Resources;
        private WaveOutEvent m_WaveOut;
        private Mp3FileReader m_Mp3Reader;

        #endregion

        public int NeedRefreshState { get; set; }               // 0:갱신필요없음, 1:편집화면에서 변경되면 갱신필요, 2:전표화면에서 변경되면 갱신필요 

        public GoldenInspectionManageUC()
        {
            InitializeComponent();

            // Online route entries are added in a fixed order because RefreshMaster uses
            // route_online directly as an index into this combo. Indexes 0 to 3 always exist;
            // index 4, the talk-channel entry, exists only when AddonChatAccount is on.
            this.cmbOrdRoute_Online.Items.Add(new ComboBoxItem { Content = Properties.Resources.Str01687 });
            this.cmbOrdRoute_Online.Items.Add(new ComboBoxItem { Content = Properties.Resources.DB_CD_0760 }); // 쇼핑몰
            this.cmbOrdRoute_Online.Items.Add(new ComboBoxItem { Content = Properties.Resources.Str09317 }); // 이메일
            this.cmbOrdRoute_Online.Items.Add(new ComboBoxItem { Content = Properties.Resources.Str09318 }); // 전자결재
            if (GVar.ConfigDB.AddonChatAccount)
            {
                this.cmbOrdRoute_Online.Items.Add(new ComboBoxItem { Content = "톡채널주문" });
            }
            
            this.Title = "대기송장 검수관리";

            m_rdoOrdStates = new RadioButton[] { this.rdoOrdState0, this.rdoOrdState1, this.rdoOrdState2, this.rdoOrdState3, this.rdoOrdState4 };
            
            // The mode is fixed to SALE before the table objects are built, because both take the
            // mode in their constructors.
            m_bizMode = BizMode.SALE;

            MST_TABLE_NAME = "sale_ord_m";
            DET_TABLE_NAME = "sale_ord_d";
            INV_TABLE_NAME = "sale_ord_d_invoice";
            m_taxIssuedType = TaxIssuedType.NONE;
            
            m_dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

            // The grid settings are keyed by the form store's ID, so the column layouts saved in
            // Window_Closing belong to this panel.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_isFirstActivate = true;
            m_isFirstQuery = true;

            this.NeedRefreshState = 0;
            m_isReadOnlyAuth = false;
            m_isClosedData = false;
            m_dtTable_Err = null;
            // m_dtTable_Err_PlayAuto leaves the constructor null. InitControls assigns a copy of
            // the error-table layout during Window_Loaded, so that step must run before any
            // transfer clears or fills the table.
            m_ModPlayAuto = ModPlayAuto20.Instance;
            m_dtTable_PlayAuto = null;
            m_dtTable_Err_PlayAuto = ModShopLinker.GetSLErrEmptyTable().Copy();
            m_dtTable_Err_PlayAuto = null;
        }

        public GoldenInspectionManageUC(BizMode _bizMode, Params _pa) : this()
        {
            // _pa is stored for InitControls. When it is null, Window_Loaded substitutes an empty
            // Params, which means no start month and customer 0.
            m_initParm = _pa;
        }

        public static void SendDataChangedMsg(BizMode _bizMode, int _state)
        {
            // The tag targets the SaleManageUC panel for the given mode, e.g. SALE gives
            // "SaleManageUC_SALE". If no such panel is open, nothing happens.
            string tag = string.Format("{0}_{1}", typeof(SaleManageUC).Name, _bizMode.ToString());
            SaleManageUC tempPanel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tag, false) as SaleManageUC;
            if (tempPanel == null)
            {
                // 열려 있지 않음
                return;
            }

            // Only a panel with no pending refresh takes the new state, so an earlier request of 1
            // or 2 is not overwritten by a later one.
            if (tempPanel.NeedRefreshState == 0)
            {
                tempPanel.NeedRefreshState = _state;
            }
        }

        #region Events

        #region Form Events

        private bool m_bHandleCmbVattype = true;
        /// <summary>
        /// m_isAsked[0] records that an admin has already confirmed acting on another office's
        /// data, so CheckEditable asks only once per panel.
        /// </summary>
        private bool[] m_isAsked = new bool[2];

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // A panel opened without start parameters gets an empty Params, so InitControls can
            // read DealYearMonth and CustomerCode without null checks.
            if (m_initParm == null)
            {
                m_initParm = new Params();
            }

            // Either failing step closes the panel. InitControls must finish before any scan,
            // because it creates the result and transfer tables that the completion steps clear
            // and fill.
            if (!this.LoadedCommon(m_cfgForm)) { Close(); return; }
            if (!InitControls()) { Close(); return; }

            // The synthesizer is set to full volume and a faster rate. The prompts themselves come
            // from the MP3 dictionary filled next, and its keys must match the names passed to
            // SpeakAsync exactly; an unknown name plays nothing.
            m_Synth = new SpeechSynthesizer();
            m_Synth.Volume = 100; // 볼륨을 최대로 설정
            m_Synth.Rate = 2; // 속도를 빠르게 설정

            // MP3 파일들을 Dictionary에 로드
            m_Mp3Resources = new Dictionary<string, byte[]>{
                {"송장스캔_미등록송장", Properties.Resources.송장스캔_미등록송장},
                {"송장스캔_이미확정된송장입니다", Properties.Resources.송장스캔_이미확정된송장입니다},
                {"송장스캔_취소된송장입니다", Properties.Resources.송장스캔_취소된송장입니다},
                {"송장검수_확정완료", Properties.Resources.송장검수_확정완료},
                {"상품스캔_비프", Properties.Resources.상품스캔_비프},
                {"상품스캔_불일치", Properties.Resources.상품스캔_불일치},
                {"상품스캔_초과", Properties.Resources.상품스캔_초과},
                {"상품스캔_먼저송장번호를스캔하세요", Properties.Resources.상품스캔_먼저송장번호를스캔하세요}};
        }

        private bool InitControls()
        {
            // Without permission to view totals, the hide option is forced to index 1 and locked.
            // That hides every summary row and the balance for this session.
            if (!GVar.Auth.GetValue("SaleSaveUC_ShowSum", this.m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true))
            {
                this.cmbHideSumType.SelectedIndex = 1;     // 집계숨김설정
                this.cmbHideSumType.IsEnabled = false;
            }
            else
            {
                int idx;
                // Otherwise the last saved choice is restored. A missing or non-numeric value
                // falls back to index 3, which shows slip, day and month totals but not the year
                // row.
                if (!int.TryParse(this.m_cfgForm.GetValue("집계숨김설정Index", "3"), out idx))
                {
                    idx = 3;
                }
                this.cmbHideSumType.SelectedIndex = idx;   // 집계숨김설정
            }

            // 일자검색기준
            int nDateKindIndex = 0;
            // The date kind saved in Window_Closing is used only when no start month was given. A
            // non-numeric saved value leaves 0.
            int.TryParse(m_cfgForm.GetValue("cmbDateKind.SelectedIndex", "0"), out nDateKindIndex);
            // DealYearMonth picks the mode. Empty uses the saved kind with the current month and
            // today. A 10-character yyyy-MM-dd value switches to day mode on that day and shows
            // its month. Any other value is read as yyyy-MM and opens month mode at that month's
            // first day.
            if (m_initParm.DealYearMonth == string.Empty)
            {
                cmbDateKind.SelectedIndex = nDateKindIndex;
                btnDate.Content = DateTime.Today.ToString("yyyy-MM");
                dtpDate.ToDay();
            }
            else if (m_initParm.DealYearMonth.Length == 10)
            {
                cmbDateKind.SelectedIndex = 1;
                btnDate.Content = m_initParm.DealYearMonth.Substring(0, 7);
                dtpDate.DateTime = DateTime.Parse(m_initParm.DealYearMonth);
            }
            else
            {
                cmbDateKind.SelectedIndex = 0;
                btnDate.Content = m_initParm.DealYearMonth;
                dtpDate.DateTime = DateTime.Parse(m_initParm.DealYearMonth + "-01");
            }


            // 거래처정보
            var tempParms = new CustomersFindWindow.Params(string.Empty);
            // The customer find box searches customers in the panel's mode and allows adding a new
            // one. A start CustomerCode other than 0 is shown at once.
            tempParms.BizMode = m_bizMode;
            tempParms.IsAllowAddNew = true;
            fbCustomer.Parms = tempParms;
            if (m_initParm.CustomerCode != 0)
            {
                fbCustomer.SetTextCode(m_initParm.CustomerCode, m_initParm.CustomerName);
            }

            // 검색조회 버튼 권한
            if (!GVar.Auth.CheckAuth("BuySaleSearchSlip", AuthorityType.VIEW_OR_USE, false, true))
            {
                // The search button follows the slip-search permission, which is checked under the
                // shared name BuySaleSearchSlip.
                btnFind.IsEnabled = false;
            }
            else
            {
                btnFind.IsEnabled = true;
            }

            InitSpread();
            InitFormConfig();

            // The Uid texts name the F5 and F6 shortcuts that Window_PreviewKeyDown maps to these
            // two scan boxes.
            txtInvNo_Scan.Uid = "※ 송장번호 바코드를 입력하세요.(F5)";
            txtSearchProd.Uid = Properties.Resources.Str08399 + "(F6)";           //상품바코드 검색 자동확정 

            // Result rows for SLinkerErrDialog hold a deal number, a success flag and a message.
            m_dtTable_Err = new DataTable();
            m_dtTable_Err.Columns.Add(new DataColumn("dealnum", typeof(string)));
            m_dtTable_Err.Columns.Add(new DataColumn("isok", typeof(bool)));
            m_dtTable_Err.Columns.Add(new DataColumn("msg", typeof(string)));

            // chkComplete, chkTransPlayAuto and chkInsp default to checked and are saved back in
            // Window_Closing. SetInspProdQty and btnInspectionOk_Click read them again on every
            // scan.
            chkComplete.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("chkComplete.IsChecked", "True"));
            chkTransPlayAuto.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("chkTransPlayAuto.IsChecked", "True"));
            chkInsp.IsChecked = Convert.ToBoolean(m_cfgForm.GetValue("chkInsp.IsChecked", "True"));

            // A fresh copy of the shared error layout, so clearing it leaves the table returned by
            // GetSLErrEmptyTable untouched.
            m_dtTable_Err_PlayAuto = ModShopLinker.GetSLErrEmptyTable().Copy();

            // One row per bundle number to send, with the scanned invoice number in invc_no.
            // PlayAuto_Trans_Invoice_Multi may put a pre-check message in msg before sending.
            m_dtTable_PlayAuto = new DataTable();
            DataColumn col1_PlayAuto = new DataColumn("bundle_no", typeof(string));
            m_dtTable_PlayAuto.Columns.Add(col1_PlayAuto);
            DataColumn col2_PlayAuto = new DataColumn("invc_no", typeof(string));
            m_dtTable_PlayAuto.Columns.Add(col2_PlayAuto);
            DataColumn col3_PlayAuto = new DataColumn("msg", typeof(string));
            m_dtTable_PlayAuto.Columns.Add(col3_PlayAuto);

            return true;
        }

        private void InitSpread()
        {
            // Column setup depends on add-ons. Box price, box and bowl pack counts, delivery
            // fields, and the color and auto-buy columns are hidden when their feature is off.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);
            this.cmbColTaxType.ItemsSource = GMod.GetCodeDictionary(CodeType.TaxType);

            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                this.dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                this.dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                this.dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            if (!GVar.IsBoxUse && this.dataGrid1.Columns["packqty"].Visible)
                this.dataGrid1.SetColumnHidden("packqty", true);
            if (!GVar.IsBowlUse && this.dataGrid1.Columns["bowlpackqty"].Visible)
                this.dataGrid1.SetColumnHidden("bowlpackqty", true);

            // 배송정보 설정
            if (!GVar.ConfigDB.AddonSaleDelivery)
            {
                this.dataGrid1.SetColumnHidden("consignee_name", true);
                this.dataGrid1.SetColumnHidden("consignee_zipcode", true);
                this.dataGrid1.SetColumnHidden("consignee_addr_m", true);
                this.dataGrid1.SetColumnHidden("consignee_addr_d", true);
                this.dataGrid1.SetColumnHidden("consignee_telno", true);
                this.dataGrid1.SetColumnHidden("consignee_hpno", true);
                this.dataGrid1.SetColumnHidden("transport_msg", true); 
                this.dataGrid1.SetColumnHidden("tracking_number", true);
            }

            // 자릿수 설정
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            // Quantity uses the quantity decimals. Price, buyprice and box price use the price
            // decimals. Supply amount, VAT, discount and total use the amount decimals.
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);

            this.dataGrid1.SetColumnHidden("autobuy_yn", !GVar.ConfigDB.AddonSoltelio);
            this.dataGrid1.SetColumnHidden("jqty", !GVar.ConfigDB.AddonSoltelio);
            this.dataGrid1.SetColumnHidden("color_name", !GVar.ConfigDB.AddonSoltelio);

            if ((int)m_bizMode == (int)BizMode.BUY)
            {
                this.dataGrid1.SetColumnTypeNumber("saleprice", 0, true);
                this.dataGrid1.Columns["saleprice"].ShowInColumnChooser = true;
            }

            // The summary grid is built last. It needs m_cfgGrid and must be bound before
            // Window_ContentRendered first calls RefreshSumGridAll.
            InitSpread2();
        }

        private void InitFormConfig()
        {
            // 수동원가변경 설정
            if (this.m_bizMode == BizMode.SALE)
            {
                // In SALE mode the manual cost option is read from database settings, with the
                // global default as fallback. btnOption_Click runs this again after the options
                // dialog is accepted.
                m_bCostSelfYn = System.Convert.ToBoolean(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString()));
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked under the form store's ID only after rendering. On failure the
            // panel closes before any totals are queried.
            if (!GVar.Auth.CheckAuth(m_cfgForm.GetID().ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // Initial totals are computed without forcing. Focus then goes to a scan box, and a
            // preset customer is loaded through fbCustomer_AfterFind; otherwise only the balance
            // is refreshed.
            RefreshSumGridAll(false);

            SetBarCodeFocus();

            if (this.fbCustomer.Code != string.Empty)
            {
                this.fbCustomer_AfterFind(this.fbCustomer, true);
            }
            else
            {
                RefreshBalance();
            }
        }

        private void DoFirstFocus()
        {
            this.fbCustomer.Focus();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The date kind and the three scan options are saved for InitControls to restore, and
            // both grid layouts are stored after the common close step.
            m_cfgForm.SetValue("cmbDateKind.SelectedIndex", this.cmbDateKind.SelectedIndex.ToString());
            m_cfgForm.SetValue("chkComplete.IsChecked", this.chkComplete.IsChecked.Value.ToString());
            m_cfgForm.SetValue("chkTransPlayAuto.IsChecked", this.chkTransPlayAuto.IsChecked.Value.ToString());
            m_cfgForm.SetValue("chkInsp.IsChecked", this.chkInsp.IsChecked.Value.ToString());
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.dataGridSum.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            // The activation that occurs when the panel opens is skipped once. Later activations
            // clear any pending refresh state without reloading data.
            if (m_isFirstActivate)
            {
                m_isFirstActivate = false;
                return;
            }

            if (this.NeedRefreshState > 0)
            {
                this.NeedRefreshState = 0;
            }
        }

        /// <summary>윈도우 전체의 KeyDown 이벤트 처리</summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F5 and F6 jump to the invoice and product scan boxes, and Escape presses Close, each
            // only without modifier keys. Other keys pass through unhandled.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        txtInvNo_Scan.Focus();
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        txtSearchProd.Focus();
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void cmbDateKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is month mode (btnDate with the previous and next buttons) and index 1 is
            // day mode (dtpDate). GetDate1, GetDate2 and their text forms switch on the same
            // index.
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                this.pnlDateKind0.Visibility = Visibility.Visible;
                this.pnlDateKind1.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.pnlDateKind1.Visibility = Visibility.Visible;
                this.pnlDateKind0.Visibility = Visibility.Collapsed;
            }

            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // In day mode btnDate keeps showing the month of the chosen day, so switching back to
            // month mode starts from that month.
            if (this.cmbDateKind.SelectedIndex == 1)
            {
                this.btnDate.Content = this.dtpDate.DateTime.ToString("yyyy-MM");
            }
        }

        private void btnDate_Click(object sender, RoutedEventArgs e)
        {
            // 기간선택창
            DateTime destMonth;
            // The dialog opens at the current start date. Cancelling, or choosing a day in the
            // same month, changes nothing; otherwise the month button and dtpDate both move to the
            // chosen date.
            DateTime oldMonth = GetDate1();
            DateTime? tempDt = InputBox.ShowDate(this.Owner, Properties.Resources.Str04219, oldMonth, Properties.Resources.Str00448);
            if (tempDt == null)
            {
                return;
            }
            else if (oldMonth.Year == tempDt.Value.Year && oldMonth.Month == tempDt.Value.Month)
            {
                return;
            }

            destMonth = tempDt.Value;
            this.btnDate.Content = destMonth.ToString("yyyy-MM");
            this.dtpDate.DateTime = destMonth;
        }
        private void btnMonthPrev_Click(object sender, RoutedEventArgs e)
        {
            // The new month text is written first, so in month mode GetDate1 then returns that
            // month's first day for dtpDate. In day mode GetDate1 reads dtpDate itself, which
            // therefore stays unchanged.
            this.btnDate.Content = GetDate1().AddMonths(-1).ToString("yyyy-MM");
            this.dtpDate.DateTime = GetDate1();
        }

        private void btnMonthNext_Click(object sender, RoutedEventArgs e)
        {
            this.btnDate.Content = GetDate1().AddMonths(1).ToString("yyyy-MM");
            this.dtpDate.DateTime = GetDate1();
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            // A customer with tradestop_yn set is checked by IsSaleStopYn, which can stop the new
            // slip. m_dtRowCust must already hold that customer's row, or the cast fails.
            if (this.fbCustomer.Code != string.Empty && (bool)m_dtRowCust["tradestop_yn"])
            {
                if (CustomersTable.IsSaleStopYn(this.fbCustomer.Text, true))
                {
                    return;
                }
            }

            SaleSaveUC tempChild = new SaleSaveUC(m_bizMode);
            // MdiChildShow returns either the new panel or one already open. A new panel receives
            // today and the current customer through SetArgs; an open one starts the slip at once
            // through DoNewSlip.
            SaleSaveUC tempPanel = ((MainWindow)Application.Current.MainWindow).MdiChildShow(tempChild, false, true) as SaleSaveUC;
            if (tempPanel == null)
            {
                return;
            }

            DateTime destDate = DateTime.Today;
            if (tempPanel == tempChild)
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("dealdate", destDate);
                args.Add("custcode", fbCustomer.GetCodeToInt());
                args.Add("custname", fbCustomer.Text);
                tempPanel.SetArgs(args);
            }
            else
            {
                tempPanel.DoNewSlip(destDate, fbCustomer.GetCodeToInt(), fbCustomer.Text);
            }
        }

        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // Two settings steer the search. Keep-customer passes the current customer to the
            // search window. Single-window reuses an open SaleOrderFindWindow for this mode,
            // switching it to the current customer, instead of opening a modal search each time.
            bool isCustKeep = m_cfgForm.GetValue("전표검색거래처유지", "False") == "True";
            bool isOneOnly = m_cfgForm.GetValue("검색창유지", "False") == "True";
            if (!isOneOnly)
            {
                SaleOrderFindWindow tempForm;
                if (this.fbCustomer.Code == string.Empty || !isCustKeep)
                {
                    tempForm = new SaleOrderFindWindow(m_bizMode);
                }
                else
                {
                    tempForm = new SaleOrderFindWindow(m_bizMode, this.fbCustomer.GetCodeToInt(), 0, false);
                }

                tempForm.Owner = Owner;
                bool? tempResult = tempForm.ShowDialog();
                if (tempResult == true && tempForm.ResultMasterIdx > 0)
                {
                    dataGrid1.Focus();
                }
            }
            else
            {
                // Open search windows are looked up by type and mode name, so SALE and BUY each
                // keep their own window.
                Window tempWindow = ControlsUtil.GetExistWindow(typeof(SaleOrderFindWindow), m_bizMode.ToString());
                if (tempWindow == null)
                {
                    if (this.fbCustomer.Code == string.Empty || !isCustKeep)
                    {
                        tempWindow = new SaleOrderFindWindow(m_bizMode);
                    }
                    else
                    {
                        tempWindow = new SaleOrderFindWindow(m_bizMode, this.fbCustomer.GetCodeToInt(), 0, false);
                    }

                    tempWindow.Show();
                }
                else
                {
                    if (this.fbCustomer.Code != string.Empty)
                    {
                        if (isCustKeep)
                        {
                            ((SaleOrderFindWindow)tempWindow).ChangeCustomer(fbCustomer.GetCodeToInt(), fbCustomer.Text);
                        }
                    }
                    tempWindow.Focus();
                }
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options dialog edits this panel's settings store. Only an accepted dialog
            // reloads the form options.
            var diagContent = new SaleManageOptionWindow(m_cfgForm, this.m_bizMode);
            diagContent.Owner = this.Owner;
            var dlgResult = diagContent.ShowDialog();
            if (dlgResult != true)
            {
                return;
            }

            InitFormConfig();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnMemo_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnRefreshSum_Click(object sender, RoutedEventArgs e)
        {
            // Forcing clears the cached keys, so all four summary rows and the balance are queried
            // again while the wait cursor shows.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSumGridAll(true);
            RefreshBalance();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void btnProdFilter_Click(object sender, RoutedEventArgs e)
        {
            // Filtering needs a chosen customer and loaded rows in m_dtTableMain; otherwise an
            // information message is shown and nothing changes.
            if (this.fbCustomer.Code == string.Empty || m_dtTableMain.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04222);
                return;
            }

            string uerInput = InputBox.Show(this.Owner, Properties.Resources.Str04221, m_cfgForm.GetValue("상품필터_TEXT", string.Empty), Properties.Resources.Str00058);
            if (!string.IsNullOrWhiteSpace(uerInput))
            {
                m_cfgForm.SetValue("상품필터_TEXT", uerInput);
                // The entered text is saved for next time and applied as a LIKE filter on pname
                // with single quotes doubled, so a'b becomes a''b. If nothing matches, the filter
                // is dropped again after the message. Empty input clears the filter.
                this.dataGrid1.FilterString = "[pname] LIKE '%" + uerInput.Replace("'", "''") + "%'";
                if (this.dataGrid1.VisibleRowCount == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04220 + " " + uerInput);
                    this.dataGrid1.FilterString = string.Empty;
                }
            }
            else
            {
                this.dataGrid1.FilterString = string.Empty;
            }
        }

        #endregion

        #endregion

        #region MasterDataesses

        private void ClearScreen()
        {
            // Clears header, delivery and customer fields and empties the line table without
            // disposing it. It then calls SetBarCodeFocus, which picks the scan box from whatever
            // m_iMasterIndex holds at that moment.
            this.txtMidx.Text = string.Empty;
            this.fbCustomer.Text = string.Empty;
            this.ClearCustomerInfo(true);
            this.txtOrdDate.Text = string.Empty;
            this.txtDlivDate.Text = string.Empty;
            this.txtRemarks.Text = string.Empty;

            this.fbCustomer2.Text = string.Empty;
            this.txtTrackingNumber.Text = string.Empty;
            this.txtConsigneeTelno.Text = string.Empty;
            this.txtConsigneeHpno.Text = string.Empty;
            this.txtConsigneeZipcode.Text = string.Empty;
            this.txtConsigneeAddrM.Text = string.Empty;
            this.txtConsigneeAddrD.Text = string.Empty;
            this.txtTransportMsg.Text = string.Empty;

            if (m_dtTableDet != null)
            {
                m_dtTableDet.Clear();
            }

            SetBarCodeFocus();
        }

        /// <summary>MasterIndex 에 해당하는 하나의 전표 마스터를 읽어 m_dtRowMst 에 저장한다</summary>
        /// <returns>m_dtRowMst(전표마스터 하나 - 현재전표용)에 설정되면 True를 반환</returns>
        private bool LoadMaster()
        {
            // Joins the order header to its updater, creator and charge employees, construction
            // site, customer, and the playauto20_ord_m row that supplies bundle_no. All joins are
            // inner, so an order missing any of these rows yields no row at all.
            var tempSql = new StringBuilder();
            tempSql.Append("select s.*");
            tempSql.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            tempSql.Append(", e3.name AS charge_name");
            tempSql.Append(", g.const_name");
            tempSql.Append(", c.comp_name, c.faxno, c.telno, c.hpno, c.ceo_name");
            tempSql.Append(", c.email"); // 메일 보낼때 필요함.
            tempSql.Append(", pt.bundle_no");
            tempSql.AppendFormat(" from {0} s", MST_TABLE_NAME);
            tempSql.Append(" inner join employees e1 on s.data_updater=e1.code");
            tempSql.Append(" inner join employees e2 on s.data_creator=e2.code");
            tempSql.Append(" inner join employees e3 on s.charge_code=e3.code");
            tempSql.Append(" inner join constrt g on s.gcode=g.code");
            tempSql.Append(" inner join customers c on s.ccode=c.code");
            tempSql.Append(" inner join playauto20_ord_m pt on s.midx=pt.midx");
            tempSql.AppendFormat(" where s.midx={0}", m_iMasterIndex);

            string sql = tempSql.ToString();

            // When a previous table exists, it is disposed and m_dtRowMst cleared first, so a
            // failed reload does not keep the earlier order's row.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }

            m_dtTableMst = GVar.Db.GetDataTable(sql, true, false);
            if (m_dtTableMst == null)
            {
                return false;
            }
            else if (m_iMasterIndex != -1)
            {
                // For a real index, an empty result shows message Str04066 and returns false.
                // Index -1 returns true with m_dtRowMst left null.
                if (m_dtTableMst.Rows.Count == 0)
                {
                    MessageBox.Show(string.Format(Properties.Resources.Str04066, m_iMasterIndex));
                    return false;
                }
                m_dtRowMst = m_dtTableMst.Rows[0];
            }

            return true;
        }

        /// <summary>row를 읽어 화면에 전표 1건을 보여준다</summary>
        /// <param name="_isInserted">row가 새로 삽입된 것인지 나타낸다</param>
        /// <returns></returns>
        private bool RefreshMaster(bool _isInserted)
        {
            // Shows the loaded order header. The customer panel is reloaded only when the order's
            // customer differs from the one in fbCustomer, and txtInvNo shows the scanned
            // m_sInvoiceNo rather than a master column. An exception, such as a DBNull date, is
            // reported through ExceptionCommon and returns false, which stops RefreshDataTable
            // before the lines load.
            try
            {
                int ccode = (int)m_dtRowMst["ccode"];
                if (ccode > 0 && ccode != fbCustomer.GetCodeToInt())
                {
                    RefreshCustomerInfo(ccode, true);
                }

                this.txtMidx.Text = m_dtRowMst["midx"].ToString();
                // bundle_no may hold several numbers separated by commas. The completion steps
                // split it to build one transfer row per bundle.
                this.m_sBundle_No = m_dtRowMst["bundle_no"].ToString();
                this.txtInvNo.Text = this.m_sInvoiceNo;
                this.txtOrdDate.Text = Convert.ToDateTime(m_dtRowMst["orddate"]).ToString("yyyy-MM-dd");
                this.txtDlivDate.Text = Convert.ToDateTime(m_dtRowMst["deliverydate"]).ToString("yyyy-MM-dd");
                // Route 0 selects that route. For any other route, an empty route_online keeps the
                // normal combo, while a value swaps to the online combo and selects it by index;
                // the normal combo is still set in both cases.
                if (Convert.ToInt32(m_dtRowMst["route"]) == 0)
                {
                    this.cmbOrdRoute.SelectedIndex = Convert.ToInt32(m_dtRowMst["route"]);
                }
                else
                {
                    if (String.IsNullOrEmpty(m_dtRowMst["route_online"].ToString()))
                    {
                        this.cmbOrdRoute.SelectedIndex = Convert.ToInt32(m_dtRowMst["route"]);
                    }
                    else
                    {
                        this.cmbOrdRoute.Visibility = Visibility.Collapsed;
                        this.cmbOrdRoute_Online.Visibility = Visibility.Visible;
                        this.cmbOrdRoute.SelectedIndex = Convert.ToInt32(m_dtRowMst["route"]);
                        this.cmbOrdRoute_Online.SelectedIndex = Convert.ToInt32(m_dtRowMst["route_online"]);
                    }
                }
                int ordState = Convert.ToInt32(m_dtRowMst["ordstate"]);
                ControlsUtil.SetRadioButtonCheckedIndex(this.m_rdoOrdStates, ordState + 1); // 처리상태가 올바르지 않은 데이터를 출고처리하는 경우 exception 방지
                this.txtRemarks.Text = Convert.ToString(m_dtRowMst["remarks"]);
                this.fbCustomer2.Text = m_dtRowMst["consignee_name"].ToString();
                this.txtTrackingNumber.Text = m_dtRowMst["tracking_number"].ToString();
                this.txtConsigneeTelno.Text = m_dtRowMst["consignee_telno"].ToString();
                this.txtConsigneeHpno.Text = m_dtRowMst["consignee_hpno"].ToString();
                this.txtConsigneeZipcode.Text = m_dtRowMst["consignee_zipcode"].ToString();
                this.txtConsigneeAddrM.Text = m_dtRowMst["consignee_addr_m"].ToString();
                this.txtConsigneeAddrD.Text = m_dtRowMst["consignee_addr_d"].ToString();
                this.txtTransportMsg.Text = m_dtRowMst["transport_msg"].ToString();

                return true;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return false;
            }
        }

        /// <summary>
        /// m_iMasterIndex is -1 before any load, 0 after a completed or rejected scan, and the
        /// order midx while an invoice is open; SetBarCodeFocus and ExportToSaleAllMain treat only
        /// values above 0 as a loaded order. m_sInvoiceNo holds the scanned number with dashes
        /// removed, and m_sBundle_No holds the order's comma-separated bundle numbers.
        /// </summary>
        int m_iMasterIndex = -1;
        string m_sInvoiceNo = "";
        string m_sBundle_No = "";

        public string GetSqlSelect(int _iOcode = 0)
        {
            // Returns only the SELECT and FROM part for invoice lines. Each order line is joined
            // to its invoice rows, product, the product's row for the login office, maker, and an
            // optional buy customer. The column list uses MIN, so callers must append WHERE and
            // GROUP BY, as RefreshSheet does. qty is the invoice row's quantity, not the order
            // line's.
            StringBuilder tempSql = new StringBuilder();
            tempSql.Append("select ");
            tempSql.Append("a.midx,a.seq,i.subseq,a.pcode ,a.pname ,a.pnorm ,i.qty ,a.price ,a.sup_amt,a.vat,a.dc,a.tot_amt,a.tax_type,a.box_qty,a.pce_qty,a.remarks,a.input_type");
            tempSql.Append(",a.out_tot_qty, a.delivery_qty, a.cancel_qty,a.keep_qty,a.delay_qty");
            tempSql.Append(",a.data_created,a.data_creator,a.data_updated,a.data_updater,a.bowl_qty,a.pricetype");
            tempSql.Append(", case when a.unit_det <> '' then a.unit_det ELSE p.unit END AS unit_det");
            tempSql.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            tempSql.Append(", k.name AS maker_name, p.remarks AS prod_remarks");
            tempSql.Append(", p.prod_wt");
            tempSql.Append(", p.prod_wt * a.qty AS sum_wt ");
            if (GVar.ConfigDB.AddonAutoBuyOrder && m_bizMode == BizMode.BUY)
            {
                tempSql.Append(", c2.comp_name AS sale_ord_cname");
            }
            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "sampleuser01" || GVar.Db.DbUser == "sampleuser02")
                {
                    tempSql.Append(", CASE WHEN a.bom_order_yn = 1 THEN '발주완료' ELSE '미발주' END AS bom_order_yn");
                }               
            }
            // A group counts as inspected only when all its invoice rows have insp_invoice_yn 1.
            // Such a line starts with inspqty at its full qty and reads complete; otherwise
            // inspqty starts at 0.
            tempSql.Append(", CASE WHEN MIN(i.insp_invoice_yn) = 1 THEN i.qty ELSE 0 END AS inspqty");
            tempSql.Append(", CASE WHEN MIN(i.insp_invoice_yn) = 1 THEN '검수완료' ELSE '미검수' END AS issucc");
            tempSql.Append(", a.out_zero_qty");
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                tempSql.Append(", a.box_price");
            }

            // The opening brackets each close after one join, so five brackets pair with the five
            // joins that follow.
            tempSql.AppendFormat(" from ((((({0} a", "sale_ord_d");

            tempSql.Append(" inner join sale_ord_d_invoice i on a.midx=i.midx and a.seq=i.seq)");
            tempSql.Append(" inner join product_m p on a.pcode=p.code)");
            tempSql.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0}))", GVar.LoginUser.OfficeCode);
            tempSql.Append(" inner join product_maker k on p.maker_code=k.code)");
            tempSql.Append(" left join customers c on pd.cust_buy_code_d = c.code)");

            return tempSql.ToString();
        }

        private bool RefreshSheet()
        {
            // With no order loaded and a table already present, the lines are only cleared.
            // Otherwise the lines of m_iMasterIndex for invoice m_sInvoiceNo are loaded, and the
            // previous table is disposed and replaced.
            if (m_iMasterIndex == -1 && m_dtTableDet != null)
            {
                m_dtTableDet.Clear();                
            }
            else
            {
                var tempSql = new StringBuilder();
                tempSql.Append(this.GetSqlSelect());
                tempSql.AppendFormat(" where a.midx={0}", m_iMasterIndex);
                tempSql.AppendFormat(" and i.invoiceno_det_moto='{0}'", m_sInvoiceNo);
                // Grouping by order line and invoice subsequence gives one grid row per invoice
                // row of each order line, which the MIN columns require.
                tempSql.Append(" GROUP BY a.midx,a.seq,i.subseq,a.pcode,a.pname,a.pnorm,i.qty,a.price,a.sup_amt,a.vat,a.dc,a.tot_amt,a.tax_type,a.box_qty,a.pce_qty,a.remarks");
                tempSql.Append(", a.out_tot_qty, a.delivery_qty, a.cancel_qty, a.keep_qty, a.delay_qty");
                tempSql.Append(" , a.input_type,a.data_created,a.data_creator,a.data_updated,a.data_updater,a.bowl_qty,a.unit_det,p.prod_wt, a.qty");
                string sql = tempSql.ToString();

                if (m_dtTableDet != null)
                {
                    m_dtTableDet.Dispose();
                }

                m_dtTableDet = GVar.Db.GetDataTable(sql, true, false);
                if (m_dtTableDet == null)
                {
                    return false;
                }
                // seq and subseq together identify a grid row, matching the key pair that
                // GetSelectedSeqs reads.
                GVar.Db.CreateTablePrimaryKey(m_dtTableDet, "seq", "subseq");
                dataGrid1.ItemsSource = m_dtTableDet;
            }

            // Focus ends on the last line, which is also selected.
            this.tableView1.MoveLastRow();
            this.dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

            return true;
        }

        public bool RefreshDataTable(int _masterIndex, bool _bAllalorRetrunYn = false)
        {
            // Edit permission is looked up only for a real order. ClearScreen runs before the
            // index is assigned here. LoadMaster, RefreshMaster and RefreshSheet must run in this
            // order because each reads what the previous one set. The first failure returns false
            // and leaves the screen partly filled.
            if (_masterIndex != -1)
            {
                SetReadOnlyAuth(!GVar.Auth.GetValue(this.GetType().Name, m_bizMode.ToString(), AuthorityType.EDIT, false, true));
            }

            ClearScreen();
            this.m_iMasterIndex = _masterIndex;

            if (!LoadMaster())
            {
                return false;
            }

            if (!RefreshMaster(false))
            {
                return false;
            }

            if (!RefreshSheet())
            {
                return false;
            }

            return true;
        }

        /// <summary>선택된 행들의 키(seq, subseq)를 반환한다</summary>
        private int[,] GetSelectedSeqs()
        {
            // Returns null when nothing is selected. Otherwise the array has one slot per selected
            // row, filled in order only for rows whose second key is above 0, so the trailing
            // slots left by skipped rows stay 0.
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                return null;
            }

            int[,] seqs = new int[this.dataGrid1.SelectedItems.Count, 2];
            int idx = -1;
            foreach (DataRowView rowView in this.dataGrid1.SelectedItems)
            {
                // Rows whose second key field is 0 or less are not written into the result.
                if ((int)rowView[m_dbDet.KeyField2] > 0)
                {
                    idx++;
                    seqs[idx, 0] = (int)rowView[m_dbDet.KeyField];
                    seqs[idx, 1] = (int)rowView[m_dbDet.KeyField2];
                }
            }

            return seqs;
        }

        private string GetDateText1()
        {
            // In month mode the range is the whole month in btnDate: a content of yyyy-MM gives
            // yyyy-MM-01 here and that month's last day in GetDateText2. In day mode both ends are
            // the dtpDate day.
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                return this.btnDate.Content.ToString() + "-01";
            }
            return this.dtpDate.DateText;
        }

        private DateTime GetDate1()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                return DateTime.Parse(this.btnDate.Content.ToString() + "-01");
            }
            return this.dtpDate.DateTime;
        }

        private string GetDateText2()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                return DateTimeUtil.LastDayOfMonth(DateTime.Parse(this.btnDate.Content.ToString() + "-01")).ToString("yyyy-MM-dd");
            }
            return this.dtpDate.DateText;
        }

        private DateTime GetDate2()
        {
            if (this.cmbDateKind.SelectedIndex == 0)
            {
                return DateTimeUtil.LastDayOfMonth(DateTime.Parse(this.btnDate.Content.ToString() + "-01"));
            }
            return this.dtpDate.DateTime;
        }

        #endregion

        #region 조회부

        /// <summary>
        /// 매출검수 FindBox 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="succ"></param>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A failed find clears the customer fields and the main table. A successful one loads
            // the customer details and balance.
            if (!succ)
            {
                this.ClearCustomerInfo(true);
            }
            else
            {
                this.RefreshCustomerInfo(this.fbCustomer.GetCodeToInt(), true);
            }
        }

        private void fbCustomer_ReTryEnterKeyDown(object sender, int extra1)
        {
        }

        /// <summary>거래처 상세를 m_dtRowCust 에 저장하고 화면에 표시한다</summary>
        /// <param name="_customerCode">거래처코드</param>
        /// <param name="_isClearDetail">상세도 지울지 여부</param>
        private void RefreshCustomerInfo(int _customerCode, bool _isClearDetail)
        {
            // Clears the panel first. A code of 0 or less only refreshes the overall balance. The
            // query aliases the mode-specific columns as price_no, dcrate and cur_baln, so later
            // code reads the same names in SALE and BUY. Rows[0] is taken directly, so the code
            // must exist in customers.
            this.ClearCustomerInfo(_isClearDetail);

            if (_customerCode <= 0)
            {
                RefreshBalance();
                return;
            }

            var tempSql = new StringBuilder();
            // 일단 필요해 보이는 항목만 일단 추출함
            tempSql.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, limit_amt_off_yn, LEFT(c.memo, 1) AS `memo`");
            if ((int)m_bizMode == (int)BizMode.BUY)
            {
                tempSql.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
            }
            else
            {
                tempSql.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            }
            tempSql.Append(", e1.name AS charge_name");
            tempSql.Append(" from customers c");
            tempSql.Append(" left join employees e1 on c.charge_code = e1.code");
            tempSql.AppendFormat(" where c.code = {0}", _customerCode);
            string sql = tempSql.ToString();

            DataTable tempTable = GVar.Db.GetDataTable(sql, true, false);
            if (tempTable == null)
            {
                return;
            }

            m_dtRowCust = tempTable.Rows[0];

            this.txtCustName.Text = m_dtRowCust["comp_alias"].ToString();
            this.txtCeoName.Text = m_dtRowCust["ceo_name"].ToString();
            this.txtTelNo1.Text = m_dtRowCust["telno"].ToString();
            this.txtHpNo.Text = m_dtRowCust["hpno"].ToString();
            this.txtCharge.Text = m_dtRowCust["charge_name"].ToString();

            // Unless totals are hidden, OptRealBalanceYn chooses the balance: either the running
            // value from RepairListTable.LastValue or the stored cur_baln. The format #,##0.#####
            // shows up to five decimals, so 1234.5 becomes 1,234.5.
            if (this.cmbHideSumType.SelectedIndex != 1)
            {
                Double baln = (GVar.ConfigDB.OptRealBalanceYn == true) ? RepairListTable.LastValue((int)_customerCode, m_bizMode, -1) : (double)m_dtRowCust["cur_baln"];
                this.txtBalance.Content = string.Format("{0:#,##0.#####}", baln);
            }
        }

        private void ClearCustomerInfo(bool _isClearDetail)
        {
            // Also clears the invoice number boxes, so choosing another customer drops the scanned
            // invoice text. With _isClearDetail the main table rows are cleared too.
            m_dtRowCust = null;

            this.txtMidx.Text = string.Empty;
            this.txtInvNo.Text = string.Empty;
            this.txtInvNo_Scan.Text = string.Empty;
            this.txtCustName.Text = string.Empty;
            this.txtCeoName.Text = string.Empty;
            this.txtTelNo1.Text = string.Empty;
            this.txtHpNo.Text = string.Empty;
            this.txtCharge.Text = string.Empty;

            this.txtBalance.Content = string.Empty;

            if (_isClearDetail && m_dtTableMain != null)
            {
                m_dtTableMain.Clear();
            }
        }
        #endregion

        #region Balance

        private void RefreshBalance()
        {
            // Nothing is shown when totals are hidden, or when no customer is chosen and the
            // skip-all-customers option (default True) is on.
            if (this.cmbHideSumType.SelectedIndex == 1)
            {
                return;
            }
            else if (this.fbCustomer.Code == string.Empty && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True")
            {
                return;
            }

            var tempSql = new StringBuilder();
            tempSql.Append("SELECT");
            if (m_bizMode == BizMode.BUY)
            {
                tempSql.Append(" SUM(c.cur_arrear) AS cur_baln");
            }
            else
            {
                tempSql.Append(" SUM(c.cur_recvbl) AS cur_baln");
            }
            tempSql.Append(" FROM customers c");
            if (this.fbCustomer.Code != string.Empty)
            {
                tempSql.AppendFormat(" WHERE c.code = {0}", this.fbCustomer.GetCodeToInt());
            }

            string sql = tempSql.ToString();
            // The summed balance only confirms that a value exists. With a customer chosen, the
            // box shows RepairListTable.LastValue for that customer; the sum itself is shown only
            // for all customers. A null or DBNull sum leaves the previous text.
            object tempScalar = GVar.Db.ExecuteScalarObject(sql);
            if (tempScalar == null || tempScalar == DBNull.Value)
            {
                return;
            }

            if (this.fbCustomer.Code != string.Empty)
            {
                this.txtBalance.Content = string.Format("{0:#,##0.#####}", RepairListTable.LastValue((int)this.fbCustomer.GetCodeToInt(), m_bizMode, -1));
            }
            else
            {
                this.txtBalance.Content = string.Format("{0:#,##0.#####}", tempScalar);
            }
        }

        #endregion

        #region GridSum

        private void InitSpread2()
        {
            dataGridSum.SetMjStyle(m_cfgGrid, this);

            // BUY mode relabels the three receipt columns, and the field names stay the same.
            if ((int)m_bizMode == (int)BizMode.BUY)
            {
                this.dataGridSum.Columns["sum_recv"].Header = Properties.Resources.Str01501;
                this.dataGridSum.Columns["sum_recvdc"].Header = Properties.Resources.Str04223;
                this.dataGridSum.Columns["sum_recvtot"].Header = Properties.Resources.Str02153;
            }

            dataGridSum.SetColumnTypeNumber("sum_sup", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_dc", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_tot", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_tot2", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_tot3", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recv", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recvdc", GVar.ConfigDB.OptAmtDecNum);
            dataGridSum.SetColumnTypeNumber("sum_recvtot", GVar.ConfigDB.OptAmtDecNum);

            // Column order matters. Column 0 is the sum_type label, so ClearSumGridRow starts at
            // column 1 and keeps the label.
            m_dtTableSum = new DataTable();
            m_dtTableSum.Columns.Add("sum_type", typeof(string));
            m_dtTableSum.Columns.Add("sum_sup", typeof(double));
            m_dtTableSum.Columns.Add("sum_vat", typeof(double));
            m_dtTableSum.Columns.Add("sum_dc", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot2", typeof(double));
            m_dtTableSum.Columns.Add("sum_tot3", typeof(double));
            m_dtTableSum.Columns.Add("sum_qty", typeof(double));
            m_dtTableSum.Columns.Add("sum_recv", typeof(double));
            m_dtTableSum.Columns.Add("sum_recvdc", typeof(double));
            m_dtTableSum.Columns.Add("sum_recvtot", typeof(double));
            // Rows are added in the order slip, day, month, year, which fixes indexes 0 to 3 for
            // RefreshSumGridRow and ClearSumGridRow.
            m_dtTableSum.Rows.Add(new object[] { "건" });
            m_dtTableSum.Rows.Add(new object[] { "일" });
            m_dtTableSum.Rows.Add(new object[] { "월" });
            m_dtTableSum.Rows.Add(new object[] { "년" });

            dataGridSum.ItemsSource = m_dtTableSum;
        }

        private void RefreshSumGridAll(bool _isForceSum, bool _isRecvOnly = false)
        {
            // With no customer and the skip option on (default True), every row is cleared and
            // nothing is queried.
            int customerCode = fbCustomer.GetCodeToInt();
            if (customerCode == 0
                && m_cfgForm.GetValue("전체거래처집계생략", "True") == "True")
            {
                ClearSumGridAll();
                return;
            }

            if (_isForceSum)
            {
                ClearSumGridAll();
            }

            DateTime oldDate;
            DateTime destDate = GetDate1();
            int destMidx;
            // With no main rows, the slip index is 0, and the day row uses today only if the shown
            // month is the current month; otherwise it uses DateTime.MinValue, which keeps the day
            // row cleared. With rows but nothing focused, the method returns unchanged. Otherwise
            // the focused row's dealdate and midx are used.
            if (m_dtTableMain == null || m_dtTableMain.Rows.Count == 0)
            {
                oldDate = (destDate.Year == DateTime.Today.Year && destDate.Month == DateTime.Today.Month) ? DateTime.Today : DateTime.MinValue;
                destMidx = 0;
            }
            else if (GetFocusedRowView() == null)
            {
                return;
            }
            else   
            {
                oldDate = (DateTime)(GetFocusedRowView())["dealdate"];
                destMidx = (int)(GetFocusedRowView())["midx"];
            }

            int rowIndex = 0;      // 체크 루프

            //
            // 전표 집계
            //
            rowIndex = 0;
            // Slip row: recomputed when the slip changes, a slip exists and totals are not fully
            // hidden (index 1). If totals become hidden later, the row is cleared once.
            if (destMidx != m_oldSumMidx)
            {
                if ((int)this.cmbHideSumType.SelectedIndex != 1 && destMidx > 0)
                {
                    RefreshSumGridRow(rowIndex, customerCode, oldDate, destMidx, _isRecvOnly);
                    m_oldSumMidx = destMidx;
                }
                else
                {
                    ClearSumGridRow(rowIndex);
                    m_oldSumMidx = 0;
                }
            }
            else if ((int)this.cmbHideSumType.SelectedIndex == 1 && m_oldSumMidx > 0)
            {
                ClearSumGridRow(rowIndex);
                m_oldSumMidx = 0;
            }

            //
            // 일 집계
            //
            rowIndex = 1;
            // Day row: follows the focused row's date, or today. It is recomputed when the
            // customer or day changes and a real day is known, and cleared when hidden.
            if (customerCode != m_oldSumCCode || oldDate != m_oldSumDate)
            {
                if ((int)this.cmbHideSumType.SelectedIndex != 1 && oldDate > DateTime.MinValue)
                {
                    RefreshSumGridRow(rowIndex, customerCode, oldDate, destMidx, _isRecvOnly);
                    m_oldSumDate = oldDate;
                }
                else
                {
                    ClearSumGridRow(rowIndex);
                    m_oldSumDate = DateTime.MinValue;
                }
            }
            else if ((int)this.cmbHideSumType.SelectedIndex == 1 && m_oldSumDate > DateTime.MinValue)
            {
                ClearSumGridRow(rowIndex);
                m_oldSumDate = DateTime.MinValue;
            }

            //
            // 월집계
            //
            rowIndex = 2;
            // Month and year rows follow the date selector, not the focused row. The month row
            // shows only for hide index 0 or 3 and the year row only for index 0, so index 0 shows
            // all four rows, 3 hides the year, 2 keeps slip and day, and 1 clears everything.
            if (customerCode != m_oldSumCCode || destDate.Year != m_oldSumMonth.Year || destDate.Month != m_oldSumMonth.Month)
            {
                if ((int)this.cmbHideSumType.SelectedIndex == 0 || (int)this.cmbHideSumType.SelectedIndex == 3)
                {
                    RefreshSumGridRow(rowIndex, customerCode, destDate, destMidx, _isRecvOnly);
                    m_oldSumMonth = destDate;
                }
                else
                {
                    ClearSumGridRow(rowIndex);
                    m_oldSumMonth = DateTime.MinValue;
                }
            }
            else if ((int)this.cmbHideSumType.SelectedIndex != 0 && (int)this.cmbHideSumType.SelectedIndex != 3 && m_oldSumMonth > DateTime.MinValue)
            {
                ClearSumGridRow(rowIndex);
                m_oldSumMonth = DateTime.MinValue;
            }

            //
            // 년집계
            //
            rowIndex = 3;
            // The year row compares only the year, so moving between months of one year does not
            // query it again.
            if (customerCode != m_oldSumCCode || destDate.Year != m_oldSumYear)
            {
                if ((int)this.cmbHideSumType.SelectedIndex == 0 )
                {
                    RefreshSumGridRow(rowIndex, customerCode, destDate, destMidx, _isRecvOnly);
                    m_oldSumYear = destDate.Year;
                }
                else
                {
                    ClearSumGridRow(rowIndex);
                    m_oldSumYear = 0;
                }
            }
            else if ((int)this.cmbHideSumType.SelectedIndex != 0 && m_oldSumYear > 0)
            {
                ClearSumGridRow(rowIndex);
                m_oldSumYear = 0;
            }

            // The customer key is stored only at the end, so all four blocks compare against the
            // previous customer.
            this.m_oldSumCCode = customerCode;
        }

        private void ClearSumGridAll()
        {
            // Resetting every cached key makes the next RefreshSumGridAll treat all rows as
            // changed.
            m_oldSumCCode = 0;
            m_oldSumGCode = 0;
            m_oldSumMidx = 0;
            m_oldSumDate = DateTime.MinValue;
            m_oldSumMonth = DateTime.MinValue;
            m_oldSumYear = 0;

            for (int rowIndex = 0; rowIndex < m_dtTableSum.Rows.Count; rowIndex++)
            {
                ClearSumGridRow(rowIndex);
            }
        }

        /// <param name="_rowidx">0:전표, 1:일, 2:월, 3:년</param>
        private void ClearSumGridRow(int _rowidx)
        {
            // Sets every value column of the row to DBNull and leaves column 0, the row label, as
            // it is.
            for (int j = 1; j < m_dtTableSum.Columns.Count; j++)
            {
                m_dtTableSum.Rows[_rowidx][j] = DBNull.Value;
            }
        }

        /// <summary>합계 행의 각 열을 삭제하고 다시 계산함</summary>
        /// <param name="_rowidx">0:전표, 1:일, 2:월, 3:년</param>
        private void RefreshSumGridRow(int _rowidx, int _customerCode, DateTime _date, int _midx, bool _isRecvOnly)
        {
            // Unless _isRecvOnly is set, sales are summed per tax_type over the slip, day, month
            // or year chosen by _rowidx, optionally for one customer. The five fields and both
            // split totals are zeroed first and then accumulated. sum_tot3 collects FREE_TAX
            // totals and sum_tot2 is the rest, e.g. sum_tot 11000 with 3000 tax-free gives 8000.
            // With _isRecvOnly the sales columns keep their earlier values.
            string[] needList = new[] { "sum_sup", "sum_vat", "sum_dc", "sum_tot", "sum_qty" };
            string fieldName;
            DataRow tempRow;

            StringBuilder tempSql = new StringBuilder();

            if (!_isRecvOnly)
            {
                tempSql.Append("SELECT tax_type, SUM(d.qty) AS sum_qty, SUM(d.sup_amt) AS sum_sup, SUM(d.vat) AS sum_vat, SUM(d.dc) AS sum_dc, SUM(d.tot_amt) AS sum_tot");
                tempSql.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
                tempSql.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", DET_TABLE_NAME);
                tempSql.Append(" WHERE 1 = 1");
                if (_customerCode > 0)
                {
                    tempSql.AppendFormat(" AND m.ccode = {0}", _customerCode);
                }
                switch (_rowidx)
                {
                    case 0:
                        tempSql.AppendFormat(" AND m.midx = {0}", _midx);
                        break;
                    case 1:
                        tempSql.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
                        break;
                    case 2:
                        tempSql.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
                        break;
                    case 3:
                        tempSql.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"), _date.ToString("yyyy-12-31"));
                        break;
                    default:
                        break;
                }
                tempSql.Append(" GROUP BY tax_type");

                DataTable tempTable = GVar.Db.GetDataTable(tempSql.ToString(), true, false);
                foreach (string tempNeedInfo in needList)
                {
                    fieldName = tempNeedInfo;

                    m_dtTableSum.Rows[_rowidx][fieldName] = 0;
                }

                m_dtTableSum.Rows[_rowidx]["sum_tot2"] = 0;
                m_dtTableSum.Rows[_rowidx]["sum_tot3"] = 0;

                foreach (DataRow row in tempTable.Rows)
                {
                    foreach (string tempNeedInfo in needList)
                    {
                        fieldName = tempNeedInfo;

                        if (row[fieldName] != DBNull.Value)
                        {
                            tempRow = m_dtTableSum.Rows[_rowidx];
                            tempRow[fieldName] = (double)tempRow[fieldName] + (double)row[fieldName];
                        }
                    }

                    // The tax type is read as sbyte to compare with TaxType. A group with a null
                    // total adds nothing to the tax-free part.
                    if (Convert.ToSByte(row["tax_type"]) == (sbyte)TaxType.FREE_TAX && row["sum_tot"] != DBNull.Value)
                    {
                        m_dtTableSum.Rows[_rowidx]["sum_tot3"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"] + (double)row["sum_tot"];
                    }
                }
                tempTable.Dispose();

                // sum_tot2 is derived after the loop, so it always equals the row's total minus
                // its tax-free part.
                m_dtTableSum.Rows[_rowidx]["sum_tot2"] = (double)m_dtTableSum.Rows[_rowidx]["sum_tot"] - (double)m_dtTableSum.Rows[_rowidx]["sum_tot3"];
            }

            // 입출금
            tempSql.Clear();
            // Receipts are summed over the same period. An aggregate without GROUP BY returns one
            // row, with DBNull when nothing matches, and the loop below turns that into 0.
            tempSql.Append("SELECT SUM(m.amount) AS sum_recv, SUM(m.dc) AS sum_recvdc, SUM(m.total) AS sum_recvtot");
            tempSql.AppendFormat(" FROM {0} AS m", BizMode.SALE == BizMode.BUY ? "bill_m" : "recv_m");
            tempSql.Append(" WHERE 1 = 1");
            if (_customerCode > 0)
            {
                tempSql.AppendFormat(" AND m.ccode = {0}", _customerCode);
            }
            switch (_rowidx)
            {
                case 0:
                    tempSql.AppendFormat(" AND m.dealidx = {0}", _midx);
                    break;
                case 1:
                    tempSql.AppendFormat(" AND m.dealdate = '{0}'", DateTimeUtil.GetDate(_date));
                    break;
                case 2:
                    tempSql.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", DateTimeUtil.FirstDayOfMonthToString(_date), DateTimeUtil.LastDayOfMonthToString(_date));
                    break;
                case 3:
                    tempSql.AppendFormat(" AND m.dealdate BETWEEN '{0}' AND '{1}'", _date.ToString("yyyy-01-01"), _date.ToString("yyyy-12-31"));
                    break;
                default:
                    break;
            }
            DataRow tempRowTerm = GVar.Db.GetDataRow(tempSql.ToString());
            // Each of the three receipt columns gets 0 when its sum is DBNull.
            foreach (string tempFieldKey in new[] { "sum_recv", "sum_recvdc", "sum_recvtot" })
            {
                m_dtTableSum.Rows[_rowidx][tempFieldKey] = (tempRowTerm[tempFieldKey] == DBNull.Value ? 0 : tempRowTerm[tempFieldKey]);
            }
        }

        private void cmbHideSumType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means the initial selection, which is ignored. A real change is
            // saved, the cached rows are re-evaluated, and the balance is cleared for index 1 or
            // reloaded if it was empty.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("집계숨김설정Index", this.cmbHideSumType.SelectedIndex.ToString());
            RefreshSumGridAll(false);

            if (this.cmbHideSumType.SelectedIndex == 1)
            {
                this.txtBalance.Content = string.Empty;
            }
            else if (this.txtBalance.Content.ToString() == string.Empty)
            {
                RefreshBalance();
            }
        }

        #endregion

        #region events

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Moving between rows recomputes the summary only for a valid focused row, and the
            // cached keys limit the queries to rows whose key changed.
            if (this.tableView1.FocusedRowHandle == GridControl.InvalidRowHandle)
            {
                return;
            }

            RefreshSumGridAll(false);
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsSetData)
            {
                return;
            }
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the focused line in SaleSaveUC instead of using the grid's own Enter
            // handling.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                DataEdit();
            }
        }

        private void DataEdit()
        {
            // Opens SaleSaveUC at the focused line's midx and seq. If the panel is already open,
            // it is reloaded at that line instead.
            DataRowView rowView = GetFocusedRowView();
            if (rowView == null)
            {
                return;
            }

            int midx = (int)rowView["midx"];
            int seq = (int)rowView["seq"];

            SaleSaveUC tempChild = new SaleSaveUC(m_bizMode, midx, seq);
            SaleSaveUC tempPanel = ((MainWindow)Application.Current.MainWindow).MdiChildShow(tempChild) as SaleSaveUC;
            if (tempPanel == null)
            {
                return;
            }

            if (tempPanel != tempChild)
            {
                tempPanel.RefreshDataTable(midx, seq);
            }
        }

        private int GetFocusedRowMidx()
        {
            // Returns -1 for a negative handle or a row that is not a DataRowView; otherwise it
            // returns that row's midx.
            int rowHandle = this.dataGrid1.View.FocusedRowHandle;
            if (rowHandle < 0)
            {
                return -1;
            }

            DataRowView rowView = this.dataGrid1.GetRow(rowHandle) as DataRowView;
            if (rowView == null)
            {
                return -1;
            }

            return (int)rowView.Row["midx"];
        }

        private DataRowView GetFocusedRowView()
        {
            // A group row handle is mapped to a data row handle, so the caller gets a data row or
            // null instead of a group.
            int rowHandle = this.dataGrid1.View.FocusedRowHandle;
            if (rowHandle == GridControl.InvalidRowHandle)
            {
                return null;
            }

            if (this.dataGrid1.IsGroupRowHandle(rowHandle))
            {
                rowHandle = this.dataGrid1.GetDataRowHandleByGroupRowHandle(rowHandle);
            }

            return this.dataGrid1.GetRow(rowHandle) as DataRowView;
        }

        private int GetRowMidx(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return -1;
            }

            DataRowView rowView = this.dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (rowView == null)
            {
                return -1;
            }

            return (int)rowView.Row["midx"];
        }

        private DataRowView GetRowView(int _rowHandle)
        {
            if (_rowHandle < 0)
            {
                return null;
            }

            return this.dataGrid1.GetRow(_rowHandle) as DataRowView;
        }

        private void MinMaxDateSelectedRows(out DateTime _minDate, out DateTime _maxDate)
        {
            // With no selection, both bounds are the focused row's date, or today when nothing is
            // focused. Otherwise the bounds start at the first selected row's dealdate and are
            // compared against the dealdate of each other selected row.
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                _minDate = GetFocusedRowDate();
                _maxDate = _minDate;
                return;
            }

            _minDate = (DateTime)((DataRowView)this.dataGrid1.SelectedItems[0])["dealdate"];
            _maxDate = _minDate;
            for (int i = 1; i < this.dataGrid1.SelectedItems.Count; i++)
            {
                DateTime tempDate = (DateTime)((DataRowView)this.dataGrid1.SelectedItems[i])["dealdate"];
                if (_minDate.CompareTo(tempDate) > 0)
                {
                    _minDate = tempDate;
                }
                else if (_maxDate.CompareTo(tempDate) < 0)
                {
                    _maxDate = tempDate;
                }
            }
        }

        private DateTime GetFocusedRowDate()
        {
            DataRowView rowView = (DataRowView)this.dataGrid1.GetFocusedRow();
            if (rowView == null)
            {
                return DateTime.Today;
            }

            return (DateTime)rowView["dealdate"];
        }

        private void btnCustInfo_Click(object sender, RoutedEventArgs e)
        {
            if (this.fbCustomer.Code == "")
            {
                MessageBox.Show(Properties.Resources.Str05026);
                return;
            }

            ShowCustomerInfoWindow(this.fbCustomer.GetCodeToInt());
        }

        private void ShowCustomerInfoWindow(int _ccode)
        {
            // Code 0 shows a message instead of opening the editor. The editor opens modally in
            // EDIT mode for this panel's business mode.
            if (_ccode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04056);
                return;
            }

            var tempForm = new CustomersSaveWindow(SaveMode.EDIT, false);
            tempForm.Code = _ccode.ToString();
            tempForm.Owner = this.Owner;
            tempForm.BizType = m_bizMode;
            tempForm.ShowDialog();
        }

        private bool CheckEditable(int _actionType, bool _changeReceiptState, bool _dbUpdateReceiptState)
        {
            // Checks in order: permission together with the read-only flag, the closed-data flag,
            // and then the office. Another office's data is refused for non-admins, while an admin
            // is asked once and a Yes is remembered in m_isAsked[0]. The office check reads
            // m_dtRowOffice, so that row must be set before the call.
            string actionName = Properties.Resources.Str01779;

            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true) && m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str04343, actionName));
                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // This check runs only when the data's office code differs from the login user's
            // office.
            if ((int)m_dtRowOffice["code"] != GVar.LoginUser.OfficeCode)
            {
                if (GVar.LoginUser.IsAdmin)
                {
                    if (!m_isAsked[0])
                    {
                        if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04369, actionName), "", false) == MessageBoxResult.No)
                        {
                            return false;
                        }
                        m_isAsked[0] = true;
                    }
                }
                else
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, actionName));
                    return false;
                }
            }

            return true;
        }

        private void SetReadOnlyAuth(bool _isReadOnly)
        {
            if (m_isReadOnlyAuth == _isReadOnly)
            {
                return;
            }

            m_isReadOnlyAuth = _isReadOnly;
        }

        private void GetMainRowMst(string _midx)
        {
            // Loads the slip header from the sale or buy table for the given midx into m_dtRowMst,
            // replacing the order header held there. _midx goes into the SQL text as given.
            string tableName = string.Empty;
            if ((int)m_bizMode == (int)BizMode.BUY)
            {
                tableName = "buy_m";
            }
            else
            {
                tableName = "sale_m";
            }

            m_dtRowMst = GVar.Db.GetDataRow("select * from " + tableName + " where midx = " + _midx);
        }

        #region 검수기능

        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A product scan needs a scanned invoice and loaded lines first. Each refusal
                // plays its prompt and returns focus to the right scan box.
                if (m_sInvoiceNo == "")
                {
                    SpeakAsync("상품스캔_먼저송장번호를스캔하세요");
                    SetBarCodeFocus();
                    return;
                }

                if (m_dtTableDet == null || m_dtTableDet.Rows.Count == 0)
                {
                    SpeakAsync("상품스캔_불일치");
                    SetBarCodeFocus();
                    return;
                }

                string barcode = GMod.CnvSQLData(this.txtSearchProd.Text.ToString().Trim());
                if (barcode == "")
                {
                    SetBarCodeFocus();
                    return;
                }

                if (this.txtSearchProd.Text.ToString() != string.Empty)
                {
                    // Finds products whose piece or box barcodes 1 to 3, and bowl barcodes when
                    // bowls are used, equal the scanned code. Several products can match, but with
                    // a barcode SetInspProdQty handles only the first product row.
                    string sql = "SELECT a.code, a.name ";
                    sql += " , a.pce_bcode1, a.pce_bcode2, a.pce_bcode3";
                    sql += " , a.box_bcode1, a.box_bcode2, a.box_bcode3";
                    sql += " , a.packqty";
                    sql += " FROM product_m AS a";
                    sql += " WHERE";
                    sql += " 1 = 1";

                    string sqlFilter = "";
                    sqlFilter += " AND ( a.pce_bcode1 = '" + barcode + "'";
                    sqlFilter += " OR a.pce_bcode2 = '" + barcode + "'";
                    sqlFilter += " OR a.pce_bcode3 = '" + barcode + "'";
                    sqlFilter += " OR a.box_bcode1 = '" + barcode + "'";
                    sqlFilter += " OR a.box_bcode2 = '" + barcode + "'";
                    sqlFilter += " OR a.box_bcode3 = '" + barcode + "'";
                    // Bowl barcodes are searched but are not among the box barcodes in
                    // SetInspProdQty, so a bowl scan counts as 1.
                    if (GVar.IsBowlUse)
                    {
                        sqlFilter += " OR a.bowl_bcode1 = '" + barcode + "'";
                        sqlFilter += " OR a.bowl_bcode2 = '" + barcode + "'";
                        sqlFilter += " OR a.bowl_bcode3 = '" + barcode + "'";
                    }
                    sqlFilter += ")";
                    sql += sqlFilter;

                    DataTable productTable = GVar.Db.GetDataTable(sql, true, false);
                    // A failed query clears the box and refocuses it without any prompt.
                    if (productTable == null)
                    {
                        this.txtSearchProd.Text = "";
                        this.txtSearchProd.Focus();
                        return;
                    }

                    SetInspProdQty(productTable, barcode, false);
                    SetBarCodeFocus();
                }
            }
        }

        private void SetInspProdQty(DataTable _dt, string _bcode = "", bool _isBox = false)
        {
            string fString = string.Empty;
            // Adds a counted quantity to an invoice line for each product row. With a barcode only
            // the first product row is handled; from the find window (_bcode empty) every row is
            // handled in turn. An empty product table plays the mismatch prompt.
            if (_dt.Rows.Count > 0)
            {
                for (int x = 0; x < _dt.Rows.Count; x++)
                {
                    DataRow prodRow = _dt.Rows[x];
                    fString = string.Empty;
                    fString += " pcode = " + prodRow["code"].ToString();
                    DataRow[] sRow = m_dtTableDet.Select(fString);
                    if (sRow.Length != 0)
                    {
                        // When several lines share the pcode, the last one is counted, and its
                        // list position is converted to a grid row handle for focusing.
                        DataRow crntRow = sRow[sRow.Length - 1];
                        int rInx = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.IndexOf(crntRow));
                        // The amount added depends on the mode. With chkInsp off, one scan adds
                        // the line's full qty, so it succeeds only on a line not yet counted. A
                        // box barcode or a box pick adds packqty, multiplied by the picked qty
                        // from the find window. A piece pick adds the picked qty, and a piece
                        // barcode adds 1.
                        double addQty = 1;
                        if (!this.chkInsp.IsChecked.Value)
                        {
                            addQty = GMod.ConvertToDouble(crntRow["qty"]);
                        }
                        else if ((_bcode != string.Empty &&
                            (_bcode == prodRow["box_bcode1"].ToString() || _bcode == prodRow["box_bcode2"].ToString() || _bcode == prodRow["box_bcode3"].ToString()))
                             || _isBox)
                        {
                            addQty = GMod.ConvertToDouble(prodRow["packqty"]);

                            if (_bcode == "" && GMod.ConvertToDouble(prodRow["qty"]) > 0)
                            {
                                addQty = GMod.ConvertToDouble(prodRow["packqty"]) * GMod.ConvertToDouble(prodRow["qty"]);
                            }
                        }
                        else if (_bcode == "")
                        {
                            addQty = GMod.ConvertToDouble(prodRow["qty"]);
                        }

                        // Overcounting is refused. With qty 24, inspqty 12 and a box of 12, the
                        // line reaches 24; one more box would give 36, so the over prompt plays
                        // and nothing changes.
                        if (GMod.ConvertToDouble(crntRow["inspqty"]) + addQty > GMod.ConvertToDouble(crntRow["qty"]))
                        {
                            SpeakAsync("상품스캔_초과");
                            SetBarCodeFocus();
                            return;
                        }

                        // The matched line is focused and selected with the inspqty column
                        // current, so the operator sees which line changed.
                        this.tableView1.FocusedRowHandle = rInx;
                        dataGrid1.Focus();
                        dataGrid1.UnselectAll();
                        dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                        this.dataGrid1.CurrentColumn = this.col_inspqty;

                        double iChangedQty = GMod.ConvertToDouble(crntRow["inspqty"]) + addQty;
                        // The new count is accepted at once, so the DataTable records no pending
                        // edit. The line is marked complete when the count equals qty.
                        crntRow["inspqty"] = iChangedQty;
                        if (GMod.ConvertToDouble(crntRow["qty"]) == GMod.ConvertToDouble(crntRow["inspqty"]))
                        {
                            crntRow["issucc"] = "검수완료";
                        }
                        crntRow.AcceptChanges();
                        SetBarCodeFocus();

                        // Completion compares qty and inspqty of every line after ConvertToInt,
                        // and the first difference stops the loop.
                        bool inspectCompleted = true;
                        foreach (DataRow r in m_dtTableDet.Rows)
                        {
                            if (GMod.ConvertToInt(r["qty"]) != GMod.ConvertToInt(r["inspqty"]))
                            {
                                inspectCompleted = false;
                                break;
                            }
                        }

                        // With auto-complete on and every line full, the export, invoice flag,
                        // optional transfer and reset run as in btnInspectionOk_Click, followed by
                        // the completion prompt. A failed export plays nothing and keeps the
                        // invoice open. In every other case the beep confirms the count.
                        if (this.chkComplete.IsChecked.Value && inspectCompleted == true)
                        {
                            if (this.ExportToSaleAllMain() > 0)
                            {
                                this.UpdateInspInvoiceYn();

                                if (this.chkTransPlayAuto.IsChecked.Value)
                                {
                                    m_dtTable_PlayAuto.Clear();
                                    m_dtTable_Err_PlayAuto.Clear();
                                    if (m_sBundle_No != string.Empty && m_sInvoiceNo != string.Empty)
                                    {
                                        // One transfer row per comma-separated bundle number, each
                                        // with the same invoice number; e.g. bundle_no "A,B" gives
                                        // two rows.
                                        string[] bundleList = m_sBundle_No.ToString().Split(',');
                                        for (int i = 0; i < bundleList.Length; i++)
                                        {
                                            DataRow nRow = m_dtTable_PlayAuto.NewRow();
                                            nRow["bundle_no"] = bundleList[i];
                                            nRow["invc_no"] = this.m_sInvoiceNo;
                                            m_dtTable_PlayAuto.Rows.Add(nRow);
                                        }
                                    }
                                    if (m_dtTable_PlayAuto != null && m_dtTable_PlayAuto.Rows.Count > 0)
                                    {
                                        PlayAuto_Trans_Invoice_Multi();
                                    }
                                }
                                // Resetting the index to 0 before ClearScreen sends focus back to
                                // the invoice scan box for the next invoice.
                                m_iMasterIndex = 0;
                                this.m_sInvoiceNo = "";
                                m_sBundle_No = "";
                                ClearScreen();
                                SpeakAsync("송장검수_확정완료");
                            }
                        }
                        else
                        {
                            SpeakAsync("상품스캔_비프");
                        }
                    }
                    else
                    {
                        SpeakAsync("상품스캔_불일치");
                        SetBarCodeFocus();
                    }

                    if (_bcode != "")
                    {
                        return;
                    }
                }
            }
            else
            {
                SpeakAsync("상품스캔_불일치");
            }
        }

        private void btnInspectionOk_Click(object sender, RoutedEventArgs e)
        {
            // Manual completion runs only when every line is fully counted and the export returned
            // a new slip number. Unlike the automatic path, it plays no prompt.
            if (InValidInspQty() && ExportToSaleAllMain() > 0)
            {
                this.UpdateInspInvoiceYn();
                if (this.chkTransPlayAuto.IsChecked.Value)
                {
                    m_dtTable_PlayAuto.Clear();
                    m_dtTable_Err_PlayAuto.Clear();
                    if (m_sBundle_No != string.Empty && m_sInvoiceNo != string.Empty)
                    {
                        string[] bundleList = m_sBundle_No.ToString().Split(',');
                        for (int i = 0; i < bundleList.Length; i++)
                        {
                            DataRow nRow = m_dtTable_PlayAuto.NewRow();
                            nRow["bundle_no"] = bundleList[i];
                            nRow["invc_no"] = this.m_sInvoiceNo;
                            m_dtTable_PlayAuto.Rows.Add(nRow);
                        }
                    }
                    if (m_dtTable_PlayAuto != null && m_dtTable_PlayAuto.Rows.Count > 0)
                    {
                        PlayAuto_Trans_Invoice_Multi();
                    }
                }
                m_iMasterIndex = 0;
                this.m_sInvoiceNo = "";
                m_sBundle_No = "";
                ClearScreen();
            }
        }

        private bool InValidInspQty()
        {
            // Returns true only when an order master is loaded and every line's qty equals its
            // inspqty. Any mismatch returns false after moving focus back to a scan box.
            if (m_dtTableMst == null || m_dtTableMst.Rows.Count == 0)
            {
                this.SetBarCodeFocus();
                return false;
            }
            for (int x = 0; x < m_dtTableDet.Rows.Count; x++)
            {
                DataRow prodRow = m_dtTableDet.Rows[x];
                
                if (GMod.ConvertToDouble(prodRow["qty"]) != GMod.ConvertToDouble(prodRow["inspqty"]))
                {
                    SetBarCodeFocus();
                    return false;
                }
            }
            return true;
        }

        private void SetBarCodeFocus()
        {
            // The product box is always emptied. With an order loaded it takes focus; otherwise
            // the invoice box is emptied and focused.
            this.txtSearchProd.Text = string.Empty;
            if (m_iMasterIndex > 0)
            {
                this.txtSearchProd.Focus();
            }
            else
            {
                this.txtInvNo_Scan.Text = string.Empty;
                this.txtInvNo_Scan.Focus();
            }
        }

        private void txtInvNo_Scan_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            if (key == Key.Return)
            {
                string strText = string.Empty;

                // Dashes are removed before the lookup, so 123-456 and 123456 are looked up alike.
                // The bundle numbers are reset until an order loads.
                m_sInvoiceNo = "";
                m_sInvoiceNo = GMod.CnvSQLData(this.txtInvNo_Scan.Text.ToString().Trim().Replace("-",""));
                m_sBundle_No = "";

                if (m_sInvoiceNo == "")
                {
                    return;
                }

                // Groups invoice rows by order and invoice number. MIN(insp_invoice_yn) reads
                // inspected only when all rows are inspected. Only the first group's midx and
                // insp_stat are used.
                strText = "SELECT midx, invoiceno_det_moto, CASE WHEN MIN(insp_invoice_yn) = 1 THEN '검수완료' ELSE '미검수' END AS insp_invoice_yn";
                strText += ", insp_stat";
                strText += " FROM sale_ord_d_invoice";
                strText += string.Format(" WHERE invoiceno_det_moto='{0}'", m_sInvoiceNo);
                strText += " GROUP BY midx, invoiceno_det_moto";
                
                DataTable tempChkTable = GVar.Db.GetDataTable(strText, true, false);
                // A failed or empty query plays the unregistered prompt and resets to waiting for
                // an invoice scan.
                if (tempChkTable == null)
                {
                    SpeakAsync("송장스캔_미등록송장");
                    m_iMasterIndex = 0;
                    m_sInvoiceNo = "";
                    ClearScreen();
                    this.txtInvNo_Scan.Text = "";
                    return;
                }

                if (tempChkTable.Rows.Count == 0)
                {
                    SpeakAsync("송장스캔_미등록송장");
                    m_iMasterIndex = 0;
                    m_sInvoiceNo = "";
                    ClearScreen();
                    this.txtInvNo_Scan.Text = "";
                    return;
                }

                // insp_stat 2, which UpdateInspInvoiceYn writes on completion, plays the
                // already-confirmed prompt, and 3 plays the cancelled prompt. Both reset the
                // screen without loading the order.
                switch (GMod.ConvertToInt(tempChkTable.Rows[0]["insp_stat"]))
                {
                    case 2:
                        SpeakAsync("송장스캔_이미확정된송장입니다");
                        m_iMasterIndex = 0;
                        m_sInvoiceNo = "";
                        ClearScreen();
                        return;
                    case 3:
                        SpeakAsync("송장스캔_취소된송장입니다");
                        m_iMasterIndex = 0;
                        m_sInvoiceNo = "";
                        ClearScreen();
                        return;
                }

                // A positive midx loads the order and its lines for this invoice and moves focus
                // to the product box. Otherwise only the scan box is cleared.
                if (GMod.ConvertToInt(tempChkTable.Rows[0]["midx"]) > 0)
                {
                    m_iMasterIndex = GMod.ConvertToInt(tempChkTable.Rows[0]["midx"]);
                    this.txtInsp_invoice_yn.Text = tempChkTable.Rows[0]["insp_invoice_yn"].ToString();
                    RefreshDataTable(m_iMasterIndex);
                    this.txtInvNo_Scan.Text = "";
                    SetBarCodeFocus();
                }
                else
                {
                    this.txtInvNo_Scan.Text = "";
                    SetBarCodeFocus();
                }
            }
        }

        /// <summary>
        /// Token of the open product finder: a GUID followed by _PCE or _BOX. ReturnProdDataTable
        /// matches it, so only the latest request is applied.
        /// </summary>
        string m_sProdUuid;

        public void ReturnProdDataTable(DataTable _dtTable, string sUuid)
        {
            bool isbox = false;
            // Results carrying any other token are ignored. A token whose last three characters
            // are BOX counts the rows as boxes. The token is cleared before processing, so a
            // repeated callback with the same token is ignored.
            if (m_sProdUuid != sUuid)
                return;

            if (this.m_sProdUuid.Substring(m_sProdUuid.Length - 3, 3) == "BOX")
                isbox = true;

            this.m_sProdUuid = string.Empty;
            if (_dtTable != null && _dtTable.Rows.Count > 0)
            {
                m_prodFindedTable = null;
                // The rows are copied into m_prodFindedTable and counted through SetInspProdQty
                // with no barcode, so each row's own qty is used.
                m_prodFindedTable = _dtTable.Copy();
                SetInspProdQty(m_prodFindedTable, "", isbox);
            }
            SetBarCodeFocus();
        }

        DataTable m_prodFindedTable = null;

        private void btnPceProd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product finder for piece picks: multi-select with quantities, no box data,
            // and a call type ending with the new token. The PC setting for the short search
            // window chooses which finder opens. ReturnProdDataTable accepts only results that
            // carry this token.
            Guid gid = Guid.NewGuid();
            m_sProdUuid = gid.ToString() + "_PCE";

            IFindBox sPfInstance = new ProductTable.DataFind();
            bool isCanceled = false;

            if (!Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow_Quick.Params param = new ProductFindWindow_Quick.Params("");                
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = true;
                param.IsShowBoxData = false;
                param.sCallType = "10|1|" + 0 + "|" + m_sProdUuid;
                m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(sPfInstance, param, Window.GetWindow(this), out isCanceled, true);
            }
            else
            {
                ProductInformalFindWindow_Quick.Params param = new ProductInformalFindWindow_Quick.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = true;
                param.IsShowBoxData = false;
                param.sCallType = "10|1|" + 0 + "|" + m_sProdUuid;

                m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(sPfInstance, param, Window.GetWindow(this), out isCanceled, true);
            }
        }

        private void btnBoxProd_Click(object sender, RoutedEventArgs e)
        {
            // Same as the piece picker, but box data is shown and the token ends in _BOX, so
            // returned quantities count as boxes.
            Guid gid = Guid.NewGuid();
            m_sProdUuid = gid.ToString() + "_BOX";

            IFindBox sPfInstance = new ProductTable.DataFind();
            bool isCanceled = false;

            if (!Convert.ToBoolean(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow_Quick.Params param = new ProductFindWindow_Quick.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = true;
                param.IsShowBoxData = true;
                param.sCallType = "10|1|" + 0 + "|" + m_sProdUuid;
                m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(sPfInstance, param, Window.GetWindow(this), out isCanceled, true);
            }
            else
            {
                ProductInformalFindWindow_Quick.Params param = new ProductInformalFindWindow_Quick.Params("");
                param.IsAllowMultiSelect = true;
                param.IsMultiQtyView = true;
                param.IsShowBoxData = true;
                param.sCallType = "10|1|" + 0 + "|" + m_sProdUuid;
                m_prodFindedTable = TableBase.ShowMuitiFindWindow_Quick(sPfInstance, param, Window.GetWindow(this), out isCanceled, true);
            }
        }

        private void SetErrDataTable(string _dealnum, bool _isOK, string _sMsg)
        {
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["dealnum"] = _dealnum;
            nRow["isok"] = _isOK;
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            var tempForm = new SLinkerErrDialog(3);
            tempForm.m_dtTable = m_dtTable_Err;
            tempForm.m_TotalMsg = _sMsg;
            tempForm.Owner = this.Owner;
            tempForm.ShowDialog();
        }

        private void WriteInspLog(string _dealnum, string _msg)
        {
            try
            {
                // Appends a timestamped line to Log\검수관리\매출검수.txt under the program folder,
                // creating the folder first. Any failure only shows its message.
                string logPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log\\검수관리", "매출검수.txt");
                string logDir = System.IO.Path.GetDirectoryName(logPath);
                if (!Directory.Exists(logDir))
                {
                    Directory.CreateDirectory(logDir);
                }

                using (StreamWriter writer = new StreamWriter(logPath, true))
                {
                    writer.WriteLine(string.Format("{0} 거래번호: {1} => {2}", DateTime.Now, _dealnum, _msg));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnOpenLog_Click(object sender, RoutedEventArgs e)
        {
            // Opening and closing a StreamWriter in append mode creates the file when it is
            // missing and leaves it unchanged otherwise, so Notepad opens an existing file.
            string logPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log\\검수관리", "매출검수.txt");
            string logDir = System.IO.Path.GetDirectoryName(logPath);
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            using (new StreamWriter(logPath, true))
            {
            }

            Process.Start("notepad.exe", logPath);
        }

        /// <summary>검수된 주문을 매출전표로 전환한다</summary>
        /// <returns>생성된 매출전표 번호, 실패시 -1</returns>
        private int ExportToSaleAllMain()
        {
            // Stops at the permission check, an invoice already inspected, a missing order or
            // lines, no exportable line, or the credit limit. Each exported line becomes sale
            // detail seq n+1 and is recorded against the order by OrderDelivery, which links it to
            // the new slip and seq.
            if (!GVar.Auth.CheckAuth("SaleOrder_ExpAll", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                return -1;
            }

            // txtInsp_invoice_yn holds the status read at the invoice scan, so an invoice that was
            // already inspected when scanned is not exported again.
            if (this.txtInsp_invoice_yn.Text == "검수완료")
            {
                SetBarCodeFocus();
                return -1;
            }

            m_dtTable_Err.Clear();

            if (m_iMasterIndex <= 0 || m_sInvoiceNo == "" || m_dtTableDet.Rows.Count <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04359);
                return -1;
            }

            double totAmt = 0;
            string filter = string.Empty;
            // Only lines with qty above 0 are exported. With the zero-quantity option on, lines
            // with qty 0 and out_zero_qty 0 are exported too.
            if (m_cfgForm.GetValue("수량0개완납처리", "False").ToUpper() == "TRUE")
            {
                filter = "qty > 0 OR (qty = 0 AND out_zero_qty = 0)";
            }
            else
            {
                filter = "qty > 0";
            }

            DataRow[] detRows = m_dtTableDet.Select(filter, "seq");
            if (detRows.Length == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04297);
                return -1;
            }

            if (m_bizMode == BizMode.SALE)
            {
                // The total for the credit check is computed only in SALE mode; otherwise it stays
                // 0.
                totAmt = (double)m_dtTableDet.Compute("SUM(tot_amt)", filter);
            }

            // A customer over the credit limit stops the export before any sale row is written.
            if (m_bizMode == BizMode.SALE && CustomersTable.IsOverCreditLimit(GVar.Db, GMod.ConvertToInt(m_dtRowMst["ccode"]), totAmt, false))
            {
                return -1;
            }

            // The sale slip is dated DateTime.Now, with the time included.
            DateTime destDate = DateTime.Now;
            int storeHouseCode = GVar.LoginUser.StoreHouseCode;

            // 매출 마스터
            TableBase dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
            // An empty row of the sale header table is filled and inserted first, because every
            // detail row needs its midx.
            DataTable saleMstTable = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
            DataRow saleMstRow = dbSaleMst.GetNewRow(saleMstTable);
            int saleMidx = ExportToSaleMaster(dbSaleMst, saleMstRow, destDate);
            if (saleMidx == -1)
            {
                return -1;
            }

            // 매출 상세
            TableBase dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);
            DataTable saleDetTable = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);
            int startSeq = 1;

            // A progress dialog counts the lines. Any detail or delivery failure closes it and
            // returns -1 at that line.
            ProgressDialog progress = new ProgressDialog();
            progress.Show(this.Owner, Properties.Resources.Str04348, detRows.Length);
            for (int n = 0; n < detRows.Length; n++)
            {
                double outQty = (double)detRows[n]["qty"];
                int saleSeq = n + startSeq;

                DataRow saleDetRow = dbSaleDet.GetNewRow(saleDetTable);
                if (!ExportToSaleDetail(saleSeq, detRows[n], saleDetRow, saleMstRow, dbSaleDet, outQty, storeHouseCode, "INSERT"))
                {
                    progress.Close();
                    return -1;
                }

                // The delivery uses the same quantity and date as the sale detail and passes the
                // new slip midx and seq.
                if (m_dbDet.OrderDelivery(detRows[n], outQty, OrderProceedType.Delivery, destDate, string.Empty, saleMidx, saleSeq, false, true) <= 0)
                {
                    progress.Close();
                    return -1;
                }

                progress.Increase();
            }
            progress.Close();

            // The order state after export comes from the setting 완납시진행상태 (default 1). For 1,
            // radio index 2 is checked, and UpdateMasterOrdStates writes ordstate 1 back only if
            // it changed.
            int ordState = Convert.ToInt32(m_cfgForm.GetValue("완납시진행상태", "1"));
            ControlsUtil.SetRadioButtonCheckedIndex(m_rdoOrdStates, ordState + 1);
            UpdateMasterOrdStates();

            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return saleMidx;
        }

        /// <summary>같은 날짜, 거래처, 사업장의 미영수 매출전표를 찾는다</summary>
        private DataRow GetSaleSameConditions(DateTime destDate)
        {
            // Finds the newest unreceipted sale slip with the same date, customer and office,
            // input_type 41 or 45, and at least one detail, and returns its header row. No match
            // returns null.
            var tempSql = new StringBuilder();
            TableBase dbSaleMst = new SaleMstTable(GVar.Db, m_bizMode);
            TableBase dbSaleDet = new SaleDetTable(GVar.Db, m_bizMode);

            tempSql.Append("SELECT MAX(m.midx)");
            tempSql.AppendFormat(" FROM {0} m", dbSaleMst.TableName);
            tempSql.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", dbSaleDet.TableName);
            tempSql.AppendFormat(" WHERE m.dealdate = '{0}'", destDate.ToString("yyyy-MM-dd"));
            tempSql.AppendFormat(" AND m.ccode = {0}", GMod.ConvertToInt(m_dtRowMst["ccode"]));
            tempSql.AppendFormat(" AND m.ocode = {0}", m_dtRowMst["ocode"]);
            tempSql.AppendFormat(" AND m.input_type IN ({0}, {1})", 41, 45);
            tempSql.Append(" AND m.receipt_yn = 0");

            object maxMidx = GVar.Db.ExecuteScalarObject(tempSql.ToString());
            if (maxMidx == null || maxMidx == DBNull.Value || (int)maxMidx == 0)
            {
                return null;
            }

            tempSql.Clear();
            tempSql.AppendFormat("SELECT * FROM {0}", dbSaleMst.TableName);
            tempSql.AppendFormat(" WHERE midx = {0}", maxMidx);
            return GVar.Db.GetDataRow(tempSql.ToString());
        }

        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate)
        {
            // Fills a new sale header from the order: dealdate, customer, office, the order-export
            // input path, the screen remark, and the login user as creator and updater. Validation
            // errors show the table's own message, or Str03985 when it has none, and return -1. On
            // success, the midx read back from the inserted row is returned.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = m_dtRowMst["ccode"];
            _dtRowMst["ocode"] = m_dtRowMst["ocode"];
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = this.txtRemarks.Text;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            return (int)_dtRowMst["midx"];
        }

        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _outQty, int _scode, string _sType = "INSERT")
        {
            // Copies product, price and unit fields from the order line. An empty pricetype is
            // written as an empty string instead of the source value.
            string[] copyFields = new string[] { "pcode", "pname", "pnorm", "price", "remarks", "pricetype", "unit_det" };
            TaxCalculateType taxCalcType = (TaxCalculateType)Convert.ToSByte(m_dtRowCust["vattype"]);
            TaxType srcTaxType = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_type"]);
            TaxType destTaxType;

            for (int i = 0; i < copyFields.Length; i++)
            {
                _dtRowSaleDet[copyFields[i]] = _dtRowSourceDet[copyFields[i]];
                if (copyFields[i] == "pricetype" && string.IsNullOrEmpty(_dtRowSourceDet[copyFields[i]].ToString()))
                {
                    _dtRowSaleDet[copyFields[i]] = "";
                }
            }

            // Box price is copied only with the box-price add-on.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                _dtRowSaleDet["box_price"] = _dtRowSourceDet["box_price"];
            }

            // 영세율 거래처면 과세를 영세로 변경
            if (taxCalcType == TaxCalculateType.ZERO_TAX && srcTaxType == TaxType.NORMAL_TAX)
            {
                // A zero-rate customer turns normal-tax lines into zero-rate lines; other tax
                // types are kept.
                destTaxType = TaxType.ZERO_TAX;
            }
            else
            {
                destTaxType = srcTaxType;
            }

            double srcQty = (double)_dtRowSourceDet["qty"];
            int packQty = (int)_dtRowSourceDet["packqty"];
            int bowlPackQty = (int)_dtRowSourceDet["bowlpackqty"];
            double price = (double)_dtRowSourceDet["price"];
            double boxQty, bowlQty, pceQty;
            double amount = 0;
            double supAmt, vat, dc, totAmt;

            // With box pricing, the exported quantity is split into boxes, bowls and pieces and
            // priced by part: 2 boxes at box_price 10000 and 6 pieces at price 1000 give 26000.
            // Without it, box, bowl and piece counts are scaled by outQty / qty and rounded, so
            // box_qty 2 of qty 20 exported as 10 gives 1, and the amount is price × outQty.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                double boxPrice = (double)_dtRowSourceDet["box_price"];
                GMod.CalculateQtyToBox(_outQty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);
                double boxAmt = boxQty * boxPrice;
                double bowlAmt = bowlPackQty * bowlQty * price;
                double pceAmt = pceQty * price;
                amount = boxAmt + bowlAmt + pceAmt;
            }
            else
            {
                boxQty = Math.Round((double)_dtRowSourceDet["box_qty"] / srcQty * _outQty);
                bowlQty = Math.Round((double)_dtRowSourceDet["bowl_qty"] / srcQty * _outQty);
                pceQty = Math.Round((double)_dtRowSourceDet["pce_qty"] / srcQty * _outQty);
                amount = price * _outQty;
            }

            // The discount scales the same way: dc 500 of qty 20 exported as 10 gives 250. Supply,
            // VAT and total then come from FnPrice.GetAmtVatTot using the source tax type and the
            // customer's vattype.
            dc = Math.Round((double)_dtRowSourceDet["dc"] / srcQty * _outQty);
            FnPrice.GetAmtVatTot(amount, srcTaxType, taxCalcType, out supAmt, out vat, out totAmt, dc, m_bizMode);

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["tax_type"] = destTaxType;
            _dtRowSaleDet["qty"] = _outQty;
            _dtRowSaleDet["sup_amt"] = supAmt;
            _dtRowSaleDet["vat"] = vat;
            _dtRowSaleDet["dc"] = dc;
            _dtRowSaleDet["tot_amt"] = totAmt;
            _dtRowSaleDet["box_qty"] = boxQty;
            _dtRowSaleDet["bowl_qty"] = bowlQty;
            _dtRowSaleDet["pce_qty"] = pceQty;

            // Office 1 gets store code 1, and every other office gets 2.
            if (GMod.ConvertToInt(_dtRowSaleMst["ocode"]) == 1)
            {
                _dtRowSaleDet["scode"] = 1;
            }
            else
            {
                _dtRowSaleDet["scode"] = 2;
            }

            _dtRowSaleDet["charge_code"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // 배송정보
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                // Delivery fields come from the order line when per-line delivery is on, otherwise
                // from the order header. freight_term is copied only in the per-line case.
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee_name"];
                    _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["consignee_zipcode"];
                    _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["consignee_addr_m"];
                    _dtRowSaleDet["consignee_addr_d"] = _dtRowSourceDet["consignee_addr_d"];
                    _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["consignee_telno"];
                    _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["consignee_hpno"];
                    _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["transport_msg"];
                    _dtRowSaleDet["freight_term"] = _dtRowSourceDet["freight_term"];
                    _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_number"];
                }
                else
                {
                    _dtRowSaleDet["consignee_name"] = m_dtRowMst["consignee_name"];
                    _dtRowSaleDet["consignee_zipcode"] = m_dtRowMst["consignee_zipcode"];
                    _dtRowSaleDet["consignee_addr_m"] = m_dtRowMst["consignee_addr_m"];
                    _dtRowSaleDet["consignee_addr_d"] = m_dtRowMst["consignee_addr_d"];
                    _dtRowSaleDet["consignee_telno"] = m_dtRowMst["consignee_telno"];
                    _dtRowSaleDet["consignee_hpno"] = m_dtRowMst["consignee_hpno"];
                    _dtRowSaleDet["transport_msg"] = m_dtRowMst["transport_msg"];
                    _dtRowSaleDet["tracking_number"] = m_dtRowMst["tracking_number"];
                }
            }

            if (m_bizMode == BizMode.SALE)
            {
                SaleDetTable dbSaleDetCost = new SaleDetTable(GVar.Db, BizMode.SALE);
                // In SALE mode cost_self is the buy price for the product and office returned by
                // selectBuyprice.
                _dtRowSaleDet["cost_self"] = dbSaleDetCost.selectBuyprice(Convert.ToInt32(_dtRowSourceDet["pcode"]), Convert.ToInt32(_dtRowSaleMst["ocode"]));
            }

            // Shop order numbers are copied only when their add-on and AddonAllalor are both on,
            // in SALE mode.
            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                _dtRowSaleDet["godo5_orderno_mast"] = _dtRowSourceDet["godo5_orderno_mast"];
                _dtRowSaleDet["godo5_orderno_det"] = _dtRowSourceDet["godo5_orderno_det"];
            }

            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                _dtRowSaleDet["cafe24_orderno_mast"] = _dtRowSourceDet["cafe24_orderno_mast"];
                _dtRowSaleDet["cafe24_orderno_det"] = _dtRowSourceDet["cafe24_orderno_det"];
            }

            // With this add-on, the consignee fields are taken from the source's own column names
            // and replace any delivery values set above. An empty shipper is filled from the
            // customer chosen in fbCustomer.
            if (GVar.ConfigDB.AddonZalrenex && m_bizMode == BizMode.SALE)
            {
                _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee"];
                _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_num"];
                _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["con_zipcode"];
                _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["con_addr"];
                _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["con_phone1"];
                _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["con_phone2"];
                _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["con_remarks"];
                _dtRowSaleDet["con_caltype"] = _dtRowSourceDet["con_caltype"];

                if (string.IsNullOrEmpty(_dtRowSourceDet["shipper"].ToString()))
                {
                    string sql = "SELECT * FROM customers WHERE code = " + fbCustomer.GetCodeToInt().ToString();
                    DataRow custRow = GVar.Db.GetDataRow(sql);
                    _dtRowSaleDet["shipper"] = custRow["comp_name"].ToString();
                    _dtRowSaleDet["ship_addr"] = custRow["addr_m"].ToString() + " " + custRow["addr_d"].ToString();
                    _dtRowSaleDet["ship_phone"] = custRow["telno"].ToString();
                }
                else
                {
                    _dtRowSaleDet["shipper"] = _dtRowSourceDet["shipper"];
                    _dtRowSaleDet["ship_addr"] = _dtRowSourceDet["ship_addr"];
                    _dtRowSaleDet["ship_phone"] = _dtRowSourceDet["ship_phone"];
                }
            }

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbSaleDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            // INSERT adds the row under the sale header; any other _sType updates an existing row.
            if (_sType == "INSERT")
            {
                if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
                {
                    return false;
                }
            }
            else if (!_dbSaleDet.UpdateRow(_dtRowSaleDet, _dtRowSaleMst, true, DataInputPath.NONE))
            {
                return false;
            }

            return true;
        }

        private bool UpdateMaster(string _fieldName)
        {
            // The updater fields are assigned first. For data_updated, an unchanged value skips
            // saving and still returns true. After validation, the token [FBCUST2] saves the
            // consignee fields together, and any other name saves that one field.
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);

            if (_fieldName == "data_updated" && !TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now))
            {
                return true;
            }

            if (!m_dbMst.IsValidInput(SaveMode.EDIT, m_dtRowMst))
            {
                if (m_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            if (_fieldName == "[FBCUST2]")
            {
                if (!m_dbMst.UpdateConsignee(m_dtRowMst, true))
                {
                    return false;
                }
            }
            else if (!m_dbMst.UpdateField(m_dtRowMst, _fieldName, true))
            {
                return false;
            }

            return true;
        }

        private void UpdateMasterOrdStates()
        {
            // Writes the checked order state, radio index − 1, only for a loaded order and only
            // when it differs from the stored ordstate.
            if (m_iMasterIndex != -1)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "ordstate", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoOrdStates) - 1))
                {
                    return;
                }

                UpdateMaster("ordstate");
            }
        }

        private bool UpdateInspInvoiceYn()
        {
            // Sets insp_invoice_yn 1 and insp_stat 2 on every row of the current order and
            // invoice, but only when all lines are fully counted. Returns true when at least one
            // row changed; the next scan of this invoice then plays the already-confirmed prompt.
            if (InValidInspQty())
            {
                string sql = string.Empty;
                sql = "UPDATE sale_ord_d_invoice";
                sql += " SET insp_invoice_yn = 1";
                sql += " , insp_stat = 2";
                sql += string.Format(" WHERE midx={0} AND invoiceno_det_moto='{1}'", m_iMasterIndex, m_sInvoiceNo);

                if (GVar.Db.ExecuteNonQuery(sql) > 0)
                {
                    FloatMsg.Show("검수완료 처리되었습니다.", this, false, 1000);
                    return true;
                }
            }

            return false;
        }

        private void chkInsp_Click(object sender, RoutedEventArgs e)
        {
            // Clicking an option returns focus to the scan box, so scanning continues without a
            // mouse click.
            SetBarCodeFocus();
        }

        private void chkComplete_Click(object sender, RoutedEventArgs e)
        {
            SetBarCodeFocus();
        }

        /// <summary>플레이오토로 송장번호를 500건씩 나누어 전송한다</summary>
        private void PlayAuto_Trans_Invoice_Multi()
        {
            // Sends in batches of 500 transfer rows, so 1203 rows give batches 0–499, 500–999 and
            // 1000–1202. Each batch first looks its bundles up, and an empty answer stops the
            // whole transfer with later batches unsent. Result rows with a message are collected
            // and shown together after all batches. An exception shows its message and closes the
            // wait dialog.
            WaitDialog waitDlg = new WaitDialog(this.Owner, "플레이오토로 송장 전송중...");
            try
            {
                m_dtTable_Err_PlayAuto.Clear();

                int totalCount = m_dtTable_PlayAuto.Rows.Count;
                for (int start = 0; start < totalCount; start += 500)
                {
                    int end = Math.Min(start + 500, totalCount);
                    DataTable batchTable = m_dtTable_PlayAuto.Clone();

                    for (int n = start; n < end; n++)
                    {
                        string rowBundleNo = m_dtTable_PlayAuto.Rows[n]["bundle_no"].ToString();
                        // Within a batch only the first row of each bundle number is kept, so a
                        // repeated bundle is sent once.
                        if (batchTable.Rows.Count <= 0 || !batchTable.AsEnumerable().Any(r => r["bundle_no"].ToString() == rowBundleNo))
                        {
                            batchTable.ImportRow(m_dtTable_PlayAuto.Rows[n]);
                        }
                    }

                    string bundleNos = string.Join("\n", batchTable.AsEnumerable().Select(r => r["bundle_no"].ToString()).Distinct());
                    if (!string.IsNullOrEmpty(bundleNos))
                    {
                        // Bundle numbers are passed joined by line breaks, without duplicates.
                        DataTable orderTable = m_ModPlayAuto.PlayAutoOrderSearch_Bundle(bundleNos, false);
                        if (orderTable == null || orderTable.Rows.Count <= 0)
                        {
                            waitDlg.Close();
                            MessageBox.Show("플레이오토 주문자료 조회에 실패했습니다.\n재조회 후 다시 시도 바랍니다.", "플레이오토 송장전송");
                            return;
                        }

                        foreach (DataRow orderRow in orderTable.Rows)
                        {
                            string bundleNo = orderRow["bundle_no"].ToString();
                            DataRow[] foundRows = batchTable.AsEnumerable().Where(r => r["bundle_no"].ToString() == bundleNo).ToArray();
                            string ordStatus = orderRow["ord_status"].ToString();
                            // Bundles whose order status is not one of the four listed get an
                            // explanatory message in msg before the batch is passed to
                            // UpdateSetInvoice.
                            if (foundRows.Length != 0 && ordStatus != "출고대기" && ordStatus != "출고보류" && ordStatus != "운송장출력" && ordStatus != "주문재확인")
                            {
                                foundRows[0]["msg"] = "송장입력은 [출고대기, 출고보류, 운송장출력, 주문재확인] 상태의 주문만 가능합니다." + Environment.NewLine + " (주문상태:" + ordStatus + ", 송장번호:" + foundRows[0]["invc_no"].ToString() + ")";
                            }
                        }

                        DataTable resultTable = null;
                        // Result rows with a non-empty msg are recorded; rows without one are
                        // treated as sent.
                        m_ModPlayAuto.UpdateSetInvoice(batchTable, true, out resultTable);
                        foreach (DataRow resultRow in resultTable.Rows)
                        {
                            if (!string.IsNullOrEmpty(resultRow["msg"].ToString()))
                            {
                                // Quotes are removed, and brackets and line breaks trimmed, so a
                                // message such as ["text"] becomes text.
                                SetErrDataTable_PlayAuto(resultRow, resultRow["msg"].ToString().Replace("\"", "").Trim('[', ']', '\r', '\n').Trim());
                            }
                        }
                    }
                }

                waitDlg.Close();

                if (m_dtTable_Err_PlayAuto != null && m_dtTable_Err_PlayAuto.Rows.Count > 0)
                {
                    ShowErrDataTable_PlayAuto("※ 플레이오토 송장전송 실패내역");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("플레이오토로 송장전송 중 오류가 발생하였습니다!" + Environment.NewLine + ex.Message.ToString(), "확인");
                waitDlg.Close();
            }
        }

        private void SetErrDataTable_PlayAuto(DataRow _nRow, string _sMsg)
        {
            DataRow errRow = m_dtTable_Err_PlayAuto.NewRow();
            // The bundle number is stored in the error layout's midx column.
            errRow["midx"] = _nRow["bundle_no"].ToString();
            errRow["msg"] = _sMsg;
            m_dtTable_Err_PlayAuto.Rows.Add(errRow);
        }

        private void ShowErrDataTable_PlayAuto(string _sMsg)
        {
            var tempForm = new SLinkerErrDialog(12);
            tempForm.m_dtTable = m_dtTable_Err_PlayAuto;
            tempForm.m_TotalMsg = _sMsg;
            tempForm.Owner = this.Owner;
            tempForm.ShowDialog();
        }

        /// <summary>안내 음성(MP3 리소스)을 재생한다</summary>
        private void SpeakAsync(string _sMsg)
        {
            try
            {
                // Any prompt that is playing is stopped first so prompts do not overlap, and an
                // unknown key plays nothing. WaveOutEvent plays asynchronously, so the scan
                // handler returns at once. Exceptions are swallowed so a sound failure does not
                // interrupt scanning.
                StopPlayback();

                byte[] mp3Data;
                if (m_Mp3Resources.TryGetValue(_sMsg, out mp3Data))
                {
                    m_Mp3Reader = new Mp3FileReader(new MemoryStream(mp3Data));
                    m_WaveOut = new WaveOutEvent { Volume = 1f };
                    m_WaveOut.Init(m_Mp3Reader);
                    m_WaveOut.Play();
                }
            }
            catch (Exception)
            {
            }
        }

        private void StopPlayback()
        {
            try
            {
                // Stops and disposes the output before the reader it plays from, then nulls both,
                // so a second call does nothing. Errors are ignored.
                if (m_WaveOut != null)
                {
                    m_WaveOut.Stop();
                    m_WaveOut.Dispose();
                    m_WaveOut = null;
                }

                if (m_Mp3Reader != null)
                {
                    m_Mp3Reader.Dispose();
                    m_Mp3Reader = null;
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Start values for the panel. DealYearMonth is empty, yyyy-MM or yyyy-MM-dd, as
        /// InitControls reads it, and a CustomerCode of 0 means no customer.
        /// </summary>
        public class Params
        {
            public string DealYearMonth { get; set; }
            public int CustomerCode { get; set; }
            public string CustomerName { get; set; }

            public Params()
            {
                DealYearMonth = string.Empty;
                CustomerCode = 0;
                CustomerName = string.Empty;
            }
        }

        /// <summary>
        /// Tax-invoice issue state stored in m_taxIssuedType, which the constructor sets to NONE.
        /// </summary>
        private enum TaxIssuedType : int
        {
            NONE = 0,
            PART_ISSUED = 1,
            ALL_ISSUED = 2,
        }
    }
}
