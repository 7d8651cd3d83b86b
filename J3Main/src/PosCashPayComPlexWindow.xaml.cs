/*
 * Runs a split-payment dialog for one sale, identified by ResultMasterIdx, in which the open
 * balance can be settled by several cash, card or simple-pay approvals. On load it sums the sale
 * and its receive rows into one row of m_dtTableSale, shows those totals in text boxes and lists
 * the receive rows in dataGrid1. After each successful approval window it reloads all three, in
 * that order. A cancellation instead goes through the terminal dialog, reverses customer balance
 * and points in the database, and patches the text boxes in place. Saving prints the receipt, can
 * mark the trade statement as issued and, for tax refunds on POS_Van 3, links the refund record to
 * the newest receive row. The caller must set ResultMasterIdx and the tax-refund properties before
 * the window loads, because Window_Loaded and InitSpread read them.
 */
#region USING

using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjDataGrid = MjWpfControls.MjDataGrid;
using MjDataGridStyle = MjWpfControls.MjDataGrid.MjDataGridStyle;
using MjWpfControls;
using MjWpfForms;
using System.Text.RegularExpressions;
using System.Text;

using static MjLib.StringUtil;
using DevExpress.Xpf.Grid;

#endregion


namespace J3Main
{
    /// <summary>
    /// PosCashPayComPlexWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosCashPayComPlexWindow : Window
    {
        #region PROPERTIES
        //출력된 테이블 인덱스
        public int ResultMasterIdx { get; set; }

        //데이타베이스 핸들
        private J3Main.DbObject.RecvPayTable m_dbObject;

        //매출 수금 테이블
        private DataTable m_dtTable;
        //코드설정 - 폼
        private MjLib.IConfigManager m_cfgForm;
        //코드설정 - 그리드
        private MjLib.IConfigManager m_cfgGrid;
        //매출요약 테이블
        private DataTable m_dtTableSale;
        //VAN에서 리턴되는 값
        private DataTable m_dtTable_M_Receipt;

        //미수 정상처리
        public bool m_bMisuSave { get; set; }

        /// <summary>
        /// Customer code handed to every approval window. When m_bMisuSave is set, it is passed to
        /// ModPosProc.Proc_Init on cancellation in place of ResultMasterIdx. It stays -1 unless the
        /// caller sets it.
        /// </summary>
        public int m_iCcode { get; set; }

        // 미수형 or 신용대표 카드청구금액 있다 없다. 기본값은 false
        public bool m_bCredit { get; set; }

        //미수형 or 신용대표 카드청구금액 키값
        private string m_sCreditKey;

        /// <summary>
        /// Trade statement rows filled by Receipt and walked by ReceiptPublish, so Receipt has to
        /// run first.
        /// </summary>
        private DataTable m_dtTableReceipt;

        private bool m_isTaxRefund;

        /// <summary>
        /// The refund amount is kept as text and parsed with double.Parse. RefreshData subtracts it
        /// from the open balance, so the default "0" leaves the balance as it is. After the second
        /// and later successful approvals it is reset to "0".
        /// </summary>
        public string m_sTaxRefundPrice { get; set; } = "0";

        /// <summary>
        /// Snapshot of m_sTaxRefundPrice taken in InitSpread. btnApprove_Cancel_Click restores the
        /// price from it when one payment row is left, and SendTaxRefund_KICC reads it when
        /// choosing the refund_type value.
        /// </summary>
        public string m_sTaxRefundPrice_Copy = "0";

        /// <summary>
        /// Index 0 is sent as the transaction amount of the refund request and stored as
        /// recv_tot_price; index 1 opens field 13. Approval windows receive this same array
        /// reference, not a copy.
        /// </summary>
        public double[] m_dTaxPriceTotalList { get; set; } = new double[2];

        /// <summary>
        /// The holder name, passport number and country are passed on to approval windows, joined
        /// into field 18 of the refund request, and DES-encrypted both for the refund print and for
        /// the taxrefunddata row.
        /// </summary>
        public string m_sTaxRefund_Name { get; set; } = "";

        public string m_sTaxRefund_PassPort { get; set; } = "";

        public string m_sTaxRefund_Country { get; set; } = "";

        /// <summary>
        /// Forwarded to approval windows only after the first successful approval of a refund sale;
        /// on the first one they get false. SendTaxRefund_KICC combines it with
        /// m_sTaxRefundPrice_Copy to pick the refund_type value.
        /// </summary>
        public bool m_bUseTRS { get; set; }

        /// <summary>
        /// Base address of the local endpoint that SendTaxRefund_KICC posts its request to, with
        /// the request carried in the query string.
        /// </summary>
        private string tb_url = "http://127.0.0.1:8090/";
        /// <summary>
        /// Callback query parameter. The endpoint wraps its reply in a function call, and
        /// ParseJsonp unwraps it.
        /// </summary>
        private string cb = "callback=jsonp12345678983543342";

        /// <summary>
        /// Sent between pipes as field 14 of the refund request.
        /// </summary>
        public string m_sProdList { get; set; } = "";

        /// <summary>
        /// Sent as field 19 of the refund request and written into the total_qty column of
        /// taxrefunddata.
        /// </summary>
        public string m_sProdListTotal { get; set; } = "";

        /// <summary>
        /// Id of the taxrefunddata row inserted by SendTaxRefund_KICC. The value -1 means no refund
        /// was registered, and btnSave_Click links and prints the refund only when the value
        /// differs from -1.
        /// </summary>
        public int m_taxRefund_Code = -1;
        /// <summary>
        /// Approval number read from response tag RS09 and stored as agreeno.
        /// </summary>
        private string m_taxRefund_AgreeNO = "";
        #endregion
        /// <summary>
        /// True until the first successful approval on a refund sale. While it is true, approval
        /// windows receive m_bUseTRS as false. It also decides whether a later success clears
        /// m_sTaxRefundPrice.
        /// </summary>
        private bool m_isFirstRefundComplex = true;
        #region 생성자
        public PosCashPayComPlexWindow()
        {
            InitializeComponent();

            // This RecvPayTable handle writes the log and deletes receive rows through
            // DeleteRow_Biz.
            m_dbObject = new J3Main.DbObject.RecvPayTable(GVar.Db);

            // The form configuration is keyed by the class name, and the grid configuration is
            // looked up by its ID, so the form configuration must be loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());


            // These -1, false and empty defaults hold until the caller assigns the public
            // properties before showing the window.
            ResultMasterIdx = -1;

            m_iCcode = -1;
            m_bMisuSave = false;

            m_bCredit = false;
            // An empty key means no credit row was found. RefreshReceive and btnSave_Click both
            // test for empty before using the key.
            m_sCreditKey = string.Empty;
        }
        #endregion



        // ================================================================================
        #region 윈도우폼 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 코드설정(폼, 그리드)를 저장 유효호 검사
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // Closing here still runs Window_Closing. With no receive table loaded yet, that
                // only saves the form settings.
                this.Close();
                return;
            }

            // InitSpread must come before the data load. It sets decimal places on the amount
            // boxes and copies m_sTaxRefundPrice into m_sTaxRefundPrice_Copy before any approval
            // can change it.
            InitSpread();


            // Returns false when the query yields null or no sale row matches ResultMasterIdx. The
            // empty case has already shown a message, so the window simply closes.
            if (LoadDataTable(ResultMasterIdx) == false)
            {
                this.Close();
                return;
            }

            // RefreshData reads row 0 of m_dtTableSale, so it may only run after LoadDataTable has
            // found a row.
            if (RefreshData() == false)
            {
                this.Close();
                return;
            }

            // The credit key must be known before RefreshReceive runs, so that its zero-total row
            // is left out of the grid.
            if (m_bCredit)
            {
                GetCreditKey();
            }

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // Shows the refund amount as the caller passed it in.
                txtTaxRefund.Text = m_sTaxRefundPrice;
            }

            // The grid is filled last. btnSave_Click and both close checks rely on m_dtTable being
            // set here.
            RefreshReceive(ResultMasterIdx);
        }
        // ================================================================================


        // ================================================================================
        // 스프레드 초기화 함수
        // ================================================================================
        private void InitSpread()
        {
            // 데이타 그리드 초기화

            dataGrid1.FontSize = 18.0;
            // Applies the saved per-user grid layout in view mode.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGridStyle.VIEW);

            // Formats the amount column with the configured number of decimal places, the same
            // count given to the amount boxes below.
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum, true, false, true);
            // 금액설정
            this.txtTotamt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtReceipt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtApprove_Card.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtDcCard.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtApprove_Cash.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            this.txtDcCash.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;

            // The refund panel is hidden unless the add-on is on. The snapshot taken alongside it
            // is what a later cancel restores.
            dpTaxRefund.Visibility = Visibility.Collapsed;
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                dpTaxRefund.Visibility = Visibility.Visible;
                m_sTaxRefundPrice_Copy = m_sTaxRefundPrice;
            }


            //심플페이 있는곳만
            if (Settings.Default.POS_Van == 10)
            {
                // The simple pay amount, discount and button panels are made visible only for
                // POS_Van 10; otherwise this code leaves them as they are.
                dpSimplePay_Amount.Visibility = Visibility.Visible;
                dpSimplePay_DC.Visibility = Visibility.Visible;
                dpSimplePay.Visibility = Visibility.Visible;
            }

        }
        // ================================================================================
        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing without a true DialogResult while receive rows exist completes the payment
            // rather than dropping it. CheckReceiptCloseWindow shows a notice and returns false,
            // then the receipt is printed and DialogResult becomes true. With no rows, the window
            // just closes.
            if (this.DialogResult != true && CheckReceiptCloseWindow() == false)
            {
                //미수이면
                if (m_bMisuSave == true)
                {
                    // PrintRcpt gets mode 1 when m_bMisuSave is set and 0 otherwise, the same
                    // choice btnSave_Click makes, although that call also passes a fourth argument
                    // of 1.
                    J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(ResultMasterIdx, 1, null);
                }
                else
                {
                    J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(ResultMasterIdx, 0, null);
                }
                this.DialogResult = true;
            }



            // 코드설정(폼, 그리드) - 저장
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier presses the save button, so the same checks as a mouse click
            // apply. Marking the event handled keeps the key from reaching the focused control.
            if (e.Key == Key.F2)
            {
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;
                }
            }
        }

        // 윈도우 ContentRendered
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }


        // ================================================================================
        private bool LoadDataTable(int _midx)
        {
            // The query nests three levels. The innermost sums sale_d.tot_amt per sale. The middle
            // one left-joins receive rows and splits each row's amount by dealtype. The outer one
            // sums those splits into one row per sale.
            string sSQL = " SELECT";
            sSQL += " a.midx, a.ccode, ";
            sSQL += " SUM(a.amount1) AS cash_amount, ";
            sSQL += " SUM(a.amount2) AS card_amount, ";

            sSQL += " SUM(a.dc1) AS cash_dc, ";
            sSQL += " SUM(a.dc2) AS card_dc, ";

            sSQL += " SUM(a.usepoint1) AS cash_usepoint, ";
            sSQL += " SUM(a.usepoint2) AS card_usepoint, ";



            // amount is cash plus card only. Simple pay amounts are already inside those two,
            // because amount3 is taken from the same receive rows.
            sSQL += " SUM(a.amount1) + SUM(a.amount2) AS amount,";
            // With POS_입금액미수금포함 on, the open balance is the customer's cur_recvbl, and the total
            // is that balance plus everything paid. Otherwise the open balance is the sale total
            // minus amounts, discounts and points. For example, a 50000 sale with 20000 cash,
            // 10000 card and a 1000 discount gives receipt_amount 19000.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_입금액미수금포함", false.ToString()) == true.ToString())
            {
                sSQL += " a.cur_recvbl as receipt_amount, a.cur_recvbl + (SUM(a.amount1) + SUM(a.amount2) + sum(a.dc1) + sum(a.dc2) + sum(a.usepoint1) + sum(a.usepoint2)) as tot_amt,";
            }
            else
            {
                sSQL += " a.tot_amt - (SUM(a.amount1) + SUM(a.amount2) + sum(a.dc1) + sum(a.dc2) + sum(a.usepoint1) + sum(a.usepoint2)) as receipt_amount, a.tot_amt as tot_amt,";
            }
            sSQL += " a.dealdate,";

            // amount3 and dc3 are 1-flagged only when dealtype is not null and approvaltype is 5.
            // Such rows are also counted in amount1 or amount2 by their dealtype.
            sSQL += " SUM(a.amount3) AS simplepay_amount, ";
            sSQL += " SUM(a.dc3) AS simplepay_dc";

            sSQL += " FROM (";
            sSQL += " SELECT a.*, ";
            // With the refund add-on, a receive row's taxRefund is added back into the cash
            // (dealtype 0) and card (dealtype 1) amounts, but not into dealtype 2.
            // IFNULL(dealtype,10) gives a sale without receive rows a value no WHEN matches, so
            // every split, including discounts and points, is 0 rather than NULL.
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                //현금
                sSQL += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN (b.amount + b.taxRefund) WHEN 2 THEN b.amount ELSE 0 END AS amount1, ";
                //카드
                sSQL += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN (b.amount + b.taxRefund) ELSE 0 END AS amount2, ";
            }
            else
            {
                //현금
                sSQL += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN b.amount WHEN 2 THEN b.amount ELSE 0 END AS amount1, ";
                //카드
                sSQL += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN b.amount ELSE 0 END AS amount2, ";
            }
            //간편결제
            sSQL += " CASE b.dealtype = IFNULL(b.dealtype, 10) AND b.approvaltype = 5 WHEN 1 THEN b.amount ELSE 0 END AS amount3, ";

            //현금
            sSQL += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN IFNULL(b.dc,0) WHEN 2 THEN IFNULL(b.dc,0) ELSE 0 END AS dc1,";
            //카드
            sSQL += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN IFNULL(b.dc,0) ELSE 0 END AS dc2, ";
            //간편결제
            sSQL += " CASE b.dealtype = IFNULL(b.dealtype, 10) AND b.approvaltype = 5 WHEN 1 THEN IFNULL(b.dc,0) ELSE 0 END AS dc3,";

            //현금
            sSQL += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN IFNULL(b.usepoint,0) WHEN 2 THEN IFNULL(b.usepoint,0) ELSE 0 END AS usepoint1,";
            //카드
            sSQL += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN IFNULL(b.usepoint,0) ELSE 0 END AS usepoint2 ";

            sSQL += " FROM (";

            sSQL += " SELECT  m.midx, m.ccode, m.dealdate, SUM(d.tot_amt) AS tot_amt, c.cur_recvbl";
            sSQL += " FROM ((sale_m AS m";
            sSQL += " INNER JOIN sale_d as d ON m.midx = d.midx)";
            sSQL += " INNER JOIN customers AS c ON m.ccode = c.code)";
            // Only sales entered through the BASIC, POS or OFFLINE_POS paths, or ones that already
            // have a receipt_date, qualify.
            sSQL += " WHERE" + " ( m.input_type in (" + (int)DataInputPath.BASIC + "," + (int)DataInputPath.POS + "," + (int)DataInputPath.OFFLINE_POS + ")";
            sSQL += " OR  m.receipt_date IS NOT NULL ) ";
            sSQL += " AND m.dealdate ";
            sSQL += " AND m.midx = " + _midx;

            // The inner grouping carries c.cur_recvbl so that the outer query can select the
            // customer balance.
            sSQL += " GROUP BY m.midx, m.ccode, m.dealdate, c.cur_recvbl) AS a";
            sSQL += " LEFT JOIN receive AS b ON a.midx = b.dealidx) AS a";
            // cur_recvbl joins the outer GROUP BY only in the branch that selects it, matching the
            // choice made at the SELECT.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_입금액미수금포함", false.ToString()) == true.ToString())
            {
                sSQL += " GROUP BY a.tot_amt, a.midx, a.ccode, a.dealdate, a.cur_recvbl";
            }
            else
            {
                sSQL += " GROUP BY a.tot_amt, a.midx, a.ccode, a.dealdate";
            }
            // Null signals a failed query and closes the window without a message; zero rows shows
            // a message first.
            m_dtTableSale = GVar.Db.GetDataTable(sSQL);
            if (m_dtTableSale == null)
            {
                return false;
            }
            if (m_dtTableSale.Rows.Count == 0)
            {
                MessageBox.Show("결제할 매출자료가 없습니다!", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }
        // ================================================================================


        // ================================================================================
        private bool RefreshData()
        {
            // Only row 0 is read. The midx filter and grouping leave at most one row per sale.
            DataRow row = m_dtTableSale.Rows[0];

            this.txtTotamt.Text = row["tot_amt"].ToString();

            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // With the add-on, the refund price is taken off the open balance: receipt_amount
                // 19000 with m_sTaxRefundPrice "3000" shows 16000. After a second approval the
                // price becomes "0", and the full balance shows again.
                this.txtReceipt.Text = (double.Parse(row["receipt_amount"].ToString()) - double.Parse(m_sTaxRefundPrice)).ToString();
            }
            else
            {
                this.txtReceipt.Text = row["receipt_amount"].ToString();
            }

            // The simple pay amount shown on its own is also contained in the card or cash figure.
            this.txtApprove_Card.Text = row["card_amount"].ToString();
            this.txtApprove_Cash.Text = row["cash_amount"].ToString();
            this.txtApprove_SimplePay.Text = row["simplepay_amount"].ToString();

            // The discount boxes show discount plus used points, for example card_dc 500 and
            // card_usepoint 200 give 700. ApproveCancel subtracts the same dc plus usepoint pair
            // when a payment is cancelled.
            this.txtDcCard.Text = (Convert.ToInt32(row["card_dc"]) + Convert.ToInt32(row["card_usepoint"])).ToString();
            this.txtDcCash.Text = (Convert.ToInt32(row["cash_dc"]) + Convert.ToInt32(row["cash_usepoint"])).ToString();
            this.txtDcSimplePay.Text = (Convert.ToInt32(row["simplepay_dc"])).ToString();


            // Always returns true; a bad value can only surface as an exception from Convert.
            return true;
        }
        // ================================================================================

        private void RefreshReceive(int _midx)
        {
            // The selection is cleared before the items source is swapped.
            dataGrid1.SelectedItems.Clear();

            string sSQL = "";

            sSQL = " SELECT ";
            // Dealtypes 0, 1 and 2 get fixed labels, and any other value gets the "other" label.
            sSQL += " case when dealtype = 0 then '현금' ";
            sSQL += " when dealtype = 1 then '카드' ";
            sSQL += " when dealtype = 2 then '통장' ";
            sSQL += " else '기타' end as dealname, ";
            sSQL += " submemo, amount, remarks, nidx, dealtype ";
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                // The taxRefund column appears only with the add-on on. ApproveCancel reads that
                // value from its own query of the receive row, not from this table.
                sSQL += ", taxRefund";
            }


            sSQL += " FROM receive ";
            sSQL += " WHERE ";
            sSQL += " dealidx = " + _midx;
            // Hides the credit row found by GetCreditKey, so it is neither shown nor cancellable
            // from the grid; btnSave_Click deletes it at save time.
            if (m_bCredit && m_sCreditKey != "")
            {
                sSQL += " and nidx <> " + m_sCreditKey;
            }

            // Rows ascend by nidx, so the last row is the newest payment; btnSave_Click uses it
            // for the refund link.
            sSQL += " order by nidx asc";
            // The previous table is disposed before a freshly queried one replaces it.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSQL);
            // The primary key on nidx lets DataDelete drop a grid row by its nidx through
            // DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "nidx" });

            this.dataGrid1.ItemsSource = m_dtTable;
        }


        // 저장버튼 클릭
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A null table and an empty table get the same message; saving needs at least one
            // payment row.
            if (this.m_dtTable == null)
            {
                MessageBox.Show("결제등록된 건이 한건도 없습니다.", Properties.Resources.Str01055);
                return;
            }
            if (this.m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("결제등록된 건이 한건도 없습니다.", Properties.Resources.Str01055);
                return;
            }
            //유효성 검사
            if (CheckReceipt() == false)
            {
                return;
            }

            // The sale sequence number is updated only for ordinary sales with POS_거래번호순번사용 on,
            // and before the receipt is printed.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_거래번호순번사용", false.ToString()) == true.ToString() && m_bMisuSave == false)
            {
                // This local SaleMstTable object is separate from the RecvPayTable field of the
                // same name.
                J3Main.DbObject.SaleMstTable m_dbObject = new SaleMstTable(GVar.Db, BizMode.SALE);
                m_dbObject.PosSeqUpdate(ResultMasterIdx);
            }

            // The receipt is printed before the credit row is deleted and before the statement is
            // issued.
            if (m_bMisuSave == true)
            {
                J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(ResultMasterIdx, 1, null);
            }
            else
            {
                J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(ResultMasterIdx, 0, null, 1);
            }



            //신용대표 카드청구금액
            if (m_bCredit && m_sCreditKey != "")
            {
                // The zero-total credit row hidden from the grid is removed from the database
                // here.
                m_dbObject.DeleteRow_Biz(m_sCreditKey);
            }

            //거래명세표 발행
            if (bool.Parse(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_거래명세표발행", false.ToString())) && !m_bMisuSave)
            {
                // Receipt loads the unprinted statement rows that ReceiptPublish then marks as
                // issued, so the two must run in this order. The setting is read with bool.Parse,
                // so its stored text must be a boolean.
                Receipt();
                ReceiptPublish();
            }

            // The refund is linked and printed only for POS_Van 3, and only once m_taxRefund_Code
            // has been set by a successful SendTaxRefund_KICC.
            if (GVar.ConfigDB.AddonTaxRefund && Settings.Default.POS_Van == 3)
            {
                if (m_taxRefund_Code != -1)
                {
                    // Links to the last grid row, which holds the highest nidx because
                    // RefreshReceive sorts ascending.
                    UpdateTaxRefund_KICC(int.Parse(m_dtTable.Rows[m_dtTable.Rows.Count - 1]["nidx"].ToString()));
                    List<string> passData = new List<string>();
                    // Passport number, name and country are encrypted in that order and passed to
                    // PrintRcpt mode 5 with the owner window.
                    passData.Add(Crypto.EncryptDES(m_sTaxRefund_PassPort, "<DESKEY>"));
                    passData.Add(Crypto.EncryptDES(m_sTaxRefund_Name, "<DESKEY>"));
                    passData.Add(Crypto.EncryptDES(m_sTaxRefund_Country, "<DESKEY>"));

                    J3Main.BaseClasses.PosReceiptPrint.PrintRcpt(ResultMasterIdx, 5, this.Owner, 0, false, -1, 0, false, 0, passData);
                }
            }


            // Setting DialogResult closes the dialog. Window_Closing then skips the forced print,
            // because the result is true.
            this.DialogResult = true;
        }

        private int SetPrintRcpt()
        {
            string sSQL = string.Empty;
            // Starts at 1 and becomes 2 only when every receive row of the sale has dealtype 0.
            // One cash row and one card row group into two rows, so the value stays 1.
            int bizMode = 1;

            // 전표구분(매출전표)
            DataTable dtTable = null;

            sSQL = "select a.dealtype from receive as a";
            sSQL += " where ";
            sSQL += " a.dealidx = " + ResultMasterIdx;
            sSQL += " group by a.dealtype ";
            dtTable = GVar.Db.GetDataTable(sSQL);
            if (dtTable != null && dtTable.Rows.Count > 0 && dtTable.Rows.Count == 1)
            {
                if (dtTable.Rows[0]["dealtype"].ToString() == "0")
                {
                    // 전표구분(현금영수증)
                    bizMode = 2;
                }
                else
                {
                    // 전표구분(매출전표)
                    bizMode = 1;
                }
            }
            return bizMode;
        }

        // ================================================================================
        private bool CheckReceipt()
        {
            // Only a positive open balance asks for confirmation. Zero, or a negative balance from
            // overpayment, saves without asking.
            if (double.Parse(this.txtReceipt.Text.ToString()) > 0)
            {
                if (MsgBox.ShowYesNo("아직 결제할 금액이 남아 있습니다.\n\n정말 결제완료 하시겠습니까?", "결제완료") == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return true;
        }
        // ================================================================================


        // 닫기버튼 클릭
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

            // The close button refuses while payments exist. Those must be completed with save or
            // cancelled one by one first.
            if (CheckReceiptClose() == false)
            {
                return;
            }
            // A false DialogResult closes the window. Window_Closing then finds no rows and prints
            // nothing.
            this.DialogResult = false;
        }

        // ================================================================================
        private bool CheckReceiptClose()
        {
            // The same test as CheckReceiptCloseWindow. Here a false result blocks closing; there
            // it makes Window_Closing complete the payment.
            if (this.m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                MessageBox.Show("결제한 내역이 있습니다.\n\n결제완료버튼을 클릭하시거나 또는\n\n결제된 내역을 승인취소 후 취소하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }
        // ================================================================================
        private bool CheckReceiptCloseWindow()
        {
            if (this.m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                MessageBox.Show("결제한 내역이 결제완료로 처리됩니다.", Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        // 카드승인버튼 클릭
        private void btnApprove_Card_Click(object sender, RoutedEventArgs e)
        {
            // Approval is refused when nothing is left to pay, so a settled or overpaid sale
            // cannot take another payment.
            if (double.Parse(this.txtReceipt.Text) <= 0)
            {
                MessageBox.Show("결제할 금액이 0이거나 음수값입니다.!", Properties.Resources.Str01055);
                return;
            }
            // The approval window gets the sale key and the split-payment flag m_bComPlex. This
            // window learns of the payment only by reloading after the dialog returns true.
            var je = new PosCashPayWindow(PosCashPayWindow.CashPayType.CARD);
            je.Owner = this;
            je.m_bMisuSave = m_bMisuSave;
            je.m_bComPlex = true;

            je.m_iCcode = m_iCcode;
            je.ResultMasterIdx = ResultMasterIdx;
            // Refund data goes along only for POS_Van 3. On the first approval of a refund sale,
            // m_bUseTRS is forced to false.
            if (GVar.ConfigDB.AddonTaxRefund && Settings.Default.POS_Van == 3)
            {
                je.m_sTaxRefundPrice = m_sTaxRefundPrice;
                if (m_isFirstRefundComplex)
                {
                    je.m_bUseTRS = false;
                }
                else
                {
                    je.m_bUseTRS = m_bUseTRS;
                }
                je.m_sTaxRefund_Country = m_sTaxRefund_Country;
                je.m_sTaxRefund_Name = m_sTaxRefund_Name;
                je.m_sTaxRefund_PassPort = m_sTaxRefund_PassPort;
                je.m_sProdList = m_sProdList;
                je.m_sProdListTotal = m_sProdListTotal;
                je.m_dTaxPriceTotalList = m_dTaxPriceTotalList;
                je.m_isFirstRefundComplex = m_isFirstRefundComplex;
            }

            bool? result = je.ShowDialog();
            if (result == null || result == false)
            {
                return;
            }
            // This runs for every POS_Van value. The first success clears m_isFirstRefundComplex,
            // and each later success sets the price to "0". Trace with price "3000": the first
            // payment leaves 3000 and clears the flag; the second payment still receives 3000 and
            // then resets it, so RefreshData stops subtracting it.
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                if (m_isFirstRefundComplex)
                {
                    m_isFirstRefundComplex = false;
                }
                else
                {
                    m_sTaxRefundPrice = "0";
                }
            }
            // Reload order matters, because LoadDataTable refills the m_dtTableSale row that
            // RefreshData reads. If no sale row is found, the boxes and grid keep their old
            // values.
            if (LoadDataTable(ResultMasterIdx))
            {
                RefreshData();
                RefreshReceive(ResultMasterIdx);
            }
        }

        // 현금승인버튼 클릭
        private void btnApprove_Cash_Click(object sender, RoutedEventArgs e)
        {
            if (double.Parse(this.txtReceipt.Text) <= 0)
            {
                MessageBox.Show("결제할 금액이 0이거나 음수값입니다.!", Properties.Resources.Str01055);
                return;
            }

            // The same flow as the card button, but with a CASH approval window.
            var je = new PosCashPayWindow(PosCashPayWindow.CashPayType.CASH);
            je.Owner = this;
            je.m_bMisuSave = m_bMisuSave;
            je.m_bComPlex = true;

            je.m_iCcode = m_iCcode;
            je.ResultMasterIdx = ResultMasterIdx;
            if (GVar.ConfigDB.AddonTaxRefund && Settings.Default.POS_Van == 3)
            {
                // Hands over the same refund data as the card button, with m_bUseTRS forced to
                // false on the first approval.
                je.m_sTaxRefundPrice = m_sTaxRefundPrice;
                je.m_sTaxRefundPrice = m_sTaxRefundPrice;
                if (m_isFirstRefundComplex)
                {
                    je.m_bUseTRS = false;
                }
                else
                {
                    je.m_bUseTRS = m_bUseTRS;
                }
                je.m_sTaxRefund_Country = m_sTaxRefund_Country;
                je.m_sTaxRefund_Name = m_sTaxRefund_Name;
                je.m_sTaxRefund_PassPort = m_sTaxRefund_PassPort;
                je.m_sProdList = m_sProdList;
                je.m_sProdListTotal = m_sProdListTotal;
                je.m_dTaxPriceTotalList = m_dTaxPriceTotalList;
                je.m_isFirstRefundComplex = m_isFirstRefundComplex;

                je.m_sTaxRefund_Country = m_sTaxRefund_Country;
                je.m_sTaxRefund_Name = m_sTaxRefund_Name;
                je.m_sTaxRefund_PassPort = m_sTaxRefund_PassPort;
                je.m_sProdList = m_sProdList;
                je.m_sProdListTotal = m_sProdListTotal;
                je.m_dTaxPriceTotalList = m_dTaxPriceTotalList;
                je.m_isFirstRefundComplex = m_isFirstRefundComplex;
            }

            bool? result = je.ShowDialog();
            if (result == null || result == false)
            {
                return;
            }
            // Updates the refund flag and price exactly as after a card approval.
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                if (m_isFirstRefundComplex)
                {
                    m_isFirstRefundComplex = false;
                }
                else
                {
                    m_sTaxRefundPrice = "0";
                }                
            }

            if (LoadDataTable(ResultMasterIdx))
            {
                RefreshData();
                RefreshReceive(ResultMasterIdx);
            }
        }


        // 승인취소버튼 클릭
        private void btnApprove_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // 선택된 한건이 있는지 체크
            Int32 nRow = this.dataview.FocusedRowHandle;
            // A negative handle means no data row has focus.
            if (nRow < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT, Properties.Resources.Str01055);
                return;
            }
            // The nidx of the focused row names the receive row to reverse.
            int nidx = (int)(dataGrid1.GetRow(nRow) as DataRowView).Row["nidx"];

            // With monitoring collection on (the default is "1"), Proc_Init is opened with
            // m_iCcode when m_bMisuSave is set and with ResultMasterIdx otherwise, and the receive
            // key is stored. Proc_End below closes the collection whether or not the cancellation
            // succeeded.
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                //master하기전에 
                if (m_bMisuSave)
                {
                    //tag
                    ModPosProc.Proc_Init(m_iCcode, 2, 1);
                }
                else
                {
                    //테이블
                    ModPosProc.Proc_Init(ResultMasterIdx, 2, 0);
                }

                //디비키저장
                ModPosProc.Proc_Updatekey(nidx, 2);
            }
            // Nothing is shown on failure. ApproveCancel changes the grid and boxes only after
            // DataDelete has succeeded.
            if (ApproveCancel(nidx))
            {
                //삭제성공
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                dataGrid1.SelectedItems.Clear();
                dataGrid1.View.Focus();
            }
            if (GVar.ConfigDB.GetValue("POS모니터링수집", "1") == "1")
            {
                //수집신호
                ModPosProc.Proc_End();
            }

            // Runs after the cancel attempt, whether it succeeded or not. With one payment left,
            // the refund price is restored from the snapshot; with none left,
            // m_isFirstRefundComplex is set to false.
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                if (this.dataGrid1.VisibleRowCount == 1)
                {
                    m_sTaxRefundPrice = m_sTaxRefundPrice_Copy;
                }
                else if (this.dataGrid1.VisibleRowCount == 0)
                {
                    m_isFirstRefundComplex = false;
                }
            }
        }
        // ================================================================================


        // ================================================================================
        // 승인을 취소한다. dealtype에 따라서 현금승인 or 카드승인 
        // ================================================================================
        private bool ApproveCancel(int _iNidx)
        {
            bool bReturn;
            string sSQL = string.Empty;
            double iVat = 0;
            string iAllot = "00";
            double tmpnCash = 0;
            double tmpnCard = 0;
            double nTemp = 0;

            m_dtTable_M_Receipt = null;
            // vat, allot and orgindealdate are added to the single receive row so they can be
            // filled from vanindata before the row goes to PosVanCommonWindow. vat and allot start
            // as 0 and '00'.
            sSQL = " select a.* , 0 as vat, '00' as allot, dealdate AS orgindealdate from receive as a where a.nidx = " + _iNidx;
            m_dtTable_M_Receipt = GVar.Db.GetDataTable(sSQL);
            if (m_dtTable_M_Receipt == null)
            {
                return false;
            }
            // Exactly one row must match nidx; otherwise nothing is cancelled.
            if (m_dtTable_M_Receipt.Rows.Count != 1)
            {
                return false;
            }
            DataRow row = m_dtTable_M_Receipt.Rows[0];

            bReturn = true;
            // Whatever the dealtype, tmpnCash is the row's amount and tmpnCard is its dc plus
            // usepoint.
            tmpnCash = (double)row["amount"];
            tmpnCard = (double)row["dc"] + (double)row["usepoint"];

            int nDealType = int.Parse(row["dealtype"].ToString());
            // Rows with empty remarks skip the terminal entirely and are only deleted. Otherwise
            // remarks is used as the approval number for the vanindata lookup.
            if (row["remarks"].ToString() != "")
            {
                GetApprovalData(row["remarks"].ToString(), out iVat, out iAllot);
                // vat is negated for the cancellation request.
                row["vat"] = iVat * -1;
                row["allot"] = iAllot;
                // AcceptChanges commits the filled vat and allot as the row's current values.
                row.AcceptChanges();

                // Dealtypes 0 and 2 go through cash cancellation only when approvaltype is not 0.
                // An approvaltype 0 row is removed without contacting the terminal.
                if (int.Parse(row["dealtype"].ToString()) == 0 || int.Parse(row["dealtype"].ToString()) == 2)
                {
                    // 승인된 건이면 현금승인취소
                    if (int.Parse(row["approvaltype"].ToString()) != 0)
                    {
                        bReturn = VanCommunication(PosCashPayWindow.CashPayType.CASH, PosVanCommonWindow.VanRequestType.CASH_CANCEL);
                    }
                }
                else if (int.Parse(row["dealtype"].ToString()) == 1)
                {
                    // For card rows, approvaltype 4 sends a card cancel and 5 a simple pay cancel.
                    // Any other approvaltype skips the terminal.
                    if (int.Parse(row["approvaltype"].ToString()) == 4)
                    {
                        bReturn = VanCommunication(PosCashPayWindow.CashPayType.CARD, PosVanCommonWindow.VanRequestType.CARD_CANCEL);
                    }
                    //심플페이 취소
                    else if (int.Parse(row["approvaltype"].ToString()) == 5)
                    {
                        var vanrequest = PosVanCommonWindow.VanRequestType.CARD_CANCEL;

                        // On POS_Van 10, the yearmon value from vanindata is stripped to its
                        // digits, so "A801" becomes "801", and the listed codes switch the request
                        // to SIMPLEPAY_CANCEL. Anything else, including an empty lookup, stays
                        // CARD_CANCEL.
                        if (Settings.Default.POS_Van == 10)
                        {
                            string no = FindCardType(row["remarks"].ToString());

                            //회사별 카드 종류 번호 가져옴
                            no = Regex.Replace(no, @"\D", "");
                            if (no.Equals("801") || no.Equals("831") || no.Equals("851") || no.Equals("881") || no.Equals("891"))
                            {
                                vanrequest = PosVanCommonWindow.VanRequestType.SIMPLEPAY_CANCEL;
                            }
                        }

                        //심플페이 -> 카드승인취소
                        bReturn = VanCommunication(PosCashPayWindow.CashPayType.CARD, vanrequest);
                    }
                }
            }
            // A declined or closed terminal dialog stops here, before any database change.
            if (bReturn == false)
            {
                return false;
            }
            // DataDelete reverses balances and removes the row. The boxes are adjusted only after
            // it succeeds.
            if (DataDelete(row) == false)
            {
                return false;
            }

            // The boxes are patched rather than reloaded. For a card row with amount 10000 and dc
            // 500: approved card 30000 becomes 20000, card discount 500 becomes 0, and the open
            // balance 5000 becomes 15500. With the add-on, the row's taxRefund is also taken off
            // the approved figure, because LoadDataTable added it in.
            if (nDealType == 0 || nDealType == 2)
            {
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    nTemp = double.Parse(this.txtApprove_Cash.Text.ToString()) - (double)tmpnCash - double.Parse(row["taxRefund"].ToString());
                }
                else
                {
                    nTemp = double.Parse(this.txtApprove_Cash.Text.ToString()) - (double)tmpnCash;
                }
                this.txtApprove_Cash.Text = nTemp.ToString();

                nTemp = double.Parse(this.txtDcCash.Text.ToString()) - (double)tmpnCard;
                this.txtDcCash.Text = nTemp.ToString();
            }
            else if (nDealType == 1)
            {
                if (GVar.ConfigDB.AddonTaxRefund)
                {
                    nTemp = double.Parse(this.txtApprove_Card.Text.ToString()) - (double)tmpnCash - double.Parse(row["taxRefund"].ToString());
                }
                else
                {
                    nTemp = double.Parse(this.txtApprove_Card.Text.ToString()) - (double)tmpnCash;
                }
                this.txtApprove_Card.Text = nTemp.ToString();

                nTemp = double.Parse(this.txtDcCard.Text.ToString()) - (double)tmpnCard;
                this.txtDcCard.Text = nTemp.ToString();
            }
            // The open balance regains amount plus discount plus points, for every dealtype.
            nTemp = double.Parse(this.txtReceipt.Text.ToString()) + (double)tmpnCash + (double)tmpnCard;
            this.txtReceipt.Text = nTemp.ToString();

            return true;
        }
        // ================================================================================



        // ================================================================================
        // 승인취소시 DB에 반영되있는 정보도 다 취소해준다.
        // ================================================================================
        private bool DataDelete(DataRow _nRow)
        {
            // The log entry is written first and stays even if a later step fails.
            double nPoint = 0;
            //일단 로그를 남기고
            m_dbObject.WriteLog(null, BizMode.SALE, 2, (int)_nRow["nidx"], 0, DataInputPath.POS);
            // 고객미수를 업데이트 해준다.
            if (Before_Customers_Update((int)_nRow["ccode"], (double)_nRow["total"]) == false)
            {
                return false;
            }
            // The receive row is deleted only after the customer balance has been restored by
            // adding the row's total back to cur_recvbl.
            if (m_dbObject.DeleteRow_Biz(_nRow["nidx"].ToString()) == false)
            {
                return false;
            }
            // This is the point change to undo: used points come back and saved points are taken
            // away. For example, usepoint 300 and savepoint 100 add 200 to cur_pt. A difference of
            // 0 skips the update.
            nPoint = double.Parse(_nRow["usepoint"].ToString()) - double.Parse(_nRow["savepoint"].ToString());
            if (nPoint != 0)
            {
                if (Before_Customers_CurnPoint((int)_nRow["ccode"], nPoint) == false)
                {
                    return false;
                }
            }

            // 오피스별 채권관련 추가 데이터 처리 함수 호출
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                // The office-level balance receives the row's total in recvbl, mirroring the
                // customer update above.
                J3Main.DbObject.OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db,
                                                                (int)_nRow["ccode"],            //customCode
                                                                (int)_nRow["ocode"],            //officeCode
                                                                "recvbl",                       //colunmName
                                                                (double)_nRow["total"]          //amt
                                                                );

                // The office point balance changes only for a non-zero difference, the same
                // condition as the customer point update.
                if (nPoint != 0)
                {
                    J3Main.DbObject.OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db,
                                                                (int)_nRow["ccode"],            //customCode
                                                                (int)_nRow["ocode"],            //officeCode
                                                                "pt",                           //colunmName
                                                                nPoint                          //amt
                                                                );
                }

            }

            // 그리도 그리드를 업데이트 해준다.
            GVar.Db.DataRowDelete(m_dtTable, (int)_nRow["nidx"]);
            // Reached only when every database step succeeded, after the row has also left
            // m_dtTable.
            return true;
        }
        // ================================================================================




        // ================================================================================
        // 고객 미수금액 업데이트
        // -> 만약 승인취소나 삭제할 경우 현제 등록되어있는 고객미수금 업데이트값을 되돌린다.
        // -> 즉 업데이트 하기전 값으로 리셋한다는 내용. 등록할 때의 반대반향으로
        // ================================================================================
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string sSQL = string.Empty;
            // data_updated is assigned to itself, so this update leaves that column's value as it
            // was.
            sSQL = "UPDATE customers SET "
                    + " cur_recvbl = cur_recvbl + " + _total + " , data_updated = data_updated"
                    + " where code = " + _ccode;
            if (sSQL != string.Empty)
            {
                // A result of 0 or less means no customer row was affected, which is reported as
                // failure.
                if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
                {
                    return false;
                }
            }
            return true;
        }
        // ================================================================================




        // ================================================================================
        // 고객 포인트 업데이트
        // -> 만약 승인취소나 삭제할 경우 현제 등록되어있는 고객포인트를 백업 해놓은 값으로 리셋한다.
        // ================================================================================
        private bool Before_Customers_CurnPoint(int _ccode, double _dAddpt)
        {
            string sSQL = string.Empty;
            // Adds the point difference to cur_pt, leaving data_updated as it was, the same way as
            // the balance update.
            sSQL = "UPDATE customers SET "
                    + " cur_pt  = cur_pt  + " + _dAddpt + ", data_updated = data_updated"
                    + " where code = " + _ccode;
            if (sSQL != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
                {
                    return false;
                }

                //지점에 따른 포인트 차감
                if (GVar.ConfigDB.AddonShopManage)
                {
                    // With shop management on, the customer's shop point balance is recalculated
                    // after the customer row has changed.
                    J3Main.DbObject.CustomerShopTable.SetShopCurPoint(GVar.Db, _ccode.ToString());
                }
            }
            return true;
        }
        // ================================================================================



        private bool VanCommunication(PosCashPayWindow.CashPayType _PayType, PosVanCommonWindow.VanRequestType _VanType)
        {
            // The terminal window receives the single row in m_dtTable_M_Receipt, with vat and
            // allot already filled and m_iCcode set to -1. m_VanType selects the kind of
            // cancellation.
            var je = new PosVanCommonWindow(_PayType);
            je.Owner = this;

            je.m_dtTable = this.m_dtTable_M_Receipt;
            je.m_bMisuSave = this.m_bMisuSave;
            je.ResultMasterIdx = this.ResultMasterIdx;
            je.m_iCcode = -1;
            je.m_VanType = _VanType;
            bool? result = je.ShowDialog();
            // A closed dialog (null) and a false result both count as failure.
            if (result == null || result == false)
            {
                return false;
            }
            return true;        // 통신결과가 true에 의거하여 승인이 성공했을경우 true를 넘겨준다.
        }


        private void GetApprovalData(string _sAgreeno, out double _dVat, out string _sAllot)
        {
            string sSQL = string.Empty;
            DataTable dtTable = null;

            // These defaults are returned when no vanindata row matches the approval number.
            _dVat = 0;
            _sAllot = "00";

            // The number goes inside quotes, so it is passed through SqlEscape first.
            sSQL = "select vat, allot from vanindata where agreeno = '" + SqlEscape(_sAgreeno) + "'";

            dtTable = GVar.Db.GetDataTable(sSQL);
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                // Only the first matching row is used.
                _dVat = (double)dtTable.Rows[0]["vat"];
                _sAllot = dtTable.Rows[0]["allot"].ToString();
            }
        }


        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // 0 moves the focus up and 1 moves it down. Only the focused row changes, not the
            // order of the rows.
            this.MoveUpandDown(0);
        }
        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            this.MoveUpandDown(1);
        }


        private void MoveUpandDown(int _iUpandDown)
        {

            // A focus handle with no DataRowView behind it means nothing is selected.
            if ((this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView) == null)
            {
                System.Windows.MessageBox.Show("이동할 자료를 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }
            int m_nRow = this.dataGrid1.View.FocusedRowHandle;
            if (_iUpandDown == 0)
            {
                if (m_nRow == 0)
                {
                    System.Windows.MessageBox.Show("더이상 위로 이동 할 수 없습니다.", Properties.Resources.Str01055);
                    return;
                }
                this.dataGrid1.View.FocusedRowHandle = m_nRow - 1;
                return;
            }
            else
            {
                // Moving down stops at position Rows.Count - 1 of m_dtTable.
                if (m_nRow == m_dtTable.Rows.Count - 1)
                {
                    System.Windows.MessageBox.Show("더이상 아래로 이동 할 수 없습니다.", Properties.Resources.Str01055);
                    return;
                }
                this.dataGrid1.View.FocusedRowHandle = m_nRow + 1;
            }
        }



        // ================================================================================
        // 미수형 or 신용대표 카드청구금액가 있는지 확인후 구해준다. nidx
        // ================================================================================
        private void GetCreditKey()
        {
            string sSQL = string.Empty;
            DataTable dtTable = null;

            sSQL = "select nidx from receive ";
            sSQL += " where ";
            // The first receive row of this sale with cancel_flag 0 and total 0 is taken as the
            // credit row. If several match, the first one returned wins and the rest stay in the
            // grid.
            sSQL += " dealidx = " + ResultMasterIdx;
            sSQL += " and cancel_flag = 0 ";
            sSQL += " and total = 0 ";

            dtTable = GVar.Db.GetDataTable(sSQL);
            if (dtTable != null && dtTable.Rows.Count > 0)
            {
                this.m_sCreditKey = dtTable.Rows[0]["nidx"].ToString();
            }
        }
        // ================================================================================
        private void visibleSetOfOfflineMode()
        {
            // Replaces the cash button label with a text resource and enlarges the font.
            btnApprove_CashLabel.Content = Properties.Resources.Offline00002;
            btnApprove_CashLabel.FontSize = 20;
        }

        // ================================================================================
        //거래명세표
        // ================================================================================
        private bool Receipt()
        {
            // midx and ccode come from row 0 of m_dtTableSale, so LoadDataTable must have run
            // first.
            int m_midx = Convert.ToInt32(m_dtTableSale.Rows[0]["midx"].ToString());
            int m_ccode = Convert.ToInt32(m_dtTableSale.Rows[0]["ccode"].ToString());
            string strSQL = "";
            string strWHERE = "";

            // 인쇄인수
            strWHERE += string.Format(" AND a.midx = {0}", m_midx);
            strWHERE += string.Format(" AND a.ccode = {0}", m_ccode);
            // The rows are limited to lines created by the logged-in user in the user's office
            // that are not yet printed (receipt_yn 0).
            strWHERE += string.Format(" AND b.data_creator = {0}", GVar.LoginUser.UserCode);      //로그인 아이디로 처리
            strWHERE += string.Format(" AND a.receipt_yn = 0");      // 인쇄된 건은 제외
            strWHERE += string.Format(" AND a.ocode = {0}", GVar.LoginUser.OfficeCode);     // 오피스 DB 관련 처리

            if (strWHERE != string.Empty)
            {
                // Every condition starts with " AND", so Substring(4) removes the first one. For
                // example, " AND a.midx = 7 AND a.ccode = 3" becomes " WHERE  a.midx = 7 AND
                // a.ccode = 3".
                strWHERE = " WHERE " + strWHERE.Substring(4);
            }
            //검색쿼리
            strSQL = GetSelectSql(strWHERE);

            // 정렬
            strSQL += " ORDER BY";
            // The sort is applied to the outer select that GetSelectSql returns.
            strSQL += " a.dealnum, a.midx";
            strSQL += ", a.seq";

            if (m_dtTableReceipt != null)
            {
                m_dtTableReceipt.Dispose();
            }
            m_dtTableReceipt = GVar.Db.GetDataTable(strSQL);
            return true;
        }

        // ================================================================================
        private string GetSelectSql(string _sWHERE)
        {
            // 검색쿼리
            string strSQL = string.Empty;
            // 회사분류
            string strFROM_PREFIX = string.Empty;
            string sSale_m = "sale_m";
            string sSale_d = "sale_d";

            // Each optional LEFT JOIN added later closes one parenthesis, so one "(" is prepended
            // per enabled add-on to keep the nested joins balanced.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strFROM_PREFIX += "(";
            }
            if (GVar.ConfigDB.AddonSoltelio)
            {
                strFROM_PREFIX += "(";
            }
            // @RNUM is reset to 0 by the cross join at the end and incremented per row, numbering
            // the rows 1, 2, 3 as mkey.
            strSQL += "SELECT @RNUM:=@RNUM + 1 AS mkey, a.*";
            strSQL += ", a.dealnum AS sort_receipt";
            strSQL += " FROM (";

            strSQL += "SELECT ";
            strSQL += " a.midx, a.dealseq, a.dealnum, a.ccode, a.ocode, a.dealdate, a.receipt_yn";
            strSQL += ", a.remarks as slip_bigo";
            strSQL += ", a.email_send_date";

            //거래명세표-가끔 페이지당 결제정보 건수가 줄어들거나 틀어지는 버그 수정
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
            {
                // With POS_동일상품한건처리 on, lines with the same product, price, remarks and tax type
                // are merged. Quantities and amounts are summed, and creation fields and seq take
                // their minimum. The GROUP BY built further down must list every column that is
                // not aggregated here.
                strSQL += ", MIN(a.data_created) as data_created";
                strSQL += ", MIN(b.data_created) AS data_created_d, MIN(b.data_creator) AS data_creator_d, MIN(b.data_updated) AS data_updated_d, MIN(b.data_updater) AS data_updater_d";
                strSQL += ", MIN(b.seq) as seq, b.charge_code, b.pname, b.pnorm, SUM(b.qty) as qty, b.price, SUM(b.sup_amt) as sup_amt, SUM(b.vat) as vat, SUM(b.dc) as dc, SUM(b.tot_amt) as tot_amt, b.remarks, b.tax_type";
                strSQL += ", SUM(b.box_qty) as box_qty, SUM(b.pce_qty) as pce_qty, SUM(b.bowl_qty) as bowl_qty";
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    strSQL += " , b.box_price";
                }
            }
            else
            {
                strSQL += ", a.data_created";
                strSQL += ", b.data_created AS data_created_d, b.data_creator AS data_creator_d, b.data_updated AS data_updated_d, b.data_updater AS data_updater_d";
                strSQL += ", b.seq, b.charge_code, b.pname, b.pnorm, b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, b.remarks, b.tax_type";
                strSQL += ", b.box_qty, b.pce_qty, b.bowl_qty";
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    strSQL += " , b.box_price";
                }
            }

            strSQL += ", d.code1 AS cust_code1, d.code2 AS cust_code2, d.biztype AS cust_biztype, d.comp_name, d.comp_alias, d.ceo_name AS cust_ceo_name";
            strSQL += ", d.comp_sn AS cust_comp_sn, d.addr_m AS cust_addr_m, d.addr_d AS cust_addr_d, d.telno AS cust_telno, d.biz_status AS cust_biz_status";
            strSQL += ", d.biz_item AS cust_biz_item, d.hpno AS cust_hpno, d.faxno AS cust_faxno, d.email AS cust_email";
            strSQL += ", d.cust_cate_code, d.cust_cate2_code, d.cust_cate3_code, d.remarks AS cust_remarks, d.cur_recvbl, d.print_recvbl, '' AS print_recvbl_state";
            strSQL += ", d.bankbook_code_sale";

            strSQL += ", e.code AS prod_code, e.code1 AS prod_code1, e.code2 AS prod_code2, e.pce_bcode1 AS prod_bcode, e.unit AS prod_unit, e.remarks AS prod_remarks";

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                strSQL += " , e.cp2201_lot";
            }

            if (GVar.ConfigDB.AddonSoltelio)
            {
                // 누끼 제품에 대한 색상표시를 위하여 추가한다.
                strSQL += " , e.color_name, e.prod_wt";
                strSQL += ", IF(distr.pcode is null, 0, 1) AS distr_yn";
            }

            // 출고대기창고
            strSQL += ", f.loadplace As prod_loadplace";

            strSQL += ", m.name AS prod_category_name";
            strSQL += ", g.name AS cust_cate_name";
            strSQL += ", h.name AS cust_cate2_name";
            strSQL += ", i.name AS cust_cate3_name";
            strSQL += ", j.name AS charge_name";

            strSQL += ", k.qty AS current_qty";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += ", b.gcode, l.const_name, CONCAT('[', b.gcode, '] ', l.const_name) AS const_alias";
                strSQL += ",l.cust_charge_name AS const_cust_charge_name, l.hpno AS const_hpno, l.faxno AS const_faxno, l.remarks AS const_remarks";
                strSQL += ", l.email AS const_email";
                strSQL += ", l.addr_m AS const_addr_m, l.addr_d AS const_addr_d";
            }
            strSQL += ", CONCAT(d.comp_alias, ' ', '[', d.code1, ']') AS cust_alias";

            if (GVar.ConfigDB.AddonPointManage)
            {
                // Point columns are constant zeros; '0' + 0.0 makes them numeric rather than text.
                strSQL += ", '0' + 0.0 AS savepoint, '0' + 0.0 AS usepoint";
            }

            // 고객테이블 CMS정보
            if (GVar.ConfigDB.AddonCMSLink)
            {
                strSQL += ", d.cms_bankcode, d.cms_acntnumber, d.cms_accountholder";
            }

            strSQL += ", maker.name AS maker_name, e.maker_code";

            strSQL += ", e.user_define1";
            strSQL += ", e.user_define2";
            strSQL += ", e.user_define3";
            strSQL += ", e.user_define4";
            strSQL += ", e.user_define5";
            strSQL += ", e.user_define6";
            strSQL += ", e.user_define7";
            strSQL += ", e.user_define8";
            strSQL += ", e.user_define9";
            strSQL += ", e.user_define10";

            strSQL += ", c.name AS creator_name";
            strSQL += ", m.code2 AS cate_code";
            strSQL += ", sh.name AS storehouses_name";
            //소분류명 컬럼
            strSQL += ", m.cate2_name AS prod_category_name2";

            //시리얼 컬럼
            if (GVar.ConfigDB.AddonSerialManager)
            {
                strSQL += ", '' AS serialno";
            }
            //전자서명 닉스노드키
            strSQL += ", a.sign_nidx";
            //추가적으로 필요한 데이터
            strSQL += ", j.hpno AS charge_hp_no";
            strSQL += ", c.hpno AS creator_hp_no";

            // 담당자비고, 거래명세표 담당자 연락처 출력
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                strSQL += ", d.memo2";
            }

            //거래명세표 인쇄시 요구메모 출력
            strSQL += ", d.memo";

            // An empty column that the printout uses to show a running number.
            strSQL += ", '' as number ";    // 출력물에 '순번'을 표시하기 위해서

            strSQL += " FROM ";
            // Thirteen opening parentheses match the eleven inner joins plus the stock and
            // storehouse joins, each of which ends with ")".
            strSQL += strFROM_PREFIX + String.Format("((((((((((((({0} AS a", sSale_m);
            strSQL += String.Format(" INNER JOIN {0} AS b ON a.midx = b.midx)", sSale_d);
            strSQL += " INNER JOIN customers AS d ON a.ccode = d.code)";
            strSQL += " INNER JOIN product_m AS e ON b.pcode = e.code)";
            strSQL += " INNER JOIN product_d AS f ON b.pcode = f.pcode AND a.ocode = f.ocode)";
            strSQL += " INNER JOIN product_category m ON m.code = e.prod_cate_code)";
            strSQL += " INNER JOIN customer_category AS g ON d.cust_cate_code = g.code)";
            strSQL += " INNER JOIN customer_category2 AS h ON d.cust_cate2_code = h.code)";
            strSQL += " INNER JOIN customer_category3 AS i ON d.cust_cate3_code = i.code)";
            strSQL += " INNER JOIN employees AS j ON b.charge_code = j.code)";
            strSQL += " INNER JOIN employees AS c ON b.data_creator = c.code)";
            strSQL += " INNER JOIN product_maker AS maker ON e.maker_code = maker.code)";


            if (GVar.ConfigDB.AddonWms)
            {
                // k.pcode, k.ocode, k.scode 는 복합키이다. m_sStockSelectSQL인 sql은 where ocode로 실시간 값 가져오던 부분을
                // group by로 하드코딩 해버렸기 때문에 이렇게 해서는 ocode 조건이 없어진다. 그래서 join 아래쪽에
                // 별도의 where 문으로 강제로 ocode 조건을 걸어주게 된다.
                strSQL += " LEFT JOIN (SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                // The stock subquery loses its office filter through the grouping, so the join
                // condition restricts k to the login office.
                strSQL += " GROUP BY a.pcode, a.ocode, a.scode) AS k ON (b.pcode = k.pcode AND b.scode = k.scode AND k.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            else
            {
                strSQL += " LEFT JOIN stock_current AS k ON (b.pcode = k.pcode AND b.scode = k.scode AND k.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += " LEFT JOIN constrt AS l ON (b.gcode = l.code))";
            }

            if (GVar.ConfigDB.AddonSoltelio)
            {
                strSQL += " LEFT JOIN product_distribute AS distr ON (b.pcode = distr.pcode))";
            }
            strSQL += " LEFT JOIN storehouses AS sh ON b.scode = sh.code)";
            // The WHERE clause built by Receipt applies to the inner select, before any grouping.
            strSQL += _sWHERE;

            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_동일상품한건처리", false.ToString()) == true.ToString())
            {
                // This GROUP BY is added only with the merge setting on, matching the aggregated
                // column list above.
                strSQL += " GROUP BY a.midx, a.dealseq, a.dealnum, a.ccode, a.ocode, a.dealdate, a.receipt_yn, a.remarks";
                strSQL += " , b.charge_code, b.pname, b.pnorm, b.price, b.remarks, b.tax_type, d.code1, d.code2, d.biztype, d.comp_name, d.comp_alias, d.ceo_name, d.comp_sn, d.addr_m";
                strSQL += " , d.addr_d, d.telno, d.biz_status, d.biz_item, d.hpno, d.faxno, d.email, d.cust_cate_code, d.cust_cate2_code, d.cust_cate3_code, d.remarks, d.cur_recvbl, d.print_recvbl";
                strSQL += " , d.bankbook_code_sale, e.code, e.code1, e.code2, e.pce_bcode1, e.unit, e.remarks, f.loadplace, m.name, g.name, h.name, i.name, j.name, k.qty, d.comp_name, d.code1, maker.name, e.maker_code, e.user_define1 ";
                strSQL += " , sign_nidx";
                strSQL += ", a.email_send_date";
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    strSQL += " , b.box_price";
                }
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    strSQL += " , e.cp2201_lot";
                }
            }

            // Closes the derived table and cross-joins the single-row select that initialises the
            // row counter.
            strSQL += " ) AS a, (select @RNUM:=0) AS b";
            return strSQL;
        }
        //------------------------------------------------------------------
        private bool ReceiptPublish()
        {
            string sSale_m = "sale_m";
            string sRecv = "receive";

            //그리드의 거래명세표 정보를 키값으로 매출내역에 저장
            List<int> lstMidx = new List<int>();
            List<string> lstDealdate = new List<string>();
            List<int> lstCcode = new List<int>();
            List<DateTime> lstCreated = new List<DateTime>();
            List<int> lstGcode = new List<int>();
            List<string> lstMkey = new List<string>();

            //데이터셋 발행되지 앟은정보중 현재 자신의 입력정보만
            foreach (DataRow dr in m_dtTableReceipt.Rows)
            {
                // Rows with midx 0 only have their mkey collected. The other rows are gathered
                // once per distinct midx, with date, customer, creation time and, under project
                // management, gcode.
                int midx = GMod.ConvertToInt(dr["midx"].ToString());
                //수금등록에서 수금번호 채번
                if (midx == 0)
                {
                    lstMkey.Add(dr["mkey"].ToString());
                    continue;
                }

                //수금등록에서 매출번호 채번
                if (!lstMidx.Contains(midx))
                {
                    lstMidx.Add(midx);
                    lstDealdate.Add(string.Format("{0:yyyy-MM-dd}", dr["dealdate"]));
                    lstCcode.Add(Convert.ToInt32(dr["ccode"]));
                    lstCreated.Add(Convert.ToDateTime(dr["data_created"]));

                    // 현장코드
                    if (GVar.ConfigDB.AddonProjectManage)
                    {
                        lstGcode.Add(Convert.ToInt32(dr["gcode"]));
                    }
                }
            }
                //발행카운터
                ProgressDialog pd = new ProgressDialog();
                // The progress dialog is sized by the number of distinct sales.
                pd.Show(this.Owner, Properties.Resources.Str05337, lstMidx.Count);

                //채번된 매출정보에 대해서 일련번호 채번
                for (int i = 0; i < lstMidx.Count; i++)
                {
                    string sSQL = string.Empty;
                    // Each sale is stamped as issued with the current time and user. A zero
                    // affected count shows an error, closes the progress dialog and returns false;
                    // sales stamped earlier in the loop stay stamped.
                    sSQL = string.Format("UPDATE {0} SET receipt_yn = 1, receipt_date = NOW(), receipt_publisher = {2} WHERE midx = {1}", sSale_m, lstMidx[i], GVar.LoginUser.UserCode);
                    if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
                    {
                        MsgBox.ShowError(Properties.Resources.Str05338);
                        pd.Close();
                        return false;
                    }
                    pd.Increase();
                }

                //그리드에 현재 등록순번을 그리드의 수금순번에 참조해 매출정보에 수금번호 채번
                string sMkeyInState = string.Empty;
                // The collected mkeys are joined into a comma list for the IN filter, so "3" and
                // "7" give "3,7" once the trailing comma is cut off.
                if (lstMkey.Count > 0)
                {
                    foreach (string s in lstMkey)
                    {
                        sMkeyInState = sMkeyInState + s + ",";
                    }
                    sMkeyInState = sMkeyInState.Substring(0, sMkeyInState.Length - 1);
                }
                if (sMkeyInState != string.Empty)
                {
                    // Each matching row gets a fresh number from AssignDealNum_recv. A zero
                    // affected count stops the same way as the sale loop.
                    foreach (DataRow dr2 in m_dtTable.Select("(midx = 0 or midx is null) AND mkey in ( " + sMkeyInState + ")"))
                    {
                        string sSQL = string.Empty;
                        //수금테이블에 채번된 번호 저장
                        string sDealnum_recv = AssignDealNum_recv(dr2);
                        sSQL = "UPDATE " + sRecv + " SET dealnum_recv = '" + sDealnum_recv + "'";
                        sSQL += string.Format(" AND ccode = {0}", dr2["ccode"]);
                        sSQL += string.Format(" AND ocode = {0}", dr2["ocode"]);
                        sSQL += " AND dealnum_recv is null";
                        sSQL += " AND (dealidx = 0 or dealidx is null)";
                        sSQL += " AND (dealidx2 = 0 or dealidx2 is null)";
                        if (GVar.Db.ExecuteNonQuery(sSQL) <= 0)
                        {
                            MsgBox.ShowError(Properties.Resources.Str05338);
                            pd.Close();
                            return false;
                        }
                    }
                }
                // The progress dialog is closed on the success path as well.
                pd.Close();
            return true;
        }
        // ================================================================================
        private string AssignDealNum_recv(DataRow _dtRow)
        {
            int m_iSeq = 0;

            DateTime m_dtDealdate = (DateTime)_dtRow["dealdate"];
            int m_iOcode = (int)_dtRow["ocode"];

            string sSQL = string.Empty;
            // Characters 7 to 9 of dealnum_recv are the three-digit sequence after the six-digit
            // date, matching the format built below. MAX on that text finds the highest sequence
            // for the date and office.
            sSQL = "SELECT MAX(SUBSTRING(dealnum_recv, 7, 3)) AS dealseq FROM receive ";
            sSQL += string.Format(" WHERE dealdate = '{0}'", m_dtDealdate.ToString("yyyy-MM-dd"));
            sSQL += string.Format(" AND ocode = {0}", m_iOcode);
            sSQL += " AND dealnum_recv is not null";
            DataRow nRow = GVar.Db.GetDataRow(sSQL);

            // With no earlier number for the day, the max is empty and the sequence starts at 1.
            if (nRow["dealseq"].ToString() == string.Empty)
            {
                m_iSeq = 1;
            }
            else
            {
                m_iSeq = GMod.ConvertToInt(nRow["dealseq"].ToString()) + 1;
            }

            // The number is the yyMMdd date, the sequence padded to three digits, "R", then the
            // user code padded to two digits. With a previous max of "007" and user code 5, the
            // tail is "008R05".
            return m_dtDealdate.ToString("yyMMdd") + m_iSeq.ToString("D3") + "R" + string.Format("{0:D2}", GVar.LoginUser.UserCode);
        }

        private void UpdateTaxRefund_KICC(int recvNidx)
        {
            string strSQL = "";

            // Points the taxrefunddata row whose midx equals m_taxRefund_Code at the receive row,
            // then stores the code in that row's taxRefund_Key. The results of both updates are
            // not checked.
            strSQL = "UPDATE taxrefunddata AS s ";
            strSQL += " SET";
            strSQL += string.Format(" s.recv_nidx = {0}", recvNidx);
            strSQL += " WHERE";
            strSQL += string.Format(" s.midx = {0}", m_taxRefund_Code);

            GVar.Db.ExecuteNonQuery(strSQL);

            strSQL = "UPDATE receive AS r";
            strSQL += " SET";
            strSQL += string.Format(" r.taxRefund_Key = '{0}'", m_taxRefund_Code);
            strSQL += " WHERE";
            strSQL += string.Format(" r.nidx = {0}", recvNidx);

            GVar.Db.ExecuteNonQuery(strSQL);
        }

        private bool SendTaxRefund_KICC(int refundType)
        {
            bool bResult = true;
            // Row 0 of this office table feeds field 23, so an office row for the login office
            // must exist.
            DataTable dtOffice = GetOfficeData().Copy();

            //RQ01 설정
            string param = "";
            // Fields are joined with "^" and subfields with "#". The numbered comments give the
            // order in which the receiving side reads them.
            param += "T1" + "^";            //1.  전문 식별자 (T1)
            param += DateTime.Now.ToString("yyyyMMdd") + "^";       //2.  거래일                -> (string 타입) 
            param += m_dTaxPriceTotalList[0] + "^";                 //3.  거래금액
            param += "00" + "^";                                       //4.  IC카드 구분코드         -> (string 타입) 
            param += "" + "^";                                      //5.  IC카드번호            -> (string 타입)
            param += "" + "^";                                         //6.  IC카드 유효기간         -> (string 타입)
            param += "" + "^";                                         //7.  IC 카드 계약일          -> (string 타입)
            param += "" + "^";                                         //8.  IC카드 계약구분         -> (string 타입)
            param += "" + "^";                                         //9.  IC카드 계약진행상태 코드   -> (string 타입)
            param += "" + "^";                                         //10. IC카드 계약진행상태 상세코드 -> (long 타입)
            param += "" + "^";                                        //11. IC카드 인증처

            param += "30" + "^";            //12. 거래구분 코드 (64.세금환급신청(30))        -> (long 타입)
            // Field 13 holds m_dTaxPriceTotalList[1] followed by three zero subfields.
            param += m_dTaxPriceTotalList[1] + "#0#0#0" + "^";           //13. 세금납부관련                        -> (long 타입)

            //상품리스트
            param += "|" + m_sProdList + "|" + "^";            //14. 상품리스트                       -> (string 타입)

            param += "" + "^";                                         //15. D-GOODS연계-서명             -> (string 타입)
            // refundType 0 sends "40" as the document type; any other value sends "PR".
            if (refundType == 0)
            {
                param += "40" + "^";                                         //16. 제출서류구분                                            -> (string 타입)
            }
            else
            {
                param += "PR" + "^";                                         //16. 제출서류구분                                            -> (string 타입)
            }

            param += "" + "^";                                         //17. 제출서류내용                                            -> (string 타입)
            //18. 여권정보
            param += string.Format("{0}#{1}#{2}", m_sTaxRefund_Name, m_sTaxRefund_PassPort, m_sTaxRefund_Country) + "^";
            param += m_sProdListTotal + "^";            //19. 상품그룹리스트                                            -> (string 타입)
            param += "" + "^";                                         //20. DFS조회여부                                     -> (string 타입)
            param += "" + "^";                                         //21. DFS승인번호                                     -> (string 타입)
            param += "" + "^";                                         //22. DFS원승인번호                                    -> (string 타입)
            //23. 구매점정보
            param += string.Format("{0}#{1}#{2}#{3}#{4}^", dtOffice.Rows[0]["comp_sn"].ToString().Replace("-", ""), dtOffice.Rows[0]["comp_name"].ToString(),
                dtOffice.Rows[0]["ceo_name"].ToString(), dtOffice.Rows[0]["addr"].ToString(), dtOffice.Rows[0]["telno1"].ToString());

            param += "" + "^";                                         //24. 송금계좌정보                                           -> (string 타입)
            param += "" + "^";                                         //25. 서식명(한글)                                           -> (string 타입) 
            param += "" + "^";                                         //26. 대표상품명                                             -> (string 타입) 
            param += "" + "^";                                         //27. 허브국가 코드                                          -> (string 타입) 
            param += "" + "^";                                          //28. 네팔인도 구매자격 코드                                    -> (string 타입)
            param += "" + "^";
            param += "" + "^";
            string refundType_ = "";
            // The late-decision flag is "0X" for refundType 1 and "1X" for any other value.
            if (refundType == 1)
            {
                refundType_ = "0";
            }
            else
            {
                refundType_ = "1";
            }
            refundType_ += "X";
            param = param + refundType_ + "^";     //사후판정여부                                           -> (string 타입)

            param += "" + "^";          //마감전환불여부                                         -> (string 타입)
            param += "" + "^";         //인천공항 환급구분                                       -> (string 타입)
            param += "" + "^";          //매입처 구분                                           -> (string 타입)
            param += "" + "^";          //전송구분                                              -> (string 타입)
            param += "" + "^";          //거래유형                                              -> (string 타입)

            string strUrl = "";
            strUrl = string.Format("{0}?{1}&REQ={2}", tb_url, cb, param);
            // "#" is encoded as "%23" because a raw "#" in a URL starts the fragment, and nothing
            // after it would reach the endpoint.
            strUrl = strUrl.Replace("#", "%23");
            // The WinHttp COM object is created late-bound from its ProgID and used through
            // dynamic.
            dynamic objWinHttp = Activator.CreateInstance(Type.GetTypeFromProgID("WinHttp.WinHttpRequest.5.1"));

            // The resolve, connect, send and receive timeouts are all 60000 ms.
            objWinHttp.SetTimeouts(60000, 60000, 60000, 60000);

            // Open is asynchronous, but WaitForResponse blocks until the reply arrives or a
            // timeout expires.
            objWinHttp.Open("POST", strUrl, true);
            objWinHttp.Send();
            objWinHttp.WaitForResponse();

            // The body is decoded with the system's default code page.
            string passText = Encoding.Default.GetString(objWinHttp.ResponseBody);

            if (!string.IsNullOrEmpty(passText))
            {
                Dictionary<string, string> parsedData = ParseJsonp(passText);

                string tax_KICC_ServerCode = GetTagValue(parsedData, "RS04");
                string tax_SerialNo = GetTagValue(parsedData, "RS10");

                // RS04 "0000" means success: RS09 becomes the approval number, a taxrefunddata row
                // is inserted, and its last insert id becomes m_taxRefund_Code, which
                // btnSave_Click needs.
                if (tax_KICC_ServerCode.Equals("0000"))
                {
                    m_taxRefund_AgreeNO = GetTagValue(parsedData, "RS09");

                    string strSQL = "";

                    strSQL = "INSERT INTO taxrefunddata (agreeno, agreedate, returnstate, recv_tot_price, recv_vat, dpl_tax, ic_tax, total_qty, refund_price, refund_type, SerialNumber, terminalID, passport_Number, passport_Name, passport_NA, data_created, data_creator, data_updater)";
                    strSQL += " VALUES";
                    strSQL += " (";
                    strSQL += string.Format("'{0}', ", SqlEscape(m_taxRefund_AgreeNO));
                    strSQL += string.Format("'{0}', ", SqlEscape(GetTagValue(parsedData, "RS07").Substring(0, 6)));        //전표일자
                    strSQL += string.Format("{0}, ", 1);           //리턴 스테이터스
                    strSQL += string.Format("{0}, ", m_dTaxPriceTotalList[0]);            //토탈 가격
                    strSQL += string.Format("{0}, ", double.Parse(GetTagValue(parsedData, "RS12")));            //부가세
                    strSQL += string.Format("{0}, ", double.Parse(GetTagValue(parsedData, "RS14")));    //(RS14 == ET02 값) 경감세
                    strSQL += string.Format("{0}, ", double.Parse(GetTagValue(parsedData, "RS13")));       //(RS13 == ET01 값) 개별소비세
                    strSQL += string.Format("{0}, ", m_sProdListTotal);         //상품 리스트
                    strSQL += string.Format("'{0}', ", double.Parse(GetTagValue(parsedData, "RS10")));       //시리얼 넘버 (시스템참조번호로 나옴 => RS02는 요청일때 식별 번호)
                    if (m_bUseTRS && double.Parse(m_sTaxRefundPrice_Copy) > 0)
                    {
                        strSQL += string.Format("{0}, ", 1);
                    }
                    else if(m_bUseTRS)
                    {
                        strSQL += string.Format("{0}, ", 0);
                    }
                    strSQL += string.Format("'{0}', ", SqlEscape(GetTagValue(parsedData, "RS30")));            //거래 유형
                    strSQL += string.Format("'{0}', ", SqlEscape(GetTagValue(parsedData, "RQ02")));
                    strSQL += string.Format("'{0}', ", Crypto.EncryptDES(m_sTaxRefund_PassPort, "<DESKEY>"));          //여권 번호
                    strSQL += string.Format("'{0}', ", Crypto.EncryptDES(m_sTaxRefund_Name, "<DESKEY>"));          //성명
                    strSQL += string.Format("'{0}', ", Crypto.EncryptDES(m_sTaxRefund_Country, "<DESKEY>"));            //국가

                    strSQL += string.Format("{0}, ", "NOW()");           //전표 생성일자
                    strSQL += string.Format("{0}, ", GVar.LoginUser.UserCode);           //전표생성자
                    strSQL += string.Format("{0} ", GVar.LoginUser.UserCode);           //전표 수정자
                    strSQL += ")";

                    GVar.Db.ExecuteNonQuery(strSQL);
                    m_taxRefund_Code = GVar.Db.GetLastInsertID();
                }
                else
                {
                    // Any other code shows RS04 with the RS16 message and returns false, leaving
                    // m_taxRefund_Code unchanged.
                    bResult = false;
                    string sErrMsg = GetTagValue(parsedData, "RS16");
                    MsgBox.ShowError(string.Format("오류코드 : {0}\n{1}", tax_KICC_ServerCode, sErrMsg), "텍스리펀 오류");
                }
            }
            else
            {
                bResult = false;
                MsgBox.ShowError("응답결과가 없습니다.\n전표 취소 후 다시 결제해주세요.", "텍스리펀 오류");
            }

            return bResult;
        }

        private Dictionary<string, string> ParseJsonp(string jsonp)
        {
            //데이터 파싱
            Match match = Regex.Match(jsonp, @"\w+\((?<json>\{.*\})\)");
            if (!match.Success)
            {
                throw new ArgumentException("Invalid JSONP format.");
            }

            string json = match.Groups["json"].Value;

            Dictionary<string, string> result = new Dictionary<string, string>();

            // Only single-quoted pairs are read, and the matching is non-greedy. For example,
            // cb({'RS04':'0000','RS16':''}) gives RS04 → "0000" and RS16 → "". A repeated key
            // keeps its last value.
            foreach (Match entry in Regex.Matches(json, @"'(?<key>.*?)':'(?<value>.*?)'"))
            {
                string key = entry.Groups["key"].Value;
                string value = entry.Groups["value"].Value;
                result[key] = value;
            }

            return result;
        }
        private string GetTagValue(Dictionary<string, string> data, string tag)
        {
            // A missing tag yields an empty string rather than an exception.
            if (data.ContainsKey(tag))
            {
                return data[tag];
            }
            else
            {
                return "";
            }

        }

        private DataTable GetOfficeData()
        {
            string strSQL = "";

            strSQL = "";
            // The main and detail address parts are concatenated without a separator.
            strSQL += "SELECT o.comp_sn, o.comp_name, CONCAT(o.addr_m, o.addr_d) AS addr, o.telno1, o.ceo_name";
            strSQL += " FROM offices AS o";
            strSQL += " WHERE";
            strSQL += string.Format(" o.code = {0}", GVar.LoginUser.OfficeCode);

            return GVar.Db.GetDataTable(strSQL);
        }

		private void btnApprove_SimplePay_Click(object sender, RoutedEventArgs e)
		{
            if (double.Parse(this.txtReceipt.Text) <= 0)
            {
                MessageBox.Show("결제할 금액이 0이거나 음수값입니다.!", Properties.Resources.Str01055);
                return;
            }
            // Uses the CARD approval window with m_isSimplePay set. Otherwise it matches the card
            // button, including the refund hand-over, the flag update and the reload afterwards.
            var je = new PosCashPayWindow(PosCashPayWindow.CashPayType.CARD);
            je.Owner = this;
            je.m_bMisuSave = m_bMisuSave;
            je.m_bComPlex = true;

            je.m_iCcode = m_iCcode;
            je.ResultMasterIdx = ResultMasterIdx;

            //간편심플결제
            je.m_isSimplePay = true;

            if (GVar.ConfigDB.AddonTaxRefund && Settings.Default.POS_Van == 3)
            {
                je.m_sTaxRefundPrice = m_sTaxRefundPrice;

                if (m_isFirstRefundComplex)
                {
                    je.m_bUseTRS = false;
                }
                else
                {
                    je.m_bUseTRS = m_bUseTRS;
                }
                je.m_sTaxRefund_Country = m_sTaxRefund_Country;
                je.m_sTaxRefund_Name = m_sTaxRefund_Name;
                je.m_sTaxRefund_PassPort = m_sTaxRefund_PassPort;
                je.m_sProdList = m_sProdList;
                je.m_sProdListTotal = m_sProdListTotal;
                je.m_dTaxPriceTotalList = m_dTaxPriceTotalList;
                je.m_isFirstRefundComplex = m_isFirstRefundComplex;
            }

            bool? result = je.ShowDialog();
            if (result == null || result == false)
            {
                return;
            }
            if (GVar.ConfigDB.AddonTaxRefund)
            {
                if (m_isFirstRefundComplex)
                {
                    m_isFirstRefundComplex = false;
                }
                else
                {
                    m_sTaxRefundPrice = "0";
                }
            }
            if (LoadDataTable(ResultMasterIdx))
            {
                RefreshData();
                RefreshReceive(ResultMasterIdx);
            }
        }

        private string FindCardType(string sAgreeno)
        {
            try
            {
                string sSQL = string.Empty;

                sSQL = "SELECT yearmon";
                sSQL += " FROM vanindata";
                sSQL += " WHERE";
                sSQL += string.Format(" agreeno = '{0}'", SqlEscape(sAgreeno));

                // Returns the yearmon value stored for the approval number. Any exception yields
                // an empty string, which matches none of the simple pay codes in ApproveCancel.
                return GVar.Db.ExecuteScalar(sSQL);
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string SqlEscape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled first, then single quotes are doubled: O'Brien becomes
            // O''Brien and a\b becomes a\\b. A null input returns an empty string.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
