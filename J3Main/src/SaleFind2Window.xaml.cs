/*
 * Lists buy or sale detail lines for one fixed customer and office, each with the quantity already
 * returned against it, so lines can be picked for a return. The constructor picks the
 * master/detail table pair from BizMode and loads form and grid settings. Window_Loaded runs
 * InitControls, which seeds the date range, locks the customer and sets up grid columns;
 * ContentRendered then runs the first query. The query button, F5, Enter in text boxes, radio
 * clicks and successful finder lookups all lead to RefreshSheet. Button, double-click and Enter
 * selection lead to DataSelect, after which the caller reads ResultDataRow and
 * GetSelectedDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MjLib;

using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// 매입매출 전표 검색창 - 반품 품목을 거래처 기준으로 검색
    /// </summary>
    public partial class SaleFind2Window : Window
    {
        /// <summary>
        /// Caller inputs. Dealdate ends the default date range and is also a cutoff:
        /// GetSelectedDataTable drops rows dated later. MastIndex is excluded from results unless
        /// it is -1, and FindText prefills the product finder.
        /// </summary>
        public class Params
        {
            public int OfficeCode { get; set; }
            public int CustCode { get; set; }
            public string CustName { get; set; }
            public int MastIndex { get; set; }
            public DateTime Dealdate { get; set; }
            public string FindText { get; set; }

            //복수선택활성화
            public bool IsMultiSelect { get; set; }
        }

        /// <summary>
        /// Set once in the constructor and used by every query here; the detail table is joined
        /// twice, as d for the lines and as d2 for the returns made against them.
        /// </summary>
        readonly string MST_TABLE_NAME;
        readonly string DET_TABLE_NAME;

        /// <summary>
        /// Holds the latest RefreshSheet result and is also the grid's ItemsSource; it is cleared
        /// and then replaced on each query.
        /// </summary>
        DataTable m_dtTableMain;
        BizMode m_bizMode;

        public int ResultMasterIdx { get; private set; }
        public int ResultDetailSeq { get; private set; }
        /// <summary>
        /// Stays null until GetSelectedDataTable finds a row that qualifies; it is only assigned
        /// while null, so later calls keep the first row found.
        /// </summary>
        public DataRow ResultDataRow { get; private set; }

        readonly Params m_Parm;
        /// <summary>
        /// The form settings key is the class name plus the mode, for example
        /// "SaleFind2Window_BUY", so buy and sale layouts are kept apart; the grid settings key is
        /// the form settings' ID.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;

        public SaleFind2Window(BizMode _bizMode, Params _parm)
        {
            InitializeComponent();

            // These are the "nothing chosen" values the caller sees if the window closes without a
            // selection.
            this.ResultMasterIdx = -1;
            this.ResultDataRow = null;
            m_Parm = _parm;

            m_bizMode = _bizMode;

            // Only BUY uses the buy tables; every other mode falls through to the sale tables.
            if (m_bizMode == BizMode.BUY)
            {
                this.Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
            }
            else
            {
                this.Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
            }

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or the control setup reports failure, the window closes at
            // once.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close(); return;
            }

            if (InitControls() == false)
            {
                this.Close(); return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Text is present only when Params.FindText was passed. DoFind resolves it, and on
            // success fbProduct_AfterFind clicks Query, so the first query is filtered by that
            // product. On failure, AfterFind returns early and no query runs here.
            if (this.fbProduct.Text != string.Empty)
            {
                this.fbProduct.DoFind(false);
            }
            else
            {
                this.RefreshSheet();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close path, including DialogResult = true, so window state and grid
            // layout are always saved.
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only a bare Escape or F5 is handled; with modifiers held, the key passes on
                    // unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void dataView1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks select; other buttons do nothing.
            if (e.ChangedButton != MouseButton.Left) return;

            ControlsUtil.PerformClick(btnSelect);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marked handled before the click so the grid does not also process Enter itself.
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            this.DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A failed lookup leaves the current results unchanged.
            if (succ == false) return;

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (succ == false) return;

            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // RefreshSheet moves focus to the grid when rows are found, so after Enter focus is
            // put back on the text box that was typed in. Other keys go to the shared focus-moving
            // helper.
            var tb = sender as TextBox;

            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                tb.Focus();
            }
            else
                ControlsUtil.MyMoveFocus(sender, e, false);
        }

        private void txtDealListNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A deal number search replaces the date and remarks filters in RefreshSheet, so those
            // controls are disabled while the box has text. The early return skips the work when
            // the state is unchanged.
            bool enabled = this.txtDealListNum.Text == string.Empty;
            if (this.termDate.IsEnabled == enabled) return;

            this.termDate.IsEnabled = enabled;
            this.txtMstRemarks.IsEnabled = enabled;
            this.txtDetRemarks.IsEnabled = enabled;
        }

        bool InitControls()
        {
            // The default range runs from 30 days before Params.Dealdate through Dealdate itself.
            this.termDate.SelectedDate1 = m_Parm.Dealdate.AddDays(-30);
            this.termDate.SelectedDate2 = m_Parm.Dealdate;

            var parm = new CustomersFindWindow.Params("");
            parm.BizMode = m_bizMode;

            this.fbCustomer.Parms = parm;
            // The customer is set from Params and then locked, so every query's m.ccode filter
            // uses the caller's customer.
            this.fbCustomer.SetTextCode(m_Parm.CustCode, m_Parm.CustName);

            //거래처는 비활성상태로 고정
            this.fbCustomer.IsEnabled = false;

            // ContentRendered checks this text to decide between a product lookup and a plain
            // query.
            this.fbProduct.Text = m_Parm.FindText;

            // 그리드 초기화
            InitSpread1();

            // 매입단가 관련 컬럼에 대한 보여주기 여부
            if (m_bizMode == BizMode.BUY && GVar.Auth.IsShowBuyPrice == false)
            {
                // For purchases, the sumtot column is hidden when the user's rights do not include
                // seeing buy prices.
                this.dataGrid1.SetColumnHidden("sumtot", true);
            }

            return true;
        }

        void InitSpread1()
        {
            // The grid style is applied first; the column changes below override the styled
            // defaults.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // Both combo columns get their items from the employees table.
            this.cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            //일반규격 여부 
            dataGrid1.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage);

            //박스단가 여부 
            if (!GVar.ConfigDB.AddonBoxPrice)
            {
                // d.box_price is selected only when AddonBoxPrice is on, so the column is hidden
                // otherwise. When it is on, the column uses the price decimal setting and is
                // listed in the column chooser.
                dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                this.dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false);

                var column = this.dataGrid1.Columns.GetColumnByFieldName("box_price");
                column.ShowInColumnChooser = true;
            }

            // Hidden only when currently visible, since a saved layout may have shown it.
            if (!GVar.IsBoxUse && this.dataGrid1.Columns["packqty"].Visible)
            {
                this.dataGrid1.SetColumnHidden("packqty", true);
            }
            if (!GVar.IsBowlUse && this.dataGrid1.Columns["bowlpackqty"].Visible)
            {
                this.dataGrid1.SetColumnHidden("bowlpackqty", true);
            }
            
            // 박스관리, 용기관리사용	
            this.dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            this.dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            this.dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Box, bowl and piece counts show no decimals; the other numeric columns use the
            // configured quantity, price and amount precisions.
            this.dataGrid1.SetColumnTypeNumber("box_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("pce_qty", 0);

            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            //CP2201 미사용일때 숨김
            if (!GVar.ConfigDB.AddonCp2201Yn)
            {
                // When AddonCp2201Yn is off, these columns are hidden and removed from the column
                // chooser, matching the query, which selects the CP2201 fields only when the flag
                // is on.
                var col = dataGrid1.Columns.GetColumnByFieldName("cp2201_lot");
                col.Visible = false;
                col.ShowInColumnChooser = false;

                col = dataGrid1.Columns.GetColumnByFieldName("charge_code_cp");
                col.Visible = false;
                col.ShowInColumnChooser = false;

                col = dataGrid1.Columns.GetColumnByFieldName("charge_name_cp");
                col.Visible = false;
                col.ShowInColumnChooser = false;
            }

            // 단일/복수선택
            if (m_Parm.IsMultiSelect == false)
            {
                // IsMultiSelect chooses between two grid selection setups; the checkbox selector
                // column is shown only when IsMultiSelect is true.
                this.dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.MultipleRow;
                this.dataView1.RetainSelectionOnClickOutsideCheckBoxSelector = true;
                this.dataView1.ShowCheckBoxSelectorColumn = false;
            }
            else
            {
                this.dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                this.dataView1.RetainSelectionOnClickOutsideCheckBoxSelector = false;
                this.dataView1.ShowCheckBoxSelectorColumn = true;
            }

            //바코드 설정
            GMod.bcodeSetting(this.dataGrid1, false);
        }

        void RefreshSheet()
        {
            // A non-empty deal number is rejected when under 12 characters. The length counts
            // hyphens, but the query strips them: "1234-5678901" passes with 12 characters and is
            // searched as "12345678901".
            if (this.txtDealListNum.Text != string.Empty && this.txtDealListNum.Text.Length < 12)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04199);
                this.txtDealListNum.Focus(); return;
            }

            var sb = new StringBuilder();
            
            sb.Append("select m.dealdate, m.dealnum");
            sb.Append(", d.scode, d.charge_code");
            // d.qty is selected twice. input_qty starts as the original quantity and is later
            // overwritten in GetSelectedDataTable with the quantity still available to return.
            sb.Append(", d.pcode, d.pname, d.pnorm, d.box_qty, d.bowl_qty, d.pce_qty, d.qty, d.qty AS input_qty");
            // d2 rows are detail lines whose origin_midx/origin_seq point at this line. Their
            // quantities are summed and negated: original qty 10 with return lines of -3 and -2
            // gives SUM -5 and ret_qty 5. With no returns, the left join yields NULL.
            sb.Append(", SUM(d2.qty) * -1 AS ret_qty");
            sb.Append(", d.price, d.sup_amt, d.vat, d.dc, d.tot_amt");
            sb.Append(", d.tax_type, d.remarks, d.midx, d.seq");
            sb.Append(", d.data_created, d.data_creator, d.data_updated, d.data_updater");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, k.name AS maker_name, p.stock_mng_yn");
            sb.Append(", p.remarks AS prod_remarks, p.prod_wt, p.color_name, p.color_code, pd.buyprice, pd.baseprice");
            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb.Append(", e.name AS charge_name");
            sb.Append(", s.name as sname");
            sb.Append(", g.const_name");

            // Each optional column added here must also appear in the GROUP BY below, because the
            // query aggregates.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sb.Append(", d.box_price");
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sb.Append(", p.cp2201_lot, e1.name AS charge_name_cp");
            }

            if (GVar.ConfigDB.AddonSerialManager)
            {
                // The column starts empty and is filled from the serial query after the main
                // query.
                sb.Append(", '' AS serialno");
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", d.fish_qty");
                if (m_bizMode == BizMode.SALE)
                {
                    sb.Append(", d.inspection_qty, d.inspection_price, d.lossrate");
                }
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                sb.Append(", d.dc_bigo");
                sb.Append(", d.out_sync_yn_allalor");
            }

            sb.Append(" , p.set_yn");


            sb.Append(" , d.pricetype");

            if (GVar.ConfigDB.AddonRenlevik)
            {
                sb.Append(" , p.udi_di");

                sb.Append(" , us.udi, us.midx AS udistock_midx, us.f_qty, us.c_qty");
            }

            sb.Append(", d.unit_det");
            if (m_bizMode == BizMode.SALE)
            {
                sb.Append(", d.cost_self");
            }

            sb.Append(", p.pce_bcode2, p.pce_bcode3, p.box_bcode2, p.box_bcode3");

            sb.AppendFormat(" from {0} m", MST_TABLE_NAME);
            sb.AppendFormat(" inner join {0} d on m.midx = d.midx", DET_TABLE_NAME);

            sb.Append(" inner join product_m p on d.pcode=p.code");
            // Prices come from the office's product_d row. Because these are inner joins, a line
            // with no matching product, office row, employee, storehouse, constrt or maker row is
            // left out.
            sb.AppendFormat(" inner join product_d pd on (p.code=pd.pcode and pd.ocode={0})", m_Parm.OfficeCode);
            sb.Append(" inner join employees e on d.charge_code=e.code");
            sb.Append(" inner join storehouses s on d.scode=s.code");
            sb.Append(" inner join constrt g on d.gcode=g.code");
            sb.Append(" inner join product_maker k on p.maker_code=k.code");

            if(GVar.ConfigDB.AddonCp2201Yn)
            {
                sb.Append(" inner join employees e1 on d.charge_code_cp=e1.code");
            }

            // Left join so that lines with no returns against them still appear.
            sb.AppendFormat(" left join {0} d2 on d.midx = d2.origin_midx and d.seq = d2.origin_seq", DET_TABLE_NAME);

            if (GVar.ConfigDB.AddonRenlevik)
            {
                sb.Append(" LEFT JOIN udi_stock us ON d.midx = us.link_key_mast AND d.seq = us.link_key_det");
            }

            if (this.txtDealListNum.Text != string.Empty)
            {
                // Hyphens are removed and the text is escaped before use; the date and remarks
                // filters are skipped in this branch.
                sb.AppendFormat(" WHERE m.dealnum = '{0}'", GVar.Db.AddSlashes(this.txtDealListNum.Text.Replace("-", "")));
            }
            else
            {
                // The range text from the date control is inserted as is, inclusive at both ends.
                sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", this.termDate.Text1, this.termDate.Text2);
                if (this.txtMstRemarks.Text != string.Empty)
                {
                    sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtMstRemarks.Text));
                }
                if (this.txtDetRemarks.Text != string.Empty)
                {
                    sb.AppendFormat(" AND d.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(this.txtDetRemarks.Text));
                }
            }

            // The customer and office filters apply in both branches. An empty product code adds
            // no product filter.
            sb.AppendFormat(" AND m.ccode = {0}", this.fbCustomer.Code);
            if (this.fbProduct.Code != string.Empty)
            {
                sb.AppendFormat(" AND d.pcode = {0}", this.fbProduct.Code);
            }

            sb.AppendFormat(" AND m.ocode = {0}", m_Parm.OfficeCode);
            // -1 means no master is excluded; any other value removes that master's lines from the
            // results.
            if (m_Parm.MastIndex != -1)
            {
                sb.AppendFormat(" AND m.midx <> {0}", m_Parm.MastIndex);
            }

            // Only positive lines of slip_type 0 are offered, so return lines themselves never
            // appear as candidates.
            sb.Append(" AND d.qty > 0"); // 순수 반품이 아닌 품목 (+) 만
            sb.Append(" AND d.slip_type = 0");

            // Every non-aggregated column is listed. Since d.midx and d.seq identify one detail
            // line, SUM(d2.qty) is totalled per original line.
            sb.Append(" GROUP BY m.dealdate, m.dealnum");
            sb.Append(", d.scode, d.charge_code");
            sb.Append(", d.pcode, d.pname, d.pnorm, d.box_qty, d.bowl_qty, d.pce_qty, d.qty");
            sb.Append(", d.price, d.sup_amt, d.vat, d.dc, d.tot_amt");
            sb.Append(", d.tax_type, d.remarks, d.midx, d.seq");
            sb.Append(", d.data_created, d.data_creator, d.data_updated, d.data_updater");
            sb.Append(", p.code1, p.code2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty, p.unit, k.name");
            sb.Append(", p.remarks, pd.buyprice, pd.baseprice");
            sb.Append(", e.name");
            sb.Append(", s.name");
            sb.Append(", g.const_name");
            sb.Append(", p.prod_wt, p.color_name, p.color_code");
            sb.Append(", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10");
            sb.Append(", p.stock_mng_yn");

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sb.Append(", d.box_price");
            }

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                sb.Append(", p.cp2201_lot");
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                sb.Append(", d.fish_qty");
                if (m_bizMode == BizMode.SALE)
                {
                    sb.Append(", d.inspection_qty, d.inspection_price, d.lossrate");
                }
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                sb.Append(", d.dc_bigo");
                sb.Append(", d.out_sync_yn_allalor");
            }

            sb.Append(", p.set_yn");
            sb.Append(", d.pricetype");
            sb.Append(", d.unit_det");
            if (m_bizMode == BizMode.SALE)
            {
                sb.Append(", d.cost_self");
            }

            sb.Append(", p.pce_bcode2, p.pce_bcode3, p.box_bcode2, p.box_bcode3");

            // Sorted by date, then by master and line order within each date.
            sb.Append(" ORDER BY m.dealdate, d.midx, d.seq");

            string sql = sb.ToString();

            // The old table is emptied before the new result replaces it; the grid stays bound to
            // the old table until ItemsSource is reassigned.
            if (m_dtTableMain != null) m_dtTableMain.Clear();
            m_dtTableMain = GVar.Db.GetDataTable(sql, true, false);

            //일련번호
            if (GVar.ConfigDB.AddonSerialManager && m_dtTableMain.Rows.Count > 0)
            {                
                // Loads every serial link of slip_type 2 for purchases or 12 for sales with s.type
                // 0, joined to the detail lines. The result is not narrowed to the rows found
                // above; matching is done in memory for each row.
                string sql2 = "";

                sql2 = "SELECT s.serialno, s.pcode, sd.slip_seq, sd.slip_midx FROM serial_m AS s";
                sql2 += " INNER JOIN serial_d AS sd ON s.midx = sd.midx";
                if (m_bizMode == BizMode.BUY)
                {
                    sql2 += " INNER JOIN buy_d AS sd2 ON sd.slip_midx = sd2.midx ";
                }
                else
                {
                    sql2 += " INNER JOIN sale_d AS sd2 ON sd.slip_midx = sd2.midx ";
                }
                sql2 += " WHERE";
                sql2 += " sd.slip_midx = sd2.midx AND";
                sql2 += " sd.slip_seq = sd2.seq AND";
                if (m_bizMode == BizMode.BUY)
                {
                    sql2 += " sd.slip_type = 2";
                }
                else
                {
                    sql2 += " sd.slip_type = 12";
                }
                sql2 += " AND s.type = 0";

                var dt = GVar.Db.GetDataTable(sql2, true, false);
                if (dt != null)
                {
                    for (int i = 0; i < m_dtTableMain.Rows.Count; i++)
                    {
                        List<String> serialNoList = new List<String>();
                        int midx = Convert.ToInt32(m_dtTableMain.Rows[i]["midx"]);
                        int midx_seq = Convert.ToInt32(m_dtTableMain.Rows[i]["seq"]);
                        int pcode = Convert.ToInt32(m_dtTableMain.Rows[i]["pcode"]);

                        // Matches on master index, line number and product code of the current
                        // result row.
                        List<DataRow> rowInfo = dt.Select(string.Format("slip_midx = {0} and slip_seq = {1} and pcode = {2}", midx, midx_seq, pcode)).ToList();
                        if (rowInfo.Count > 0)
                        {
                            foreach (var item in rowInfo)
                            {
                                // Skips a serial already collected, so repeated links add it only
                                // once.
                                if (String.IsNullOrEmpty(serialNoList.Find(t => t.Equals(item["serialno"]))))
                                {
                                    serialNoList.Add(item["serialno"].ToString());
                                }
                            }

                            // One distinct serial is shown as is. Several are shown as the first
                            // serial plus a count: three matching rows with three serials A, B, C
                            // give "A 외 2 건". Rows with no match keep the empty value.
                            if (serialNoList.Count == 1)
                            {
                                this.m_dtTableMain.Rows[i]["serialno"] = serialNoList[0];
                            }
                            else if (serialNoList.Count > 1)
                            {
                                string serial = "";
                                serial = string.Format("{0} 외 {1} 건", serialNoList[0], rowInfo.Count - 1);

                                this.m_dtTableMain.Rows[i]["serialno"] = serial;
                            }
                        }
                    }
                }
            }

            this.dataGrid1.ItemsSource = m_dtTableMain;

            // An empty result shows a floating message for 1000 ms; otherwise focus moves to the
            // grid.
            if (m_dtTableMain.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                this.dataGrid1.View.Focus();
            }
        }

        void DataSelect()
        {
            // GetSelectedDataTable has side effects: it writes input_qty into the grid rows and
            // may set ResultDataRow. At least one selected row must qualify.
            if (GetSelectedDataTable().Rows.Count == 0)
            {
                MessageBox.Show("선택된 항목이 없습니다.");
                return;
            }

            // A focused row is required as well, checked separately from the selection.
            int rowHandle = this.dataView1.FocusedRowHandle;
            var rowview = this.dataGrid1.GetRow(rowHandle) as DataRowView;

            if (rowview == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // Setting DialogResult closes the window and returns true to the caller;
            // Window_Closing still saves the layout.
            this.DialogResult = true;
        }

        /// <summary>
        /// 서브그리드 중 선택된 행에 대한 정보를 반환한다.
        /// </summary> 
        public DataTable GetSelectedDataTable()
        {
            // Cloning gives the result the grid table's columns and no rows. If the grid is not
            // bound to a DataTable, a plain empty table is returned.
            var rtnTable = new DataTable();

            var originTable = this.dataGrid1.ItemsSource as DataTable;
            if (originTable != null)
            {
                rtnTable = originTable.Clone();
            }

            foreach (DataRowView selectedRow in this.dataGrid1.SelectedItems)
            {
                if (selectedRow == null) continue;

                // Rows dated after Params.Dealdate are skipped; rows on the same date are kept.
                DateTime dealdate = (DateTime)selectedRow["dealdate"];
                if (dealdate.CompareTo(m_Parm.Dealdate) > 0)
                {
                    continue; // 전표일자가 기준일보다 이후일자인 데이터는 무시한다
                }

                // Remaining quantity is qty minus ret_qty: qty 10 with ret_qty 4 gives 6, while
                // qty 10 with ret_qty 10 gives 0 and is skipped. The casts assume both columns
                // come back as double.
                double ret_qty = (selectedRow["ret_qty"] == DBNull.Value ? 0 : (double)selectedRow["ret_qty"]);
                double input_qty = (double)selectedRow["qty"] - ret_qty;
                if (input_qty <= 0) continue;

                // selectedRow is a view of m_dtTableMain, so this value also shows in the grid and
                // is carried into the imported copy.
                selectedRow["input_qty"] = input_qty;

                if (this.ResultDataRow == null)
                {
                    this.ResultDataRow = selectedRow.Row;
                }

                // ImportRow copies the row, with its current values, into the cloned table; the
                // grid's own row is left in place.
                rtnTable.ImportRow(selectedRow.Row);
            }

            return rtnTable;
        }
    }
}
