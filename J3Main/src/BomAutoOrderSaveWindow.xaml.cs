/*
 * Turns a table of products into purchase orders, one for each purchase customer. The caller fills
 * m_dtTable before the window renders, and may also set m_ordTable, OfficeCode and Cname. Content
 * rendering binds that table to the grid. In the grid the user picks a customer for each row, and
 * that choice is also written to product_buy at once. Save checks the dates and rows, then
 * ExportToBuyMain groups the rows by ccode. For each customer it inserts a master row, prices each
 * item through BuyOrderItem.CalcBuyPrice and inserts a detail row for each item with a nonzero
 * quantity. After each detail insert, the matching sale_ord_d lines are flagged with bom_order_yn.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class BomAutoOrderSaveWindow : Window
    {
        // config
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings looked up by the form config's ID, so they must be loaded after m_cfgForm;
        /// InitSpread uses them to style dataGrid1.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Used only by SaveCustBuyCode, which inserts or updates product_buy rows with it.
        /// </summary>
        ProductBuyTable m_dbObject_Product_Buy;

        /// <summary>
        /// Source rows for the grid and for the export; the code reads ccode, pcode, pname, pnorm,
        /// ordqty, tax_yn, cust_buy_code and cust_buy_name from it. It is bound only when it is
        /// non-null and has rows.
        /// </summary>
        public DataTable m_dtTable { get; set; }
        /// <summary>
        /// Sales order lines with pcode, midx and seq; CreateBuyDetail flags the lines of each
        /// inserted product in sale_ord_d. When it is null or empty, no lines are flagged.
        /// </summary>
        public DataTable m_ordTable { get; set; }
        /// <summary>
        /// Written into the ocode of each master row; pricing and product_buy use the login user's
        /// office code instead.
        /// </summary>
        public int OfficeCode { get; set; }
        public int CCode { get; set; }
        /// <summary>
        /// Appended after a fixed label in each master row's remarks.
        /// </summary>
        public string Cname { get; set; }

        /// <summary>
        /// One purchase line: the caller sets the quantities and codes, and CalcBuyPrice fills the
        /// price, price type and amount properties, which have private setters.
        /// </summary>
        public class BuyOrderItem
        {
            public int BuyCcode { get; set; }
            public int ProductCode { get; set; }
            public string ProductName { get; set; }
            public string ProductNorm { get; set; }
            public double Quantity { get; set; }
            public double BoxQty { get; set; }
            public double BowlQty { get; set; }
            public double PieceQty { get; set; }
            public string Remarks { get; set; }
            /// <summary>
            /// Unit price after customer pricing; GetAllDiscount may replace it.
            /// </summary>
            public double Price { get; private set; }
            public string PriceType { get; private set; }
            /// <summary>
            /// Set only when AddonBoxPrice is on; otherwise it keeps its default of 0, and
            /// CreateBuyDetail then does not write it.
            /// </summary>
            public double Box_Price { get; private set; }                    // 단가 비교 위해 amount filed -> double type으로 수정    
            public int PackQty { get; set; }
            public int BowlPackQty { get; set; }

            /// <summary>
            /// Tax kind passed to every GetAmtVatTot call and stored in the detail row's tax_type.
            /// </summary>
            public TaxType TaxType;
            public double SupAmt { get; private set; }
            public double VatAmt { get; private set; }
            public double DcAmt { get; private set; }
            public double Total { get; private set; }
            private bool IsCalcFinished { get; set; }

            // 낱개 수량 저장
            public string unit_det { get; set; }

            /// <summary>
            /// When AddonAutoBuyOrder is on, CreateBuyDetail stores 0 as DBNull and any other value
            /// as it is.
            /// </summary>
            public int Sale_Ord_Ccode { get; set; }

            /// <summary>
            /// Needs a customer row with code, vattype, price_no and dcrate columns, as selected in
            /// ExportToBuyMain. It finds the customer price, labels its kind, works out the amount
            /// (from boxes, bowls and pieces or from the quantity), splits it into supply, VAT and
            /// total, then applies discounts. Results are copied to the properties only at the end,
            /// so an exception leaves them at their previous values. It returns true whenever it
            /// finishes.
            /// </summary>
            public bool CalcBuyPrice(DataRow _dtRowCust, int _officeCode, DateTime _orderDate)
            {
                // The stored vattype is converted to a signed byte before the enum cast, so it
                // must fit in -128..127.
                var vatType = (TaxCalculateType)Convert.ToSByte(_dtRowCust["vattype"]);
                int custCode = (int)_dtRowCust["code"];
                int productCode = ProductCode;
                double orderQty = Quantity;
                double price = 0;
                double dcAmt = 0;    //할인가
                bool isSpecial = false;   // FnPrice.GetCustPrice 에서 설정된 값을 가져옴.
                string priceType = string.Empty;
                int packQty = PackQty;
                int bowlpackQty = BowlPackQty;
                double boxQty = BoxQty;
                double bowlQty = BowlQty;
                double pieceQty = PieceQty;
                double amount = 0;        // double type으로 수정
                double totAmt = 0;        // Update amt charged box

                // The first three prices of the product in this office are passed to GetCustPrice,
                // which chooses the customer's price from them.
                double[] productPrices = ProductTable.GetAllPrices(GVar.Db, productCode, _officeCode);
                price = FnPrice.GetCustPrice(GVar.Db, productCode, custCode, BizMode.BUY, _officeCode, _orderDate, (int)_dtRowCust["price_no"], productPrices[0], productPrices[1], productPrices[2]);
                // LastPriceKind holds the kind of the most recent GetCustPrice call, so these
                // reads must stay right after that call.
                isSpecial = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;
                bool isMultiPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI;  //다중단가 추가
                bool isEventPrice = FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT;
                // The kinds are checked in a fixed order: special, multi, event, and then the base
                // label for anything else.
                if (isSpecial)
                {
                    priceType = "특별단가";
                }
                else if (isMultiPrice)
                {
                    priceType = "다중단가";
                }
                else if (isEventPrice)
                {
                    priceType = "행사단가";
                }
                else
                {
                    priceType = "기본단가";
                }
                var supAmt = 0d;
                var vatAmt = 0d;
                double total = 0d;

                TaxType taxType = this.TaxType;
                // The box price is the unit price times the pack size, rounded to OptAmtDecNum
                // places with halves away from zero. Example: 1,250 × 12 = 15,000; with a pack
                // size of 0 the box price is just the unit price.
                if (GVar.ConfigDB.AddonBoxPrice)               // 개별 판매가 저장 AddonBoxPrice
                {
                    if (packQty != 0)
                    {
                        amount = Math.Round(price * packQty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        amount = price;
                    }
                }

                // Box pricing totals each unit separately. Example: 2 boxes at 15,000, 1 bowl of 6
                // at 1,250 and 3 pieces at 1,250 give 30,000 + 7,500 + 3,750 = 41,250. Boxes,
                // bowls and pieces are never set by ExportToBuyMain, so the quantity total below is used there.
                if (GVar.ConfigDB.AddonBoxPrice && (boxQty != 0 || bowlQty != 0 || pieceQty != 0))
                {
                    double bowlAmount = 0d;
                    double pieceAmount = 0d;

                    double contBoxAmount = boxQty * amount;               // 박스에 의한 금액
                    // A bowl holds bowlpackQty units, so one bowl of 6 at 1,250 is 6 × 1 × 1,250 =
                    // 7,500.
                    bowlAmount = bowlpackQty * bowlQty * price;            // 그릇에 의한 금액
                    pieceAmount = pieceQty * price;                       // 낱개에 의한 금액

                    totAmt = Math.Round(contBoxAmount + bowlAmount + pieceAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);  //반올림
                }
                else
                {
                    // Without box pricing or box quantities the amount is the order quantity times the unit price.
                    // Example: 7 × 1,250 = 8,750.
                    totAmt = Math.Round(orderQty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);  //반올림
                }

                // Splits the rounded amount into supply amount, VAT and total according to the
                // item's tax type and the customer's VAT type.
                FnPrice.GetAmtVatTot(totAmt, taxType, vatType, out supAmt, out vatAmt, out total);

                // isSpecial goes in and comes back through out. When it comes back true, the
                // return value is a replacement unit price; otherwise it is a discount amount. The
                // customer's dcrate and the current total are also passed in.
                var discnt = FnPrice.GetAllDiscount(GVar.Db, BizMode.BUY, _orderDate, custCode, productCode, (double)_dtRowCust["dcrate"],
                                                    orderQty, price, isSpecial, total, out isSpecial);
                // A special discount price replaces the unit price, and the amount is worked out
                // again from the plain quantity with no discount. Example: 7 × 1,100 = 7,700. Any
                // box-based total from above is dropped here.
                if (isSpecial)
                {
                    price = discnt;
                    dcAmt = 0d;
                    // 특별단가로 부가세, 합계 계산
                    totAmt = Math.Round(orderQty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    FnPrice.GetAmtVatTot(totAmt, taxType, vatType, out supAmt, out vatAmt, out total, dcAmt);
                    priceType = "할인단가";
                }
                else
                {
                    // With a nonzero discount, the amount is worked out again from quantity ×
                    // price and the discount is passed to the split. With a zero discount, the
                    // totals from the first GetAmtVatTot stay, including any box-based amount.
                    dcAmt = discnt;
                    if (dcAmt != 0) 
                    {
                        totAmt = Math.Round(orderQty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                        FnPrice.GetAmtVatTot(totAmt, taxType, vatType, out supAmt, out vatAmt, out total, dcAmt);
                    }
                }

                // The results are written only after every step has succeeded.
                Price = price;
                PriceType = priceType;
                if (GVar.ConfigDB.AddonBoxPrice)            // 개별 판매가 저장 AddonBoxPrice
                {
                    Box_Price = amount;
                }
                SupAmt = supAmt;
                VatAmt = vatAmt;
                DcAmt = dcAmt;
                Total = total;
                IsCalcFinished = true;

                return true;
            }
        }

        /// <summary>
        /// The form config is keyed by the runtime type name. m_dtTable is reset here, so the
        /// caller has to assign it after construction and before the content renders.
        /// </summary>
        public BomAutoOrderSaveWindow() : base()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dbObject_Product_Buy = new ProductBuyTable(GVar.Db);

            m_dtTable = null;
        }

        /// <summary>
        /// When the shared load check fails, the window closes before the grid is set up.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitSpread();
        }

        /// <summary>
        /// Sets ordqty and jqty to show OptQtyDecNum decimal places. The loop runs only for i = 1:
        /// a non-empty configured name becomes the header of user_define1, and an empty one leaves
        /// the default header.
        /// </summary>
        private void InitSpread()
        {
            // 그리드 설정
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL,
                MjDataGrid.CustomSummaryType.None);
            this.dataGrid1.SetColumnTypeNumber("ordqty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("jqty", GVar.ConfigDB.OptQtyDecNum);

            // 상품 추가 항목명칭 설정
            for (int i = 1; i <= 1; i++)
            {
                string name = GVar.ConfigDB.GetValue(string.Format("상품추가항목명칭_{0}", i), string.Empty);
                if (name != string.Empty)
                {
                    this.dataGrid1.Columns[string.Format("user_define{0}", i)].Header = name;
                }
            }
        }

        /// <summary>
        /// The table is bound only once rendering has finished, so the caller can set m_dtTable
        /// after construction. A null or empty table leaves the grid unbound.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                this.dataGrid1.ItemsSource = m_dtTable;
            }
        }

        /// <summary>
        /// Saves the form settings and the grid layout on every close, whether or not the orders
        /// were saved.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // 그리드 셋팅 저장
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Esc closes and F8 exports, but only with no modifier keys. PerformClick runs the
        /// button's own handler, so each key behaves exactly like its button.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void dataview1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {

        }

        private void dataview1_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// DialogResult is set only after both validation and export succeed, and setting it closes
        /// the dialog. Any failure returns early and keeps the window open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!this.IsValid())
            {
                return;
            }

            if (!ExportToBuyMain())
            {
                return;
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// The order date must be strictly after the last closing date, so a date equal to the
        /// closing date is rejected. Each grid row also needs a ccode; DBNull turns into an empty
        /// string, so it counts as missing, and the first such row's product name is shown.
        /// </summary>
        private bool IsValid()
        {
            if (this.dtpDate.DateTime.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(String.Format(Properties.Resources.Str04377, GVar.ConfigDB.LastClosingDate.ToString("yyyy-MM-dd")), "");
                return false;
            }

            DataTable dt = (DataTable)this.dataGrid1.ItemsSource;
            foreach (DataRow dr in dt.Rows)
            {
                object ccode = dr["ccode"];
                if (ccode == null || string.IsNullOrWhiteSpace(ccode.ToString()))
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str04375, dr["pname"].ToString()), "");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Enter in the purchase-customer column commits the edit and then reopens the editor on
        /// the current cell. Any exception along the way is swallowed, so the key press then does
        /// nothing.
        /// </summary>
        private void dataview1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.dataGrid1.CurrentColumn != null)
                {
                    if (this.dataGrid1.CurrentColumn.FieldName == "cust_buy_name")
                    {
                        try
                        {
                            string focusedValue = string.Empty;
                            string activeValue = string.Empty;
                            if (this.dataGrid1.GetFocusedValue() != null)
                            {
                                // 변경되지 않은 그리드의 값
                                focusedValue = this.dataGrid1.GetFocusedValue().ToString();
                            }
                            if (this.dataGrid1.View != null && this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
                            {
                                // 변경된 그리드의 값
                                activeValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
                            }

                            if (string.IsNullOrEmpty(focusedValue) && string.IsNullOrEmpty(activeValue) && this.dataGrid1.View != null && this.dataGrid1.View.ActiveEditor != null)
                            {
                                //값을 입력하지 않은 경우 ActiveEditor에서 공백 문자가 나타나지 않도록 공백 문자를 넣어 줌.
                                this.dataGrid1.View.ActiveEditor.EditValue = " ";
                            }

                            if (this.dataGrid1.View != null)
                            {
                                this.dataGrid1.View.CommitEditing();
                            }

                            this.dataGrid1.View.ShowEditor();
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                }
            }
        }

        // 구매처 자동입력
        private void GridColumn_CoName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The typed text seeds a customer search limited to purchase customers of the login
            // office, and new customers may be added. If a customer is picked, the row gets its
            // codes and name, product_buy is updated and focus moves down. If none is picked, the
            // editor closes. Exceptions are swallowed.
            try
            {
                CustomersFindWindow.Params p = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                p.IsAllowAddNew = true;
                p.Ocode = GVar.LoginUser.OfficeCode;
                p.BizMode = BizMode.BUY;
                p.IsAllowAddNew = true;   		// 발주편성에서안되는오류수정

                DataRow dr = TableBase.ShowFindWindow(new CustomersTable.DataFind(), p, Window.GetWindow(this));
                if (dr != null)
                {
                    DataRowView drv = e.Row as DataRowView;
                    if (drv != null)
                    {
                        if (drv.Row != null)
                        {
                            DataRow masterRow = ((DataRowView)e.Row).Row;

                            //Row.SetValue, SetCurrentValue 같이 쓰면 안됨.
                            masterRow["ccode"] = dr["code"];
                            // ccode is the internal code that the export groups by; the other two
                            // columns are for display.
                            masterRow["cust_buy_code"] = dr["code1"];
                            masterRow["cust_buy_name"] = dr["comp_name"];

                            // The active editor still holds the typed text, so it is overwritten
                            // with the company name to match the row.
                            if (this.dataGrid1.View.ActiveEditor != null)
                            {
                                this.dataGrid1.View.ActiveEditor.EditValue = dr["comp_name"];
                            }

                            //구매처에 값이 없으면, 자동 삽입
                            SaveCustBuyCode(masterRow["pcode"].ToString(), dr["code"].ToString());

                            // The product_buy change has already been written and is not undone if
                            // the window is later closed without saving. Focus then moves to the
                            // next row's customer cell with its editor open, ready for the next
                            // entry.
                            this.dataGrid1.View.MoveNextRow();
                            this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["cust_buy_name"];
                            this.dataGrid1.View.ShowEditor();  //이 코드 넣어야 에디터가 다시 나올 수 있음
                        }
                    }
                }
                else
                {
                    // No customer was chosen. When the check came from Enter, StayCurrentCell
                    // keeps the focus on this cell instead of moving on.
                    this.dataGrid1.View.HideEditor();

                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        #region 발주처 업데이트 - product_buy [취소 누르더라도 저장됨.]

        #region Proc> SaveCustBuyCode()
        /// <summary>
        /// 구매품목업데이트
        /// </summary>
        private bool SaveCustBuyCode(string _pcode, string _ccode)
        {
            // Makes the given customer the only main (main_yn = 1) purchase source for the
            // product. Example: product 100 has rows for customers 5 and 7, and 7 is chosen. Row 5
            // gets 0, row 7 gets 1, and the table is saved with Mutil_Update. If customer 9 is
            // chosen, both rows get 0 and a new row for 9 is added with 1. It returns false for
            // empty or non-numeric input, a null table or any exception.
            try
            {
                if (string.IsNullOrEmpty(_pcode) || string.IsNullOrEmpty(_ccode))
                {
                    return false;
                }

                int pcode;
                // Parsing to int means only digits are joined into the query below.
                if (!int.TryParse(_pcode, out pcode))
                {
                    return false;
                }

                bool isInsert = false;


                string qry = "SELECT * FROM product_buy WHERE pcode = " + pcode;
                DataTable dt = GVar.Db.GetDataTable(qry, true, false);
                if (dt == null)
                {
                    return false;
                }

                DataRow drBuy = null;
                if (dt.Rows.Count == 0)
                {
                    isInsert = true;
                }
                else
                {
                    // Every existing row is cleared first, so at most one row ends up marked main.
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr["ccode"].ToString() == _ccode)
                        {
                            drBuy = dr;
                        }
                        dr["main_yn"] = 0;
                    }
                }

                if (drBuy == null)
                {
                    // A new link row is created when the customer is not yet a source for this
                    // product, including when the product has no rows at all.
                    drBuy = dt.NewRow();
                    drBuy["ocode"] = GVar.LoginUser.OfficeCode;
                    drBuy["pcode"] = _pcode;
                    drBuy["ccode"] = _ccode;
                    drBuy["main_yn"] = 1;
                    drBuy["data_creator"] = GVar.LoginUser.UserCode;
                    dt.Rows.Add(drBuy);
                }
                else
                {
                    drBuy["main_yn"] = 1;
                }

                // An insert is used only when the product had no rows before; otherwise the whole
                // table, including any added row, goes through Mutil_Update.
                if (isInsert)
                {
                    m_dbObject_Product_Buy.Mutil_Insert(dt);
                }
                else
                {
                    m_dbObject_Product_Buy.Mutil_Update(dt);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #endregion 발주처 업데이트

        /// <summary>
        /// Builds a list of distinct ccode values and skips empty or non-numeric ones. For each
        /// customer it loads the customer's pricing row, inserts one master and then inserts a
        /// detail for each of that customer's items with a nonzero quantity. The first failure
        /// returns false at once; masters and details already inserted for earlier customers stay.
        /// </summary>
        private bool ExportToBuyMain()
        {
            DataRow drCust = null;
            StringBuilder qry = new StringBuilder();
            TableBase dbBuyMst = new SaleOrderMstTable(GVar.Db, BizMode.BUY);
            TableBase dbBuyDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            DataTable dtBuyMst = GVar.Db.GetEmptyDataTable(dbBuyMst.TableName);    //SaleOrderMstTable 
            DataTable dtBuyDet = GVar.Db.GetEmptyDataTable(dbBuyDet.TableName);        //SaleOrderDetTable 
            DataRow drBuyMst = null, drBuyDet; //SaleOrderMstTable, SaleOrderDetTable

            int midx;

            var p = new ProgressDialog();
            p.Show(this.Owner, Properties.Resources.Str04353, this.m_dtTable.Rows.Count);

            var v = new DataView(m_dtTable);
            // ToTable(true, ...) yields one row for each distinct ccode value.
            foreach (DataRow _dr in v.ToTable(true, "ccode").Rows)
            {
                string ccode = _dr["ccode"].ToString();
                if (string.IsNullOrEmpty(ccode))
                {
                    continue;
                }

                int custCode;
                if (!int.TryParse(ccode, out custCode))
                {
                    continue;
                }

                #region Retrieve Cust Info
                // The previous customer's one-row table is disposed before the next one is loaded;
                // the last one is disposed after the loop.
                if (drCust != null)
                {
                    drCust.Table.Dispose();
                }
                qry.Clear();
                // buy_price_no and buy_dcrate are aliased to price_no and dcrate, the names
                // CalcBuyPrice reads.
                qry.Append("SELECT c.code, c.charge_code, c.vattype, c.buy_price_no AS price_no, c.buy_dcrate AS dcrate");
                qry.Append(" FROM customers c");
                qry.AppendFormat(" WHERE c.code = {0}", custCode);
                drCust = GVar.Db.GetDataRow(qry.ToString());
                #endregion 

                #region Create Buy Master
                drBuyMst = dbBuyMst.GetNewRow(dtBuyMst); // SaleOrderMstTable
                
                // The master is inserted right away, so its midx exists before any detail refers
                // to it. A result of -1 means it was rejected or the insert failed.
                midx = CreateBuyMaster(dbBuyMst, drBuyMst, drCust);
                if (midx == -1)
                {
                    return false;
                }
                #endregion 

                #region retrieve Order Details
                // Matches rows by the ccode's text, the same way the distinct list above was read.
                var lstItem = m_dtTable.AsEnumerable().Where(r => r["ccode"] != DBNull.Value && r["ccode"].ToString() == ccode).ToList();
                BuyOrderItem[] arrOrderItem = new BuyOrderItem[lstItem.Count];
                for (int i = 0; i < lstItem.Count; i++)
                {
                    DataRow r = lstItem[i];
                    BuyOrderItem item = new BuyOrderItem()
                        {
                            ProductCode = Convert.ToInt32(r["pcode"]),
                            ProductName = r["pname"].ToString(),
                            ProductNorm = r["pnorm"].ToString(),
                            Quantity = Convert.ToDouble(r["ordqty"]),
                            TaxType = (TaxType)Convert.ToSByte(r["tax_yn"]),
                            Remarks = string.Empty
                        };

                    // Prices are worked out for the current moment, not for the order date chosen
                    // in dtpDate.
                    if (!item.CalcBuyPrice(drCust, GVar.LoginUser.OfficeCode, DateTime.Now))
                    {
                        return false;
                    }

                    arrOrderItem[i] = item;
                }

                #endregion 

                #region create Buy Details
                foreach (BuyOrderItem item in arrOrderItem)
                {
                    // Items with zero quantity are still priced but get no detail row and no
                    // progress step.
                    if (item.Quantity != 0)
                    {
                        drBuyDet = dbBuyDet.GetNewRow(dtBuyDet); // SaleOrderDetTable
                        if (!CreateBuyDetail(drBuyMst, drBuyDet, dbBuyDet, item))
                        {
                            return false;
                        }
                        p.Increase();
                    }
                }
                // One more progress step is counted for each customer, after its details.
                p.Increase();
                #endregion 
            }
            p.Close();
            if (drCust != null)
            {
                drCust.Table.Dispose();
            }
            FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
            return true;
        }

        /// <summary>
        /// Fills the master from the two date pickers, the customer row, OfficeCode and Cname,
        /// marks it as an order export, validates it and inserts it. It returns the midx read from
        /// the row after InsertRow, or -1 after showing the validation message or when the insert
        /// fails.
        /// </summary>
        private int CreateBuyMaster(TableBase _dbBuyMst, DataRow _dtRowBuyMst, DataRow _dtRowCust)
        {
            _dtRowBuyMst["orddate"] = this.dtpDate.DateTime;
            _dtRowBuyMst["deliverydate"] = this.dtpDlivDate.DateTime;
            _dtRowBuyMst["ccode"] = _dtRowCust["code"];
            _dtRowBuyMst["ocode"] = OfficeCode;
            _dtRowBuyMst["remarks"] = "수주처 : " + this.Cname;
            // charge_code is unboxed straight to int, so a customer with no charge code throws
            // here.
            _dtRowBuyMst["charge_code"] = (int)_dtRowCust["charge_code"];
            _dtRowBuyMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowBuyMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowBuyMst["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbBuyMst.IsValidInput(SaveMode.ADDNEW, _dtRowBuyMst))
            {
                if (_dbBuyMst.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbBuyMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }

            if (!_dbBuyMst.InsertRow(_dtRowBuyMst, true))
            {
                return -1;
            }

            return (int)_dtRowBuyMst["midx"];
        }

        /// <summary>
        /// Copies the priced item into a detail row under the master's midx. It adds box_price only
        /// with AddonBoxPrice and sale_ord_ccode only with AddonAutoBuyOrder. It validates the row,
        /// inserts it with its master row and then flags the related sales order lines.
        /// </summary>
        private bool CreateBuyDetail(DataRow _dtRowMst, DataRow _dtRowDet, TableBase _dbBuyDet, BuyOrderItem _buyItem)
        {
            int midx = (int)_dtRowMst["midx"];

            _dtRowDet["midx"] = midx;
            _dtRowDet["pcode"] = _buyItem.ProductCode;
            _dtRowDet["pname"] = _buyItem.ProductName;
            _dtRowDet["pnorm"] = _buyItem.ProductNorm;
            _dtRowDet["qty"] = _buyItem.Quantity;
            _dtRowDet["price"] = _buyItem.Price;
            _dtRowDet["pricetype"] = _buyItem.PriceType;
            if (GVar.ConfigDB.AddonBoxPrice)                    // AddonBoxPrice
            _dtRowDet["box_price"] = _buyItem.Box_Price;
            _dtRowDet["sup_amt"] = _buyItem.SupAmt;
            _dtRowDet["vat"] = _buyItem.VatAmt;
            _dtRowDet["dc"] = _buyItem.DcAmt;
            _dtRowDet["tot_amt"] = _buyItem.Total;
            _dtRowDet["tax_type"] = _buyItem.TaxType;
            _dtRowDet["box_qty"] = _buyItem.BoxQty;
            _dtRowDet["bowl_qty"] = _buyItem.BowlQty;
            _dtRowDet["pce_qty"] = _buyItem.PieceQty;
            _dtRowDet["remarks"] = _buyItem.Remarks;
            _dtRowDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // 낱개 수량 저장
            if (_buyItem.unit_det == null)
            {
                _dtRowDet["unit_det"] = "";
            }
            else
            {
                _dtRowDet["unit_det"] = _buyItem.unit_det;
            }

            if (GVar.ConfigDB.AddonAutoBuyOrder)        // 지점자동발주
            {
                if (_buyItem.Sale_Ord_Ccode == 0)
                {
                    _dtRowDet["sale_ord_ccode"] = DBNull.Value;
                }
                else
                {
                    _dtRowDet["sale_ord_ccode"] = _buyItem.Sale_Ord_Ccode;
                }
            }

            if (!_dbBuyDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet))
            {
                if (_dbBuyDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(_dbBuyDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            if (!_dbBuyDet.InsertRow(_dtRowDet, _dtRowMst, true, false))
            {
                return false;
            }

            // Every line in m_ordTable with the same product code is flagged, whatever customer
            // the line belongs to.
            if (m_ordTable != null && m_ordTable.Rows.Count > 0)
            {
                DataRow[] drProd = m_ordTable.Select(String.Format("pcode = {0}", _buyItem.ProductCode));
                string sql = string.Empty;
                foreach (DataRow dr in drProd)
                {
                    int midx1 = (int)dr["midx"];
                    int seq = (int)dr["seq"];
                    sql = string.Format("SELECT bom_order_yn FROM sale_ord_d WHERE midx = {0} AND seq = {1}", midx1, seq);

                    // The current flag is read first, so the update runs only when the flag is not
                    // already set.
                    if (!Convert.ToBoolean(GVar.Db.ExecuteScalar(sql, false)))
                    {
                        sql = string.Format("UPDATE sale_ord_d SET bom_order_yn = 1 WHERE midx = {0} AND seq = {1}", midx1, seq);
                        GVar.Db.ExecuteNonQuery(sql);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Enter in the quantity column moves to the next row and selects it. A one-shot 100 ms
        /// DispatcherTimer then opens the editor and focuses it once the grid has finished moving
        /// focus. The timer stops itself on its first tick.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (this.dataGrid1.CurrentColumn != null)
                {
                    if (this.dataGrid1.CurrentColumn.FieldName == "ordqty")
                    {
                        e.Handled = true;
                        this.dataGrid1.View.MoveNextRow();
                        this.dataGrid1.SelectedItem = this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle);
                        var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
                        timer.Tick += (sender2, args) =>
                            {
                                timer.Stop();
                                if (this.dataGrid1.View.ActiveEditor == null)
                                {
                                    this.dataGrid1.View.ShowEditor(true);
                                }
                                var editor = this.dataGrid1.View.ActiveEditor;
                                if (editor != null)
                                {
                                    editor.Focus();
                                }
                            };
                        timer.Start();
                    }
                }
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Sorting is cleared before the export, so the file follows the table's own row order.
            this.dataGrid1.SortInfo.ClearSorting();
            GMod.ExportToExcel(this.dataGrid1);
        }
    }
}
