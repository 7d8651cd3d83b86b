/*
 * A WPF dialog for one product, given with an office code and a quantity, that lists that
 * product's current stock in every office and storehouse (and rack and rack case when the WMS
 * addon is on) and resolves the quantity in one of three ways. A stock move goes from the focused
 * grid row to the location picked in the combo boxes. A purchase order goes to the customer in
 * fbCustomers. A paired sale is made from the grid row's office, with a matching purchase into the
 * picked office. Window_Loaded must run first: it loads the product row, fills the combos, queries
 * stock and puts the absolute quantity into txtQty. Each action validates the focused row, txtQty
 * and dtpDealdate, inserts a master row and then a detail row through the table classes, and sets
 * DialogResult to true on success. Row focus and office changes recompute the offices' comp_sn
 * values, which decide whether the sale/buy group is enabled.
 */
#region Using

using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using MjWpfForms;
using MjWpfControls;



#endregion




namespace J3Main
{
    /// <summary>
    /// MarsaInvnImportWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaInvnImportWindow : Window
    {
        #region <Members>

        /// <summary>
        /// Stock rows for the product, filled by Refresh_Sheet and bound as the grid's ItemsSource;
        /// ValidPeference refuses to move stock while it is null or has no rows.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// The form config is keyed by this class's type name, and the grid config is looked up
        /// with the form config's ID, so the grid config cannot be created before the form config.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Product and office codes are kept as strings; later code runs int.Parse on them in many
        /// places, so a non-numeric code throws there, while queries pass them through ToSqlNumber.
        /// </summary>
        private string  m_sPcode = string.Empty;
        private string  m_sOcode = string.Empty;
        /// <summary>
        /// Requested quantity from the caller; only its absolute value is shown, so -3 and 3 both
        /// prefill txtQty with 3.
        /// </summary>
        private double  m_dBuyQty =  0D;

        /// <summary>
        /// One-row product table from GetProdInfo; the quantity, price and tax code read Rows[0]
        /// for packqty, bowlpackqty and tax_yn without checking, which holds only because
        /// Window_Loaded closes the window when GetProdInfo fails.
        /// </summary>
        private DataTable m_dtProd = null;
        /// <summary>
        /// Customer row for the purchase order, reloaded by GetCustInfo from fbCustomers each time
        /// an order is inserted.
        /// </summary>
        private DataTable m_dtCust = null;
        /// <summary>
        /// Customer rows for the buy and the sale side of the paired sale/buy, each reloaded from
        /// its own find box inside BothCopyDataSaleBuy before any insert.
        /// </summary>
        private DataTable m_dtCust_Buy = null;
        private DataTable m_dtCust_Sale = null;

        /// <summary>
        /// comp_sn of the office picked in cmbOffice (type 0 in GetCompSn); _o holds the one for
        /// the focused grid row's office (type 1). When the two strings are equal, grp_SaleBuy is
        /// disabled, and that includes the case where both offices return an empty value.
        /// </summary>
        private string m_sCompsn_i = string.Empty;
        private string m_sCompsn_o = string.Empty;

        /// <summary>
        /// While true, each focused-row change resets the sale find box to SALE customers of that
        /// row's office; a find in either the buy or the sale box clears it, so a customer the user
        /// searched for is not reset when focus moves.
        /// </summary>
        private bool m_CustOutInitYn = false;

        /// <summary>
        /// Master indexes of the sale and buy records made by the last sale/buy run, with -1
        /// meaning none; m_iSaleMst tells DelSaleCopy which sale to remove when the buy side fails.
        /// </summary>
        private int m_iSaleMst = -1;
        private int m_iBuyMst = -1;


        /// <summary>
        /// 출력에서 이관처리시 재고없는 제품으로 인하여 출력되지 않은 경우
        /// m_dBuyQty 발주수량이 음수가 나올 수 있으므로 처리수량 수정할 수 있도록 함
        /// </summary>
        public bool m_bNoInvnYn { get; set; }



        #endregion

 





        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_sPcode"></param>
        /// <param name="_sOcode"></param>
        /// <param name="_dBuyQty"></param>
        public MarsaInvnImportWindow(string _sPcode, string _sOcode, double _dBuyQty)
        {
            // The constructor only stores its arguments and reads config; all database work waits
            // for Window_Loaded.
            InitializeComponent();

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_sPcode = _sPcode;
            this.m_sOcode = _sOcode;
            this.m_dBuyQty = _dBuyQty;
        }

        /// <summary>
        /// Window_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Set before the grid is filled so that the first focused row also sets the sale
            // customer filter.
            this.m_CustOutInitYn = true;

            // 재고정보를 가져온 후 판단함
            this.m_bNoInvnYn = false;

            // **** WindowHelpers.LoadFormConfig 에서  ShowStatusBar 처리함 ****
            // 그리드에서는 상태바 처리 됨
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm)) 
            { this.Close(); return; }

            // The deal date starts at today; all three actions use it as the record date and
            // reject it when it is on or before LastClosingDate.
            this.dtpDealdate.ToDay();

            // The order supplier box and the buy customer box each get their own Params object,
            // both limited to BUY customers of the caller's office; cmbOffice_SelectionChanged
            // later replaces only the buy box's Params.
            CustomersFindWindow.Params parm = new CustomersFindWindow.Params("");
            parm.BizMode = BizMode.BUY;
            // int.Parse throws here if the office code passed to the constructor is not numeric.
            parm.Ocode = int.Parse(this.m_sOcode);
            this.fbCustomers.Parms = parm;

            CustomersFindWindow.Params parm_Buy = new CustomersFindWindow.Params("");
            parm_Buy.BizMode = BizMode.BUY;
            parm_Buy.Ocode = int.Parse(this.m_sOcode);
            this.fbCustomers_Buy.Parms = parm_Buy;

            // 지사관리자인 경우 본사 포함함
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The caller's office code is passed as the value to select, so the storehouse
                // fill below reads cmbOffice.SelectedValue right after this call.
                FillComboBoxUtil.Fill(
                    this.cmbOffice,
                    OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.NONE,
                    int.Parse(this.m_sOcode));
            }
            else
            {
                FillComboBoxUtil.Fill(
                    this.cmbOffice,
                    OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.NONE,
                    int.Parse(this.m_sOcode));
            }


            // Storehouses are loaded for whatever office the combo ended up with; the (int) cast
            // throws if no office is selected, so the office list must contain an entry.
            FillComboBoxUtil.Fill(
                this.cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData( (int)(this.cmbOffice.SelectedValue), ""),
                FillComboBoxUtil.TopItemType.NONE);


            // With WMS, the chain goes office, then storehouse, then rack, then rack case, each
            // list loaded from the current selection of the one before it.
            if (GVar.ConfigDB.AddonWms)
            {
                this.pnlRack.Visibility = System.Windows.Visibility.Visible;

                FillComboBoxUtil.Fill(
                    this.cmbRack,
                    WmsRackTable.GetFillComboBoxData((int)(this.cmbStoreHouses.SelectedValue), ""),
                    FillComboBoxUtil.TopItemType.NONE);

                this.pnlRackCase.Visibility = System.Windows.Visibility.Visible;

                FillComboBoxUtil.Fill(
                    this.cmbRackCase,
                    WmsRackCaseTable.GetFillComboBoxData((int)(this.cmbRack.SelectedValue), ""),
                    FillComboBoxUtil.TopItemType.NONE);
            }
            else
            {
                this.pnlRack.Visibility = System.Windows.Visibility.Collapsed;
            }


            // 스프레드 초기화
            this.InitSpread();


            // Without a product row, later steps would index an empty m_dtProd, so the window
            // closes instead of continuing.
            if (!this.GetProdInfo())
            {
                this.Close();
                return;
            }

            // Seeds m_sCompsn_i with the caller's office before any row is focused; StateChange
            // replaces it with cmbOffice's office on each row change.
            this.GetCompSn(this.m_sOcode, 0);

            // ** 재고 조회 **
            this.Refresh_Sheet();

            // When there is stock, the focused row is selected and the grid gets keyboard focus so
            // the user can pick a source row with the arrow keys.
            if (this.m_dtTable.Rows.Count > 0)
            {
                int _iFocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;          
                
                this.dataGrid1.SelectItem(_iFocusedRowHandle);

                this.dataGrid1.Focus();
            }

            // A negative quantity, which can happen per the m_bNoInvnYn note, is shown positive,
            // because every validation rejects a quantity of zero or below.
            this.txtQty.Text = Math.Abs(this.m_dBuyQty).ToString();
        }


        #region <제품정보 가져오기 - GetProdInfo>
        /// <summary>
        /// 제품정보 가져오기
        /// </summary>
        private bool GetProdInfo()
        {
            string sQry = string.Empty;

            // Reads code, names, the two pack sizes and tax_yn; packqty, bowlpackqty and tax_yn
            // feed the box/bowl/piece split and the tax type of every detail row.
            sQry = "SELECT a.code, a.code1, a.name AS pname, a.norm AS pnorm, a.packqty, a.bowlpackqty, a.tax_yn";
            sQry += " FROM product_m AS a";
            sQry += " WHERE";

            // ToSqlNumber yields either a formatted integer or NULL; "code = NULL" matches no row
            // in SQL, so a bad code ends in the empty-result message below.
            sQry += " a.code = " + ToSqlNumber(this.m_sPcode);

            this.m_dtProd = GVar.Db.GetDataTable(sQry, true, false);
            // A null table and an empty table get the same message, and either way the caller
            // closes the window.
            if (this.m_dtProd == null) { MessageBox.Show("상품정보를 가져오지 못하였습니다.", "확인");return false; }
            if (this.m_dtProd.Rows.Count == 0) { MessageBox.Show("상품정보를 가져오지 못하였습니다.", "확인"); return false; }

            // 화면정보 출력
            this.labName.Content = this.m_dtProd.Rows[0]["pname"].ToString();
            this.labNorm.Content = this.m_dtProd.Rows[0]["pnorm"].ToString();
            // The office name label comes from a separate scalar query on the caller's office, not
            // on the office selected in the combo.
            this.labOffince.Content = GVar.Db.ExecuteScalar("SELECT a.comp_name FROM offices AS a WHERE a.code = " + ToSqlNumber(this.m_sOcode), false);

            return true;
        }
        #endregion


        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            // Applies the saved grid layout from m_cfgGrid before the column changes below.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this);

            // Shows qty as a number with the configured count of quantity decimals.
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, true, false, true, false);

            // Without WMS, Refresh_Sheet does not select rname or rcname, so these columns are
            // hidden and also removed from the column chooser.
            if (!GVar.ConfigDB.AddonWms)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
                this.dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }
        }


        /// <summary>
        /// Window_PreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 moves stock, F3 makes the sale/buy pair and F4 makes the purchase order, each
            // only with no modifier key; PerformClick runs the button's Click handler, so the wait
            // cursor is handled the same way as a mouse click.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnStockMove);
                        // Marking the key handled in the preview stage stops the focused control
                        // from also acting on it.
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnSaleBuy);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnSaleBuyOrd);
                        e.Handled = true;
                    }
                    break;
            }
        }


        /// <summary>
        /// Window_Closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hands the form config to the shared closing routine, the counterpart of
            // WindowLoadedCommon in Window_Loaded.
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }


        #region <재고 Refresh - Refresh_Sheet>

        private void Refresh_Sheet()
        {
            string sQry = string.Empty;

            // The grid columns oname, sname, pname, qty, rname and rcname get their names from the
            // aliases here; the code columns ocode, scode, rcode and rccode are read back by the
            // actions.
            sQry = "SELECT";
            sQry += " o.comp_name AS oname, s.name AS sname, p.name AS pname,";
            sQry += " a.pcode, a.ocode, a.scode, a.qty";

            // The WMS columns are added in three places (select list, joins and sort); they must
            // change together, or the query or the later reads of rcode and rccode will fail.
            if (GVar.ConfigDB.AddonWms)
            {
                sQry += " , w.name AS rname, a.rcode";
                sQry += " , wc.name AS rcname, a.rccode";
            }

            // Inner joins drop any stock row whose office, product, storehouse or (with WMS) rack
            // or rack case has no matching record; quantities of zero or below are not filtered
            // and do appear.
            sQry += " FROM stock_current AS a";
            sQry += " INNER JOIN offices AS o ON a.ocode = o.code";
            sQry += " INNER JOIN product_m AS p ON a.pcode = p.code";
            sQry += " INNER JOIN storehouses AS s ON a.scode = s.code";

            if (GVar.ConfigDB.AddonWms)
            {
                sQry += " INNER JOIN wms_rack AS w ON a.rcode = w.code";
                sQry += " INNER JOIN wms_rack_case AS wc ON a.rccode = wc.code";
            }

            sQry += " WHERE";
            // Only the product from the constructor is listed, across all offices, so the user can
            // pick any office's stock as the source.
            sQry += " a.pcode = " + ToSqlNumber(this.m_sPcode);
            sQry += " ORDER BY a.pcode, a.ocode, a.scode";

            if (GVar.ConfigDB.AddonWms)
            {
                sQry += " , a.rcode";
                sQry += " , a.rccode";
            }

            // Each refresh replaces the table and rebinds the grid; the grid's focused row handle
            // indexes this new table.
            this.m_dtTable = GVar.Db.GetDataTable(sQry, true, false);

            this.dataGrid1.ItemsSource = this.m_dtTable;
        }

        #endregion


        #region <재고이동 - btnStockMove_Click, MoveStock>
        /// <summary>
        /// btnStockMove_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStockMove_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor stays for the synchronous database work and is set back to the arrow
            // afterwards.
            this.Cursor = Cursors.Wait;
            this.MoveStock();
            this.Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// 재고이동처리
        /// </summary>
        private void MoveStock()
        {
            // Validation reads the same focused row and txtQty that the code below reads again, so
            // nothing between them may change the focus.
            if (!this.ValidPeference()) return;

            #region <변수선언 - sQry>
                                
            // The source is the focused grid row (the _o values); the destination comes from the
            // combo boxes (the _i values).
            int iFocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
            DataRowView vRow = this.dataGrid1.GetRow(iFocusedRowHandle) as DataRowView;

            string sQry = string.Empty;


            // 처리하는 값
            double dQty = 0;
            // Stock moves are written with price 0.
            double dPrice = 0;

            // 사용자가 선택한 곳의 정보
            int iOcode_i = (int)(this.cmbOffice.SelectedValue);
            int iScode_i = (int)(this.cmbStoreHouses.SelectedValue);
            int iRcode_i = 0;
            int iRccode_i = 0;
            // Rack codes stay 0 without WMS, and then they are not written to the row.
            if (GVar.ConfigDB.AddonWms)
            {
                iRcode_i = (int)(this.cmbRack.SelectedValue);
                iRccode_i = (int)(this.cmbRackCase.SelectedValue);
            }


            // 재고조정 창고
            // 그리드에서 선택한 곳의 정보
            int iOcode_o = int.Parse(vRow.Row["ocode"].ToString());
            int iScode_o = int.Parse(vRow.Row["scode"].ToString());
            int iRcode_o = 0;
            int iRccode_o = 0;
            if (GVar.ConfigDB.AddonWms)
            {
                iRcode_o = int.Parse(vRow.Row["rcode"].ToString());
                iRccode_o = int.Parse(vRow.Row["rccode"].ToString());
            }

            dQty = Convert.ToDouble(this.txtQty.Text);

            // Direct (int) casts unbox the column values, so packqty and bowlpackqty must come
            // back from the database as Int32.
            int iPackQty = (int)m_dtProd.Rows[0]["packqty"];
            int iBowlPackQty = (int)m_dtProd.Rows[0]["bowlpackqty"];

            double dBoxQty, dBowlQty, dEaQty;
            // Splits the total quantity into box, bowl and piece counts using the two pack sizes,
            // stored next to the total.
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBoxQty, out dBowlQty, out dEaQty);

            StockMoveTable stockmove = new StockMoveTable(GVar.Db);
            DataTable dtMst = null;


            // The WHERE nidx = -1 query only obtains an empty table with the right columns, so the
            // new row has exactly the columns selected here.
            sQry = "SELECT";
            sQry += " a.nidx, a.dealdate, a.ocode_o, a.ocode_i, a.scode_o, a.scode_i, a.pcode, ";
            sQry += " a.qty_box, a.qty_bowl, a.qty_ea, a.qty, a.price, a.remarks,";
            sQry += " a.data_created, a.data_updated, a.data_creator, a.data_updater ";

            // movetype is selected only with the JejoPro addon, and no value is assigned to it in
            // this method.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                sQry += " , a.movetype ";
            }

            // The rack columns exist only with WMS, which matches the WMS-only assignments below;
            // if one condition changed without the other, indexing a missing column would throw.
            if (GVar.ConfigDB.AddonWms)
            {
                sQry += " , a.rcode_o, a.rcode_i";
                sQry += " , a.rccode_o, a.rccode_i";
            }

            sQry += " FROM stock_move AS a ";
            sQry += " WHERE ";
            sQry += " a.nidx = -1 ";
            dtMst = GVar.Db.GetDataTable(sQry, true, false);
            // GetNewRow produces the row to fill from the stock_move table object, using the
            // schema from the empty query.
            DataRow dtRowMst = stockmove.GetNewRow(dtMst);

            // Out office and storehouse come from the grid row, in from the combos; the product
            // code string is stored as it came from the constructor.
            dtRowMst["dealdate"] = this.dtpDealdate.DateTime;
            dtRowMst["ocode_o"] = iOcode_o;
            dtRowMst["ocode_i"] = iOcode_i;
            dtRowMst["scode_o"] = iScode_o;
            dtRowMst["scode_i"] = iScode_i;

            if (GVar.ConfigDB.AddonWms)
            {
                dtRowMst["rcode_o"] = iRcode_o;
                dtRowMst["rcode_i"] = iRcode_i;
                dtRowMst["rccode_o"] = iRccode_o;
                dtRowMst["rccode_i"] = iRccode_i;
            }

            dtRowMst["pcode"] = this.m_sPcode;
            dtRowMst["qty"] = dQty;
            dtRowMst["qty_box"] = dBoxQty;
            dtRowMst["qty_bowl"] = dBowlQty;
            dtRowMst["qty_ea"] = dEaQty;
            dtRowMst["price"] = dPrice;
            dtRowMst["data_created"] = DateTime.Now;
            dtRowMst["data_updated"] = DateTime.Now;
            dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            // Resets the row state to Unchanged after filling; the row is then passed to
            // InsertRow.
            dtRowMst.AcceptChanges();

            
            // On failure only a message is shown and the dialog stays open with DialogResult
            // unset.
            if (!stockmove.InsertRow(dtRowMst, false))
            {
                MessageBox.Show("재고이동이 실패하였습니다.", "확인");
                return;
            }

            #endregion

            MessageBox.Show("재고이동이 완료되었습니다.", "확인");
            // Setting DialogResult to true closes a window opened with ShowDialog and tells the
            // caller the stock was handled.
            this.DialogResult = true;
        }

        #region ** (일반/WMS) 유효성 체크 - ValidPeference **
        /// <summary>
        /// 유효성 체크
        /// </summary>
        private bool ValidPeference()
        {
            // *** 주의 : 이 함수 수정시에는 GridStockMoveWindow.xaml.cs 도 점검한다 ***

            
            #region <사용자 입력 체크>

            // 처리할 재고가 없음
            if (this.m_dtTable == null) { MessageBox.Show("이동할 창고를 선택하여 주십시오.", "확인"); return false; }
            // Both the null and the empty case give the same message, since there is no source row
            // to move from.
            if (this.m_dtTable.Rows.Count == 0) { MessageBox.Show("이동할 창고를 선택하여 주십시오.", "확인"); return false; }


            // 숫자 타입이 변경되어 값이 입력되지 않을 수 있으므로 처리함
            int iFocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
            // The source row is taken again from the focused handle; its codes and qty are the
            // ones MoveStock will use.
            DataRowView vRow = this.dataGrid1.GetRow(iFocusedRowHandle) as DataRowView;
           
            
            // 재고조정 창고의 수량
            double dQty = 0.0f;
            // 사용자가 선택한 수량
            double dQty_User = 0.0f;


            // 재고조정 창고
            // 그리드에서 선택한 곳의 정보
            int iOcode = int.Parse(vRow.Row["ocode"].ToString());
            int iScode = int.Parse(vRow.Row["scode"].ToString());
            int iRcode = 0;
            int iRccode = 0;

            if (GVar.ConfigDB.AddonWms)
            {
                iRcode = int.Parse(vRow.Row["rcode"].ToString());
                iRccode = int.Parse(vRow.Row["rccode"].ToString());
            }


            // 사용자가 선택한 곳의 정보
            int iOcode_user = (int)(this.cmbOffice.SelectedValue);
            int iScode_user = (int)(this.cmbStoreHouses.SelectedValue);
            int iRcode_user = 0;
            int iRccode_user = 0;

            if (GVar.ConfigDB.AddonWms)
            {
                iRcode_user = (int)(this.cmbRack.SelectedValue);
                iRccode_user = (int)(this.cmbRackCase.SelectedValue);
            }

            dQty = double.Parse(vRow.Row["qty"].ToString());
            dQty_User = Convert.ToDouble(this.txtQty.Text);

            // Zero and negative quantities are refused, and focus goes back to the quantity box so
            // the user can correct it.
            if (dQty_User <= 0)
            {
                MessageBox.Show("처리수량은 0 이상이어야 합니다." + "\n\n" + "처리수량을 조정하여 주십시오.", "확인");
                this.txtQty.Focus();
                return false;
            }

            // A source with negative stock is refused outright; a source of exactly 0 passes this
            // check but then fails the next one for any positive quantity, e.g. 1 > 0.
            if (dQty < 0)
            {
                MessageBox.Show("선택한 창고에 재고가 없습니다." + "\n\n" + "가능한 창고를 다시 선택하여 주십시오.", "확인");
                this.txtQty.Focus();
                return false;
            }

            // The quantity may equal the source stock but not exceed it: with 10 in stock, 10
            // passes and 12 is refused with a message stating 10.
            if (dQty_User > dQty)
            {
                MessageBox.Show("처리 가능한 재고수량은 " + dQty.ToString() + " 입니다." + "\n\n" + "처리수량을 조정하여 주십시오.", "확인");
                this.txtQty.Focus();
                return false;
            }


            // 출고일 확인
            if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // Any deal date on or before the last closing date is refused; the same date check
                // appears in ValidPeference_Ord and ValidPeference_SaleBuy.
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }



            // Without WMS, the move must change office or storehouse. With WMS, the rack must also
            // differ to count as a different location; rack cases are not compared, so office 1,
            // storehouse 2, rack 3 to office 1, storehouse 2, rack 4 passes, while the same rack
            // with a different case is refused.
            if (!GVar.ConfigDB.AddonWms)
            {
                // 입고/출고 동일
                if (iOcode == iOcode_user && iScode == iScode_user)
                {
                    MessageBox.Show(Properties.Resources.Str04984 + "\n\n" + "출고창고를 다시 선택하여 주십시오.", GMod.GetApplicationProductName());
                    return false;
                }
            }
            else
            {
                // 입고/출고 동일
                if (iOcode == iOcode_user && iScode == iScode_user && iRcode == iRcode_user)
                {
                    MessageBox.Show("입고 [랙]과 출고 [랙]이 동일하여 처리할 수 없습니다." + "\n\n" + "출고창고를 다시 선택하여 주십시오.", GMod.GetApplicationProductName());
                    return false;
                }
            }

            #endregion


            // Reaching here means all checks passed.
            return true;
        }
        #endregion

        #endregion




        #region <발주처리 - InsertBuyOrd, InsertBuyOrd_Det, ExportToOrdMaster, ExportToOrdDetail, GetCustInfo, ValidPeference_Ord>

        /// <summary>
        /// btnSaleBuyOrd_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaleBuyOrd_Click(object sender, RoutedEventArgs e)
        {
            // The cursor is set the same way as for the other two actions.
            this.Cursor = Cursors.Wait;
            this.InsertBuyOrd();
            this.Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// 발주처리
        /// </summary>
        private void InsertBuyOrd()
        {
            // An order only needs a valid date, not available stock, so none of the stock checks
            // run here.
            if (!this.ValidPeference_Ord()) return;

            // An empty code from the supplier find box stops the order before any database work.
            if (this.fbCustomers.Code == string.Empty)
            {
                MessageBox.Show("발주거래처를 입력하여 주십시오.", "확인");
                this.fbCustomers.Focus();
                return;
            }

            // InsertBuyOrd_Det shows its own error messages, so this caller only returns.
            if (!this.InsertBuyOrd_Det())
            {
                return;
            }


            MessageBox.Show("발주처리가 완료되었습니다.", "확인");
            // Success closes the dialog with a true result.
            this.DialogResult = true;
        }


        #region <발주자료 생성 - InsertBuyOrd_Det, ExportToOrdMaster, ExportToOrdDetail>
        /// <summary>
        /// 발주자료 출고
        /// </summary>
        private bool InsertBuyOrd_Det()
        {
            // The customer is re-read from the find box's current code on every call, so a changed
            // supplier is picked up.
            this.GetCustInfo();

             // A null result and an empty result both stop the order before anything is inserted.
             if (this.m_dtCust == null) {  MessageBox.Show("거래처 정보를 가져오지 못하였습니다.", "확인"); return false; }
             if (this.m_dtCust.Rows.Count == 0) {  MessageBox.Show("거래처 정보를 가져오지 못하였습니다.", "확인"); return false; }

            #region <MASTER TABLE - sQry, dtMst, dtRowMst>
            // 발주자료 생성
            DataRow dtRowMst = null;

            // SaleOrderMstTable in BUY mode is the purchase-order master; GetEmptyDataTable
            // supplies its schema for the new row.
            TableBase dbMst = new SaleOrderMstTable(GVar.Db, BizMode.BUY);
            DataTable dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);  

            dtRowMst = dbMst.GetNewRow(dtMst);

            // ExportToOrdMaster signals failure with -1; any other value means the master row was
            // inserted and its midx is in dtRowMst.
            if (this.ExportToOrdMaster(dbMst, dtRowMst) == -1)
            {
                MessageBox.Show("발주자료 생성시 오류가 발생하였습니다.", "확인");
                return false;
            }
            #endregion

            #region <DETAIL TABLE - sQry, dtDet, dtRowDet>

            // ** 발주상세자료 생성 **
            DataRow dtRowDet = null;

            TableBase dbDet = null;
            DataTable dtDet = null;

            // The detail table object is built in BUY mode with BelnenorMakeType.BASIC, matching
            // the master's mode.
            dbDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);  

            dtRowDet = dbDet.GetNewRow(dtDet);


            // The detail needs the inserted master row, both for its midx and as the current
            // master passed to InsertRow.
            if (!this.ExportToOrdDetail(dtRowDet, dtRowMst, dbDet))
            {
                MessageBox.Show("매입자료 생성시 오류가 발생하였습니다.", "확인");
                return false;
            }

            #endregion

            return true;
        }


        /// <summary>
        /// ExportToOrdMaster
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <returns></returns>
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst)
        {
            #region <Copy Master>

            // Order date and delivery date are both set to the chosen deal date.
            _dtRowMst["orddate"] = this.dtpDealdate.DateTime;
            _dtRowMst["deliverydate"] = this.dtpDealdate.DateTime;
            _dtRowMst["route"] = 0;
            // The supplier comes from m_dtCust, and the office is the caller's m_sOcode, not the
            // office picked in cmbOffice.
            _dtRowMst["ccode"] = this.m_dtCust.Rows[0]["code"];
            _dtRowMst["ocode"] = this.m_sOcode;
            _dtRowMst["input_type"] = 0;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;


            // 유효성 체크
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                return -1;
            }

            // 자동증가 필드이므로 별도 조치는 필요치 않음
            // 단 Insert 이후 _dtRowMst["midx"] 를 체크하여 디테일 테이블 생성시 사용함

            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            #endregion

            // Returns the midx filled in by the insert; callers only compare it with -1.
            return Convert.ToInt32(_dtRowMst["midx"]);            
        }


        /// <summary>
        /// ExportToOrdDetail
        /// </summary>
        /// <param name="_dtRowDet"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dbDet"></param>
        /// <returns></returns>
        private bool ExportToOrdDetail(DataRow _dtRowDet, DataRow _dtRowMst, TableBase _dbDet)
        {
            #region <필수 데이터 계산>

            double dSupamt = 0;
            double dVat = 0;
            double dPrice = 0;
            double dTotAmt = 0;

            // 처리수량
            double dQty = Convert.ToDouble(this.txtQty.Text);
                                 
            // ** 할인 계산 **
            double dDiscount;

            // 일자별 단가 가격불러오기
            DateTime dDealdate = this.dtpDealdate.DateTime;  
    
            // 가격란의 숫자선택
            int iPriceNo;
            // The customer's buy_price_no picks which of the product's price columns GetCustPrice
            // uses; the (int) cast needs an Int32 column value.
            iPriceNo = (int)this.m_dtCust.Rows[0]["buy_price_no"]; 

            // 해당 제품의 단가들 알아오기
            double[] dPrice_all = ProductTable.GetAllPrices(GVar.Db, int.Parse(this.m_sPcode), int.Parse(this.m_sOcode));


            // The customer price is computed with the three discount flags off, which matches
            // dDiscount staying 0 below.
            dPrice = FnPrice.GetCustPrice(GVar.Db,
                                                    int.Parse(this.m_sPcode),   // int _iPcode, 
                                                    int.Parse(this.m_dtCust.Rows[0]["code"].ToString()),   // int _iCcode, 
                                                    BizMode.BUY,    // BizMode _bizmode,
                                                    int.Parse(this.m_sOcode),   // int _iOcode, 
                                                    dDealdate,  // DateTime _dDealDate, 
                                                    iPriceNo,   // int _iPriceNo, 
                                                    dPrice_all[0],    // double _dPrice0, 
                                                    dPrice_all[1],    // double _dPrice1, 
                                                    dPrice_all[2],    // double _dPrice2, 
                                                    false,  // bool _bIsDiscountSet, 
                                                    false,  // bool _bIsCombinedDiscount, 
                                                    false   // bool _bIsCombinedPackingDiscount
                                                    );


            // Box, Bowl, 낱개 계산
            int iPackQty = (int)this.m_dtProd.Rows[0]["packqty"];
            int iBowlPackQty = (int)this.m_dtProd.Rows[0]["bowlpackqty"];


            double dBoxQty, dBowlQty, dEaQty;
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBoxQty, out dBowlQty, out dEaQty);

            // No discount is applied, so the total is just quantity times price.
            dDiscount = 0;

            // Example: 4 units at a customer price of 1500 give dTotAmt = 6000.
            dTotAmt = (dQty * dPrice) - dDiscount;
            // The tax type comes from the product's tax_yn and the VAT calculation type from the
            // customer's vattype, both cast to their enums.
            TaxType tax_type = (TaxType)Convert.ToSByte(this.m_dtProd.Rows[0]["tax_yn"]);
            TaxCalculateType vat_type = (TaxCalculateType)Convert.ToInt32(this.m_dtCust.Rows[0]["vattype"]);

            // From the total, this call recomputes dPrice and fills dSupamt and dVat for the
            // product tax type and customer VAT type, so the stored price is the recomputed one,
            // not the one from GetCustPrice.
            FnPrice.GetPriceAmtVatByTotal(dTotAmt, dQty, tax_type, vat_type, out dPrice, out dSupamt, out dVat);

            #endregion

            #region <Copy Detail>

            // midx links the detail to the purchase-order master inserted just before.
            _dtRowDet["midx"] = _dtRowMst["midx"];
            _dtRowDet["pcode"] = this.m_dtProd.Rows[0]["code"];
            _dtRowDet["pname"] = this.m_dtProd.Rows[0]["pname"];
            _dtRowDet["pnorm"] = this.m_dtProd.Rows[0]["pnorm"];
            _dtRowDet["qty"] = dQty;
            _dtRowDet["price"] = dPrice;
            _dtRowDet["sup_amt"] = dSupamt;
            _dtRowDet["vat"] = dVat;
            _dtRowDet["dc"] = dDiscount;
            _dtRowDet["tot_amt"] = dTotAmt;
            // tax_type stores the product's raw tax_yn value, the same value that was cast to
            // TaxType above.
            _dtRowDet["tax_type"] = this.m_dtProd.Rows[0]["tax_yn"];
            _dtRowDet["box_qty"] = dBoxQty;
            _dtRowDet["bowl_qty"] = dBowlQty;
            _dtRowDet["pce_qty"] = dEaQty;
           
            // Remarks are set to an empty string; no storehouse or rack is set on order details,
            // unlike sale/buy details.
            _dtRowDet["remarks"] = "";
            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // 유효성 체크
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet))
            {
                // A detail rejected by validation returns false, and the caller shows the detail
                // error message.
                return false;
            }

            // _dtRowMst 를 전달하여 CurrentMasterRow 를 지정한다(UpdateDeailMasterInfo 에서 사용함)
            if (!_dbDet.InsertRow(_dtRowDet, _dtRowMst, true, false))
            {
                return false;
            }
            #endregion

            return true;
        }
        #endregion


        /// <summary>
        /// 거래처 정보 가져오기
        /// </summary>
        private void GetCustInfo()
        {
            string sQry = string.Empty;

            // The three customer lookups use the same query and differ only in the find box they
            // read and the table they fill; callers check for null and for no rows.
            sQry = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            sQry += " WHERE ";

            // An empty or non-numeric find box code becomes NULL and returns no rows, so the
            // callers' empty check catches it.
            sQry += " a.code = " + ToSqlNumber(this.fbCustomers.Code);

            this.m_dtCust = GVar.Db.GetDataTable(sQry, true, false);
        }

        private void GetCustInfo_Buy()
        {
            string sQry = string.Empty;

            sQry = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            sQry += " WHERE ";

            // The buy-side customer comes from fbCustomers_Buy, which cmbOffice_SelectionChanged
            // limits to the picked office.
            sQry += " a.code = " + ToSqlNumber(this.fbCustomers_Buy.Code);

            this.m_dtCust_Buy = GVar.Db.GetDataTable(sQry, true, false);
        }

        private void GetCustInfo_Sale()
        {
            string sQry = string.Empty;

            sQry = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            sQry += " WHERE ";

            // The sale-side customer comes from fbCustomers_Sale, which StateChange limits to the
            // focused row's office.
            sQry += " a.code = " + ToSqlNumber(this.fbCustomers_Sale.Code);

            this.m_dtCust_Sale = GVar.Db.GetDataTable(sQry, true, false);
        }


        #region ** 유효성 체크 - ValidPeference_Ord **
        /// <summary>
        /// 유효성 체크
        /// </summary>
        private bool ValidPeference_Ord()
        {
            // 출고일 확인
            if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // Only the closing-date check applies to purchase orders.
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }

            return true;
            
        }
        #endregion

        #endregion




        /// <summary>
        /// dataGrid1 SelectedItemChanged 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Only routed notifications are handled; when e.RoutedEvent is null the method changes
            // nothing.
            if (e.RoutedEvent == null) return;
            DataRowView vRow = e.NewItem as DataRowView;

            // The new current row drives the sale customer filter and the enabled state of the
            // sale/buy group.
            this.StateChange(vRow.Row);
        }

        /// <summary>
        /// Works on the focused stock row (the source office) and depends on cmbOffice's current
        /// value (the destination), so it must run again whenever either one changes.
        /// </summary>
        private void StateChange(DataRow _nRow)
        {
            // 해당 위치의 출고창고
            int iOcode = int.Parse(_nRow["ocode"].ToString());
            int iScode = int.Parse(_nRow["scode"].ToString());
            int iRcode = 0;
            int iRccode = 0;

            // Rack codes are read only under WMS, where the rows include these columns.
            if (GVar.ConfigDB.AddonWms)
            {
                iRcode = int.Parse(_nRow["rcode"].ToString());
                iRccode = int.Parse(_nRow["rccode"].ToString());
            }

            // 매출거래처(사업자번호 있는 곳 위주로 - 출고지점 거래처)
            if (this.m_CustOutInitYn)
            {
                // The sale side sells from the source office, so the sale customer box lists SALE
                // customers of the grid row's office.
                CustomersFindWindow.Params parm = new CustomersFindWindow.Params("");
                parm.BizMode = BizMode.SALE;
                parm.Ocode = iOcode;
                this.fbCustomers_Sale.Parms = parm;
            }
            else  { this.m_CustOutInitYn = false; }

            // 출고/입고 사업자번호
            this.GetCompSn(this.cmbOffice.SelectedValue.ToString(), 0);
            this.GetCompSn(iOcode.ToString(), 1);

            // 출고지사/현지사 사업자번호 같으면 재매입,재매출 처리 못함
            if (this.m_sCompsn_i == this.m_sCompsn_o)
            {
                // Equal comp_sn values disable sale/buy: e.g. moving between two offices that
                // return the same comp_sn leaves only the stock move and the order enabled.
                this.grp_SaleBuy.IsEnabled = false;
            }
            else { this.grp_SaleBuy.IsEnabled = true; }
        }


        /// <summary>
        /// cmbOffice_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // ** 본사/지사 변경시 창고 변경 **
            if (e.RemovedItems.Count == 0) { return; }

            // When nothing was removed, as with a first selection, the handler returns before this
            // reload of storehouses.
            FillComboBoxUtil.Fill(
                this.cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData((int)(this.cmbOffice.SelectedValue), ""),
                FillComboBoxUtil.TopItemType.NONE);

            // 매입거래처
            this.fbCustomers_Buy.SetTextCode("", "");
            // The buy side buys into the picked office, so the buy box is cleared and limited to
            // BUY customers of the newly picked office.
            CustomersFindWindow.Params parm = new CustomersFindWindow.Params("");
            parm.BizMode = BizMode.BUY;
            parm.Ocode = (int)(this.cmbOffice.SelectedValue);
            this.fbCustomers_Buy.Parms = parm;


            // Rack and rack case lists depend on the storehouse just reloaded, so they are
            // refreshed only when WMS is on.
            if (GVar.ConfigDB.AddonWms)
            {
                this.SetRackCom();
            }

            // m_sCompsn_i depends on the picked office, so the focused row's state is computed
            // again.
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                int iFocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
                // Negative handles are group or special rows and have no DataRowView.
                if (iFocusedRowHandle >= 0)
                {
                    DataRowView vRow = this.dataGrid1.GetRow(iFocusedRowHandle) as DataRowView;
                    this.StateChange(vRow.Row);
                }
            }
        }


        /// <summary>
        /// SetRackCom
        /// </summary>
        private void SetRackCom()
        {
            // With no storehouse selected, the rack list is left as it was, but the rack case list
            // is still refreshed from the current rack.
            if (this.cmbStoreHouses.SelectedValue != null)
            {
                FillComboBoxUtil.Fill(
                    this.cmbRack,
                    WmsRackTable.GetFillComboBoxData((int)(this.cmbStoreHouses.SelectedValue), ""),
                    FillComboBoxUtil.TopItemType.NONE);
            }

            this.SetRackCaseCom();
        }

       
        /// <summary>
        /// SetRackCaseCom
        /// </summary>
        private void SetRackCaseCom()
        {
            // The rack case list is refilled only when a rack is selected.
            if (this.cmbRack.SelectedValue != null)
            {
                FillComboBoxUtil.Fill(
                    this.cmbRackCase,
                    WmsRackCaseTable.GetFillComboBoxData((int)(this.cmbRack.SelectedValue), ""),
                    FillComboBoxUtil.TopItemType.NONE);
            }
        }

        /// <summary>
        /// cmbStoreHouses_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStoreHouses_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The same guards as cmbOffice: only real changes, and only with WMS, reload the rack
            // chain.
            if (e.RemovedItems.Count == 0) { return; }
            if (!GVar.ConfigDB.AddonWms) { return; }

            this.SetRackCom();
        }

        /// <summary>
        /// cmbRack_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbRack_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A rack change reloads only the rack case list.
            if (e.RemovedItems.Count == 0) { return; }
            if (!GVar.ConfigDB.AddonWms) { return; }

            this.SetRackCaseCom();
        }


        /// <summary>
        /// 사업자번호 가져오기
        /// </summary>
        private void GetCompSn(string _sOcode, int _iType)
        {
            string sQry = string.Empty;
            string sRtn = string.Empty;


            // The target field is cleared first, so a lookup that returns "" leaves an empty value
            // instead of the previous office's.
            if (_iType == 0)
                this.m_sCompsn_i = "";
            else
                this.m_sCompsn_o = "";


            // The office code goes through ToSqlNumber; a non-numeric code gives NULL and no row.
            sQry = "SELECT a.comp_sn FROM offices AS a WHERE a.code = " + ToSqlNumber(_sOcode);

            sRtn = GVar.Db.ExecuteScalar(sQry, false);
                       
            // Only a non-empty result is stored, in the field chosen by _iType.
            if (sRtn != "")
            {
                if (_iType == 0)
                    this.m_sCompsn_i = sRtn;
                else
                    this.m_sCompsn_o = sRtn;
            }
        }

        /// <summary>
        /// 쿼리에 넣을 숫자 코드 (숫자가 아니면 NULL)
        /// </summary>
        /// <param name="_sValue"></param>
        /// <returns></returns>
        private static string ToSqlNumber(string _sValue)
        {
            // Example: "12" gives "12", " -3 " gives "-3" (TryParse allows white space and a
            // sign), and "" or "12a" gives "NULL", so only a formatted integer or the NULL keyword
            // is put into the query text.
            long lValue;
            if (long.TryParse(_sValue, out lValue)) return lValue.ToString();
            return "NULL";
        }

        private void fbCustomers_Buy_AfterFind(object sender, bool succ)
        {
            // Set on any find, whether it succeeded or not, so later row changes leave the sale
            // box's filter alone.
            this.m_CustOutInitYn = false;
        }

        private void fbCustomers_Sale_AfterFind(object sender, bool succ)
        {
            this.m_CustOutInitYn = false;
        }        



        #region <재매입/재매출 - btnSaleBuy_Click, InsertSaleBuy, ValidPeference_SaleBuy, BothCopyDataSaleBuy, BothCopyDataSaleBuy_Det, DelSaleCopy>

        /// <summary>
        /// btnSaleBuy_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaleBuy_Click(object sender, RoutedEventArgs e)
        {
            // The cursor is set the same way as for stock move and order.
            this.Cursor = Cursors.Wait;
            this.InsertSaleBuy();
            this.Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// 재매출/ 재매입 처리
        /// </summary>
        private void InsertSaleBuy()
        {
            // Validation runs before the customer checks, so the date and quantity are checked
            // first.
            if (!this.ValidPeference_SaleBuy()) return;

            // Both the buy and the sale customer must be chosen before any record is written.
            if (this.fbCustomers_Buy.Code == string.Empty)
            {
                MessageBox.Show("매입거래처를 입력하여 주십시오.", "확인");
                this.fbCustomers_Buy.Focus();
                return;
            }

            if (this.fbCustomers_Sale.Code == string.Empty)
            {
                MessageBox.Show("매출거래처를 입력하여 주십시오.", "확인");
                this.fbCustomers_Sale.Focus();
                return;
            }

            // 재매출/재매입 양쪽 처리
            if (!this.BothCopyDataSaleBuy())
            {
                // BothCopyDataSaleBuy shows its own messages and removes a written sale when the
                // buy fails.
                return;
            }


            MessageBox.Show("매입/매출이 완료되었습니다.", "확인");
            // Success closes the dialog with a true result.
            this.DialogResult = true;
        }


        #region ** 유효성 체크 - ValidPeference_SaleBuy **
        /// <summary>
        /// 유효성 체크
        /// </summary>
        private bool ValidPeference_SaleBuy()
        {
            // *** 주의 : 이 함수 수정시에는 GridStockMoveWindow.xaml.cs 도 점검한다 ***


            #region <사용자 입력 체크>

            // 숫자 타입이 변경되어 값이 입력되지 않을 수 있으므로 처리함
            // 처리할 재고가 없음
            int iFocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
            // A missing row is checked here with a null test, not through m_dtTable, because this
            // path reads the row directly.
            DataRowView vRow = this.dataGrid1.GetRow(iFocusedRowHandle) as DataRowView;
            if (vRow == null) { MessageBox.Show("이동할 창고를 선택하여 주십시오.", "확인"); return false; }

            // 재고조정 창고의 수량
            double dQty = double.Parse(vRow.Row["qty"].ToString());
            // 사용자가 선택한 수량
            double dQty_User = Convert.ToDouble(this.txtQty.Text);
            

            // Zero or negative quantities are refused, and focus returns to the quantity box.
            if (dQty_User <= 0)
            {
                MessageBox.Show("처리수량은 0 이상이어야 합니다." + "\n\n" + "처리수량을 조정하여 주십시오.", "확인");
                this.txtQty.Focus();
                return false;
            }

            // The quantity may not exceed the source row's stock, e.g. with 5 in stock a quantity
            // of 6 is refused with a message stating 5.
            if (dQty_User > dQty)
            {
                MessageBox.Show("처리 가능한 재고수량은 " + dQty.ToString() + " 입니다." + "\n\n" + "처리수량을 조정하여 주십시오.", "확인");
                this.txtQty.Focus();
                return false;
            }


            // 출고일 확인
            if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // The same closing-date rule as for stock moves and orders.
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }
            
            #endregion


            return true;
        }
        #endregion


        #region <재매입/재매출 자료생성 - BothCopyDataSaleBuy, BothCopyDataSaleBuy_Det, DelSaleCopy>
        /// <summary>
        /// 재매입/재매출 처리시 - 선택된 레코드 정보
        /// </summary>
        private bool BothCopyDataSaleBuy()
        {
            // succ is never changed, so every failure path returns false directly and the end
            // returns true.
            bool succ = true;

            
            #region ** 정보 가져오기(출고지점(Supply) 정보) **
            // 숫자 타입이 변경되어 값이 입력되지 않을 수 있으므로 처리함
            // 처리할 재고가 없음
            int iFocusedRowHandle = this.dataGrid1.View.FocusedRowHandle;
            // The focused row is read again as the supply side; ValidPeference_SaleBuy has already
            // checked that it exists.
            DataRowView vRow = this.dataGrid1.GetRow(iFocusedRowHandle) as DataRowView;

            // Cleared on each run so that DelSaleCopy never deletes a sale written by an earlier
            // run.
            this.m_iSaleMst = -1;
            this.m_iBuyMst = -1;

            // 출고지점(Supply)
            int iOcode_s = int.Parse(vRow.Row["ocode"].ToString());
            int iScode_s = int.Parse(vRow.Row["scode"].ToString());
            int iRcode_s = 0;
            int iRccode_s = 0;

            if (GVar.ConfigDB.AddonWms)
            {
                iRcode_s = int.Parse(vRow.Row["rcode"].ToString());
                iRccode_s = int.Parse(vRow.Row["rccode"].ToString());
            }


            // 매출거래처(출고지점)정보
            string sCcode_s = this.fbCustomers_Sale.Code;

            // The sale customer is loaded before anything is written, so a bad sale customer stops
            // the run with no records made.
            this.GetCustInfo_Sale();

            if (this.m_dtCust_Sale == null) { MessageBox.Show("매출거래처 정보를 가져오지 못하였습니다.", "확인"); return false; }
            if (this.m_dtCust_Sale.Rows.Count == 0) { MessageBox.Show("매출거래처 정보를 가져오지 못하였습니다.", "확인"); return false; }


            // 현지지점(Demand)
            int iOcode_d = (int)(this.cmbOffice.SelectedValue);
            int iScode_d = (int)(this.cmbStoreHouses.SelectedValue);
            int iRcode_d = 0;
            int iRccode_d = 0;

            if (GVar.ConfigDB.AddonWms)
            {
                iRcode_d = (int)(this.cmbRack.SelectedValue);
                iRccode_d = (int)(this.cmbRackCase.SelectedValue);
            }


            // 매입거래처(현지지점)정보
            string sCcode_d = this.fbCustomers_Buy.Code;

            // The buy customer is also loaded before any insert.
            this.GetCustInfo_Buy();

            if (this.m_dtCust_Buy == null) { MessageBox.Show("매입거래처 정보를 가져오지 못하였습니다.", "확인"); return false; }
            if (this.m_dtCust_Buy.Rows.Count == 0) { MessageBox.Show("매입거래처 정보를 가져오지 못하였습니다.", "확인"); return false; }


            #endregion


            #region ** 출고지점 출고 **

            // 재매출 처리
            if (!this.BothCopyDataSaleBuy_Det(
                        BizMode.SALE,
                        iOcode_s, 
                        iScode_s, 
                        iRcode_s, 
                        iRccode_s, 
                        sCcode_s))
            {
                // The sale is written first; if it fails, nothing else is written.
                MessageBox.Show("매출처리시 오류 발생", "확인");
                return false;
            }

            #endregion


            #region ** 현지지점 입고/매입 **
            // The buy is written only after the sale succeeded, so a buy failure must undo the
            // sale.
            if (!this.BothCopyDataSaleBuy_Det(
                        BizMode.BUY,
                        iOcode_d, 
                        iScode_d, 
                        iRcode_d, 
                        iRccode_d, 
                        sCcode_d))
            {
                MessageBox.Show("매입처리시 오류 발생", "확인");
                // DelSaleCopy removes the sale that m_iSaleMst points to, so the pair is not left
                // one-sided.
                this.DelSaleCopy();
                return false;
            }
            #endregion

            return succ;
        }



        /// <summary>
        /// 매출/매입자료 생성
        /// </summary>
        /// <param name="_bizMode"></param>
        /// <param name="_iOcode"></param>
        /// <param name="_iScode"></param>
        /// <param name="_iRcode"></param>
        /// <param name="_iRcCode"></param>
        /// <param name="_sCcode"></param>
        private bool BothCopyDataSaleBuy_Det(BizMode _bizMode,
                                                                    int _iOcode, 
                                                                    int _iScode, 
                                                                    int _iRcode, 
                                                                    int _iRcCode, 
                                                                    string _sCcode)
        {
            // Builds one sale or purchase record (master plus one detail) for the given mode,
            // office, storehouse, rack and customer.
            int iMidx = -1;

            DataRow dtRowMst = null;

            // SaleMstTable is built in the given mode, so the same code writes to the sale or the
            // purchase tables.
            TableBase dbMst = new SaleMstTable(GVar.Db, _bizMode);
            DataTable dtMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);

            dtRowMst = dbMst.GetNewRow(dtMst);

            // -1 from ExportToMaster means validation or insert failed, and no index is recorded.
            iMidx = this.ExportToMaster(dbMst, dtRowMst, _iOcode, _iScode, _sCcode);
            if (iMidx == -1)
            {
                return false;
            }


            // The master index is stored by mode right after the master insert, before the detail
            // is written.
            if (_bizMode == BizMode.SALE) { this.m_iSaleMst = iMidx; }
            else                                   { this.m_iBuyMst = iMidx; }


            TableBase dbDet = null;
            DataTable dtDet = null;

            // The detail table uses the same mode as the master it belongs to.
            dbDet = new SaleDetTable(GVar.Db, _bizMode);
            dtDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);

            DataRow dtRowDet = dbDet.GetNewRow(dtDet);

            // The detail gets the quantity, price and location; a false result is passed back to
            // the caller's error message.
            if (!this.ExportToDetail(dtRowDet, dtRowMst,
                                                    dbDet,
                                                    _iOcode, 
                                                    _iScode, 
                                                    _iRcode,
                                                    _iRcCode,
                                                    _sCcode,
                                                    _bizMode))
            {
                return false;
            }
         
            return true;
        }


        /// <summary>
        /// ExportToMaster
        /// </summary>
        /// <param name="_dbMst"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_iOcode"></param>
        /// <param name="_iScode"></param>
        /// <param name="_sCcode"></param>
        /// <returns></returns>
        private int ExportToMaster(TableBase _dbMst, DataRow _dtRowMst, int _iOcode, int _iScode, string _sCcode)
        {
            #region <Copy Master>

            // The master takes the deal date, the customer code string and the office of this
            // side.
            _dtRowMst["dealdate"] = this.dtpDealdate.DateTime;
            _dtRowMst["ccode"] = _sCcode;
            _dtRowMst["ocode"] = _iOcode;

            // Rows made here are marked as entered through DataInputPath.BASIC.
            _dtRowMst["input_type"] = (int)DataInputPath.BASIC;

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;


            // 유효성 체크
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                return -1;
            }

            // 자동증가 필드이므로 별도 조치는 필요치 않음
            // 단 Insert 이후 _dtRowMst["midx"] 를 체크하여 디테일 테이블 생성시 사용함
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            #endregion

            // The midx is filled in by InsertRow, as the earlier comment describes.
            return Convert.ToInt32(_dtRowMst["midx"]);
        }


        /// <summary>
        /// ExportToDetail
        /// </summary>
        /// <param name="_dtRowDet"></param>
        /// <param name="_dtRowMst"></param>
        /// <param name="_dbDet"></param>
        /// <param name="_iOcode"></param>
        /// <param name="_iScode"></param>
        /// <param name="_iRcode"></param>
        /// <param name="_iRcCode"></param>
        /// <param name="_sCcode"></param>
        /// <param name="_bizMode"></param>
        private bool ExportToDetail(DataRow _dtRowDet, DataRow _dtRowMst, 
                                                TableBase _dbDet,
                                                int _iOcode,
                                                int _iScode,
                                                int _iRcode,
                                                int _iRcCode,
                                                string _sCcode,
                                                BizMode _bizMode)
        {
            #region <필수 데이터 계산>

            double dSupamt = 0;
            double dVat = 0;
            double dPrice = 0;
            double dTotAmt = 0;


            // 처리수량
            double dQty = Convert.ToDouble(this.txtQty.Text);

            // ** 할인 계산 **
            double dDiscount;


            // 일자별 단가 가격불러오기
            DateTime dDealdate = this.dtpDealdate.DateTime;       

            // 가격란의 숫자선택
            int iPriceNo;

            // Each side uses its own customer's price number: sale_price_no for the sale customer
            // and buy_price_no for the buy customer.
            if (_bizMode == BizMode.SALE)
            {
                iPriceNo = (int)this.m_dtCust_Sale.Rows[0]["sale_price_no"];
            }
            else
            {
                iPriceNo = (int)this.m_dtCust_Buy.Rows[0]["buy_price_no"];
            }

            // 해당 제품의 단가들 알아오기
            double[] dPrice_all = ProductTable.GetAllPrices(GVar.Db, int.Parse(this.m_sPcode), _iOcode);


            // Discount flags are off, and dDiscount stays 0, so the total is quantity times price,
            // e.g. 3 × 2000 = 6000.
            dPrice = FnPrice.GetCustPrice(GVar.Db,
                                                    int.Parse(this.m_sPcode),   // int _iPcode, 
                                                    int.Parse(_sCcode),   // int _iCcode, 
                                                    _bizMode,    // BizMode _bizmode,
                                                    _iOcode,   // int _iOcode, 
                                                    dDealdate,  // DateTime _dDealDate, 
                                                    iPriceNo,   // int _iPriceNo, 
                                                    dPrice_all[0],    // double _dPrice0, 
                                                    dPrice_all[1],    // double _dPrice1, 
                                                    dPrice_all[2],    // double _dPrice2, 
                                                    false,  // bool _bIsDiscountSet, 
                                                    false,  // bool _bIsCombinedDiscount, 
                                                    false   // bool _bIsCombinedPackingDiscount
                                                    );

            dDiscount = 0;

            // Box, Bowl, 낱개 계산
            int iPackQty = (int)this.m_dtProd.Rows[0]["packqty"];
            int iBowlPackQty = (int)this.m_dtProd.Rows[0]["bowlpackqty"];


            double dBoxQty, dBowlQty, dEaQty;
            GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBoxQty, out dBowlQty, out dEaQty);

            dTotAmt = (dQty * dPrice) - dDiscount;
            
            TaxType tax_type = (TaxType)Convert.ToSByte(this.m_dtProd.Rows[0]["tax_yn"]);

            TaxCalculateType vat_type;
            // VAT calculation type comes from the customer of this side.
            if (_bizMode == BizMode.SALE)
            {
                vat_type = (TaxCalculateType)Convert.ToInt32(this.m_dtCust_Sale.Rows[0]["vattype"]);
            }
            else
            {
                vat_type = (TaxCalculateType)Convert.ToInt32(this.m_dtCust_Buy.Rows[0]["vattype"]);
            }

            // Recomputes dPrice and splits the total into supply amount and VAT for this side's
            // customer.
            FnPrice.GetPriceAmtVatByTotal(dTotAmt, dQty, tax_type, vat_type, out dPrice, out dSupamt, out dVat);

            #endregion

            #region <Copy Detail>

            _dtRowDet["midx"] = _dtRowMst["midx"];
            _dtRowDet["pcode"] = this.m_dtProd.Rows[0]["code"];
            _dtRowDet["pname"] = this.m_dtProd.Rows[0]["pname"];
            _dtRowDet["pnorm"] = this.m_dtProd.Rows[0]["pnorm"];
            _dtRowDet["qty"] = dQty;
            _dtRowDet["price"] = dPrice;
            _dtRowDet["sup_amt"] = dSupamt;
            _dtRowDet["vat"] = dVat;
            _dtRowDet["dc"] = dDiscount;
            _dtRowDet["tot_amt"] = dTotAmt;
            _dtRowDet["tax_type"] = this.m_dtProd.Rows[0]["tax_yn"];
            _dtRowDet["box_qty"] = dBoxQty;
            _dtRowDet["bowl_qty"] = dBowlQty;
            _dtRowDet["pce_qty"] = dEaQty;

            // Sale and purchase details record the storehouse, and with WMS also the rack and rack
            // case, of their own side.
            _dtRowDet["scode"] = _iScode;
            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowDet["rcode"] = _iRcode;
                _dtRowDet["rccode"] = _iRcCode;
            }

            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // 유효성 체크
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet))
            {
                return false;
            }

            // _dtRowMst 를 전달하여 CurrentMasterRow 를 지정한다(UpdateDeailMasterInfo 에서 사용함)
            if (!_dbDet.InsertRow(_dtRowDet, _dtRowMst, true, false))
            {
                return false;
            }


            #endregion

            return true;
        }

        /// <summary>
        /// DelSaleCopy
        /// </summary>
        private void DelSaleCopy()
        {
            string sQry = string.Empty;
            DataTable dsRtn = null;

            // Lists the detail rows of the sale master recorded in m_iSaleMst, so each detail can
            // be deleted by midx and seq.
            sQry = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sQry += " FROM sale_m AS a";
            sQry += " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sQry += " WHERE";
            // m_iSaleMst is an int formatted as text; when it is still -1 the query finds no rows
            // and the method returns early.
            sQry += " b.midx = " + this.m_iSaleMst.ToString();
                       

            dsRtn = GVar.Db.GetDataTable(sQry, true, false);
            // Without detail rows, nothing is deleted.
            if (dsRtn == null) { return; }
            if (dsRtn.Rows.Count == 0) { return; }


            // SALE-mode table objects, because only the sale side is undone here.
            SaleMstTable MstSale = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable DetSale = new SaleDetTable(GVar.Db, BizMode.SALE);

            // Deletes each detail by master index and seq; after the loop, DeleteEmptyMaster is
            // given the same master index.
            for (int i = 0; i < dsRtn.Rows.Count; i++)
            {
                // 사용자 자료 삭제
                DetSale.DeleteRow(this.m_iSaleMst.ToString(), dsRtn.Rows[i]["seq"].ToString(), true);
            }


            // 마스터 비어있으면 삭제 함
            MstSale.DeleteEmptyMaster(this.m_iSaleMst);

            return;
        }
        #endregion

        #endregion
    }
}
