/*
 * Sets up the product in/out report grid and handles the actions that start from it. InitSpread
 * reads configuration flags and the user's rights to hide or show columns, set decimal places and
 * rename user-defined headers. Under the Soltelio add-on it also adds three right-click items, and
 * all of them route to customItem_ItemClick. The two FindBuyData overloads let another screen
 * preset the product filter and date range before Refresh_Sheet1 runs. RefreshSheet reloads the
 * grid and tries to put focus back on the earlier row, and setYn reads a product's set flag from
 * product_m.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using J3Main.DbObject;
using J3Main.Properties;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Bars;
using J3Main.UserControls;
using System.Linq;

namespace J3Main
{
    /// <summary>
    /// ProductIOReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>
        /// Column visibility, number formats, rights, custom headers and the Soltelio context menu
        /// are all set up here, so every later step sees the final column layout.
        /// </summary>
        private void InitSpread()
        {
            // Bowl columns appear only when bowls are in use. The remark and category columns
            // appear only with the Soltelio add-on.
            this.dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            this.dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
            this.dataGrid1.SetColumnHidden("prod_remarks", !GVar.ConfigDB.AddonSoltelio);
            this.dataGrid1.SetColumnHidden("prod_cate_name", !GVar.ConfigDB.AddonSoltelio);
            this.dataGrid1.SetColumnHidden("midx", true);
            this.dataGrid1.SetColumnHidden("seq", true);
            // The style call with m_cfgGrid sits between the first hide calls and the number
            // formats, box visibility and rights checks below, so every setting made after it is
            // applied on top of whatever this call sets.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);

            // Decimal places come from three separate config values. Prices use OptPriceDecNum,
            // the amounts cost_amt and ucost use OptAmtDecNum, and the in, out and current
            // quantities use OptQtyDecNum.
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("cost_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("ucost", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("in_qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("out_qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum);

            // Each box and piece column gets three properties set from IsBoxUse. With IsBoxUse
            // false the column is hidden, left out of printing and missing from the column
            // chooser, so the user cannot bring it back by hand.
            this.dataGrid1.Columns["box_qty"].Visible = GVar.IsBoxUse;
            this.dataGrid1.Columns["box_qty"].AllowPrinting = GVar.IsBoxUse;
            this.dataGrid1.Columns["box_qty"].ShowInColumnChooser = GVar.IsBoxUse;
            this.dataGrid1.Columns["piece_qty"].Visible = GVar.IsBoxUse;
            this.dataGrid1.Columns["piece_qty"].AllowPrinting = GVar.IsBoxUse;
            this.dataGrid1.Columns["piece_qty"].ShowInColumnChooser = GVar.IsBoxUse;

            this.dataGrid1.Columns["in_box"].Visible = GVar.IsBoxUse;
            this.dataGrid1.Columns["in_box"].AllowPrinting = GVar.IsBoxUse;
            this.dataGrid1.Columns["in_box"].ShowInColumnChooser = GVar.IsBoxUse;
            this.dataGrid1.Columns["out_box"].Visible = GVar.IsBoxUse;
            this.dataGrid1.Columns["out_box"].AllowPrinting = GVar.IsBoxUse;
            this.dataGrid1.Columns["out_box"].ShowInColumnChooser = GVar.IsBoxUse;
            this.dataGrid1.Columns["in_piece"].Visible = GVar.IsBoxUse;
            this.dataGrid1.Columns["in_piece"].AllowPrinting = GVar.IsBoxUse;
            this.dataGrid1.Columns["in_piece"].ShowInColumnChooser = GVar.IsBoxUse;
            this.dataGrid1.Columns["out_piece"].Visible = GVar.IsBoxUse;
            this.dataGrid1.Columns["out_piece"].AllowPrinting = GVar.IsBoxUse;
            this.dataGrid1.Columns["out_piece"].ShowInColumnChooser = GVar.IsBoxUse;

            // Box, piece, pack and bowl counts are given 0 decimal places, whatever OptQtyDecNum
            // is set to.
            this.dataGrid1.SetColumnTypeNumber("box_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("piece_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("packqty", 0);
            this.dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("bowlpackqty", 0);
            this.dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("in_box", 0);
            this.dataGrid1.SetColumnTypeNumber("out_box", 0);
            this.dataGrid1.SetColumnTypeNumber("in_piece", 0);
            this.dataGrid1.SetColumnTypeNumber("out_piece", 0);

            // 단가접근권한
            if (GVar.Auth.IsShowBuyPrice == false)
            {
                // Without the buy-price right, the price and cost columns and buyprice are hidden,
                // and a floating notice is shown from this control. These calls run after the
                // Soltelio and number-format steps above, so the hidden state is what is left for
                // these columns at that point.
                this.dataGrid1.SetColumnHidden("price", true);
                this.dataGrid1.SetColumnHidden("cost_amt", true);
                this.dataGrid1.SetColumnHidden("ucost", true);
                this.dataGrid1.SetColumnHidden("buyprice", true);
                FloatMsg.Show(J3Main.Properties.Resources.Str04213, this, false, 1000);
            }

            // The creator and updater combo columns each get their own list from
            // EmployeesTable.GetGridComboBoxItems, so the employee lookup runs once per column.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 항목명칭 재편집 기능
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_1", "") != string.Empty)
            {
                dataGrid1.Columns["user_define1"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_1", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_2", "") != string.Empty)
            {
                dataGrid1.Columns["user_define2"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_2", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_3", "") != string.Empty)
            {
                dataGrid1.Columns["user_define3"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_3", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_4", "") != string.Empty)
            {
                dataGrid1.Columns["user_define4"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_4", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_5", "") != string.Empty)
            {
                dataGrid1.Columns["user_define5"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_5", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_6", "") != string.Empty)
            {
                dataGrid1.Columns["user_define6"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_6", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_7", "") != string.Empty)
            {
                dataGrid1.Columns["user_define7"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_7", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_8", "") != string.Empty)
            {
                dataGrid1.Columns["user_define8"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_8", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_9", "") != string.Empty)
            {
                dataGrid1.Columns["user_define9"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_9", "");
            }
            if (GVar.ConfigDB.GetValue("상품추가항목명칭_10", "") != string.Empty)
            {
                dataGrid1.Columns["user_define10"].Header = GVar.ConfigDB.GetValue("상품추가항목명칭_10", "");
            }

            // The three items share one handler, which tells them apart only by Name. The Name
            // strings set here must therefore match the ones compared in customItem_ItemClick, or
            // a click does nothing.
            if (GVar.ConfigDB.AddonSoltelio)
            {   
                // 그리드컨트롤의 우클릭액션 
                BarButtonItem customItem = new BarButtonItem();
                customItem.Name = "custItem_ProductSaleInsert";
                customItem.Content = J3Main.Properties.Resources.Str00290;
                // Each item creates its own BitmapImage from the same pack URI inside the
                // MjWpfControls assembly.
                customItem.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MjWpfControls;component/Images/설정_16.png"));
                customItem.ItemClick += customItem_ItemClick;
                this.dataview.RowCellMenuCustomizations.Add(customItem);
                customItem = new BarButtonItem();
                customItem.Name = "custItem_ProductBuyInsert";
                customItem.Content = J3Main.Properties.Resources.Str04914;
                customItem.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MjWpfControls;component/Images/설정_16.png"));
                customItem.ItemClick += customItem_ItemClick;
                this.dataview.RowCellMenuCustomizations.Add(customItem);
                customItem = new BarButtonItem();
                customItem.Name = "custItem_ProductBuySaleInsert";
                customItem.Content = J3Main.Properties.Resources.Str04915;
                customItem.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MjWpfControls;component/Images/설정_16.png"));
                customItem.ItemClick += customItem_ItemClick;
                this.dataview.RowCellMenuCustomizations.Add(customItem);

                // With Soltelio the short-name checkbox is collapsed.
                this.chkShowSname.Visibility = System.Windows.Visibility.Collapsed;                
            }

            // fish_qty is hidden and removed from the chooser without the Weblink add-on. With the
            // add-on it gets the quantity decimal places instead.
            if (!GVar.ConfigDB.AddonWeblink)
            {
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;
            }
            else
            {
                this.dataGrid1.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum);
            }

            // 박스단가를 사용하지 않을때
            if (GVar.ConfigDB.AddonBoxPrice == false)
            {
                // box_price stays hidden without the box-price add-on. With the add-on it gets
                // price decimals and is put back in the column chooser.
                this.dataGrid1.SetColumnHidden("box_price", true);
            }
            else
            {
                this.dataGrid1.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum);
                dataGrid1.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // 유통기한관리 항목 사용하지 않을때
            if (GVar.ConfigDB.AddonExpriation == false)
            {
                // The expiration and lot remark columns are hidden and kept out of the chooser
                // when their add-ons are off. When an add-on is on, the column is left as the grid
                // definition has it.
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("expriation_date_bigo").ShowInColumnChooser = false;
            }

            // LOT 번호 관리 항목 사용하지 않을때
            if (GVar.ConfigDB.AddonLotManage == false)
            {
                dataGrid1.Columns.GetColumnByFieldName("lot_code_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("lot_code_bigo").ShowInColumnChooser = false;
            }

            // 통화담당자 콤보박스 아이템
            cmbColChargeCode.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Both charge-person combo columns get separate employee lists from GVar.Db, the same
            // way the creator and updater columns do.
            cmbColCustChargeCode.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // With Allalor, cost_amt and ucost are given the same header text, so users tell them
            // apart only by column position.
            if (GVar.ConfigDB.AddonAllalor)
            {
                dataGrid1.Columns.GetColumnByFieldName("price").Header = "입출가액";
                dataGrid1.Columns.GetColumnByFieldName("cost_amt").Header = "상품원가액";
                dataGrid1.Columns.GetColumnByFieldName("ucost").Header = "상품원가액";
            }
        }
        
        /// <summary>
        /// Called from other screens to open this report already filtered. The product is set
        /// first. When sDate is non-empty and GMod.IsDate can read it, the date range becomes that
        /// single day; when it cannot, sStartDate and sEndDate are parsed instead. An empty sDate
        /// leaves the date range as it was. Any exception, such as DateTime.Parse failing, is
        /// caught with no message, and then Refresh_Sheet1 is never reached.
        /// </summary>
        public void FindBuyData(string sPcode, string sPname, string sDate, double fCost, double fQnt, string sStartDate, string sEndDate)
        {
            // 재고조정에서 따라오는 매개변수처리
            try
            {
                // sPcode is already a string, so ToString only matters if sPcode is null, and in
                // that case it throws into the catch below.
                this.fbProduct.SetTextCode(sPcode.ToString(), sPname); 

                if (sDate != string.Empty)
                {
                    DateTime d = DateTime.Now;
                    if (GMod.IsDate(sDate, ref d))
                    {
                        this.dtpDate.SelectedDate1 = d;
                        this.dtpDate.SelectedDate2 = d;
                    }
                    else
                    {
                        this.dtpDate.SelectedDate1 = DateTime.Parse(sStartDate);
                        this.dtpDate.SelectedDate2 = DateTime.Parse(sEndDate);
                    }
                }

                // 입출고내역에서 넘어온경우 무조건 창고반영
                if (this.cmbStoreHouses.Items.Count > 0 && GMod.ConvertToInt(param_scode) > 0)
                {
                    this.cmbStoreHouses.SelectedValue = GMod.ConvertToInt(param_scode);
                }

                this.Refresh_Sheet1(true);
            }
            catch { }
        }

        /// <summary>
        /// Unlike the overload above, this one has no try block and no store-house step. A start or
        /// end string that cannot be parsed throws to the caller before Refresh_Sheet1 runs.
        /// </summary>
        public void FindBuyData(string sPcode, string sPname, string sStartDate, string sEndDate)
        {
            this.fbProduct.SetTextCode(sPcode.ToString(), sPname);
            this.dtpDate.SelectedDate1 = DateTime.Parse(sStartDate);
            this.dtpDate.SelectedDate2 = DateTime.Parse(sEndDate);
            this.Refresh_Sheet1(true);
        }

        /// <summary>
        /// Shared handler for the three Soltelio right-click items. Every branch returns at once if
        /// the grid has no visible rows or the focused row has an empty pcode.
        /// </summary>
        private void customItem_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            string nOcode = string.Empty;
            // The office comes from cmbOffice only when an entry past index 0 is selected. Index 0
            // or no selection falls back to the logged-in user's office code.
            if (this.cmbOffice.SelectedIndex > 0)
            { nOcode = this.cmbOffice.SelectedValue.ToString(); }
            else
            { nOcode = GVar.LoginUser.OfficeCode.ToString(); }

            if (e.Item.Name == "custItem_ProductSaleInsert")
            {
                if (this.dataGrid1.VisibleRowCount == 0)
                {
                    return;
                }

                string pcode = this.dataGrid1.GetFocusedRowCellValue("pcode").ToString();

                if (pcode == string.Empty)
                {
                    return;
                }

                // The sale popup is opened modal, owned by this control's window, with an empty
                // buy code.
                MJDataGridPopup dataGridPopup = new MJDataGridPopup(pcode, BizMode.SALE, "");
                dataGridPopup.Owner = Window.GetWindow(this);
                dataGridPopup.ShowDialog();
            }
            else if (e.Item.Name == "custItem_ProductBuyInsert")
            {
                if (this.dataGrid1.VisibleRowCount == 0)
                {
                    return;
                }

                string buy_code = string.Empty;
                string pcode = this.dataGrid1.GetFocusedRowCellValue("pcode").ToString();

                if (pcode == string.Empty)
                {
                    return;
                }
                // Looks up the product's customer buy code for the chosen office. Both values pass
                // through GMod.ConvertToInt before they are joined into the SQL text, so only
                // integer text ends up in the query.
                buy_code = "SELECT cust_buy_code_d FROM product_d WHERE pcode = " + GMod.ConvertToInt(pcode).ToString() + " and ocode = " + GMod.ConvertToInt(nOcode).ToString();
                string cust_buy_code = GVar.Db.ExecuteScalar(buy_code, false);

                // A result that does not convert to a positive number, such as an empty scalar,
                // shows a message and opens no popup.
                if (GMod.ConvertToInt(cust_buy_code) <= 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str04916);
                    return;
                }
                // In buy mode the customer buy code goes into the constructor and is also set on
                // m_sCustBuycode.
                MJDataGridPopup dataGridPopup = new MJDataGridPopup(pcode, BizMode.BUY, cust_buy_code);
                dataGridPopup.m_sCustBuycode = cust_buy_code;
                dataGridPopup.Owner = Window.GetWindow(this);
                dataGridPopup.ShowDialog();
            }
            else if (e.Item.Name == "custItem_ProductBuySaleInsert")
            {
                if (this.dataGrid1.VisibleRowCount == 0)
                {
                    return;
                }

                string buy_code = string.Empty;
                string pcode = this.dataGrid1.GetFocusedRowCellValue("pcode").ToString();

                if (pcode == string.Empty)
                {
                    return;
                }
                // Uses the same lookup as the buy branch but shows its own message when no
                // positive code is found.
                buy_code = "SELECT cust_buy_code_d FROM product_d WHERE pcode = " + GMod.ConvertToInt(pcode).ToString() + " and ocode = " + GMod.ConvertToInt(nOcode).ToString();
                string cust_buy_code = GVar.Db.ExecuteScalar(buy_code, false);

                if (GMod.ConvertToInt(cust_buy_code) <= 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str04917);
                    return;
                }
                // In BOTH mode the constructor gets an empty code and the customer buy code is
                // passed only through m_sCustBuycode.
                MJDataGridPopup dataGridPopup = new MJDataGridPopup(pcode, BizMode.BOTH, "");
                dataGridPopup.m_sCustBuycode = cust_buy_code;
                dataGridPopup.Owner = Window.GetWindow(this);
                dataGridPopup.ShowDialog();
            }
        }

        /// <summary>
        /// Reloads the grid and keeps the user's place where it can. The focused row handle is
        /// saved first, because clearing ItemsSource and calling Refresh_Sheet1 reset focus.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            Int32 nFocusedRowHandle = 0;
            if (this.dataGrid1.VisibleRowCount != 0)
            {
                nFocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
            }
            if (this.dataGrid1.ItemsSource != null)
            {
                this.dataGrid1.ItemsSource = null;
            }

            // 잔량표시
            if (this.cmbStoreHouses.SelectedIndex == 0 && radioOrdIO.IsChecked == true)
            {
                // Store-house index 0 together with radioOrdIO shows a message only. The reload
                // below still runs.
                MessageBox.Show(J3Main.Properties.Resources.Str04918, GMod.GetApplicationProductName());
            }
            // buttonIndex is reset to 0 when radioOrdDate is checked or cmbInOutView has an entry
            // past index 0 selected. In every other case its earlier value is kept.
            if (radioOrdDate.IsChecked == true || this.cmbInOutView.SelectedIndex > 0)
            {
                this.buttonIndex = 0;
            }

            this.Refresh_Sheet1(true);
            // Focus is restored only if the saved handle is no larger than the new visible row
            // count. For example, a saved handle of 5 with 3 rows after the reload leaves focus
            // where Refresh_Sheet1 put it. A saved handle equal to the row count passes this
            // check.
            if (this.dataGrid1.VisibleRowCount != 0 && this.dataGrid1.VisibleRowCount >= nFocusedRowHandle)
            {
                this.dataGrid1.View.FocusedRowHandle = nFocusedRowHandle;
                this.dataGrid1.SelectItem(this.dataGrid1.View.FocusedRowHandle);
            }
        }

        /// <summary>
        /// 세트여부확인
        /// </summary>
        /// <param name="pcode"></param>
        /// <param name="set_yn"></param>
        /// <returns></returns>
        private bool setYn(int pcode, ref int set_yn)
        {
            // Returns true and writes set_yn only when product_m has a row with this code. When
            // there is none, it returns false and set_yn keeps the caller's value.
            bool rtn = false;
            string sqlCmd = string.Empty;

            sqlCmd = " SELECT set_yn FROM product_m";
            sqlCmd += " WHERE code = " + pcode.ToString();

            DataRow rowSelient = GVar.Db.GetDataRow(sqlCmd);
            if (rowSelient != null && rowSelient.Table.Rows.Count > 0)
            {
                // int.Parse throws when set_yn is not integer text, and nothing in this method
                // catches that.
                set_yn = int.Parse(rowSelient["set_yn"].ToString());
                rtn = true;
            }

            return rtn;
        }
    }
}
