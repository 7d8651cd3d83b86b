/*
 * Records a product waste (disposal) entry from a WPF dialog. Saving writes a negative stock
 * adjustment row, then adjusts the current stock for the chosen product, office and storehouse. In
 * edit mode it only rewrites the remarks and waste types of an existing row. When the caller
 * supplies Params, the dialog runs in part-waste mode: it also scales the amounts of the
 * referenced sale or buy detail line and adds to the customer's balance. Product lookup fills pack
 * sizes, buy price and visibility of the box and bowl inputs, which validation, the total-quantity
 * display and the insert all read back. All inserts and updates for one save run inside a single
 * transaction opened by the save button.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using MjLib;
using MjLib.DB;

using J3Main.Modules;
using MjWpfControls;
using J3Main.BaseClasses;
using System.Data.SqlClient;
using System.Data.Odbc;
using J3Main.UserControls;
using J3Main.DbObject;
using System.ComponentModel;
using Newtonsoft.Json;
using J3Main.Properties;
using MjWpfForms;
using System.Net.Http;

namespace J3Main
{
    /// <summary>
    /// ProductWasteSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductWasteSaveWindow : Window
    {
        #region Params
        /// <summary>
        /// Values a caller passes in to open the dialog in part-waste mode; a non-null instance
        /// makes Window_Loaded prefill the inputs and set m_bPartWaste.
        /// </summary>
        public class Params : FindWindowParamsBase
        {
            public DateTime WasteDate { get; set; }
            public int Scode { get; set; }
            public string Sname { get; set; }
            public int Ccode { get; set; }
            public int Pcode { get; set; }
            public string Pname { get; set; }
            /// <summary>
            /// Qty is the full quantity of the referenced detail line; insertMaster divides by it
            /// to get the share of amounts that remains after the waste.
            /// </summary>
            public double Qty { get; set; }
            public double Price { get; set; }

            /// <summary>
            /// Sale_midx and Sale_seq, together with the product code, pick the single detail row
            /// that part-waste saving updates.
            /// </summary>
            public int Sale_midx { get; set; }
            public int Sale_seq { get; set; }


            /// <summary>
            /// Every value defaults to zero or empty, and WasteDate defaults to the current time.
            /// </summary>
            public Params(string _findText = "") : base(_findText) 
            {
                this.WasteDate = DateTime.Now;
                this.Scode = 0;
                this.Sname = "";
                this.Ccode = 0;
                this.Pcode = 0;
                this.Pname = "";
                this.Qty = 0;
                this.Price = 0;
                this.Sale_midx = 0;
                this.Sale_seq = 0;
            }
        }

        #endregion//Params

        /// <summary>
        /// Per-user settings for this form, keyed by the class name, with a suffix in BUY mode. The
        /// grid settings are derived from its ID.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public String m_sDealNum = String.Empty;
        public int m_iType = 0;
        public Params m_parms;
        public int m_iDealSeq = 0;
        /// <summary>
        /// Set when m_parms is supplied. Cleared after each continued save so that later entries
        /// only touch stock.
        /// </summary>
        public bool m_bPartWaste = false;
        /// <summary>
        /// Buy price taken from the selected product row. It is used as the save price when the
        /// user may not see buy prices.
        /// </summary>
        private double m_dBuyPrice = 0;

        public bool IsShowContinue { private get; set; }
        public SaveWindowDelegate CallerHandler { private get; set; }
        /// <summary>
        /// Primary key of a stock_edit row to edit; zero means a new entry is being registered.
        /// </summary>
        public int m_iEditNidx = 0;
        private bool bFreePassOut;
        private BizMode m_bizMode;
        /// <summary>
        /// Detail table updated in part-waste mode: buy_d for BUY, sale_d otherwise.
        /// </summary>
        private string m_detTable;
        /// <summary>
        /// Suffix of the customers balance column, giving cur_arrear for BUY or cur_recvbl
        /// otherwise.
        /// </summary>
        private string m_valType;

        public ProductWasteSaveWindow(BizMode _bizMode = BizMode.SALE)
        {
            InitializeComponent();

            m_bizMode = _bizMode;

            // Only BUY gets its own config key and table pair; every other BizMode value falls to
            // the sale settings.
            if (m_bizMode == BizMode.BUY)
            {
                m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + m_bizMode.ToString());
                m_detTable = "buy_d";
                m_valType = "arrear";
            }
            else
            {
                m_cfgForm = GMod.GetUserConfig(GetType().Name);
                m_detTable = "sale_d";
                m_valType = "recvbl";
            }

            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region Window Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load routine fails, the window closes before any input is
            // initialised.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close(); return;
            }
            //FindBox의 파인드창을 호출하기 전에 환경설정값(코파스상품검색창호출)을 먼저 읽어 온 후 수행
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params pParms = new ProductDalvazoFindWindow.Params(""); //코파스상품검색창을 호출
                this.fbProduct.Parms = pParms;
            }
            else
            {
                //환경설정에서 약식검색창을 호출하도록 설정함.
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductInformalFindWindow.Params pParms = new ProductInformalFindWindow.Params(""); //약식상품검색창을 호출
                    this.fbProduct.Parms = pParms;
                }
                else
                {
                    ProductFindWindow.Params pParms = new ProductFindWindow.Params(""); //품목검색창을 호출
                    this.fbProduct.Parms = pParms;
                }
            }

            // The saved flag is stored as the text of a bool?; any stored value other than "False"
            // leaves continuous saving checked.
            if (m_cfgForm.GetValue("chkContinueSave_Waste", false.ToString()) == false.ToString())
            {
                chkContinueSave.IsChecked = false;
            }
            else
            {
                chkContinueSave.IsChecked = true;
            }

            // Part-waste mode: the caller's values prefill the form, and the flag routes
            // insertMaster into the branch that also edits the detail line and customer balance.
            if (m_parms != null)
            {
                this.dtpTradeDate.SelectedDate = m_parms.WasteDate;
                this.fbStoreHouses.SetTextCode(m_parms.Scode, m_parms.Sname);
                this.fbProduct.SetTextCode(m_parms.Pcode, m_parms.Pname);
                this.txtPrice.Text = m_parms.Price.ToString();
                this.txtQty.Text = m_parms.Qty.ToString();

                m_bPartWaste = true;
            }

            // Decimal places of the numeric boxes follow the database configuration, matching the
            // digit trimming done in the TextChanged handlers.
            this.txtBoxQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            this.txtBowlQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            this.txtQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
            this.txtPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtTotQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;

            // Waste-type inputs, and editing an existing row, exist only when this add-on is
            // enabled. Without it a nonzero m_iEditNidx is ignored here and in btnSave_Click.
            if (GVar.ConfigDB.AddonForforeigner)
            {
                this.dpWasteType1.Visibility = Visibility.Visible;
                this.dpWasteType2.Visibility = Visibility.Visible;
                if (this.m_iEditNidx > 0) LoadEditData();
            }
        }

        /// <summary>
        /// Loads an existing waste row and shows it read-only except for remarks and waste types,
        /// the only fields updateMaster writes.
        /// </summary>
        private void LoadEditData()
        {
            // Column aliases norm, packqty, bowlpackqty and buyprice match the names
            // fbProduct_AfterFind reads, so this row can stand in for a product search result.
            string squery = "SELECT m.dealdate, m.pcode, m.scode, m.qty, m.remarks, m.waste_type1, m.waste_type2, p.name AS pname, p.norm AS norm, p.packqty, p.bowlpackqty, m.price AS buyprice, s.name AS sname";
            squery += " FROM stock_edit m";
            squery += " JOIN product_m p ON p.code = m.pcode";
            squery += " JOIN storehouses s ON s.code = m.scode";
            squery = squery + " WHERE m.nidx = " + this.m_iEditNidx.ToString();
            DataRow dr = GVar.Db.GetDataRow(squery);
            // With no matching row the dialog reports it and closes.
            if (dr == null)
            {
                MessageBox.Show("수정할 폐기 자료를 찾을 수 없습니다.");
                this.Close();
                return;
            }

            this.dtpTradeDate.SelectedDate = Convert.ToDateTime(dr["dealdate"]);
            
            this.fbStoreHouses.SetTextCode(dr["scode"].ToString(), dr["sname"].ToString());
            this.fbProduct.SetTextCode(dr["pcode"].ToString(), dr["pname"].ToString());
            // Handing the row through Tag makes fbProduct_AfterFind use it instead of a search
            // result; AfterFind clears Tag afterwards.
            this.fbProduct.Tag = dr;

            // Must run before the split below, because AfterFind resets the quantity boxes to "0"
            // and stores the pack sizes in the Tag values read next.
            fbProduct_AfterFind(fbProduct, true); //상품사이의 박스, 볼 ,낱개 수량과 단가를 표시해주기 위해서

            // Waste rows store a negative quantity, so the sign is flipped before splitting it
            // into boxes, bowls and loose units.
            double dRawQty = (-1) * GMod.ConvertToDouble(dr["qty"]);
            int iBoxQty = 0, iBowlQty = 0;
            if (this.txtBoxPack.Tag != null) iBoxQty = GMod.ConvertToInt(this.txtBoxPack.Tag);
            if (this.txtBowlPack.Tag != null) iBowlQty = GMod.ConvertToInt(this.txtBowlPack.Tag);

            // Whole boxes are taken first, then whole bowls from the remainder. Example: qty -27,
            // box pack 10, bowl pack 4 gives 27 → 2 boxes, remainder 7 → 1 bowl, 3 loose.
            if (iBoxQty > 0)
            {
                double dBoxQty = Math.Truncate(dRawQty / iBoxQty);
                dRawQty -= dBoxQty * iBoxQty;
                this.txtBoxQty.Text = dBoxQty.ToString();
            }
            if (iBowlQty > 0)
            {
                double dBowlQty = Math.Truncate(dRawQty / iBowlQty);
                dRawQty -= dBowlQty * iBowlQty;
                this.txtBowlQty.Text = dBowlQty.ToString();
            }
            this.txtQty.Text = dRawQty.ToString();

            // Strips the "폐기" prefix that insertMaster and updateMaster add, so saving again does
            // not double it.
            string sRemarks = dr["remarks"].ToString();
            if (sRemarks.StartsWith("폐기 - ")) {
                sRemarks = sRemarks.Substring("폐기 - ".Length);
            }
            else if (sRemarks == "폐기") {
                sRemarks = String.Empty;
            }
            this.txtRemark.Text = sRemarks;
            this.txtWasteType1.Text = dr["waste_type1"].ToString();
            this.txtWasteType2.Text = dr["waste_type2"].ToString();

            this.chkContinueSave.Visibility = Visibility.Hidden;

            // Date, storehouse, product, quantities and price are locked, since stock quantities
            // are not recalculated on edit.
            this.Title = "폐기수정";
            this.dtpTradeDate.IsEnabled = false;
            this.fbStoreHouses.IsEnabled = false;
            this.fbProduct.IsEnabled = false;
            this.txtBoxQty.IsEnabled = false;
            this.txtBowlQty.IsEnabled = false;
            this.txtQty.IsEnabled = false;
            this.txtPrice.IsEnabled = false;
        }
        
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as the save button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        #endregion//Window Events

        /// <summary>
        /// Validates, then either updates the edited row or inserts a new waste entry with its
        /// stock (and part-waste) changes in one transaction.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (IsValid()==false) return;

            // Edit path: only stock_edit text columns change, so no transaction is opened.
            if (GVar.ConfigDB.AddonForforeigner && this.m_iEditNidx > 0) {
                if (!updateMaster()) {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);

                this.DialogResult = true;
                return;
            }

            // 폐기 등록, 매출 수정, 잔액, 재고를 한 트랜잭션으로 저장 (중간에 실패하면 모두 취소)
            System.Data.Common.DbTransaction trans = GVar.Db.BeginTransaction();
            try
            {
                // insertMaster returns false when any statement affects no rows. Rolling back then
                // undoes the statements that already ran.
                if (!insertMaster())
                {
                    trans.Rollback();
                    MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                    // A failed save keeps the dialog open only when continuous saving is checked.
                    if (chkContinueSave.IsChecked == false)
                    {
                        this.Close();
                    }
                    return;
                }
                trans.Commit();
            }
            catch
            {
                // Any exception rolls back the whole save and is rethrown to the caller.
                trans.Rollback();
                throw;
            }
            MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);

            // Without continuous saving, a successful save closes the dialog with DialogResult
            // true.
            if (chkContinueSave.IsChecked == false)
            {
                this.DialogResult = true;
                return;
            }

            // Continuous saving keeps the date and storehouse but clears every product-specific
            // input, so the next entry starts from a fresh product search.
            fbProduct.ClearTextAndCode();
            this.txtPrice.Text = string.Empty;
            this.txtQty.Text = string.Empty;
            this.txtNorm.Text = string.Empty;
            this.m_dBuyPrice = 0;
            // Part-waste mode applies only to the first save. Later entries in the same dialog
            // only adjust stock.
            this.m_bPartWaste = false;
            this.dpPrice.Visibility = Visibility.Visible;
            this.dpPriceHide.Visibility = Visibility.Hidden;
            this.txtBoxQty.Text = string.Empty;
            this.txtBoxPack.Text = string.Empty;
            this.txtBoxPack.Tag = null;
            this.dpBoxQty.Visibility = Visibility.Hidden;
            this.txtBowlQty.Text = string.Empty;
            this.txtBowlPack.Text = string.Empty;
            this.txtBowlPack.Tag = null;
            this.dpBowlQty.Visibility = Visibility.Hidden;
            this.dpTotQty.Visibility = Visibility.Hidden;
            this.txtTotQty.Text = string.Empty;

            this.txtRemark.Text = string.Empty;
            this.txtWasteType1.Text = string.Empty;
            this.txtWasteType2.Text = string.Empty;

            this.fbProduct.Focus();            
        }

        /// <summary>
        /// Checks that a storehouse and product are chosen and that quantity and price are nonzero.
        /// Each failure shows its own message.
        /// </summary>
        private bool IsValid()
        {
            if(fbStoreHouses.Text == String.Empty)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04183);
                return false;
            } 
            if(fbProduct.Text == String.Empty)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04164);
                return false;
            }            
            //수량
            bool bQtyEmpty = false;
            // A zero or empty loose quantity is accepted only if a visible box or bowl input holds
            // a positive count, e.g. 0 loose with 2 boxes passes.
            if(txtQty.Text == string.Empty || GMod.ConvertToDouble(txtQty.Text) == 0)
            {
                if (GVar.IsBoxUse && dpBoxQty.Visibility == Visibility.Visible && txtBoxQty.Text != string.Empty && GMod.ConvertToDouble(txtBoxQty.Text) > 0)
                    bQtyEmpty = true;
                if (GVar.IsBowlUse && dpBowlQty.Visibility == Visibility.Visible && txtBowlQty.Text != string.Empty && GMod.ConvertToDouble(txtBowlQty.Text) > 0)
                    bQtyEmpty = true;

                if (bQtyEmpty == false)
                {
                    MessageBox.Show("수량이 입력되지 않았습니다.");
                    return false;
                }
            }
            // GetPriceValue is checked instead of the price box, because the box is hidden when
            // buy prices are not shown.
            if(GetPriceValue() == 0)
            {
                MessageBox.Show("단가가 입력되지 않았습니다.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the waste row, optionally updates the detail line and customer balance, and then
        /// inserts or updates current stock. It returns false as soon as any statement affects no
        /// rows.
        /// </summary>
        private bool insertMaster()
        {
            string sQuery = string.Empty;

            //총재고수
            double dTotQty = 0;
            int iBowlPack = 0;
            int iBoxPack = 0;
            // A pack size is passed only when that unit is enabled and has a positive count;
            // otherwise it stays 0 for the total calculation.
            if (GVar.IsBowlUse && GMod.ConvertToDouble(this.txtBowlQty.Text) > 0)
            {
                iBowlPack = GMod.ConvertToInt(this.txtBowlPack.Tag);
            }
            if (GVar.IsBoxUse && GMod.ConvertToDouble(this.txtBoxQty.Text) > 0)
            {
                iBoxPack = GMod.ConvertToInt(this.txtBoxPack.Tag);
            }
            GMod.CalculateBoxToQty(iBoxPack, iBowlPack, GMod.ConvertToDouble(this.txtBoxQty.Text), GMod.ConvertToDouble(this.txtBowlQty.Text), GMod.ConvertToDouble(this.txtQty.Text), out dTotQty);

            //재고 입력(-)
            sQuery = "INSERT INTO stock_edit (dealdate, pcode, ocode, scode, qty, price, remarks";
            // The column list and the value list both add the two waste-type columns under the
            // same condition, keeping them aligned.
            if (GVar.ConfigDB.AddonForforeigner) sQuery += ", waste_type1, waste_type2";
            sQuery +=", data_created, data_creator, data_updated, data_updater) VALUES (";
            sQuery = sQuery + "'" + this.dtpTradeDate.DateText + "'";
            sQuery = sQuery + ", " + this.fbProduct.Code;
            sQuery = sQuery + ", " + GVar.LoginUser.OfficeCodeStr;
            sQuery = sQuery + ", " + this.fbStoreHouses.Code;
            // The adjustment is stored as a negative quantity, which LoadEditData flips back.
            sQuery = sQuery + " , " + (-1 * dTotQty).ToString();
            sQuery = sQuery + ", " + this.GetPriceValue().ToString();
            // Remarks become "폐기" or "폐기 - " plus the user text, with backslashes and single
            // quotes doubled inside the literal.
            sQuery = sQuery + ", '폐기" + (string.IsNullOrEmpty(this.txtRemark.Text) ? "'" : " - " + this.txtRemark.Text.Replace("\\", "\\\\").Replace("'", "''") + "'");
            if (GVar.ConfigDB.AddonForforeigner) {
                sQuery = sQuery + ", '" + this.txtWasteType1.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                sQuery = sQuery + ", '" + this.txtWasteType2.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }
            sQuery += ", NOW()";
            sQuery = sQuery + ", " + GVar.LoginUser.UserCode.ToString();
            sQuery += ", NOW()";
            sQuery = sQuery + ", " + GVar.LoginUser.UserCode.ToString();
            sQuery += ")";

            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
            {
                return false;
            }

            string oCurQty = string.Empty;
            // The count of matching stock_current rows decides below whether a new row is inserted
            // or the existing one updated.
            oCurQty = GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM stock_current WHERE pcode = " + this.fbProduct.Code + " AND ocode = " + GVar.LoginUser.OfficeCodeStr + " AND scode = " + this.fbStoreHouses.Code);

            if (this.m_bPartWaste)
            {
                sQuery = "";
                sQuery = " UPDATE " + this.m_detTable;
                sQuery = sQuery + " SET qty = qty + " + GMod.ConvertToDouble(this.txtQty.Text).ToString();
                // Each amount and unit count is multiplied by the share left after the waste.
                // Example: line qty 10, waste 3 gives (10-3)/10 = 0.7, so sup_amt 1000 becomes
                // 700, rounded to OptAmtDecNum places.
                sQuery = sQuery + ", sup_amt = ROUND(sup_amt * " + Convert.ToDouble((this.m_parms.Qty - GMod.ConvertToDouble(this.txtQty.Text)) / this.m_parms.Qty).ToString() + ", " + GVar.ConfigDB.OptAmtDecNum.ToString() + ")";
                sQuery = sQuery + ", vat = ROUND(vat * " + Convert.ToDouble((this.m_parms.Qty - GMod.ConvertToDouble(this.txtQty.Text)) / this.m_parms.Qty).ToString() + ", " + GVar.ConfigDB.OptAmtDecNum.ToString() + ")";
                sQuery = sQuery + ", dc = ROUND(dc * " + Convert.ToDouble((this.m_parms.Qty - GMod.ConvertToDouble(this.txtQty.Text)) / this.m_parms.Qty).ToString() + ", " + GVar.ConfigDB.OptAmtDecNum.ToString() + ")";
                sQuery = sQuery + ", tot_amt = ROUND(tot_amt * " + Convert.ToDouble((this.m_parms.Qty - GMod.ConvertToDouble(this.txtQty.Text)) / this.m_parms.Qty).ToString() + ", " + GVar.ConfigDB.OptAmtDecNum.ToString() + ")";
                // Box and piece counts are rounded with the quantity decimal setting instead of
                // the amount one.
                sQuery = sQuery + ", box_qty = ROUND(box_qty * " + Convert.ToDouble((this.m_parms.Qty - GMod.ConvertToDouble(this.txtQty.Text)) / this.m_parms.Qty).ToString() + ", " + GVar.ConfigDB.OptQtyDecNum.ToString() + ")";
                sQuery = sQuery + ", pce_qty = ROUND(pce_qty * " + Convert.ToDouble((this.m_parms.Qty - GMod.ConvertToDouble(this.txtQty.Text)) / this.m_parms.Qty).ToString() + ", " + GVar.ConfigDB.OptQtyDecNum.ToString() + ")";
                
                sQuery = sQuery + ", data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                sQuery = sQuery + " WHERE pcode = " + this.fbProduct.Code;
                sQuery = sQuery + " AND midx = " + this.m_parms.Sale_midx.ToString();
                sQuery = sQuery + " AND seq = " + this.m_parms.Sale_seq.ToString();
                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                {
                    return false;
                }

                sQuery = "";
                sQuery = " UPDATE customers";
                // Adds price times waste quantity, rounded away from zero, to the cur_recvbl or
                // cur_arrear column. Example: price 1500, qty 3 adds 4500.
                sQuery = sQuery + " SET cur_" + m_valType + " = cur_" + m_valType + " +" + Math.Round(this.m_parms.Price * GMod.ConvertToDouble(this.txtQty.Text), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString();
                sQuery = sQuery + ", data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                sQuery = sQuery + " WHERE code = " + this.m_parms.Ccode.ToString();
                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                {
                    return false;
                }

                //환경설정 - 사무실별 매출처잔액관리
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    // The office is read from the referenced master row, not the login user, so
                    // the per-office balance matches the original document.
                    int iOcode = SaleMstTable.GetOcode(GVar.Db, m_bizMode, this.m_parms.Sale_midx);
                    //사무실별 매출처잔액 테이블 업데이트
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, this.m_parms.Ccode, iOcode, m_valType, Math.Round(this.m_parms.Price * GMod.ConvertToDouble(this.txtQty.Text), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero));
                }
                
                // COUNT(*) comes back as text and is converted here. Zero means no stock row
                // exists yet for this product, office and storehouse.
                if (Convert.ToInt32(oCurQty) <= 0)
                {
                    sQuery = "";
                    sQuery = "INSERT INTO stock_current (pcode, ocode, scode, qty, data_updated) VALUES (";
                    sQuery = sQuery + this.fbProduct.Code + ", ";
                    sQuery = sQuery + GVar.LoginUser.OfficeCodeStr + ", ";
                    sQuery = sQuery + this.fbStoreHouses.Code + ", ";
                    sQuery = sQuery + (-2 * GMod.ConvertToDouble(this.txtQty.Text)).ToString() + ", '";
                    sQuery = sQuery + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    sQuery = sQuery + ")";
                    if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                    {
                        return false;
                    }
                }
                else
                {
                    sQuery = "";
                    sQuery = " UPDATE stock_current";
                    sQuery = sQuery + " SET qty = qty +" + (-2 * GMod.ConvertToDouble(this.txtQty.Text)).ToString();
                    sQuery = sQuery + ", data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    sQuery = sQuery + " WHERE pcode = " + this.fbProduct.Code;
                    sQuery = sQuery + " AND ocode = " + GVar.LoginUser.OfficeCodeStr;
                    sQuery = sQuery + " AND scode = " + this.fbStoreHouses.Code;
                    if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Normal waste: current stock drops by the total quantity, counting boxes and
                // bowls converted to loose units.
                if (Convert.ToInt32(oCurQty) <= 0)
                {
                    sQuery = "";
                    sQuery = "INSERT INTO stock_current (pcode, ocode, scode, qty, data_updated) VALUES (";
                    sQuery = sQuery + this.fbProduct.Code + ", ";
                    sQuery = sQuery + GVar.LoginUser.OfficeCodeStr + ", ";
                    sQuery = sQuery + this.fbStoreHouses.Code + ", ";
                    sQuery = sQuery + (-1 * dTotQty).ToString() + ", '";
                    sQuery = sQuery + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    sQuery = sQuery + ")";
                    if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                    {
                        return false;
                    }
                }
                else
                {
                    sQuery = "";
                    sQuery = " UPDATE stock_current";
                    sQuery = sQuery + " SET qty = qty +" + (-1 * dTotQty).ToString();
                    sQuery = sQuery + ", data_updated = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    sQuery = sQuery + " WHERE pcode = " + this.fbProduct.Code;
                    sQuery = sQuery + " AND ocode = " + GVar.LoginUser.OfficeCodeStr;
                    sQuery = sQuery + " AND scode = " + this.fbStoreHouses.Code;
                    if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Rewrites only remarks, waste types and update stamps of the edited row. It returns false
        /// when no row matched m_iEditNidx.
        /// </summary>
        private bool updateMaster()
        {
            string sQuery = "UPDATE stock_edit SET";
            // Remark text gets the same "폐기" prefix as on insert, so LoadEditData can strip it
            // when the row is opened again.
            sQuery = sQuery + " remarks = '폐기" + (string.IsNullOrEmpty(this.txtRemark.Text) ? "'" : " - " + this.txtRemark.Text.Replace("'", "''") + "'");
            sQuery = sQuery + ", waste_type1 = '" + this.txtWasteType1.Text.Replace("'", "''") + "'";
            sQuery = sQuery + ", waste_type2 = '" + this.txtWasteType2.Text.Replace("'", "''") + "'";
            sQuery += ", data_updated = NOW()";
            sQuery = sQuery + ", data_updater = " + GVar.LoginUser.UserCode.ToString();
            sQuery = sQuery + " WHERE nidx = " + this.m_iEditNidx.ToString();

            if (GVar.Db.ExecuteNonQuery(sQuery) <= 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Persists the checkbox state per user under the key Window_Loaded reads.
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkContinueSave_Waste", chkContinueSave.IsChecked.ToString());
        }

        /// <summary>
        /// One-based substring: Mid("ABCDE", 2, 3) gives "BCD". A length past the end returns the
        /// rest of the string. A start more than one past the end returns "".
        /// </summary>
        public string Mid(string sString, int nStart, int nLength)
        {
            nStart -= 1;

            if (nStart <= sString.Length)
            {
                if ((nStart + nLength) <= sString.Length)
                {
                    return sString.Substring(nStart, nLength);
                }
                else
                {
                    return sString.Substring(nStart);
                }
            }
            else
            {
                return "";
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles text changes of the numeric quantity boxes. It blocks entry before a product is
        /// chosen, trims extra decimals and refreshes the total.
        /// </summary>
        private void txtQty_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sValue = string.Empty;
            string sValues = string.Empty;

            MjNumericBox txtSender = sender as MjNumericBox;
            if (txtSender == null) return;

            // Entering a positive quantity with no product selected shows a message and resets the
            // box to "0".
            if (GMod.ConvertToDouble(txtSender.Text) > 0 && string.Empty == fbProduct.Code)
            {
                MessageBox.Show("상품을 먼저 선택 후 수량을 입력해주세요.");

                txtSender.Text = "0";
                return;
            }

            sValue = txtSender.Text;

            if (sValue.Contains(".")) sValues = sValue.Split('.')[1];
            else sValues = "";

            // Removes the last typed character when the fraction has more digits than
            // OptQtyDecNum. Example: 2 places and "1.234" becomes "1.23", with the caret moved to
            // the end.
            if (!string.IsNullOrEmpty(sValues) && GVar.ConfigDB.OptQtyDecNum < sValues.Length)
            {
                txtSender.Text = sValue.Substring(0, sValue.Length - 1);
                txtSender.Select(txtSender.Text.Length, 0);
            }

            // TextChanged can fire while the XAML is still loading, before the other boxes are
            // assigned, so all of them are checked first.
            if (this.txtBoxQty != null && this.txtBowlQty != null && this.txtQty != null && this.txtBoxPack != null && this.txtBowlPack != null && txtTotQty != null)
            {
                // Total = boxes × box pack + bowls × bowl pack + loose. Example: 2×10 + 1×4 + 3 =
                // 27.
                this.txtTotQty.Text = (GMod.ConvertToDouble(this.txtBoxQty.Text) * GMod.ConvertToDouble(this.txtBoxPack.Tag) + GMod.ConvertToDouble(this.txtBowlQty.Text) * GMod.ConvertToDouble(this.txtBowlPack.Tag) + GMod.ConvertToDouble(this.txtQty.Text)).ToString();
            }
        }

        /// <summary>
        /// Users not allowed to see buy prices save with the product's stored buy price; everyone
        /// else saves what is typed.
        /// </summary>
        private double GetPriceValue()
        {
            if (!GVar.Auth.IsShowBuyPrice)
                return this.m_dBuyPrice;

            return GMod.ConvertToDouble(this.txtPrice.Text);
        }

        /// <summary>
        /// Trims a price to OptPriceDecNum decimal places by dropping the last typed character, as
        /// the quantity handler does.
        /// </summary>
        private void txtPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sValue = string.Empty;
            string sValues = string.Empty;

            sValue = txtPrice.Text;

            if (sValue.Contains(".")) sValues = sValue.Split('.')[1];
            else sValues = "";

            if (!string.IsNullOrEmpty(sValues) && GVar.ConfigDB.OptPriceDecNum < sValues.Length)
            {
                txtPrice.Text = sValue.Substring(0, sValue.Length - 1);
                txtPrice.Select(txtPrice.Text.Length, 0);
            }
        }

        /// <summary>
        /// Runs after a product search, or is called directly by LoadEditData with a row in Tag. It
        /// loads norm, price and pack sizes and resets all quantity inputs.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            if (fbProduct.Code == string.Empty)
                return;

            DataRow drProduct = fbProduct.Tag as DataRow;
            if (drProduct == null)
                drProduct = fbProduct.ResultDataRow;

            if (drProduct == null)
                return;
            // Tag is cleared so a later search uses its own result instead of a stale edit row.
            fbProduct.Tag = null;
            this.txtNorm.Text = drProduct["norm"].ToString();
            this.m_dBuyPrice = GMod.ConvertToDouble(drProduct["buyprice"]);
            // The price panel and its hidden counterpart swap by permission. The typed price is
            // filled only when it will be used.
            if (GVar.Auth.IsShowBuyPrice)
            {
                this.dpPrice.Visibility = Visibility.Visible;
                this.dpPriceHide.Visibility = Visibility.Hidden;
                this.txtPrice.Text = m_dBuyPrice.ToString();
            }
            else
            {
                this.dpPrice.Visibility = Visibility.Hidden;
                this.dpPriceHide.Visibility = Visibility.Visible;
            }

            int iBoxPack = GMod.ConvertToInt(drProduct["packqty"]);
            int iBowlPack = GMod.ConvertToInt(drProduct["bowlpackqty"]);
            bool bIsBox = false;

            // Box and bowl inputs start hidden, with pack Tags null and counts "0". A product
            // without pack sizes therefore leaves nothing from the previous one.
            this.dpBoxQty.Visibility = Visibility.Hidden;
            this.dpBowlQty.Visibility = Visibility.Hidden;
            this.dpTotQty.Visibility = Visibility.Hidden;
            this.txtBowlPack.Tag = null;
            this.txtBowlPack.Text = string.Empty;
            this.txtBowlQty.Text = "0";
            this.txtBoxPack.Tag = null;
            this.txtBoxPack.Text = string.Empty;
            this.txtBoxQty.Text = "0";
            this.txtQty.Text = "0";
            this.txtTotQty.Text = "0";
            // A box or bowl input is shown only when its feature is enabled and the product's pack
            // size is positive. The size goes in Tag for the total and save calculations.
            if (GVar.IsBoxUse && iBoxPack > 0)
            {
                this.dpBoxQty.Visibility = Visibility.Visible;
                this.txtBoxPack.Text = "(박스내품:" + iBoxPack.ToString() + ")";
                this.txtBoxPack.Tag = iBoxPack;
                bIsBox = true;
            }
            if (GVar.IsBowlUse && iBowlPack > 0)
            {
                this.dpBowlQty.Visibility = Visibility.Visible;
                this.txtBowlPack.Text = "(볼내품:" + iBowlPack.ToString() + ")";
                this.txtBowlPack.Tag = iBowlPack;
                bIsBox = true;
            }
            // When any pack unit is shown, the plain quantity means loose units and the total
            // quantity panel is displayed.
            if (bIsBox)
            {
                this.lblQty.Content = "낱개수량:";
                this.dpTotQty.Visibility = Visibility.Visible;
            }
            else
            {
                this.lblQty.Content = "수량:";
            }
        }

    }
}
