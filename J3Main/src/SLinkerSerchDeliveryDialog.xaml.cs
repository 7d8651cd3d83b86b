/*
 * Checks scanned barcodes against the shipped products listed in m_dtTable, which the caller
 * assigns before showing the dialog and which the grid displays directly. Each Enter in the search
 * box looks for the first row not yet marked 확인 whose product, queried by its prodcode, carries
 * that barcode in any of six barcode columns, and then marks that row. After every scan
 * ProdFullCheck counts the marked rows and closes the dialog with DialogResult true once all of
 * them are marked. Window and grid layout settings are loaded when the window opens and saved when
 * it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data;

namespace J3Main
{
    public partial class SLinkerSerchDeliveryDialog : System.Windows.Window{
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// The rows must have a prodcode column, which goes into the query unquoted, and a bcodeyn
        /// column, which holds 확인 once the row has been matched.
        /// </summary>
        public System.Data.DataTable m_dtTable { get; set; }
        

        public SLinkerSerchDeliveryDialog(){
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = null;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();
            RefreshSheet();

            txtSerchProd.Focus();
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            this.dataGrid1.MjSaveLayout();
        }

        private void RefreshSheet()
        {
            this.dataGrid1.ItemsSource = m_dtTable;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void txtSerchProd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.ProdCheck();
            }
        }

        private void ProdCheck()
        {
            string strBcode = string.Empty;
            bool bResult = false;

            strBcode = txtSerchProd.Text;
            if (strBcode.Trim() == string.Empty) {
                txtSerchProd.Focus();
                return;
            }

            if (m_dtTable == null)
            {
                MessageBox.Show("해당송장번호로 출고되는 상품내역이 없습니다.", J3Main.Properties.Resources.Str01055);
                txtSerchProd.Focus();
                return;
            }
            if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("해당송장번호로 출고되는 상품내역이 없습니다.", J3Main.Properties.Resources.Str01055);
                txtSerchProd.Focus();
                return;
            }

            bResult = false;
            // Only one row is marked per scan, so an invoice listing the same product in two rows
            // needs the barcode scanned twice.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];
                if (dr["bcodeyn"].ToString() != "확인" && this.SearchBarcode(dr, strBcode))
                {
                    bResult = true;
                    dr["bcodeyn"] = "확인";
                    break;
                }
            }

            if(bResult){
                MessageBox.Show("검색한 바코드로 출고된 상품이 검색되었습니다.", J3Main.Properties.Resources.Str01055);
            }
            else{
                MessageBox.Show("검색한 바코드로 출고된 상품이 없습니다.", J3Main.Properties.Resources.Str01055);
            }

            this.ProdFullCheck();
            // The box is cleared and refocused so the next scan can follow without a click.
            txtSerchProd.Text = "";
            txtSerchProd.Focus();
        }

        // 바코드 찾기      
        private Boolean SearchBarcode(DataRow _nRow, string _sBarcode){
            bool result = false;
            string strSql = string.Empty;
            string strRtn = "";
            // Single quotes are doubled, so a barcode such as AB'1 stays inside its SQL string
            // literal.
            string strBarcode = _sBarcode.Replace("'", "''");

            strSql = "SELECT COUNT(*) AS cnt";
            strSql += " FROM product_m AS a";
            strSql += " WHERE";
            strSql += " a.code = " + _nRow["prodcode"].ToString();
            strSql += " AND (a.pce_bcode1 = '" + strBarcode + "'";
            strSql += " OR a.pce_bcode2 = '" + strBarcode + "'";
            strSql += " OR a.pce_bcode3 = '" + strBarcode + "'";
            strSql += " OR a.box_bcode1 = '" + strBarcode + "'";
            strSql += " OR a.box_bcode2 = '" + strBarcode + "'";
            strSql += " OR a.box_bcode3 = '" + strBarcode + "'";
            strSql += " )";

            // A count of "1" means the product row holds the barcode in at least one of the six
            // columns; any other result, including "0", counts as no match.
            if (GVar.Db.ExecuteScalar(strSql) == "1") result = true;

            return result;
        }

        private void ProdFullCheck()
        {
            // With 3 rows of which 3 are marked, the counts match and the dialog closes. m_dtTable
            // is non-null here because ProdCheck returns early when it is null or empty.
            int iRow = m_dtTable.Rows.Count;
            int iCheckRow = 0;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (m_dtTable.Rows[i]["bcodeyn"].ToString() == "확인") iCheckRow++;
            }

            if (iRow == iCheckRow)
            {
                MessageBox.Show("해당송장번호로 출고된 상품이 모두 확인되었습니다.", J3Main.Properties.Resources.Str01055);
                DialogResult = true;
            }
        }
    }
}
