/*
 * Lets the user handle a product line at one office, storehouse, rack and rack case from stock
 * held at other locations, or by swapping in a similar product. Window_Loaded loads the product,
 * fills two grids and may close the window at once when neither grid has anything to offer. The
 * first grid lists other locations with stock. Focusing one of its rows runs StateChange, which
 * compares the business numbers of the two offices and enables either stock move and warehouse
 * change or a sale/purchase pair. When an existing sale line (m_iMidx, m_iSeq) is passed in,
 * StateChange also decides whether moving that sale to a linked customer is allowed. Each action
 * validates, writes through the table classes and sets DialogResult, and the public flags tell the
 * caller which action succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using MjLib;
using MjWpfControls;
using System.ComponentModel;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;


using DevExpress.Xpf.Editors.Settings;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;

using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// MarsaInvnPeferenceWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaInvnPeferenceWindow : Window
    {
        #region Variables Load와 변수선언 ===========================================================================================================================================
        #region 변수선언
        /// <summary>
        /// Current stock at every location except the window's own, filled by Refresh_Sheet and
        /// bound to dataGrid1; the focused row is the source location for every action except the
        /// similar-product change.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Similar products with their summed stock at the window's location, filled by
        /// Refresh_Sheet_Similar and keyed on pcode.
        /// </summary>
        private DataTable m_dtTable_Similar;

        // 그리드 폼 설정 값 ==========================================

        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up in the constructor from the form config's ID and applied
        /// to both grids by InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid;
        // ==========================================================

        private string m_sPcode;
        /// <summary>
        /// The office, storehouse, rack and rack case given by the caller; they filter the
        /// similar-stock query, are removed from the stock grid, and form the incoming side of
        /// stock moves and purchases.
        /// </summary>
        private string m_sOcode;
        private string m_sScode;
        private string m_sRcode;
        private string m_sRCcode;
        /// <summary>
        /// Customer code of the original sale; SaleMoveYn uses it to find customers linked to it at
        /// another office.
        /// </summary>
        private string m_sCcode;

        /// <summary>
        /// Only its absolute value is used, as the default quantity in txtQty; for example -3 shows
        /// as 3.
        /// </summary>
        private double m_dStockQty;
        /// <summary>
        /// Quantity of the original sale line, compared with a similar product's stock before the
        /// change is confirmed.
        /// </summary>
        private double m_dQty;
        /// <summary>
        /// Master index and sequence of an existing sale line; the default -1 means no line was
        /// given, which disables sale moving.
        /// </summary>
        private int m_iMidx;
        private int m_iSeq;
        /// <summary>
        /// True when the window is opened from a sale line, which makes the sale-move group
        /// relevant.
        /// </summary>
        private bool m_bCallSaleYn;

        #endregion
        /// <summary>
        /// Only stores the arguments and loads the saved form and grid settings; all database reads
        /// happen in Window_Loaded.
        /// </summary>
        public MarsaInvnPeferenceWindow(string _sPcode, string _sOcode, string _sScode, string _sRcode, string _sRCcode, string _sCcode, double _dStockQty, int _iMidx=-1, int _iSeq=-1, double _dQty=0, bool _bCallSaleYn=false)
        {
            InitializeComponent();

            // The form config must be loaded first because the grid config is looked up by its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_sPcode = _sPcode;
            m_sOcode = _sOcode;
            m_sScode = _sScode;
            m_sRcode = _sRcode;
            m_sRCcode = _sRCcode;
            m_sCcode = _sCcode;
            m_dStockQty = _dStockQty;
            m_iMidx = _iMidx;
            m_iSeq = _iSeq;
            m_dQty = _dQty;
            m_bCallSaleYn = _bCallSaleYn;
        }
        #endregion

        #region 폼이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset every result flag on each load so the caller never reads a value left over
            // from an earlier run.
            m_CustOutInitYn = true;
            m_bNoInvnYn = false;
            m_bSaleMoveSucc = false;
            m_bSaleMoveAfterMstDel = false;
            m_bSaleIntactlySucc = false;
            // The shared load routine receives the form config; if it reports failure the window
            // closes before any data is read.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            dtpDealdate.ToDay();
            
            // 사업장으로 필터링
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            // The purchase customer finder is limited to purchase mode and to the window's own
            // office, since the purchase is booked there.
            parms.BizMode = BizMode.BUY;
            parms.Ocode = int.Parse(m_sOcode);
            fbCustomers_Buy.Parms = parms;

            // Rack and rack case panels are shown only when the WMS add-on is on, matching the
            // rack columns that InitSpread hides otherwise.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = Visibility.Visible;
                dck_RackCase.Visibility = Visibility.Visible;
            }
            

            // Grid styles and column types are set before any ItemsSource is bound.
            InitSpread();

            // Without a product row the quantity split, prices and tax type are unavailable, so
            // the window closes.
            if (!GetProdInfo())
            {
                Close();
                return;
            }

            // Type 0 stores the incoming office's business number in m_sCompsn_i, which
            // StateChange compares with the source office's number.
            GetCompSn(m_sOcode, 0);

            Refresh_Sheet();

            Refresh_Sheet_Similar();

            // A failed stock query locks the stock actions, just as an empty result does below.
            if (m_dtTable == null)
            {
                m_DisPlayLockYn = true;
            }

            // 재고 DataGrid 초기 화면 설정
            if (m_dtTable != null)
            {
                // With source rows present, the focused row is selected and the grid takes
                // keyboard focus.
                if (m_dtTable.Rows.Count > 0)
                {
                    int n = dataGrid1.View.FocusedRowHandle;
                    dataGrid1.SelectItem(n);
                    dataGrid1.Focus();
                }
                else
                {
                    m_DisPlayLockYn = true;
                }
            }

            // When the stock actions are locked and there are no similar products either, the
            // window closes and m_bNoInvnYn tells the caller why.
            if (m_dtTable_Similar == null && m_DisPlayLockYn)
            {
                m_bNoInvnYn = true;
                Close();
                return;
            }

            if (m_dtTable_Similar.Rows.Count == 0 && m_DisPlayLockYn)
            {
                // 유사상품도 없으면 폼을 로드 하지 않음
                m_bNoInvnYn = true;
                Close();
                return;
            }

            // A sale-call request without both a master index and a sequence cannot move anything,
            // so it is turned off and the sale-move group is collapsed.
            if (m_bCallSaleYn)
            {
                if (m_iMidx == -1 || m_iSeq == -1)
                {
                    m_bCallSaleYn = false;
                    SetCallSaleState();
                }
            }

            //매출 매입 바코드 수량 
            txtQty.Text = Math.Abs(m_dStockQty).ToString();

            // With no source stock, every stock action group and the stock grid are disabled; the
            // similar-product grid stays usable, so only a product change remains possible.
            if (m_DisPlayLockYn)
            {
                dataGrid1.IsEnabled = false;
                grp_StockIntactly.IsEnabled = false;
                grp_StockMove.IsEnabled = false;
                grp_SaleBuy.IsEnabled = false;
                grp_SaleMove.IsEnabled = false;
            }
        }

        /// <summary>
        /// Loads the one product row into m_dtProd, which later supplies pack sizes, tax type,
        /// code, name and norm, then fills the header labels; returns false if the query fails or
        /// finds no row.
        /// </summary>
        private bool GetProdInfo()
        {
            string msSql = string.Empty;

            msSql = "SELECT a.code, a.code1, a.name AS pname, a.norm AS pnorm, a.packqty, a.bowlpackqty, a.tax_yn";
            msSql = msSql + " FROM product_m AS a";
            msSql = msSql + " WHERE";
            msSql = msSql + " a.code = " + SqlCode(m_sPcode);

            m_dtProd = GVar.Db.GetDataTable(msSql, true, false);
            if (m_dtProd == null)
            {
                MessageBox.Show("상품정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            if (m_dtProd.Rows.Count == 0)
            {
                MessageBox.Show("상품정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            labName.Content = m_dtProd.Rows[0]["pname"].ToString();
            labNorm.Content = m_dtProd.Rows[0]["pnorm"].ToString();

            // The office, storehouse and, with WMS, rack and rack case names are single scalar
            // lookups shown as labels.
            labOffince.Content = GVar.Db.ExecuteScalar("SELECT a.comp_name FROM offices AS a WHERE a.code = " + SqlCode(m_sOcode), false);
            labStoreHouse.Content = GVar.Db.ExecuteScalar("SELECT a.name FROM storehouses AS a WHERE a.code = " + SqlCode(m_sScode), false);

            if (GVar.ConfigDB.AddonWms)
            {
                labRack.Content = GVar.Db.ExecuteScalar("SELECT a.name FROM wms_rack AS a WHERE a.code = " + SqlCode(m_sRcode), false);
                labRacCase.Content = GVar.Db.ExecuteScalar("SELECT a.name FROM wms_rack_case AS a WHERE a.code = " + SqlCode(m_sRCcode), false);
            }


            return true;
        }

        /// <summary>
        /// 본사 사업자번호를 가져온다.
        /// </summary>
        private void GetCompSn(string _sOcode, int _iType)
        {
            string sResult = string.Empty;
            string sSql = string.Empty;

            // The target field is reset before the lookup so that a value from an earlier row does
            // not remain when this office has no business number.
            if (_iType == 0)
            {
                m_sCompsn_i = "";
            }
            else
            {
                m_sCompsn_o = "";
            }

            sSql = "SELECT a.comp_sn FROM offices AS a WHERE a.code = " + SqlCode(_sOcode);

            sResult = GVar.Db.ExecuteScalar(sSql, false);

            if (sResult != "")
            {
                if (_iType == 0)
                {
                    m_sCompsn_i = sResult;
                }
                else
                {
                    m_sCompsn_o = sResult;
                }
            }
        }

        /// <summary>
        /// Spread 초기 설정을 한다.
        /// </summary>
        private void InitSpread()
        {
            // Both grids get the same view style and stored layout, and their qty columns show as
            // many decimal places as the quantity option allows.
            dataGrid1.SetMjStyle(m_cfgGrid, this,
          MjDataGrid.MjDataGridStyle.VIEW,
          MjDataGrid.CustomSummaryType.None);

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

            // WMS 미사용시 랙 / 랙케이스 셀 숨김
            if (!GVar.ConfigDB.AddonWms)
            {
                // Without WMS the rack columns are not in the query, so they are hidden and also
                // kept out of the column chooser.
                dataGrid1.Columns.GetColumnByFieldName("rname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rname").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("rcname").ShowInColumnChooser = false;
            }

            dataGrid_Similar.SetMjStyle(m_cfgGrid, this,
           MjDataGrid.MjDataGridStyle.VIEW,
           MjDataGrid.CustomSummaryType.None);

            dataGrid_Similar.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // F2 to F5 with no modifier key press the stock move, sale/purchase, sale move and
            // warehouse change buttons; marking the key handled stops it from reaching the focused
            // control.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnStockMove);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSaleBuy);
                        e.Handled = true;
                    }
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSaleMove);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnStockIntactly);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saves the window settings and then the layout of each grid, so both grids reopen as
            // the user left them.
            GMod.WindowClosingCommon(this, m_cfgForm);

            // grid들의 위치와 상태 저장
            dataGrid1.MjSaveLayout();
            dataGrid_Similar.MjSaveLayout();
        }
        #endregion 폼이벤트

        #region 함수
        #region 화면 설정 함수
        /// <summary>
        /// 코드값을 SQL 및 필터식에 넣을 수 있는 숫자 문자열로 변환한다.
        /// </summary>
        private static string SqlCode(string _sCode)
        {
            long lCode;
            // Turns any code into plain digits for SQL text and DataTable filters; for example
            // "0123" becomes 123, and text that is not a whole number becomes NULL, which in SQL
            // matches no row.
            if (long.TryParse(_sCode, out lCode))
            {
                return lCode.ToString();
            }
            return "NULL";
        }

        private void Refresh_Sheet()
        {
            //재고이동 Tab 그리드 
            string sSql = string.Empty;

            // Current stock of the product at every location with a positive quantity, with names
            // joined from offices and storehouses and, with WMS, rack and rack case; the inner
            // joins drop stock rows whose location cannot be matched.
            sSql = "SELECT b.comp_name AS oname, c.name AS sname, a.qty, a.ocode, a.scode ";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += " , r.name AS rname, a.rcode";
                sSql += " , rc.name AS rcname, a.rccode";
            }
            sSql += " FROM stock_current AS a";
            sSql += " INNER JOIN offices AS b ON a.ocode = b.code";
            sSql += " INNER JOIN storehouses AS c ON a.scode = c.code";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += " INNER JOIN wms_rack AS r ON a.rcode = r.code";
                sSql += " INNER JOIN wms_rack_case AS rc ON a.rccode = rc.code";
            }
            sSql += " WHERE";
            sSql += " a.pcode = " + SqlCode(m_sPcode);
            // Only locations that actually hold stock can serve as a source.
            sSql += " AND a.qty > 0";
            sSql += " ORDER BY a.ocode, a.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += " , a.rcode";
                sSql += " , a.rccode";
            }

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);
            if (m_dtTable == null)
            {
                return;
            }

            // 현재고 자료들에서
            // 사업장코드, 창고코드, 랙코드, 랙케이스코드 가 일치하는 현재고 자료를 찾아서 삭제
            if (m_dtTable.Rows.Count > 0)
            {
                // The window's own location is taken out of the list, since it cannot be its own
                // source.
                string selStr = string.Empty;
                selStr = " ocode = " + SqlCode(m_sOcode) + " AND scode = " + SqlCode(m_sScode);
                if (GVar.ConfigDB.AddonWms)
                {
                    selStr = selStr + " AND rcode = " + SqlCode(m_sRcode);
                    selStr = selStr + " AND rccode = " + SqlCode(m_sRCcode);
                }
                
                DataRow[] dr = m_dtTable.Select(selStr);

                if (dr.Length > 0)
                {
                    // Only the first matching row is removed.
                    m_dtTable.Rows.Remove(dr[0]);
                }
            }

            dataGrid1.ItemsSource = m_dtTable;
        }

        private void Refresh_Sheet_Similar()
        {
            //유사상품 그리드 
            string sSql = string.Empty;
            // Similar products come from marsa_prod_similar (pcode_a to pcode_b), left joined with
            // their summed stock at the window's location, so a product with no stock row there
            // still appears with qty 0.
            sSql = "SELECT b.code AS pcode, b.code1 AS pcode1, b.name AS pname, b.norm AS pnorm, ifnull(s.qty, 0) AS qty ";
            sSql += " FROM marsa_prod_similar AS a ";
            sSql += " INNER JOIN product_m AS b ON a.pcode_b = b.code ";
            sSql += " LEFT JOIN( ";
            sSql += " SELECT a.pcode, sum(a.qty) AS qty FROM stock_current AS a ";
            sSql += " WHERE ";
            sSql += " a.ocode = " + SqlCode(m_sOcode);
            sSql += " AND a.scode = " + SqlCode(m_sScode);
            if (GVar.ConfigDB.AddonWms)
            {
                sSql += " AND a.rcode = " + SqlCode(m_sRcode);
                sSql += " AND a.rccode = " + SqlCode(m_sRCcode);
            }
            sSql += " GROUP BY a.pcode ";
            sSql += " ) AS s ON b.code = s.pcode ";
            sSql += " WHERE ";
            sSql += " a.pcode_a = " + SqlCode(m_sPcode);
            sSql += " ORDER BY b.code1 ";

            // The previous table is disposed before it is replaced.
            if (m_dtTable_Similar != null)
            {
                m_dtTable_Similar.Dispose();
            }

            m_dtTable_Similar = GVar.Db.GetDataTable(sSql, true, false);

            // Makes pcode the key of the similar table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Similar, new string[] { "pcode" });

            dataGrid_Similar.ItemsSource = m_dtTable_Similar;
        }
        #endregion

        #region 재고이동
        private void btnStockMove_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is restored after MoveStock returns, including on its early returns.
            Cursor = Cursors.Wait;

            MoveStock();

            Cursor = Cursors.Arrow;
        }
        private void MoveStock()
        {
            // Checks the quantity against the source row's stock and the deal date against the
            // closing date.
            if (!ValidPeference())
            {
                return;
            }

            // The focused stock row is the outgoing side of the move.
            int rowIndex = dataGrid1.View.FocusedRowHandle;
            DataRowView drv = dataGrid1.GetRow(rowIndex) as DataRowView;            

            // ---------------------------------------
            // 변수 선언
            // ---------------------------------------
            string sSql = string.Empty;
            double dQty = 0;
            double dPrice = 0;

            int iOcodeI;         // 입수 사업장
            int iScodeI;         // 입수 창고
            int iOcodeO;         // 출고 사업장
            int iScodeO;         // 출고 창고

            int iRcodeI = 0;      // 입수 랙
            int iRCcodeI = 0;     // 입수 랙케이스
            int iRcodeO = 0;      // 출고 랙
            int iRCcodeO = 0;     // 출고 랙케이스
            
            // after
            iOcodeI = int.Parse(m_sOcode);
            // The incoming side is the window's location; the outgoing side is read from the
            // focused row. Rack and rack case are set only with WMS and stay 0 otherwise.
            iScodeI = int.Parse(m_sScode);

            // before
            iOcodeO = Convert.ToInt32(drv.Row["ocode"].ToString());
            iScodeO = Convert.ToInt32(drv.Row["scode"].ToString());

            if (GVar.ConfigDB.AddonWms)
            {
                iRcodeI = int.Parse(m_sRcode);
                iRcodeO = Convert.ToInt32(drv.Row["rcode"].ToString());

                iRCcodeI = int.Parse(m_sRCcode);
                iRCcodeO = Convert.ToInt32(drv.Row["rccode"].ToString());
            }
            // The quantity to move is whatever is in txtQty, already checked to be positive and no
            // more than the source stock.
            dQty = Convert.ToDouble(txtQty.Text);
            
            int packQty = (int)m_dtProd.Rows[0]["packqty"];
            int bowlPackQty = (int)m_dtProd.Rows[0]["bowlpackqty"];

            double box, ebox, ea;
            // Splits the quantity into box, ebox and ea counts using the product's packqty and
            // bowlpackqty.
            GMod.CalculateQtyToBox(dQty, packQty, bowlPackQty, out box, out ebox, out ea);

            
            StockMoveTable dbStm = new StockMoveTable(GVar.Db);

            DataTable dtDest = null;

            // The query with nidx = -1 serves only to get the stock_move column layout; its rows
            // are never used, just the table for GetNewRow. The optional columns follow the same
            // add-on switches as the fields set below.
            sSql = "SELECT";
            sSql += " a.nidx, a.dealdate, a.ocode_o, a.ocode_i, a.scode_o, a.scode_i, a.pcode, ";
            sSql += " a.qty_box, a.qty_bowl, a.qty_ea, a.qty, a.price, a.remarks,";
            sSql += " a.data_created, a.data_updated, a.data_creator, a.data_updater ";
            // 2015-10-29 환경설정(기초정보 -> 기타 -> 작업유형 사용 여부) 추가
            if (GVar.ConfigDB.AddonJejoPro)
            {
                sSql = sSql + " , a.movetype ";
            }
            // :: WMS 관련 필드 ::
            if (GVar.ConfigDB.AddonWms)
            {
                sSql = sSql + " , a.rcode_o, a.rcode_i, a.rccode_o, a.rccode_i ";
            }
            sSql += " FROM stock_move AS a ";
            sSql += " WHERE ";
            sSql += " a.nidx = -1 ";

            dtDest = GVar.Db.GetDataTable(sSql, true, false);

            // The table object creates the new row, so it matches that table's own defaults.
            DataRow drNewMove = dbStm.GetNewRow(dtDest);

            // 필드값 설정
            drNewMove["dealdate"] = dtpDealdate.DateTime;
            drNewMove["ocode_o"] = iOcodeO;
            drNewMove["ocode_i"] = iOcodeI;
            drNewMove["scode_o"] = iScodeO;
            drNewMove["scode_i"] = iScodeI;

            if (GVar.ConfigDB.AddonWms)
            {
                drNewMove["rcode_o"] = iRcodeO;
                drNewMove["rcode_i"] = iRcodeI;
                drNewMove["rccode_o"] = iRCcodeO;
                drNewMove["rccode_i"] = iRCcodeI;
            }


            drNewMove["pcode"] = m_sPcode;
            drNewMove["qty"] = dQty;

            // 계산된 낱개 수량..
            drNewMove["qty_box"] = box;
            drNewMove["qty_bowl"] = ebox;
            drNewMove["qty_ea"] = ea;

            // Stock moves are recorded without a price.
            drNewMove["price"] = dPrice;
            drNewMove["data_created"] = DateTime.Now;
            drNewMove["data_updated"] = DateTime.Now;
            drNewMove["data_creator"] = GVar.LoginUser.UserCode;
            drNewMove["data_updater"] = GVar.LoginUser.UserCode;

            // The row is marked unchanged before it is passed to InsertRow.
            drNewMove.AcceptChanges();

            // On a failed insert the window stays open and DialogResult is not set.
            if (!dbStm.InsertRow(drNewMove, false))
            {
                MessageBox.Show("재고이동이 실패하였습니다.", "확인");
                return;

            }
            MessageBox.Show("재고이동이 완료되었습니다.", "확인");

            // Setting DialogResult closes a window opened with ShowDialog and reports success to
            // the caller.
            this.DialogResult = true;
        }
        #endregion 재고이동

        #region 매출 매입
        private void btnSaleBuy_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            InsertSaleBuy();

            Cursor = Cursors.Arrow;
        }

        private void InsertSaleBuy()
        {
            if (!ValidPeference())
            {
                return;
            }

            // A purchase needs a supplier and a sale needs a buyer, so both finders must hold a
            // code before anything is written.
            if (fbCustomers_Buy.Code == string.Empty)
            {
                MessageBox.Show("매입거래처를 입력하여 주십시오.", "확인");
                fbCustomers_Buy.Focus();
                return;
            }

            if (fbCustomers_Sale.Code == string.Empty)
            {
                MessageBox.Show("매출거래처를 입력하여 주십시오.", "확인");
                fbCustomers_Sale.Focus();
                return;
            }

            // BothCopyDataSaleBuy shows its own error messages, so this method only returns on
            // failure.
            if (!BothCopyDataSaleBuy())
            {
                return;
            }

            MessageBox.Show("매입/매출이 완료되었습니다.", "확인");
            this.DialogResult = true;
        }

        private bool BothCopyDataSaleBuy()
        {
            bool bRet = true;

            int rowIndex = dataGrid1.View.FocusedRowHandle;
            DataRowView drv = dataGrid1.GetRow(rowIndex) as DataRowView;

            int sOcodeO, sOcodeI;
            int sScodeO, sScodeI;
            string sCcodeO, sCcodeI;

            int sRcodeO, sRcodeI;
            int sRCcodeO, sRCcodeI;

            // Both indexes are reset so DelSaleCopy never acts on a sale created by an earlier
            // attempt.
            m_iSaleMst = -1;
            m_iBuyMst = -1;

            // The sale is booked at the focused row's location (outgoing) to the sale customer,
            // and the purchase at the window's location (incoming) from the purchase customer.
            // Rack codes stay 0 without WMS.
            sOcodeO = Int32.Parse(drv.Row["ocode"].ToString());
            sScodeO = Int32.Parse(drv.Row["scode"].ToString());
            sOcodeI = Int32.Parse(m_sOcode);
            sScodeI = Int32.Parse(m_sScode);

            sRcodeO = 0;
            sRcodeI = 0;
            sRCcodeO = 0;
            sRCcodeI = 0;
            // :: WMS ::
            if (GVar.ConfigDB.AddonWms)
            {
                sRcodeO = Int32.Parse(drv.Row["rcode"].ToString());
                sRcodeI = Int32.Parse(m_sRcode);

                sRCcodeO = Int32.Parse(drv.Row["rccode"].ToString());
                sRCcodeI = Int32.Parse(m_sRCcode);
            }


            sCcodeO = fbCustomers_Sale.Code;
            sCcodeI = fbCustomers_Buy.Code;

            // Both customer rows are required because ExportToDetail reads their price number and
            // VAT type.
            GetCustInfo_Buy();
            if (m_dtCust_Buy == null)
            {
                MessageBox.Show("매입거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }
            if (m_dtCust_Buy.Rows.Count == 0)
            {
                MessageBox.Show("매입거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            GetCustInfo_Sale();
            if (m_dtCust_Sale == null)
            {
                MessageBox.Show("매출거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }
            if (m_dtCust_Sale.Rows.Count == 0)
            {
                MessageBox.Show("매출거래처 정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

            // The sale is written first. If the purchase then fails, the sale just created is
            // removed so no half pair remains.
            if (!BothCopyDataSaleBuy_Det(BizMode.SALE, sOcodeO, sScodeO, sRcodeO, sRCcodeO, sCcodeO))
            {
                MessageBox.Show("매출처리시 오류 발생", "확인");
                return false;
            }

            if (!BothCopyDataSaleBuy_Det(BizMode.BUY, sOcodeI, sScodeI, sRcodeI, sRCcodeI, sCcodeI))
            {
                // DelSaleCopy locates the sale to remove through m_iSaleMst, which
                // BothCopyDataSaleBuy_Det set when the sale master was inserted.
                MessageBox.Show("매입처리시 오류 발생", "확인");
                //매출된 상태에서 매입오류가 발생한 경우 매출 지운다
                DelSaleCopy();
                return false;
            }

            return bRet;
        }

        /// <summary>
        /// 매출된 상태에서 매입오류가 발생한 경우 매출 지운다
        /// </summary>
        private void DelSaleCopy()
        {
            string sSql = string.Empty;
            DataTable dt = null;

            // Collects every detail line under the sale master created in this run.
            sSql = "SELECT b.midx, b.seq, a.dealdate, b.taxno";
            sSql = sSql + " FROM sale_m AS a";
            sSql = sSql + " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sSql = sSql + " WHERE";
            sSql = sSql + " b.midx = " + m_iSaleMst.ToString();

            dt = GVar.Db.GetDataTable(sSql, true, false);

            if (dt == null)
            {
                return;
            }

            // If the query fails or finds no detail lines, nothing is deleted, the master
            // included.
            if (dt.Rows.Count == 0)
            {
                return;
            }

            // 매출 테이블에 필요한 객체를 생성한다.
            SaleMstTable dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // Each detail line is deleted by master index and seq, and then the master is deleted
            // if it has no lines left.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                dbSaleDet.DeleteRow(m_iSaleMst.ToString(), dt.Rows[i]["seq"].ToString(), true);
            }

            dbSaleMst.DeleteEmptyMaster(m_iSaleMst);
        }

        /// <summary>
        /// 매출, 매입 데이타 셋팅
        /// </summary>
        private bool BothCopyDataSaleBuy_Det(BizMode _bizMode, int _iOcode, int _iScode, int _iRcode, int _iRCcode, string _sCcode)
        {
            int iMidx_New = -1;

            DataRow drMst = null;

            // 매출, 매입 등록에 필요한 객체(변수)를 생성한다.
            TableBase dbMst = new SaleMstTable(GVar.Db, _bizMode);
            // An empty table with the master table's schema holds the new row, and the mode passed
            // to the table classes decides whether the sale or the purchase side is written.
            DataTable dtMstDest = GVar.Db.GetEmptyDataTable(dbMst.TableName);
            drMst = dbMst.GetNewRow(dtMstDest);

            // 매출 또는 매입 할 Mast과 Det 자료를 추가한다.
            iMidx_New = ExportToMaster(dbMst, drMst, _iOcode, _iScode, _iRcode, _iRCcode, _sCcode);
            // ExportToMaster returns -1 on a failed validation or insert; no detail is written in
            // that case.
            if (iMidx_New == -1)
            {
                return false;
            }

            // The new master index is kept so that a failed purchase can undo the sale.
            if (_bizMode == BizMode.SALE)
            {
                m_iSaleMst = iMidx_New;
            }
            else
            {
                m_iBuyMst = iMidx_New;
            }

            TableBase dbDet = null;
            DataTable dtDetDest = null;
            dbDet = new SaleDetTable(GVar.Db, _bizMode);
            dtDetDest = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            DataRow drDet = dbDet.GetNewRow(dtDetDest);

            // The detail row is inserted together with the master row whose midx it takes.
            if (!ExportToDetail(drDet, drMst, dbDet, _iOcode, _iScode, _iRcode, _iRCcode, _sCcode, _bizMode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Master 필드값 설정 
        /// </summary>
        private int ExportToMaster(TableBase _dbMst, DataRow _dtRowMst, int _iOcode, int _iScode, int _iRcode, int _iRCcode, string _sCcode)
        {
            // -----------------
            // Master 필드값 설정
            // -----------------
            _dtRowMst["dealdate"] = dtpDealdate.DateTime;
            // The master carries the deal date from the picker, the customer and office for this
            // side, and the current user as both creator and updater.
            _dtRowMst["ccode"] = _sCcode;
            _dtRowMst["ocode"] = _iOcode;
            _dtRowMst["input_type"] = DataInputPath.BASIC;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // ----------------
            // 유효성 체크
            // ----------------
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                return -1;
            }

            // ----------------
            // 실제 자료 추가
            // ----------------
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // InsertRow writes the new midx back into the row, which is how the caller learns the
            // new master number.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Detail 필드값 설정
        /// </summary>
        private bool ExportToDetail(DataRow _dtRowDet, DataRow _dtRowMst, TableBase _dbDet, int _iOcode, int _iScode, int _iRcode, int _iRCcode, string _sCcode, BizMode _bizMode)
        {
            // -------------------
            // 그리드로부터 필드값 설정
            // -------------------
            double dAmt;
            double dSupAmt;
            double dVat;
            double dPrice;
            // The same txtQty quantity is used for both the sale and the purchase line.
            double dQty = Convert.ToDouble(txtQty.Text);
            double fixPrice;

            int priceNo;

            DateTime dealDate = dtpDealdate.DateTime;

            // -------------
            // 자료 추가
            // -------------
            if (_bizMode == BizMode.SALE)
            {
                // The sale side uses the customer's sale price number and the purchase side its
                // buy price number.
                priceNo = (int)m_dtCust_Sale.Rows[0]["sale_price_no"];
            }
            else
            {
                priceNo = (int)m_dtCust_Buy.Rows[0]["buy_price_no"];
            }


            // 그리드 단가 자동 적용
            double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(m_sPcode), _iOcode);
            // The product's price list for this office and the customer's price number give the
            // unit price for this storehouse, mode and deal date.
            dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(m_sPcode), _iScode, _bizMode, _iOcode, dealDate, priceNo, prices[0], prices[1], prices[2], false, false, false);


            int packQty = (int)m_dtProd.Rows[0]["packqty"];
            int bowlPackQty = (int)m_dtProd.Rows[0]["bowlpackqty"];

            double box, ebox, ea;
            // Box, ebox and ea counts come from the same split used by MoveStock.
            GMod.CalculateQtyToBox(dQty, packQty, bowlPackQty, out box, out ebox, out ea);

            fixPrice = 0;

            // The discount is always 0 here, so the total is quantity times price; for example 3
            // at 1000 gives 3000.
            dAmt = dQty * dPrice - fixPrice;

            // The product's tax_yn value is read as the tax type, and the customer's vattype
            // selects how VAT is calculated.
            TaxType tt = (TaxType)Convert.ToSByte(m_dtProd.Rows[0]["tax_yn"]);
            TaxCalculateType tct;

            if (_bizMode == BizMode.SALE)
            {
                tct = (TaxCalculateType)Convert.ToInt32(m_dtCust_Sale.Rows[0]["vattype"]);
            }
            else
            {
                tct = (TaxCalculateType)Convert.ToInt32(m_dtCust_Buy.Rows[0]["vattype"]);
            }

            // Splits the total into unit price, supply amount and VAT for this tax type and VAT
            // method; dPrice is overwritten with the result.
            FnPrice.GetPriceAmtVatByTotal(dAmt, dQty, tt, tct, out dPrice, out dSupAmt, out dVat);

            // 필드 설정
            _dtRowDet["midx"] = _dtRowMst["midx"];
            // Product code, name and norm come from m_dtProd, and the amounts come from the split
            // above.
            _dtRowDet["pcode"] = m_dtProd.Rows[0]["code"];
            _dtRowDet["pname"] = m_dtProd.Rows[0]["pname"];
            _dtRowDet["pnorm"] = m_dtProd.Rows[0]["pnorm"];
            _dtRowDet["qty"] = dQty;
            _dtRowDet["price"] = dPrice;
            _dtRowDet["sup_amt"] = dSupAmt;
            _dtRowDet["vat"] = dVat;
            _dtRowDet["dc"] = fixPrice;
            _dtRowDet["tot_amt"] = dAmt;
            _dtRowDet["tax_type"] = m_dtProd.Rows[0]["tax_yn"];

            _dtRowDet["box_qty"] = box;
            _dtRowDet["bowl_qty"] = ebox;
            _dtRowDet["pce_qty"] = ea;

            // The stock location of the line is the one given for this side: outgoing for the
            // sale, incoming for the purchase.
            _dtRowDet["scode"] = _iScode;
            // :: WMS ::
            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowDet["rcode"] = _iRcode;
                _dtRowDet["rccode"] = _iRCcode;
            }

            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // 유효성 체크
            if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet))
            {
                return false;
            }

            // 실제 등록
            if (!_dbDet.InsertRow(_dtRowDet, _dtRowMst, true, false))
            {
                // A failed insert returns false and BothCopyDataSaleBuy shows the error.
                return false;
            }

            return true;
        }

        private void GetCustInfo()
        {
            string msSql = string.Empty;

            msSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            msSql = msSql + " WHERE ";
            msSql = msSql + " a.code = " + SqlCode(m_sCcode);

            m_dtCust = GVar.Db.GetDataTable(msSql, true, false);
        }

        private void GetCustInfo_Buy()
        {
            string msSql = string.Empty;

            // Loads the chosen purchase customer, including vattype and price numbers; a code that
            // is not numeric turns into NULL and finds no row.
            msSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            msSql = msSql + " WHERE ";
            msSql = msSql + " a.code = " + SqlCode(fbCustomers_Buy.Code);

            m_dtCust_Buy = GVar.Db.GetDataTable(msSql, true, false);
        }

        private void GetCustInfo_Sale()
        {
            string msSql = string.Empty;

            // Same columns as the purchase lookup, for the sale customer chosen in
            // fbCustomers_Sale.
            msSql = "SELECT a.code, a.code1, a.ocode, a.comp_name, a.comp_alias, a.vattype, a.sale_price_no, a.buy_price_no FROM customers AS a";
            msSql = msSql + " WHERE ";
            msSql = msSql + " a.code = " + SqlCode(fbCustomers_Sale.Code);

            m_dtCust_Sale = GVar.Db.GetDataTable(msSql, true, false);
        }
        #endregion

        #region 매출이동
        private void btnSaleMove_Click(object sender, RoutedEventArgs e)
        {
            // The target customer is required before the sale line is moved.
            if (fbCustomers_Move.Code == string.Empty)
            {
                MessageBox.Show("이동거래처를 입력하여 주십시오.", "확인");
                fbCustomers_Move.Focus();
                return;
            }

            Cursor = Cursors.Wait;

            Sale_Move();

            Cursor = Cursors.Arrow;
        }

        private void Sale_Move()
        {
            int iMidx_New = -1;
            DataTable dtSale = null;
            string msSql = string.Empty;

            // Only the focused row's office is used: the new sale master is booked there.
            int rowIndex = dataGrid1.View.FocusedRowHandle;
            DataRowView drv = dataGrid1.GetRow(rowIndex) as DataRowView;

            int iOcodeO = int.Parse(drv.Row["ocode"].ToString());
            int iScodeO = int.Parse(drv.Row["scode"].ToString());
            string sCcodeO = fbCustomers_Move.Code;

            // Loads the original sale line together with its master.
            msSql = "SELECT a.*, b.*";
            msSql = msSql + " FROM sale_m AS a";
            msSql = msSql + " INNER JOIN sale_d AS b ON a.midx = b.midx";
            msSql = msSql + " WHERE";
            msSql = msSql + " a.midx = " + m_iMidx.ToString();
            msSql = msSql + " AND b.seq = " + m_iSeq.ToString();

            dtSale = GVar.Db.GetDataTable(msSql, true, false);
            // Without the original line there is nothing to copy, so the move stops before writing
            // anything.
            if (dtSale == null)
            {
                MessageBox.Show("이동될 전표자료를 가져오지 못하였습니다.", "확인");
                return;
            }
            if (dtSale.Rows.Count == 0)
            {
                MessageBox.Show("이동될 전표자료를 가져오지 못하였습니다.", "확인");
                return;
            }

            //매출 마스타 저장
            DataRow drMstRowSale = null;

            // A new sale master is created on the original deal date, for the chosen customer at
            // the focused row's office.
            TableBase dbMstSale = new SaleMstTable(GVar.Db, BizMode.SALE);
            DataTable dtMstSaleDest = GVar.Db.GetEmptyDataTable(dbMstSale.TableName);
            drMstRowSale = dbMstSale.GetNewRow(dtMstSaleDest);

            // 필드 설정
            drMstRowSale["dealdate"] = dtSale.Rows[0]["dealdate"];
            // The chosen customer and the focused office replace the original customer and office;
            // everything else below is copied.
            drMstRowSale["ccode"] = sCcodeO;
            drMstRowSale["ocode"] = iOcodeO;
            drMstRowSale["input_type"] = DataInputPath.BASIC;
            drMstRowSale["data_creator"] = GVar.LoginUser.UserCode;
            drMstRowSale["data_updater"] = GVar.LoginUser.UserCode;
            // 유효성 체크
            if (!dbMstSale.IsValidInput(SaveMode.ADDNEW, drMstRowSale))
            {
                MessageBox.Show("매출자료 이동시 오류가 발생하였습니다.", "확인");
                return;
            }

            // 실제 자료 추가
            if (!dbMstSale.InsertRow(drMstRowSale, true))
            {
                MessageBox.Show("매출자료 이동시 오류가 발생하였습니다.", "확인");
                return;
            }

            // 매출 마스타 번호
            iMidx_New = (int)drMstRowSale["midx"];

            //매출 디테일 저장
            TableBase dbDet = null;
            DataTable dtDetDest = null;
            // The new detail line repeats the original quantities, price, amounts and tax type
            // unchanged.
            dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);
            dtDetDest = GVar.Db.GetEmptyDataTable(dbDet.TableName);
            DataRow drDet = dbDet.GetNewRow(dtDetDest);

            // 원전표로부터 필드값 설정
            drDet["midx"] = iMidx_New;
            // Values are copied, not recalculated, so the moved sale keeps the original figures.
            drDet["pcode"] = dtSale.Rows[0]["pcode"];
            drDet["pname"] = dtSale.Rows[0]["pname"];
            drDet["pnorm"] = dtSale.Rows[0]["pnorm"];
            drDet["qty"] = dtSale.Rows[0]["qty"];
            drDet["price"] = dtSale.Rows[0]["price"];
            drDet["sup_amt"] = dtSale.Rows[0]["sup_amt"];
            drDet["vat"] = dtSale.Rows[0]["vat"];
            drDet["dc"] = dtSale.Rows[0]["dc"];
            drDet["tot_amt"] = dtSale.Rows[0]["tot_amt"];
            drDet["tax_type"] = dtSale.Rows[0]["tax_type"];

            drDet["box_qty"] = dtSale.Rows[0]["box_qty"];
            drDet["bowl_qty"] = dtSale.Rows[0]["bowl_qty"];
            drDet["pce_qty"] = dtSale.Rows[0]["pce_qty"];

            // The storehouse is also copied from the original line, not taken from the focused
            // row.
            drDet["scode"] = dtSale.Rows[0]["scode"];
            drDet["data_creator"] = GVar.LoginUser.UserCode;
            drDet["data_updater"] = GVar.LoginUser.UserCode;

            // 유효성 체크
            if (!dbDet.IsValidInput(SaveMode.ADDNEW, drDet))
            {
                MessageBox.Show("매출자료 이동시 오류가 발생하였습니다.", "확인");
                return;
            }

            // 실제 등록
            if (!dbDet.InsertRow(drDet, drMstRowSale, true, false))
            {
                MessageBox.Show("매출자료 이동시 오류가 발생하였습니다.", "확인");
                return;
            }


            //원거래처 마스타 디테일 삭제
            SaleMstTable dbMstSaleDel = new SaleMstTable(GVar.Db, BizMode.SALE);
            SaleDetTable dbDetSaledel = new SaleDetTable(GVar.Db, BizMode.SALE);
            // The original line is deleted only after the copy is inserted; a failure earlier
            // leaves the original in place.
            dbDetSaledel.DeleteRow(m_iMidx.ToString(), m_iSeq.ToString(), true);

            // DeleteEmptyMaster reports whether the master was removed, which happens when the
            // deleted line was its last; the caller reads this through m_bSaleMoveAfterMstDel.
            if (dbMstSaleDel.DeleteEmptyMaster(m_iMidx))
            {
                m_bSaleMoveAfterMstDel = true;
            }

            MessageBox.Show("매출이동이 완료되었습니다.", "확인");

            // Tells the caller that the sale was moved.
            this.m_bSaleMoveSucc = true;

            this.DialogResult = true;
        }
        #endregion

        #region 창고변경
        private void btnStockIntactly_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            Sale_Intactly();

            Cursor = Cursors.Arrow;
        }

        private void Sale_Intactly()
        {
            string sSql = string.Empty;
            DataTable dtMst = null;
            DataRow drMst = null;
            DataTable dtDet = null;
            DataRow drDet = null;

            int rowIndex = dataGrid1.View.FocusedRowHandle;
            DataRowView drv = dataGrid1.GetRow(rowIndex) as DataRowView;

            int iOcode;
            int iScode;
            int iRcode = -1;
            int iRCcode = -1;

            // The focused row supplies the new storehouse and, with WMS, the new rack and rack
            // case for the existing sale line.
            iOcode = int.Parse(drv.Row["ocode"].ToString());
            iScode = int.Parse(drv.Row["scode"].ToString());

            if (GVar.ConfigDB.AddonWms)
            {
                iRcode = int.Parse(drv.Row["rcode"].ToString());
                iRCcode = int.Parse(drv.Row["rccode"].ToString());
            }

            // The master row is loaded because UpdateRow takes it together with the edited detail.
            sSql = "SELECT a.* FROM sale_m AS a WHERE a.midx = " + m_iMidx.ToString();

            dtMst = GVar.Db.GetDataTable(sSql, true, false);
            if (dtMst == null)
            {
                MessageBox.Show("Mast자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }
            if (dtMst.Rows.Count == 0)
            {
                MessageBox.Show("Mast자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }

            // Only the first master row is used.
            drMst = dtMst.Rows[0];

            sSql = "SELECT a.*";
            sSql += " FROM sale_d AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + m_iMidx.ToString();
            sSql += " AND a.seq = " + m_iSeq.ToString();

            dtDet = GVar.Db.GetDataTable(sSql, true, false);
            if (dtDet == null)
            {
                MessageBox.Show("Det자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }
            if (dtDet.Rows.Count == 0)
            {
                MessageBox.Show("Det자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }

            // The loaded detail line is edited in place: only its storehouse and, with WMS, rack
            // and rack case change.
            drDet = dtDet.Rows[0];

            // 선택된 창고로 변경
            drDet["scode"] = iScode;
            // :: WMS ::
            if (GVar.ConfigDB.AddonWms)
            {
                drDet["rcode"] = iRcode;
                drDet["rccode"] = iRCcode;
            }

            // The table object validates the edited line as an edit before it is saved.
            TableBase dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // 유효성 체크
            if (!dbDet.IsValidInput(SaveMode.EDIT, drDet))
            {
                // A specific validation message is shown when the table provides one; otherwise a
                // general message from resources is shown.
                if (dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(dbDet.LastInvalidErrMessage);
                    return;
                }

                MessageBox.Show(Properties.Resources.Str03985);
                return;
            }

            // 실제 수정
            if (!dbDet.UpdateRow(drDet, drMst, true, DataInputPath.NONE))
            {
                // On a failed update the window stays open without a success message.
                return;
            }

            MessageBox.Show("창고변경이 완료되었습니다.", "확인");

            // Tells the caller that the warehouse change succeeded.
            m_bSaleIntactlySucc = true;

            this.DialogResult = true;
        }
        #endregion

        #region 유사상품 변경
        private void dataview_Similar_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double click starts the change.
            if (e.ChangedButton != MouseButton.Left)
                return;

            SimilarProdChange();
        }

        private void SimilarProdChange()
        {
            // No focused data row means no change.
            DataRow drRow = GetRowKey(dataGrid_Similar.View.FocusedRowHandle);
            if (drRow == null)
            {
                return;
            }

            string sMsg = string.Empty;
            double dStockQty = 0;

            // The similar product's stock at the window's location, already 0 when it has no stock
            // row there.
            dStockQty = double.Parse(drRow["qty"].ToString());

            sMsg = "정말 유사상품으로 매출내역을 변경하시겠습니까?";
            // Low stock only changes the question; for example m_dQty 5 against stock 3 asks
            // whether to change anyway, and the user may still go ahead.
            if (m_dQty > dStockQty)
            {
                sMsg = "변경할려는 상품의 재고가 부족합니다.\n그래도 유사상품으로 매출내역을 변경하시겠습니까?";
            }

            // Yes is the default button; any answer other than No continues.
            if (MessageBoxResult.No == MessageBox.Show(sMsg, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
            {
                return;
            }

            Cursor = Cursors.Wait;

            SimilarProdChange_Det(drRow);

            Cursor = Cursors.Arrow;
        }

        private void SimilarProdChange_Det(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtMst = null;
            DataRow drMst = null;
            DataTable dtDet = null;
            DataRow drDet = null;

            // Loads the master and the one detail line in the same way as Sale_Intactly.
            sSql = "SELECT a.* FROM sale_m AS a WHERE a.midx = " + m_iMidx.ToString();

            dtMst = GVar.Db.GetDataTable(sSql, true, false);
            if (dtMst == null)
            {
                MessageBox.Show("Mast자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }
            if (dtMst.Rows.Count == 0)
            {
                MessageBox.Show("Mast자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }

            drMst = dtMst.Rows[0];

            sSql = "SELECT a.*";
            sSql += " FROM sale_d AS a";
            sSql += " WHERE";
            sSql += " a.midx = " + m_iMidx.ToString();
            sSql += " AND a.seq = " + m_iSeq.ToString();

            dtDet = GVar.Db.GetDataTable(sSql, true, false);
            if (dtDet == null)
            {
                MessageBox.Show("Det자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }
            if (dtDet.Rows.Count == 0)
            {
                MessageBox.Show("Det자료 정보를 가져오는데 실패하였습니다.", "확인");
                return;
            }

            // Only the product code, name and norm are replaced; quantity, price and amounts stay
            // as they were.
            drDet = dtDet.Rows[0];

            // 유사상품으로 변경
            drDet["pcode"] = _nRow["pcode"];
            drDet["pname"] = _nRow["pname"];
            drDet["pnorm"] = _nRow["pnorm"];

            TableBase dbDet = new SaleDetTable(GVar.Db, BizMode.SALE);

            // 유효성 체크
            if (!dbDet.IsValidInput(SaveMode.EDIT, drDet))
            {
                if (dbDet.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(dbDet.LastInvalidErrMessage);
                    return;
                }

                MessageBox.Show(Properties.Resources.Str03985);
                return;
            }

            // 실제 수정
            if (!dbDet.UpdateRow(drDet, drMst, true, DataInputPath.NONE))
            {
                return;
            }

            MessageBox.Show("상품변경이 완료되었습니다.", "확인");

            // The same flag as the warehouse change is set, so the caller sees an edited sale line
            // either way.
            m_bSaleIntactlySucc = true;

            this.DialogResult = true;
        }

        private DataRow GetRowKey(int _rowHandle)
        {
            // Negative handles have no data row in this grid, so none is returned.
            if (_rowHandle < 0)
            {
                return null;
            }

            // Returns the DataRow under the grid's DataRowView.
            return (dataGrid_Similar.GetRow(_rowHandle) as DataRowView).Row;
        }
        #endregion

        #region 공통
        private bool ValidPeference()
        {
            // The focused source row's qty is the most that can be handled.
            int rowIndex = dataGrid1.View.FocusedRowHandle;
            DataRowView drv = dataGrid1.GetRow(rowIndex) as DataRowView;

            double dQty = double.Parse(drv.Row["qty"].ToString());
            double dmQty = Convert.ToDouble(txtQty.Text);

            // Zero and negative quantities are rejected.
            if (dmQty <= 0)
            {
                MessageBox.Show("처리수량은 0 이상이어야 합니다.\n\n처리수량을 조정하여 주십시오.", "확인");
                txtQty.Focus();
                return false;
            }

            // For example with 10 in stock and 12 entered, the message states 10 and focus returns
            // to the quantity box.
            if (dmQty > dQty)
            {
                MessageBox.Show("처리 가능한 재고수량은 " + dQty.ToString() + " 입니다.\n\n처리수량을 조정하여 주십시오.", "확인");
                txtQty.Focus();
                return false;
            }

            // 시간도 체크하도록 함, 그래서 같을때도 체크함
            if (DateTime.Compare(dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                // Reached when the deal date is not later than LastClosingDate; the caption is the
                // application product name.
                MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
                return false;
            }

            return true;
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Events with no RoutedEvent are ignored.
            if (e.RoutedEvent == null)
                return;

            var view = e.NewItem as DataRowView;
            // Each newly focused stock row re-evaluates which actions are allowed.
            StateChange(view.Row);
        }
        #endregion

        #region 상태 변경
        private void StateChange(DataRow _nRow)
        {
            // The focused row's office drives the customer filter, the business-number comparison
            // and the sale-move check.
            int iOcode = int.Parse(_nRow["ocode"].ToString());
            int iScode = int.Parse(_nRow["scode"].ToString());

            // Until the user has chosen a customer in any finder, the sale finder follows the
            // focused row's office; after that, row changes leave its parameters alone.
            if (m_CustOutInitYn)
            {
                CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
                parms.BizMode = BizMode.SALE;
                parms.Ocode = iOcode;
                fbCustomers_Sale.Parms = parms;
            }
            else
            {
                m_CustOutInitYn = false;
            }

            // Type 1 stores the source office's business number in m_sCompsn_o.
            GetCompSn(iOcode.ToString(), 1);

            // The same business number means one company, so stock can move or a sale line can
            // change storehouse; a different number needs a sale from the source and a purchase at
            // the window's office.
            if (m_sCompsn_i == m_sCompsn_o)
            {
                grp_StockMove.IsEnabled = true;
                grp_StockIntactly.IsEnabled = true;
                grp_SaleBuy.IsEnabled = false;
            }
            else
            {
                grp_StockMove.IsEnabled = false;
                grp_StockIntactly.IsEnabled = false;
                grp_SaleBuy.IsEnabled = true;
            }

            // Sale moving is considered only when the window was called from a sale line.
            if (m_bCallSaleYn)
            {
                if (m_iMidx == -1 && m_iSeq == -1)
                {
                    fbCustomers_Move.SetTextCode("", "");
                    grp_SaleMove.IsEnabled = false;
                }
                else
                {
                    SaleMoveYn(iOcode, _nRow);
                }
            }

        }

        /// <summary>
        /// 매출이동 가능여부
        /// </summary>
        private void SaleMoveYn(int _iOcode, DataRow _nRow)
        {
            string sSql = string.Empty;
            bool bMk = false;
            DataTable dtSaleMoveYn = null;

            // Finds customers at the source office that marsa_linkagecust_sync links to the
            // original sale's customer, and joins the original sale line, whose customer must be
            // that same linked-from customer, to get its quantity and receipt_yn.
            sSql = "SELECT";
            sSql = sSql + " a.code, a.comp_name, a.comp_alias, b.qty, b.price,";
            sSql = sSql + " b.sup_amt, b.vat, b.dc, b.tot_amt, b.dealnum, b.dealdate, b.receipt_yn";
            sSql = sSql + " From";
            sSql = sSql + " (SELECT a.ccode_a, b.code, b.comp_name, b.comp_alias";
            sSql = sSql + " FROM marsa_linkagecust_sync AS a";
            sSql = sSql + " INNER JOIN customers AS b ON a.ccode_b = b.code";
            sSql = sSql + " AND b.ocode = " + _iOcode.ToString();
            sSql = sSql + " Where";
            sSql = sSql + " a.ccode_a = " + SqlCode(m_sCcode);
            sSql = sSql + " ) AS a";
            sSql = sSql + " INNER JOIN";
            sSql = sSql + " (SELECT";
            sSql = sSql + " a.ccode, b.qty, b.price, b.sup_amt, b.vat, b.dc, b.tot_amt, a.dealnum, a.dealdate, a.receipt_yn";
            sSql = sSql + " FROM sale_m AS a";
            sSql = sSql + " INNER JOIN sale_d AS b ON a.midx = b.midx";
            sSql = sSql + " Where";
            sSql = sSql + " b.midx = " + m_iMidx.ToString();
            sSql = sSql + " AND b.seq = " + m_iSeq.ToString();
            sSql = sSql + " ) AS b ON a.ccode_a = b.ccode";

            dtSaleMoveYn = GVar.Db.GetDataTable(sSql, true, false);

            // A failed query is handled like no result, so sale moving is disabled.
            if (dtSaleMoveYn != null)
            {
                if (dtSaleMoveYn.Rows.Count > 0)
                {
                    bMk = true;
                }
            }

            if (bMk)
            {
                // Only the first matching linked customer is used.
                DataRow drRow = dtSaleMoveYn.Rows[0];

                // A sale line with receipt_yn set cannot be moved; the group is disabled and the
                // reason is shown in red.
                if ((bool)drRow["receipt_yn"])
                {
                    dcp_Msg.Visibility = Visibility.Visible;
                    lab_Msg.Content = "※ 거래번호가 있는 자료는 매출이동이 되지 않습니다.";
                    lab_Msg.Foreground = Brushes.Red;
                    fbCustomers_Move.SetTextCode("", "");
                    grp_SaleMove.IsEnabled = false;
                    return;
                }

                // Compares the original sale quantity with the stock at the focused source
                // location.
                double dQty1 = double.Parse(drRow["qty"].ToString());
                double dQty2 = double.Parse(_nRow["qty"].ToString());

                // For example a sale of 4 against source stock of 3 disables sale moving.
                if (dQty1 > dQty2)
                {
                    dcp_Msg.Visibility = Visibility.Visible;
                    lab_Msg.Content = "※ 매출이동할 사업장에 재고가 부족할 경우 매출이동은 되지 않습니다.";
                    lab_Msg.Foreground = Brushes.Red;
                    fbCustomers_Move.SetTextCode("", "");
                    grp_SaleMove.IsEnabled = false;
                    return;
                }

                // Otherwise the linked customer is filled in, the finder is limited to the source
                // office, and sale moving is enabled; the blue note says only the customer
                // changes.
                dcp_Msg.Visibility = Visibility.Visible;
                lab_Msg.Content = "※ 선택된 원전표 내용대로 거래처만 이동됩니다.";
                lab_Msg.Foreground = Brushes.Blue;
                CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
                parms.BizMode = BizMode.SALE;
                parms.Ocode = _iOcode;
                fbCustomers_Move.Parms = parms;
                fbCustomers_Move.SetTextCode(drRow["code"].ToString(), drRow["comp_name"].ToString());
                grp_SaleMove.IsEnabled = true;
                return;
            }

            // No linked customer at this office means the sale cannot be moved.
            dcp_Msg.Visibility = Visibility.Visible;
            lab_Msg.Content = "※ 연결된 거래처가 없는경우 매출이동은 되지 않습니다.";
            lab_Msg.Foreground = Brushes.Red;
            fbCustomers_Move.SetTextCode("", "");
            grp_SaleMove.IsEnabled = false;
        }

        /// <summary>
        /// 매출상태에서 처리시
        /// </summary>
        private void SetCallSaleState()
        {
            // Shows the sale-move group when the window handles a sale line and collapses it
            // otherwise.
            if (m_bCallSaleYn)
            {
                grp_SaleMove.Visibility = Visibility.Visible;
            }
            else
            {
                grp_SaleMove.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        #endregion

        #region 외부 함수
        private void fbCustomers_Buy_AfterFind(object sender, bool succ)
        {
            // Any finder search, successful or not, stops StateChange from resetting the sale
            // finder's office filter.
            m_CustOutInitYn = false;
        }

        private void fbCustomers_Sale_AfterFind(object sender, bool succ)
        {
            m_CustOutInitYn = false;
        }

        private void fbCustomers_Move_AfterFind(object sender, bool succ)
        {
            m_CustOutInitYn = false;
        }
        #endregion

        #region 변수

        /// <summary>
        /// Set when there is neither source stock nor a similar product and the window closes
        /// during load, so the caller can tell it offered nothing.
        /// </summary>
        public bool m_bNoInvnYn { get; set; }

        /// <summary>
        /// 매출 이동 수행 여부를 전달한다.
        /// </summary>
        public bool m_bSaleMoveSucc { get; set; }

        /// <summary>
        /// 매출 이동후 매출 Master 내역 삭제유무 전달
        /// </summary>
        public bool m_bSaleMoveAfterMstDel { get; set; }

        /// <summary>
        /// 창고변경 수행 여부를 전달한다.
        /// </summary>
        public bool m_bSaleIntactlySucc { get; set; }

        /// <summary>
        /// Set true by Window_Loaded and false by every customer finder's AfterFind handler.
        /// </summary>
        private bool m_CustOutInitYn;                  //거래처 변경시 = false, 유사상품 로드시 = true

        /// <summary>
        /// Business numbers compared by StateChange: _i from GetCompSn type 0 (window's office), _o
        /// from type 1 (focused row's office).
        /// </summary>
        string m_sCompsn_i;       //입수 사업장 사업자번호
        string m_sCompsn_o;       //출고 사업장 사업자번호

        /// <summary>
        /// Master indexes created by the sale/purchase pair; -1 means none was created in the
        /// current attempt.
        /// </summary>
        int m_iSaleMst = -1;
        int m_iBuyMst = -1;

        /// <summary>
        /// Product row loaded by GetProdInfo, and the customer rows for the purchase and sale sides
        /// loaded just before the pair is written.
        /// </summary>
        DataTable m_dtProd;
        DataTable m_dtCust;
        DataTable m_dtCust_Buy;
        DataTable m_dtCust_Sale;

        /// <summary>
        /// True when no other location holds stock; Window_Loaded then disables the stock actions.
        /// </summary>
        private bool m_DisPlayLockYn;

        #endregion
    }
}
