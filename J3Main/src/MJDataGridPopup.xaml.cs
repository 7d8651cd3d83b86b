/*
 * A popup that takes a quantity, and in sale modes a price, for the single item in m_sPcode, then
 * acts on it by BizMode. In BUY mode, OK writes a new purchase master row and one detail row
 * straight to the database. In SALE and BOTH modes, OK passes the item to the open SaleSaveUC
 * panel instead. The constructor stores the codes and sets the title, MJDataGridPopup_Loaded hides
 * controls for the mode, and MJDataGridPopup_Rendered prefills the price for non-BUY modes. In BUY
 * mode the master insert comes first, GetQtyPrice then fills quantities and amounts into the
 * product row, and the detail row is copied from that row and linked to the master's midx.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;

namespace J3Main
{
    /// <summary>
    /// MJDataGridPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    internal partial class MJDataGridPopup : Window
    {
        /// <summary>
        /// The BUY path converts this with GMod.ConvertToInt, but the sale paths use int.Parse, so
        /// there it must hold only digits.
        /// </summary>
        String m_sPcode;
        /// <summary>
        /// Defaults to "" from the constructor and is used only by the BUY path, for the product
        /// query and the master row's ccode; the sale paths take the customer from
        /// SaleSaveUC.fbCustomer instead.
        /// </summary>
        String m_sCcode;
        BizMode m_bizMode;

        public string m_sCustBuycode = string.Empty; //거래처CODE에 따라 구매관리코드 정보를 보여줌

        /// <summary>
        /// Only BUY and BOTH get a title here; SALE keeps whatever lblTitle holds after
        /// InitializeComponent.
        /// </summary>
        public MJDataGridPopup(String _sPcode, BizMode _bizMode, String _sCCode = "")
        {
            // Must run before lblTitle is touched, because InitializeComponent creates the named
            // controls.
            InitializeComponent();

            m_sPcode = _sPcode;
            m_bizMode = _bizMode;
            m_sCcode = _sCCode;

            // Biz모드에 맞게..
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    this.lblTitle.Content = Properties.Resources.Str05528;
                    break;

                case BizMode.BOTH:
                    this.lblTitle.Content = Properties.Resources.Str05527;
                    break;
            }
        }

        /// <summary>
        /// Early returns that call Close are for conditions the user can't fix in this dialog;
        /// returns without Close leave it open so the user can correct and retry. DialogResult is
        /// set to true only when no return fires.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The dialog has no field that could supply the item, so it closes instead of waiting.
            if (m_sPcode.Equals(string.Empty))
            {
                MessageBox.Show(Properties.Resources.Str05526);
                this.Close();
                return;
            }

            // 수량 입력 체크
            if (txtQty.Text.ToString().Equals(string.Empty))
            {
                // Only an empty quantity is stopped here; any other text goes on to numeric
                // conversion.
                MessageBox.Show(Properties.Resources.Str05529);
                return;
            }

            // BUY mode saves the purchase itself rather than handing it to a sale panel.
            if (m_bizMode == BizMode.BUY)
            {
                //maxdata조건생성 : 해당제품의 창고코드 FIND : 디폴트창고코드
                String scode = GVar.Db.GetMaxData("product_loadplace", "scode", "pcode = " + GMod.ConvertToInt(m_sPcode).ToString() + " and ocode = "+ GVar.LoginUser.OfficeCode.ToString(),false);
                if(scode == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05521);
                    return;
                }

                //정보가져오기.
                DataTable dtResult ;
                // The PC config picks the query source: the first flag wins; otherwise the second
                // flag chooses between the full and informal find windows. bool.Parse needs each
                // stored value to read "True" or "False".
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
                {
                    //코파스품목만 가져옴
                    ProductDalvazoFindWindow wnd = new ProductDalvazoFindWindow(
                        new ProductDalvazoFindWindow.Params(string.Empty)
                        {
                            Ccode = GMod.ConvertToInt(m_sCcode),
                            BizMode = m_bizMode,
                            Ocode = GVar.LoginUser.OfficeCode,
                            Scode = GMod.ConvertToInt(scode),
                            IsGetByBarCode = true,
                        });

                    // The window is built only to borrow its SELECT text and is closed without
                    // being shown; all three branches pass the same customer, mode, office and
                    // storage so the SELECT is built from the same inputs.
                    String sqlProduct = wnd.GetSqlSelect();
                    wnd.Close();

                    // Appends the filter on alias a, so the borrowed SQL must have no WHERE of its
                    // own; later steps read Rows[0], so the query must return a row.
                    sqlProduct += string.Format(" WHERE a.code = {0}", GMod.ConvertToInt(m_sPcode));
                    dtResult = GVar.Db.GetDataTable(sqlProduct, true, false);
                }
                else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductFindWindow wnd = new ProductFindWindow(
                        new ProductFindWindow.Params(string.Empty)
                        {
                            Ccode = GMod.ConvertToInt(m_sCcode),
                            BizMode = m_bizMode,
                            Ocode = GVar.LoginUser.OfficeCode,
                            Scode = GMod.ConvertToInt(scode),
                            IsGetByBarCode = true,
                        });

                    String sqlProduct = wnd.GetSqlSelect();
                    wnd.Close();

                    sqlProduct += string.Format(" WHERE a.code = {0}", GMod.ConvertToInt(m_sPcode));
                    dtResult = GVar.Db.GetDataTable(sqlProduct, true, false);
                }
                else
                {
                    ProductInformalFindWindow wnd = new ProductInformalFindWindow(
                        new ProductInformalFindWindow.Params(string.Empty)
                        {
                            Ccode = GMod.ConvertToInt(m_sCcode),
                            BizMode = m_bizMode,
                            Ocode = GVar.LoginUser.OfficeCode,
                            Scode = GMod.ConvertToInt(scode),
                            IsGetByBarCode = true,
                        });

                    String sqlProduct = wnd.GetSqlSelect();
                    wnd.Close();

                    sqlProduct += string.Format(" WHERE a.code = {0}", GMod.ConvertToInt(m_sPcode));
                    dtResult = GVar.Db.GetDataTable(sqlProduct, true, false);
                }

                //추가 col들
                var col = new DataColumn("qty", typeof(Double));
                // Default 0 keeps these cells from being DBNull before GetQtyPrice overwrites
                // them. box_qty is not added here, so it must already come from the SELECT.
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);

                col = new DataColumn("bowl_qty", typeof(Double));
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);

                col = new DataColumn("pce_qty", typeof(Double));
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);

                col = new DataColumn("price", typeof(Double));
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);

                col = new DataColumn("sup_amt", typeof(Double));
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);

                col = new DataColumn("vat", typeof(Double));
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);

                col = new DataColumn("dc", typeof(Double));
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);

                col = new DataColumn("tot_amt", typeof(Double));
                col.DefaultValue = 0;
                dtResult.Columns.Add(col);


                // Both tables are built in BUY mode; the empty DataTables give GetNewRow the
                // schema for the new rows.
                DbObject.TableBase tableBuyM = new DbObject.SaleMstTable(GVar.Db, BizMode.BUY);
                DbObject.TableBase tableBuyD = new DbObject.SaleDetTable(GVar.Db, BizMode.BUY);

                DataTable dtBuyMst = GVar.Db.GetEmptyDataTable(tableBuyM.TableName);
                DataTable dtBuyDet = GVar.Db.GetEmptyDataTable(tableBuyD.TableName);

                //마스터 입력
                DataRow rowM = tableBuyM.GetNewRow(dtBuyMst);
                // The deal date is the moment OK is pressed, not a date chosen in the dialog.
                rowM["dealdate"] = DateTime.Now;
                rowM["ccode"] = GMod.ConvertToInt(m_sCcode.ToString());
                rowM["ocode"] = GVar.LoginUser.OfficeCode;
                rowM["data_creator"] = GVar.LoginUser.UserCode;
                rowM["data_updater"] = GVar.LoginUser.UserCode;

                // The master must exist before the detail, whose midx is copied from rowM below;
                // if it fails, nothing else is written and the window stays open.
                if (!tableBuyM.InsertRow(rowM,true))
                {
                    MessageBox.Show(Properties.Resources.Str05522);
                    return;
                }

                // 수량, 가격, 부가세, 합계 계산
                GetQtyPrice(dtResult, GMod.ConvertToInt(m_sPcode), GMod.ConvertToInt(m_sCcode), GVar.LoginUser.OfficeCode);

                //디테일 저장
                DataRow rowD = tableBuyD.GetNewRow(dtBuyDet);
                // Ties the detail to the master just inserted.
                rowD["midx"] = rowM["midx"];
                rowD["pcode"] = GMod.ConvertToInt(m_sPcode);
                // Name, norm, tax_yn and remarks come from the product SELECT; tax_yn is stored as
                // tax_type.
                rowD["pname"] = dtResult.Rows[0]["name"].ToString();
                rowD["pnorm"] = dtResult.Rows[0]["norm"].ToString();

                // These values were written into dtResult by GetQtyPrice just above, so that call
                // must come first.
                rowD["qty"] = dtResult.Rows[0]["qty"];
                rowD["price"] = dtResult.Rows[0]["price"];
                rowD["sup_amt"] = dtResult.Rows[0]["sup_amt"];
                rowD["vat"] = dtResult.Rows[0]["vat"];
                rowD["dc"] = dtResult.Rows[0]["dc"];
                rowD["tot_amt"] = dtResult.Rows[0]["tot_amt"];
                rowD["tax_type"] = dtResult.Rows[0]["tax_yn"];

                rowD["box_qty"] = dtResult.Rows[0]["box_qty"];
                rowD["bowl_qty"] = dtResult.Rows[0]["bowl_qty"];
                rowD["pce_qty"] = dtResult.Rows[0]["pce_qty"];

                rowD["remarks"] = dtResult.Rows[0]["remarks"];
                rowD["scode"] = GMod.ConvertToInt(scode);

                rowD["data_creator"] = GVar.LoginUser.UserCode;
                rowD["data_updater"] = GVar.LoginUser.UserCode;

                // A failure here shows the same message as a master failure and keeps the window
                // open.
                if (!tableBuyD.InsertRow(rowD, rowM, true, false))//인터페이스만 false
                {
                    MessageBox.Show(Properties.Resources.Str05522);
                    return;
                }
            }
            else if (m_bizMode == BizMode.SALE)
            {
                SaleSaveUC m_Sale = null;
                // The sale panel is looked up by its tag each time; null means it isn't open, and
                // the popup closes.
                m_Sale = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE", false) as SaleSaveUC;
                if (m_Sale == null)
                {
                    MessageBox.Show(Properties.Resources.Str05523);
                    this.Close();
                    return;
                }

                // An empty customer code on the sale panel also closes the popup.
                if (m_Sale.fbCustomer.Code == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05524);
                    this.Close();
                    return;
                }

                // With no price typed, the overload without a price is used; otherwise the typed
                // price is passed. SALE passes false as the third argument.
                if (this.txtPrice.Text == "")
                {
                    m_Sale.InuptProduct_Popup(int.Parse(m_sPcode), GMod.ConvertToDouble(txtQty.Text), false);
                }
                else
                {
                    m_Sale.InuptProduct_Popup(int.Parse(m_sPcode), GMod.ConvertToDouble(txtQty.Text), false, GMod.ConvertToDouble(txtPrice.Text));
                }
            }
            else //BIZMODE.BOTH
            {
                // Same checks and calls as SALE, except the third argument to InuptProduct_Popup
                // is true.
                SaleSaveUC m_Sale = null;
                m_Sale = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE", false) as SaleSaveUC;
                if (m_Sale == null)
                {
                    MessageBox.Show(Properties.Resources.Str05523);
                    this.Close();
                    return;
                }

                if (m_Sale.fbCustomer.Code == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05524);
                    this.Close();
                    return;
                }

                if (this.txtPrice.Text == "")
                {
                    m_Sale.InuptProduct_Popup(int.Parse(m_sPcode), GMod.ConvertToDouble(txtQty.Text), true);
                }
                else
                {
                    m_Sale.InuptProduct_Popup(int.Parse(m_sPcode), GMod.ConvertToDouble(txtQty.Text), true, GMod.ConvertToDouble(txtPrice.Text));
                }
            }

            // Setting DialogResult on a window shown with ShowDialog closes it and returns true to
            // the caller.
            this.DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog and returns false to ShowDialog.
            this.DialogResult = false;
        }

        /// <summary>
        /// In BUY mode the price row is hidden, because GetQtyPrice works out the price. In every
        /// other mode the OK and Close buttons are hidden.
        /// </summary>
        private void MJDataGridPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // Biz모드에 맞게..
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    this.spPrice.Visibility = Visibility.Hidden;
                    break;

                default:
                    this.btnClose.Visibility = Visibility.Hidden;
                    this.btnOK.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// For non-BUY modes, runs the same panel and customer checks as OK before reading prices,
        /// closing the popup on either failure.
        /// </summary>
        private void MJDataGridPopup_Rendered(object sender, EventArgs e)
        {
            if (m_bizMode != BizMode.BUY) 
            {
                SaleSaveUC m_Sale = null;
                m_Sale = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE", false) as SaleSaveUC;
                if (m_Sale == null)
                {
                    MessageBox.Show(Properties.Resources.Str05523);
                    this.Close();
                    return;
                }

                if (m_Sale.fbCustomer.Code == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05524);
                    this.Close();
                    return;
                }

                // A return of -1 means there is no special price for this item and customer at the
                // current time.
                double dblPrice = DbObject.FnPrice.GetSpecialPrice(GVar.Db, GMod.ConvertToInt(m_sPcode), 
                                                                GMod.ConvertToInt(m_Sale.fbCustomer.Code), 
                                                                BizMode.SALE, 
                                                                DateTime.Now, true);
                // The fallback reads saleprice from product_d for this office; an empty result
                // leaves txtPrice blank, which OK treats as no typed price.
                if (dblPrice == -1)
                {
                    //일반단가
                    this.txtPrice.Text = GVar.Db.GetMaxData("product_d", "saleprice", 
                                               string.Format("pcode={0} AND ocode = {1}", 
                                                GMod.ConvertToInt(m_sPcode), 
                                                GVar.LoginUser.OfficeCode)
                                                , false);
                }
                else
                {
                    //특별단가
                    this.txtPrice.Text = dblPrice.ToString();
                }
            }
            // 총수탑입력.            
            this.txtQty.Focus();
        }

         /// <summary>
         /// Computes quantity breakdown, unit price, supply amount, VAT, discount and total for
         /// Rows[0] of dt and writes them back into that row.
         /// </summary>
         private void GetQtyPrice(DataTable dt, int _pcode, int _ccode, int _ocode)
         {
            // The quantity is read again from txtQty rather than passed in by the caller.
            double dblQty = GMod.ConvertToInt(txtQty.Text);
            // Direct (int) unboxing, so packqty and bowlpackqty must be non-null int columns in
            // the product row.
            int packqty = (int)dt.Rows[0]["packqty"];
            int bowlpackqty = (int)dt.Rows[0]["bowlpackqty"];

            // 계산후 세팅 ( 박스 / 씽 / 낱개 )
            double dblBoxQty, dblBowlQty, dblPceQty;
            // Splits the total quantity into box, bowl and piece counts from the two pack sizes.
            GMod.CalculateQtyToBox(dblQty, packqty, bowlpackqty, out dblBoxQty, out dblBowlQty, out dblPceQty);

            // 가격 체크?!
            double dblPirce = 0;
            bool bIsSpecial = false;
            SaleType saleType = SaleType.Normal;
            switch (saleType)
            {
                case SaleType.Normal:
                    // The buy, sale and base prices from the product row are passed to
                    // GetCustPrice, which returns the price to use for this customer and mode.
                    dblPirce = DbObject.FnPrice.GetCustPrice(GVar.Db, _pcode, _ccode, this.m_bizMode, _ocode,
                        DateTime.Now, -1, (Double)dt.Rows[0]["buyprice"], (Double)dt.Rows[0]["saleprice"], (Double)dt.Rows[0]["baseprice"], false, false, false);
                    // LastPriceKind is read right after GetCustPrice, which it is compared against
                    // to tell whether that price was special; the flag feeds the discount lookup.
                    bIsSpecial = DbObject.FnPrice.LastPriceKind == DbObject.FnPrice.PriceKind.SPECIAL;
                    break;

                default:
                    dblPirce = 0;
                    bIsSpecial = false;
                    break;
            }

            double dblSupplyAmt = 0;
            double dblVatAmt = 0;
            double dblTotAmt = 0;
            double dblDcAmt = 0;

            // A zero price skips all amount math, so supply, VAT, discount and total are all
            // written as 0.
            if (dblPirce != 0)
            {
                // 주어진 가격으로 할인율을 적용하여 VAT 계산을 해준다,
                TaxType taxType = (TaxType)Convert.ToSByte(dt.Rows[0]["tax_yn"]);
                // The customer's vattype sets how GetAmtVatTot splits the amount into supply and
                // VAT.
                TaxCalculateType taxCalcType = (TaxCalculateType)GMod.ConvertToInt(GVar.Db.GetMaxData("customers", "vattype", "code = " + _ccode.ToString(), false));

                // The line amount is qty × price rounded to OptAmtDecNum places, halves away from
                // zero: qty 3 at 1234.5 with 0 places gives 3703.5, which rounds to 3704.
                DbObject.FnPrice.GetAmtVatTot(Math.Round(dblQty * dblPirce, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                    taxType, taxCalcType, out dblSupplyAmt, out dblVatAmt, out dblTotAmt, 0, BizMode.BOTH);

                bool bDCByAmt;

                // The first-pass total feeds the discount lookup. The return value is either a
                // replacement unit price (bDCByAmt true) or a discount amount.
                double dblDcRate = DbObject.FnPrice.GetAllDiscount(GVar.Db, this.m_bizMode,
                                            DateTime.Now, _ccode,
                                            _pcode, 0, dblQty,
                                            dblPirce, bIsSpecial,
                                            dblTotAmt,
                                            out bDCByAmt, false);
                // When the result is a unit price, it replaces dblPirce and the amounts are
                // recomputed; dblDcAmt is still 0 at this point.
                if (bDCByAmt)
                {
                    dblPirce = dblDcRate;

                    //변경된 dblPrice로 재계산..
                    DbObject.FnPrice.GetAmtVatTot(Math.Round(dblQty * dblPirce, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                        taxType, taxCalcType, out dblSupplyAmt, out dblVatAmt, out dblTotAmt, dblDcAmt, BizMode.BOTH);
                }
                else
                {
                    // Otherwise it is a discount amount, which is passed to a second GetAmtVatTot
                    // run; when it is 0, the first-pass amounts stand.
                    dblDcAmt = dblDcRate;
                    if (dblDcAmt != 0)
                    {
                        // 1원 단위로 계산을 할경우, 할인적용 후 자료에서 오류가 발생해서 처리함. 20120507
                        DbObject.FnPrice.GetAmtVatTot(Math.Round(dblQty * dblPirce, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                            taxType, taxCalcType, out dblSupplyAmt, out dblVatAmt, out dblTotAmt, dblDcAmt, BizMode.BOTH);
                    }
                }
            }

            // Writes the results into the first row only; the box_qty column must already exist in
            // dt because it isn't among the columns added in btnOK_Click.
            dt.Rows[0]["qty"] = dblQty;
            dt.Rows[0]["box_qty"] = dblBoxQty;
            dt.Rows[0]["bowl_qty"] = dblBowlQty;
            dt.Rows[0]["pce_qty"] = dblPceQty;

            dt.Rows[0]["price"] = dblPirce;
            dt.Rows[0]["sup_amt"] = dblSupplyAmt;
            dt.Rows[0]["vat"] = dblVatAmt;
            dt.Rows[0]["dc"] = dblDcAmt;
            dt.Rows[0]["tot_amt"] = dblTotAmt;           
         }        
    }
}
