/*
 * Shows a lookup window listing outstanding purchase-order detail lines for a single product and
 * hands the chosen line's unfilled quantity back to the caller. The constructor stores the product
 * row, an optional master row and the user's form and grid configs. The Loaded handler fills the
 * period combo, sets the date range and formats the grid columns. ContentRendered then runs the
 * first query. Double-clicking a row or pressing Select copies that row's non_qty into m_RQty and
 * sets DialogResult to true. The period choice is written back to the form config, and the grid
 * layout is saved when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using MjLib;
using MjLib.DB;

using MjWpfForms;
using MjWpfControls;

using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// MootobuyOrderFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MootobuyOrderFindWindow : Window
    {
        /// <summary>
        /// Holds the latest query result. It is reset to null before each query and stays null if
        /// the query throws.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;
        
        /// <summary>
        /// Order master and detail table names, spliced into the FROM and JOIN clauses of the
        /// query.
        /// </summary>
        private string m_TableName_M;
        private string m_TableName_D;
        private string m_TableName_Sub = string.Empty;

        /// <summary>
        /// Result read by the caller after the dialog returns true. It stays 0 until a row is
        /// selected.
        /// </summary>
        public double m_RQty { get; set; }

        /// <summary>
        /// Supplies pcode for the filter. When no master row is given, it also supplies ocode and
        /// dealdate.
        /// </summary>
        private System.Data.DataRow m_ProdRow;
        /// <summary>
        /// When not null, this row's ocode and dealdate take precedence over the product row's.
        /// </summary>
        private System.Data.DataRow m_MastRow;

        public MootobuyOrderFindWindow(System.Data.DataRow _ProdRow, System.Data.DataRow _MastRow = null)
        {
            InitializeComponent();
            m_ProdRow = _ProdRow;

            if (_MastRow != null)
                m_MastRow = _MastRow;

            // The form config is keyed by the runtime class name, and the grid config is keyed by
            // the form config's ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_TableName_M = "buy_ord_m";
            m_TableName_D = "buy_ord_d";

            m_TableName_Sub = "buy_ord_sd";
            m_RQty = 0;
        }

        //창오픈
        //로드이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed initialisation closes the window before any query runs.
            if (!InitControls())
            {
                this.Close();
                return;
            }

        }

        //컨트롤 초기화
        private bool InitControls()
        {
            //창 속성설정 및 Config 갱신
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) return false;
           
            // 기간구분 초기화
            var periodList = new List<KeyValuePair<int, string>>();
            periodList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00493)); //발주일
            periodList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00494));//납기일

            cmbType.ItemsSource = periodList;
            // 발주일, 납기일
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("무토발주내역_기간구분", "0").ToString());

            if (m_MastRow != null)
            {
                // Round-trips dealdate through a yyyy-MM-dd string, which drops any time-of-day
                // part before it becomes the end date.
                dtpDate.SelectedDate2 = DateTime.Parse(Convert.ToDateTime(m_MastRow["dealdate"].ToString()).ToString("yyyy-MM-dd"));
            }
            else
            {
                dtpDate.SelectedDate2 = DateTime.Parse(Convert.ToDateTime(m_ProdRow["dealdate"].ToString()).ToString("yyyy-MM-dd"));
            }
            dtpDate.ToDay();
            // The start date is set to one day before the current time.
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1); 
            
            InitSpread();

            return true;
        }

        //스프레드 초기화
        private void InitSpread()
        {
            // The grid style is applied before the per-column number formats that follow.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            //LookUpEdit 콤보박스 적용
            cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);
            
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);

            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("remain_amt", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.SetColumnTypeNumber("buy_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("sale_price", GVar.ConfigDB.OptPriceDecNum);
            // Box and piece counts are shown with zero decimals, while the other quantities use
            // the configured quantity precision.
            dataGrid1.SetColumnTypeNumber("box_qty", 0);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);

            // The const_name column is shown only with the project add-on, which is the same
            // condition that adds g.const_name to the query.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                col_const_name.Visible = true;
                col_const_name.AllowPrinting = true;
                col_const_name.ShowInColumnChooser = true;
            }
            else
            {
                col_const_name.Visible = false;
                col_const_name.AllowPrinting = false;
                col_const_name.ShowInColumnChooser = false;
            }

            if (GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("box_qty", false);
                dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("box_qty");
                dataGrid1.SetColumnHidden("pce_qty");
            }
            //매입가 관련 컬럼 스프레드 매입권한 체크
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.SetColumnHidden("buy_price");
                dataGrid1.SetColumnHidden("sup_amt");
                dataGrid1.SetColumnHidden("vat");
                dataGrid1.SetColumnHidden("price");
                dataGrid1.SetColumnHidden("sup_amt");
                dataGrid1.SetColumnHidden("tot_amt");
                dataGrid1.SetColumnHidden("remain_amt");
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Querying here rather than in Loaded means the window is drawn before the data is
            // fetched.
            this.RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the grid layout on close so the next opening restores the column arrangement.
            dataGrid1.MjSaveLayout();

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape with no modifier keys goes through the Close button's click path.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }

        private void RefreshSheet()
        {
            string strSQL = string.Empty;

            // Clears the grid first, so a failed or empty query leaves nothing from the previous
            // run on screen.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            this.Cursor = Cursors.Wait;

            strSQL = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            strSQL += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pcode, d.pname, d.pnorm";
            strSQL += ", m.ccode, c.code2 AS ccode2";
            strSQL += ", c.code1 AS ccode1";
            strSQL += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price";
            // remain_amt is the unfilled quantity times the price. For example, qty 10,
            // out_tot_qty 4 and price 500 give 6 × 500 = 3000.
            strSQL += " , d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.remarks AS detail_remarks, pd.loadplace";
            strSQL += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            strSQL += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            strSQL += " , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage)
                strSQL += ", g.const_name";
            strSQL += ", d.box_qty, d.pce_qty";
            strSQL += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            strSQL += ", d.input_type";
            strSQL += ", pmk.name AS maker_name";
            strSQL += ", d.sup_amt, d.vat";
            strSQL += ", p.unit";
            strSQL += ", ce.name AS cust_charge_name, cc.name AS cust_cate_name";
            strSQL = strSQL + " FROM " + m_TableName_M + " AS m";
            strSQL = strSQL + " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx)";
            strSQL += " INNER JOIN customers AS c ON (m.ccode = c.code)";
            strSQL += " INNER JOIN employees AS e ON (m.charge_code = e.code)";
            strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code)";
            // product_d is joined on the logged-in user's office, so buy_price and sale_price come
            // from that office's product row.
            strSQL = strSQL + " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            strSQL += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";
            // The freight term name comes from code-dictionary category 16. Both the table name
            // and the extra join condition come from the GMod helpers.
            strSQL = strSQL + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + ")";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            strSQL += " INNER JOIN employees AS ce ON (c.charge_code = ce.code)";
            strSQL += " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code)";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                strSQL += " LEFT JOIN constrt AS g ON (m.gcode = g.code)";
            }
            strSQL += " WHERE ";

            // ocode is taken from the master row when one was given, otherwise from the product
            // row. Converting it through Int64 with invariant culture makes the spliced value a
            // plain numeric literal.
            if (m_MastRow != null)
                strSQL = strSQL + (" m.ocode = " + Convert.ToInt64(m_MastRow["ocode"], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            else
                strSQL = strSQL + (" m.ocode = " + Convert.ToInt64(m_ProdRow["ocode"], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));

            strSQL = strSQL + (" AND d.pcode = " + Convert.ToInt64(m_ProdRow["pcode"], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            // Period type 0 filters on the order date. Any other index filters on the delivery
            // date.
            if (cmbType.SelectedIndex == 0)
                strSQL += " AND m.orddate";
            else
                strSQL += " AND m.deliverydate";

            // BETWEEN includes both end dates, and each date is formatted as yyyy-MM-dd from the
            // date picker's text.
            strSQL += string.Format(CultureInfo.InvariantCulture, " BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2));

            // zero 포함
            strSQL += " AND (ABS(d.qty) > ABS(d.out_tot_qty) OR d.qty = 0)";
            strSQL += " ORDER BY m.orddate, m.midx, d.seq";

            try
            {
                // The second argument is passed through to the library's GetDataTable unchanged.
                m_dtTable = GVar.Db.GetDataTable(strSQL, true);
            }
            catch (Exception error)
            {
                // Restores the cursor before error handling so it is not left as the wait cursor.
                this.Cursor = Cursors.Arrow;
                GMod.ExceptionCommon(error);
                return;
            }

            this.Cursor = Cursors.Arrow;

            // With no rows, a message is shown and the grid stays unbound.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                return;
            }

            this.dataGrid1.ItemsSource = m_dtTable;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click selects a row.
            if (e.ChangedButton != MouseButton.Left) return;

            Modules.ControlsUtil.PerformClick(btnSelect);
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Uses the focused row rather than the double-clicked one. Double-clicking a row also
            // focuses it, so both paths pick the same row.
            System.Data.DataRow row = this.GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (row == null) return;

            // non_qty is parsed with double.Parse under the current culture. Setting DialogResult
            // closes the modal window.
            m_RQty = double.Parse(row["non_qty"].ToString());
            this.DialogResult = true;
        }

        private System.Data.DataRow GetRowKey(int _rowHandle)
        {
            // 선택된 row가 없으면 return
            if (_rowHandle < 0) return null;
            var pig = dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView;
            return pig.Row;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting SelectedIndex during initialisation raises this event with no removed items.
            // Returning here avoids writing the just-loaded value straight back to the config.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("무토발주내역_기간구분", cmbType.SelectedIndex.ToString());
        }
    }
}
