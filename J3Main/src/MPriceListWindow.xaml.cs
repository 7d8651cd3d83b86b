/*
 * A modal price picker lists the multi-price rows (multi_price joined with multi_price_name) for
 * one product, office and business mode, and shows what each row works out to against the
 * product's base price. The caller sets m_iPcode, and optionally m_iOcode and m_iMultiPriceNo,
 * before showing the window. Window_Loaded runs InitLoad, which writes the base price into
 * txt_BasePrice. Window_ContentRendered then runs RefreshSheet, and its PriceCal step parses that
 * text back. On a pick, DataSelect stores ResultValue and m_iReturnNo and closes with DialogResult
 * true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    public class ProcessListItem
    {
        public int code { get; set; }
        public string name { get; set; }
        public string DisplayName { get; set; }
        public bool IsChecked { get; set; }
        public System.Windows.Media.Brush ContentColor { get; set; }
    }

    /// <summary>
    /// MPriceListWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MPriceListWindow : Window
    {
        /// <summary>
        /// Rows shown in dataGrid1, with price_cal filled in by PriceCal; RefreshSheet disposes it
        /// and replaces it on every query.
        /// </summary>
        System.Data.DataTable m_dtTable; //multi_price_name
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        BizMode m_BizMode;
        /// <summary>
        /// The computed price of the chosen row; it stays 0 unless DataSelect runs.
        /// </summary>
        double m_fResult;

        public double ResultValue
        {
            get { return m_fResult; }
        }

        /// <summary>
        /// Product code; it must be set before the window loads, because InitLoad and RefreshSheet
        /// both put it into their SQL.
        /// </summary>
        public int m_iPcode;
        public int m_iOcode;
        string m_sFldName;
        /// <summary>
        /// 1-based position of the row to preselect; 0 or less leaves the selection alone.
        /// </summary>
        public int m_iMultiPriceNo;
        /// <summary>
        /// The seq of the chosen row, set by DataSelect.
        /// </summary>
        public int m_iReturnNo;
        public MPriceListWindow(BizMode _bizmode)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_BizMode = _bizmode;
            m_fResult = 0;
            // The office defaults to the logged-in user's office; the caller may overwrite it
            // before showing the window.
            m_iOcode = GVar.LoginUser.OfficeCode;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);
            InitSpread();

            if (InitLoad() == false)
            {
                this.Close();
                return;
            }
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("price_cal", GVar.ConfigDB.OptPriceDecNum, true);
        }

        private bool InitLoad()
        {
            string sSql = string.Empty;
            string sProdNm = string.Empty;
            
            System.Data.DataTable table = null;

            // SALE mode reads the sale-side base-type option and every other mode reads the
            // buy-side one; the result names the product_d column used as the base price.
            switch (m_BizMode)
            {
                case BizMode.SALE:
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
                    break;

                default:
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
                    break;
            }

            sSql = "";
            sSql = " select m.name, m.norm, d." + m_sFldName + " as price from product_m as m ";
            sSql += " inner join product_d as d on m.code = d.pcode ";
            sSql += " where ";
            sSql += " m.code = " + m_iPcode.ToString();
            sSql += " and d.ocode = " + m_iOcode.ToString();

            table = GVar.Db.GetDataTable(sSql);

            if (table == null)
                return false;

            // Exactly one product_d row must match this product and office; any other count makes
            // the window close.
            if (table.Rows.Count != 1)
                return false;

            sProdNm = table.Rows[0]["name"].ToString();

            // A non-empty norm is added in parentheses, e.g. "Bolt(M8)".
            if (table.Rows[0]["norm"].ToString() != "")
            {
                sProdNm = sProdNm + "(" + table.Rows[0]["norm"].ToString() + ")";
            }

            txt_ProdNm.Text = J3Main.Properties.Resources.Str00509 + " " + sProdNm;
            // Formatted with group separators and up to five decimals, e.g. 12345.5 becomes
            // "12,345.5"; PriceCal parses this text back as its base price.
            txt_BasePrice.Text = string.Format("{0:#,##0.#####}", (double)table.Rows[0]["price"]);

            return true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // It runs here rather than in Loaded so that InitLoad has already filled
            // txt_BasePrice.
            RefreshSheet();

            if (m_dtTable == null)
            {
                this.DialogResult = false;
                this.Close();
                return;
            }

            // The window closes when there are no price rows, but execution still continues below.
            if (m_dtTable.Rows.Count == 0)
                this.Close(); 

            // The 1-based seq position is turned into a 0-based row index, e.g. 3 focuses and
            // selects the third row.
            if (m_iMultiPriceNo > 0)
            {
                dataGrid1.UnselectAll();
                dataGrid1.View.MoveFocusedRow(m_iMultiPriceNo - 1);
                dataGrid1.SelectItem(m_iMultiPriceNo - 1);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Saves the grid's column layout next to the form settings.
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Esc closes the window and F5 re-queries, but only when no modifier key is held.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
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
            this.Close();
        }

        /// <summary>
        /// Enter in the grid picks the focused row instead of the grid's default Enter handling.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click picks a row.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }
            ControlsUtil.PerformClick(btnSelect);
        }
        private string GetSqlSelect()
        {
            string sSql = String.Empty;

            sSql = string.Empty;
            // The LEFT JOIN keeps price rows that have no visible name row, and those fall back to
            // a label built from seq. price_cal starts as a numeric placeholder that PriceCal
            // overwrites.
            sSql = " SELECT " +
                   " a.nidx, " +
                   " if(ifnull(b.pricename,'') = '',concat(a.seq,'번 단가'),b.pricename) as pricename, " +
                   " case when a.price_type = 0 then '단가=' "+
                   " when a.price_type = 1 then '단가+' "+
                   " when a.price_type = 2 then '단가%' end as price_typename, "+
                   " price_type, a.price, " +
                   "0.0 + '0' as price_cal, a.seq  " +
                   " FROM multi_price as a  " +
                   " LEFT JOIN multi_price_name as b on (a.biztype = b.biztype and a.seq = b.seq "+
                   " AND b.hidden = 0)";

            return sSql;
        }

        private void RefreshSheet()
        {
            string sSql = GetSqlSelect();
            string sFilter = string.Empty;
            // Each condition starts with " and"; Substring(4) strips the first one so the WHERE
            // clause begins with "a.pcode = ...".
            sFilter += string.Format(" and a.pcode = {0}", m_iPcode);
            sFilter += string.Format(" and a.biztype = {0}", (int)m_BizMode);
            sFilter += string.Format(" and a.ocode = {0}", m_iOcode);

            if (sFilter != string.Empty)
                sSql += " WHERE" + sFilter.Substring(4);

            // Rows are ordered by seq, which the m_iMultiPriceNo preselection relies on as row
            // position.
            sSql += " order by a.seq";
            

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sSql);

            if(m_dtTable == null)
                return;

            // Gives the table a primary key on nidx.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "nidx");
            dataGrid1.ItemsSource = m_dtTable;

            // Computes price_cal after binding, so the grid shows the computed values.
            PriceCal();

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Fills price_cal for every row from its price_type. Type 0 takes price as is, type 1 adds
        /// it to the base, and type 2 takes that percentage of the base. With a base of 10000, type
        /// 1 with price 500 gives 10500, and type 2 with price 90 gives 9000.
        /// </summary>
        private void PriceCal()
        {
            int iPriceType;
            double dPrice;
            double dPriceBase;
            double d판매단가 = 0.0;

            // The base comes from the text InitLoad wrote, so InitLoad must have succeeded first.
            dPriceBase = double.Parse(txt_BasePrice.Text.ToString());

            // The value carries over from the previous row if price_type is not 0, 1 or 2.
            d판매단가 = 0;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow row = m_dtTable.Rows[i];

                iPriceType = int.Parse(row["price_type"].ToString());
                dPrice = double.Parse(row["price"].ToString());

                if (iPriceType == 0)//단가=
                    d판매단가 = dPrice;
                else if (iPriceType == 1)//단가+
                    d판매단가 = dPriceBase + dPrice;
                else if (iPriceType == 2)//단가%
                    d판매단가 = Math.Round(dPriceBase * (dPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);

                // Unit rounding applies only to the derived types 1 and 2; fixed prices are kept
                // exactly.
                if (iPriceType != 0)
                {
                    //원단위 처리의 경우							
                    int iWonDanwiUse = 0;
                    int iWonDanwi = 0;

                    if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out int number))
                    {
                        iWonDanwiUse = number;
                    }
                    if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out number))
                    {
                        iWonDanwi = number;
                    }

                    if (iWonDanwiUse != 0)
                    {
                        // The step is 10^(|digits|+1). With 원단위자리수 = 1 the step is 100, so 10550
                        // becomes 10600 under mode 1 or 2 and 10500 under mode 3.
                        double iPowDan = Math.Pow(10, Math.Abs(iWonDanwi) + 1);
                        switch (iWonDanwiUse)
                        {
                            case 1: //반올림
                                d판매단가 = Math.Round(d판매단가 / iPowDan, MidpointRounding.AwayFromZero) * iPowDan;
                                break;
                            case 2: //올림
                                d판매단가 = Math.Ceiling(d판매단가 / iPowDan) * iPowDan;
                                break;
                            case 3: //버림
                                d판매단가 = Math.Floor(d판매단가 / iPowDan) * iPowDan;
                                break;
                        }
                    }
                }

                // AcceptChanges keeps the computed column from leaving the row in a modified
                // state.
                row["price_cal"] = d판매단가;
                row.AcceptChanges();
            }
        }

        private void DataSelect()
        {
            

            // A negative handle means no data row is focused, so nothing is returned.
            if (dataGrid1.View.FocusedRowHandle < 0)
                return;

            
            m_fResult = GetRowPrice(dataGrid1.View.FocusedRowHandle);
            m_iReturnNo = GetRowPriceNo(dataGrid1.View.FocusedRowHandle);

            // 창 닫기
            this.DialogResult = true;
            this.Close();
        }

        private double GetRowPrice(int _rowHandle)
        {
            // Reads the computed price, not the raw stored price, from the grid row behind the
            // handle.
            return double.Parse((dataGrid1.GetRow(_rowHandle) as DataRowView).Row["price_cal"].ToString());
        }

        private int GetRowPriceNo(int _rowHandle)
        {
            // Returns the row's seq, which the caller can pass back later as m_iMultiPriceNo.
            return int.Parse((dataGrid1.GetRow(_rowHandle) as DataRowView).Row["seq"].ToString());
        }

        
    }
}
