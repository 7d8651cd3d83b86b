/*
 * Shows a dialog that lists the event prices that apply to one product for one customer and
 * office, and hands the chosen price and its name back to the caller. The caller sets the product
 * and customer codes after construction. On load, the window picks which product_d price column
 * serves as the base price, using the sale or purchase configuration, and shows the product label.
 * Once the content has rendered, it queries event_price joined with its customer and product
 * links. Choosing a row by button, Enter or left double click stores its price and name and closes
 * with DialogResult true; a failed or empty query closes with false.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfControls;
using J3Main.DbObject;

using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// 품목복수단가조회 창
    /// 폼명 : EventPriceListWindow
    /// </summary>
    public partial class EventPriceListWindow : Window
    {
        /// <summary>
        /// Rows from the last event price query; RefreshSheet disposes and replaces it on each
        /// refresh, and the grid is bound to it.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form configuration's ID so that each form keeps
        /// its own grid layout.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Decides whether InitLoad reads the sale or the purchase multi-price base type.
        /// </summary>
        private BizMode m_BizMode;
        private double m_fResultPrice;
        private string m_sResultName;
        /// <summary>
        /// Product, office and customer codes used in every query; InitLoad reads m_iPcode during
        /// Loaded, so the caller must set the codes before the window is shown.
        /// </summary>
        public int m_iPcode, m_iOcode, m_iCcode;
        /// <summary>
        /// Name of the product_d column that InitLoad uses as the base price.
        /// </summary>
        private string m_sFldName;

        /// <summary>
        /// Read by the caller after the dialog returns true; it stays 0.0 if no row was chosen.
        /// </summary>
        public double ResultValue { get { return m_fResultPrice; } }
        public string ResultName { get { return m_sResultName; } }

        public EventPriceListWindow(BizMode _bizMode)
        {
            InitializeComponent();

            // Form settings are keyed by the window's type name.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_fResultPrice = 0.0;
            m_sResultName = "";
            // The office defaults to the logged-in user's office, which restricts both the
            // product_d row and the event prices to that office.
            m_iOcode = GVar.LoginUser.OfficeCode;

            m_BizMode = _bizMode;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any query runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode);

            InitSpread();
            // The product and base price header must load; otherwise the dialog closes.
            if (InitLoad() == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            // Both the raw event value and the computed price use the configured number of price
            // decimals.
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true);
            dataGrid1.SetColumnTypeNumber("price_cal", GVar.ConfigDB.OptPriceDecNum, true, false, true);

            // 다중단가일때만 컬럼표시
            if (!GVar.ConfigDB.AddonAllalor)
            {
                dataGrid1.Columns.GetColumnByFieldName("mutilmsg").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("mutilmsg").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// Loads the product name, spec and base price for m_iPcode in this office and fills the
        /// header text boxes. It returns false unless exactly one row comes back.
        /// </summary>
        private bool InitLoad()
        {
            string sSql = string.Empty;
            string sMsg = string.Empty;
            DataTable dt = null;

            if(m_BizMode == BizMode.SALE)
            {
                // Maps the configured base type to a column name, for example "SalePrice" to
                // saleprice.
                switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":
                        m_sFldName = "buyprice";
                        break;
                    case "SalePrice":
                        m_sFldName = "saleprice";
                        break;
                    case "BasePrice":
                        m_sFldName = "baseprice";
                        break;
                }
            }

            else
            {
                switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
                {
                    case "BuyPrice":
                        m_sFldName = "buyprice";
                        break;
                    case "SalePrice":
                        m_sFldName = "saleprice";
                        break;
                    case "BasePrice":
                        m_sFldName = "baseprice";
                        break;
                }
            }

            
            

            sSql = "";
            sSql = " select m.name, m.norm, d."+m_sFldName+" as price from product_m as m ";
            sSql += " inner join product_d as d on m.code = d.pcode ";
            sSql += " where ";
            sSql += " m.code = " + m_iPcode.ToString();
            sSql += " and d.ocode = " + m_iOcode.ToString();

            dt = GVar.Db.GetDataTable(sSql);
            if (dt == null)
                return false;
            if (dt.Rows.Count != 1)
                return false;

            // The header is a resource prefix, then the name, then the spec in parentheses when it
            // is not empty, for example "Bolt(M6)".
            sMsg = Properties.Resources.Str00509 + " " + dt.Rows[0]["name"].ToString();
            if (dt.Rows[0]["norm"].ToString() != "")
                sMsg += "(" + dt.Rows[0]["norm"].ToString() + ")";
            txt_ProdNm.Text = sMsg;
            // The value is unboxed as a double, and the format drops trailing zeros and groups
            // thousands: 1234.5 shows as 1,234.5 and 1000 as 1,000.
            txt_BasePrice.Text = string.Format("{0:#,##0.#####}",  (double)dt.Rows[0]["price"]);

            return true;
        }

        /// <summary>
        /// 창이 다 떴을때
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The query runs here, after rendering, not in Loaded, so the window is already
            // visible while it executes.
            RefreshSheet();

            if (m_dtTable == null)
            {
                this.DialogResult = false;
                this.Close();
                return;
            }

            // With no applicable event price there is nothing to pick, so the dialog closes with a
            // false result.
            if (m_dtTable.Rows.Count == 0)
            {
                this.DialogResult = false;
                this.Close();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the grid layout along with the window settings so that both are restored on
            // the next open.
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only a bare Esc or F5 is handled, so these keys combined with modifiers
                    // reach other handlers.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        // PerformClick sends the key through the same path as a button click.
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the grid selects the focused row instead of moving to the next row.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;
            ControlsUtil.PerformClick(btnSelect);
        }

        #region SQL문 생성

        /// <summary>
        /// 기본Sql문
        /// </summary>
        private string GetSqlSelect()
        {
            // Builds the SELECT and JOIN part only; RefreshSheet adds the filters and the
            // ordering.
            string sSql = string.Empty;

            // 0. Select
            sSql = "SELECT a.name AS pricename, a.start_date, a.end_date, c.price AS price_cal";
            sSql += " , a.e_price As price";
            // Turns e_type 0, 1 or 2 into a display label; any other value yields NULL.
            sSql += ", case when a.e_type = 0 then '단가=' ";
            sSql += " when a.e_type = 1 then '단가+' ";
            sSql += " when a.e_type = 2 then '단가%' end as price_typename";

            if (GVar.ConfigDB.AddonAllalor)
            {
                // Extra columns for the multi-price calculation in RefreshSheet; mutilmsg is an
                // empty placeholder that is filled in there.
                sSql += " , a.ocode , a.start_time, a.end_time, c.pcode, c.price_no, pd.buyprice, pd.saleprice, pd.baseprice, '' as mutilmsg";
            }

            sSql += " FROM event_price AS a ";
            sSql += " INNER JOIN event_x_customer AS b ON a.nidx = b.nidx ";
            sSql += " INNER JOIN event_x_product AS c ON a.nidx = c.nidx ";
            if (GVar.ConfigDB.AddonAllalor)
            {
                // Base prices come from this office's product_d row for the same product.
                sSql += " INNER JOIN product_d AS pd ON c.pcode = pd.pcode " +
                                            " AND pd.ocode = " + m_iOcode.ToString();   // product_d : 품목의 매출원가 기준의 매입가, 매출가, 기준가
            }

            return sSql;
        }

        /// <summary>
        /// 재생성
        /// </summary>
        private void RefreshSheet()
        {
            string sSqlWhere = string.Empty;
            string sSql = GetSqlSelect();

            // Each condition starts with " AND", and Substring(4) drops the first one, giving "
            // WHERE c.pcode = 5 AND b.ccode = …".
            sSqlWhere += string.Format(" AND c.pcode = {0}", m_iPcode);
            sSqlWhere += string.Format(" AND b.ccode = {0}", m_iCcode);
            sSqlWhere += string.Format(" AND a.ocode = {0}", m_iOcode);
            // Hidden events are excluded.
            sSqlWhere += " AND a.hidden = 0";

            if (sSqlWhere != string.Empty)
                sSql += " WHERE" + sSqlWhere.Substring(4);

            // Newest events (highest nidx) come first.
            sSql += " ORDER BY a.nidx DESC";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSql);
            if (m_dtTable == null)
                return;

            if (GVar.ConfigDB.AddonAllalor)
            {
                double mtdPrice = 0;
                foreach (DataRow dr2 in m_dtTable.Rows) // 복수단가계산
                {
                    mtdPrice = 0;
                    // Only rows tied to a price number are recalculated; the other rows keep
                    // c.price as their applied price.
                    if (int.Parse(dr2["price_no"].ToString()) > 0)
                    {
                        // The calculation is always done in sale mode, with this row's product,
                        // price number, office and its three product_d base prices.
                        mtdPrice = FnPrice.GetMultiPrice(GVar.Db, int.Parse(dr2["pcode"].ToString()), int.Parse(dr2["price_no"].ToString()), BizMode.SALE, int.Parse(dr2["ocode"].ToString())
                            , double.Parse(dr2["buyprice"].ToString()), double.Parse(dr2["saleprice"].ToString()), double.Parse(dr2["baseprice"].ToString()), false);
                        // A return of -1 means no multi price, so the row keeps c.price and gets
                        // no label; otherwise the label reads, for example, "2번 단가".
                        if (mtdPrice != -1)
                        {
                            dr2["price_cal"] = mtdPrice;
                            dr2["mutilmsg"] = dr2["price_no"].ToString() + "번 단가";
                            // Accepting the edit leaves the row in the Unchanged state after the
                            // calculated value is written.
                            dr2.AcceptChanges();
                        }
                    }
                }
            }

            
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");
            dataGrid1.ItemsSource = m_dtTable;
            // Focus moves to the grid only when there is a row to act on.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// 할인률에 따른 가격계산
        /// </summary>
        private void PriceCal()
        {
            int price_type;                             // 0:단가, 1:단가 + 금액, 2:단가 × 비율
            double price, price_cal;
            double baseprice = double.Parse(txt_BasePrice.Text.ToString());      // 표준단가
            price_cal = 0.0d;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];

                price_type = int.Parse(dr["price_type"].ToString());
                price = double.Parse(dr["price"].ToString());

                switch (price_type)
                {
                    case 0: price_cal = price; break;
                    case 1: price_cal = baseprice + price; break;
                    case 2: price_cal = Math.Round(baseprice * (price / 100.0d), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero); break;
                }

                #region 원단위 처리
                int num;
                int priceAdjustment = 0; // 거래처 원단위 조정(0:안함, 1:아래4버림위5올림, 2:올림, 3:버림)
                int priceAdjustmentDigit = 0;   // 조정할 자릿수(10원단위:0, 100원단위:1, 1000원단위:2)
                if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out num))
                    priceAdjustment = num;

                if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out num))
                    priceAdjustmentDigit = num;

                if (price_type != 0 && priceAdjustment != 0)
                {
                    double unit = Math.Pow(10, Math.Abs(priceAdjustmentDigit) + 1);

                    switch (priceAdjustment)
                    {
                        case 1: price_cal = Math.Round(price_cal / unit, MidpointRounding.AwayFromZero) * unit; break;
                        case 2: price_cal = (Math.Ceiling(price_cal / unit) * unit); break;
                        case 3: price_cal = (Math.Floor(price_cal / unit) * unit); break;
                    }
                }
                #endregion
                
                dr["price_cal"] = price_cal;
                dr.AcceptChanges();
            }
        }

        #endregion

        #region 선택하기
        /// <summary>
        /// 선택하기
        /// </summary>
        private void DataSelect()
        {
            // Both values come from the focused row; with no focused data row they fall back to
            // 0.0 and an empty string.
            m_fResultPrice = GetRowPrice(dataGrid1.View.FocusedRowHandle);
            m_sResultName = GetRowName(dataGrid1.View.FocusedRowHandle);

            // Setting DialogResult on a window shown with ShowDialog also ends the dialog; Close
            // follows.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// 행으로 적용단가 구하기
        /// </summary>
        /// <param name="_rowHandle"></param>
        /// <returns></returns>
        private double GetRowPrice(int _rowHandle)
        {
            // A negative handle means no data row is focused.
            if (_rowHandle < 0)
                return 0.0;

            DataRow dr = (dataGrid1.GetRow(_rowHandle) as DataRowView).Row;

            // Returns the applied price after any multi-price recalculation, not the raw event
            // value.
            return double.Parse(dr["price_cal"].ToString());
        }

        private string GetRowName(int _rowHandle)
        {
            if (_rowHandle < 0)
                return "";

            DataRow dr = (dataGrid1.GetRow(_rowHandle) as DataRowView).Row;

            return dr["pricename"].ToString();
        }
        #endregion
    }
}
