/*
 * Runs the receiving check of one purchase order. The order's lines go in the upper grid and their
 * buy_ord_check entries in the lower grid, which ends in a blank entry row. Each barcode scan
 * raises a line's scan count. When the count reaches the open quantity, BatchCheckRow inserts a
 * CHECKING entry for the remainder and stores its key in the line's check_code. Entries can also
 * be typed by hand, and each accepted edit is saved at once. Confirming READY entries turns
 * unlinked ones into order lines, deleting an entry clears its line's link, and every query uses
 * the order key parsed in the constructor.
 */
using System;
using System.Text;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using MjLib;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Data;
using DevExpress.Utils;

using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// WmsBuyOrderCheckWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsBuyOrderCheckWindow : Window
    {
        // buy_ord_check.check_state 값 (0:미검수, 1:검수완료, 2:적재완료)
        private enum BuyOrdCheckState { READY = 0, CHECKING = 1 }

        #region 기본설정

        /// <summary>
        /// Order lines of the one purchase order. Rows come from RefreshSheet_Ord, keyed by seq.
        /// The unbound qtycheck column holds the scan count per line.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Check entries (buy_ord_check) for this order. The last row is always the blank entry row
        /// added by AddEmptyCheckRow, and many handlers rely on that.
        /// </summary>
        private DataTable m_dtTable_Check;
        /// <summary>
        /// Form settings from the user config. The common load and close routines take them, and
        /// m_cfgGrid is looked up by this object's ID, so it must be read before the grid settings.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings that InitSpread hands to both grids through SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Table helper for buy_ord_check. It builds the blank entry row and runs the inserts,
        /// field updates and deletes of entries made in the lower grid. Its KeyField names the key
        /// column read when entries are deleted.
        /// </summary>
        private BuyOrdCheckTable m_dbCheckMst;
        private bool m_bShowEditorNo;
        /// <summary>
        /// Holds the entry row that RecSaveCheck inserted most recently.
        /// </summary>
        private DataRow m_dtRowCheckMst = null;
        /// <summary>
        /// Key of the loaded order, either plain digits or "-1". It is pasted directly into the
        /// WHERE clauses of RefreshSheet_Ord, GetSelectSql_Check and GetSqlSelect.
        /// </summary>
        private string m_sMidx = string.Empty;
        /// <summary>
        /// Products picked in the last product search. The new-row save loop in
        /// tableView_Check_CellValueChanged reads it to add one entry per picked product.
        /// </summary>
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// 생성자
        /// </summary>
        public WmsBuyOrderCheckWindow(string _sMidx)
        {
            InitializeComponent();


            // 설정 초기화
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1); // 폼 설정, 업무 공통 기본설정
            // The grid config is keyed by the form config's ID, so the form config must be read
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); // 폼 설정, 업무 공통 그리드 설정
            m_dbCheckMst = new BuyOrdCheckTable(GVar.Db); // 수발주 master


            // "-1" is the fallback, so blank or non-numeric input loads no order rather than
            // breaking the SQL. Parsing and re-printing means only a plain integer ever reaches
            // the WHERE clauses.
            m_sMidx = "-1";
            // A null argument also passes this test. TryParse then fails on it, so it too ends as
            // "-1".
            if (_sMidx != "")
            {
                int nMidx;
                // Example: "123" becomes "123", while "12a" or "1.5" fails and keeps "-1".
                // int.TryParse also accepts surrounding spaces and a leading sign, so " 42 "
                // becomes "42".
                if (int.TryParse(_sMidx, out nMidx))
                    m_sMidx = nMidx.ToString();
            }
        }

        /// <summary>
        /// Loading runs after rendering because Window_Loaded must first build the grid columns
        /// that the refresh fills. SetInfo reads m_dtTable, so it has to follow RefreshSheet_Main.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet_Main();
            SetInfo();
            // Focus goes to the barcode box, so scanning can start without a click.
            txtSearchProd.Focus();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The common loader can refuse the window. It then closes before any grid is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }
            // The date picker supplies checkdate for every entry BatchCheckRow creates, and the
            // date handed to the pallet window.
            dtpDate.ToDay();

            //창고 빌드
            FillComboBoxUtil.Fill(cmbPallet, PalletCodeTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, 0);

            // 테마 설정
            ThemeManager.SetThemeName(dataGrid1, "Default");
            ThemeManager.SetThemeName(dataGrid1_Check, "Default");

            InitSpread();
        }
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            // 숫자타입
            dataGrid1.SetColumnTypeNumber("qtycheck", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("non_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("box_qty");
            dataGrid1.SetColumnTypeNumber("pce_qty");

            // 애드온프로젝트관리 사용
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // RefreshSheet_Ord selects const_name only when project management is on. The
                // column is therefore shown, printed and offered in the column chooser only then,
                // and stays fully hidden otherwise.
                dataGrid1.Columns["const_name"].Visible = true;
                dataGrid1.Columns["const_name"].AllowPrinting = true;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns["const_name"].Visible = false;
                dataGrid1.Columns["const_name"].AllowPrinting = false;
                dataGrid1.Columns["const_name"].ShowInColumnChooser = false;
            }

            // The box and piece columns of the order grid are hidden when boxes are not in use.
            // The query loads them either way, so only their visibility changes.
            if (GVar.IsBoxUse == true)
            {
                dataGrid1.SetColumnHidden("box_qty", false);
                dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("box_qty", true);
                dataGrid1.SetColumnHidden("pce_qty", true);
            }

            dataGrid1_Check.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Common form settings are saved first, then each grid's column layout. This runs on
            // every close, including the Escape shortcut and the close button.
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid1_Check.MjSaveLayout();
        }
        /// <summary>
        /// Both shortcuts fire only without modifier keys. F5 is not marked handled, so other
        /// handlers still see it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    // F5 deletes entries the same way btnCheckDel does. Its confirmation prompt
                    // and the refusal to delete the blank row come from DeleteCheck.
                    ControlsUtil.PerformClick(btnCheckDel);
                    break;
            }
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region 라벨 SET
        /// <summary>
        /// 라벨
        /// </summary>
        private void SetInfo()
        {
            // The header labels come from the first order line. All lines share midx, so any row
            // would do. They stay "-" when the order has no lines.
            if (m_dtTable.Rows.Count > 0)
            {
                // The query orders by orddate, midx and seq. All lines share one order, so Rows[0]
                // is the line with the lowest seq.
                DataRow nRow = m_dtTable.Rows[0];

                // The order number, customer name and order date fill the three header labels. The
                // query has already formatted the date as yyyy-MM-dd text, so it is shown without
                // further formatting.
                txt_data0.Content = nRow["midx"].ToString();
                txt_data1.Content = nRow["comp_name"].ToString();
                txt_data2.Content = nRow["orddate"].ToString();
            }
        }
        #endregion

        #region 집품관련
        /// <summary>
        /// Each Enter press is one scan. The barcode may match several products. For each match,
        /// every open order line of that product whose non_qty &gt; 0 and check_code == 0 gets its
        /// qtycheck raised by the pack size of the scanned unit. When qtycheck reaches non_qty,
        /// BatchCheckRow turns the line into a check entry.
        /// </summary>
        private void txtSearchProd_KeyDown(object sender, KeyEventArgs e)
        {
            string str_SQL = string.Empty;
            string str_Where = string.Empty;
            string str_Exec = string.Empty;
            string str_Expr = string.Empty;
            int nbcodetype = 0;
            // nqty is the amount one scan adds. It is set again for every matched order line
            // below.
            int nqty = 1;
            DataTable dtTable = null;
            // Only Enter counts as a scan. Other keys pass through, so the scanner or the user can
            // type the barcode into the box first.
            if (e.Key == Key.Return)
            {
                // A scan without loaded lines has nothing to count against, so the box is cleared
                // and ignored.
                if (m_dtTable == null)
                {
                    txtSearchProd.Text = "";
                    return;
                }

                if (m_dtTable.Rows.Count == 0)
                {
                    txtSearchProd.Text = "";
                    return;
                }

                // An empty box does nothing and is not cleared.
                if (txtSearchProd.Text.ToString() != string.Empty)
                {
                    #region 상품검색

                    // 검색
                    str_SQL = "";
                    // The barcode slots of all three kinds are selected, not only the searched
                    // ones, because GetBcodeType reads piece, box and bowl slots 1 to 3 whatever
                    // the bowl setting is.
                    str_SQL = "SELECT a.code, ";
                    str_SQL += " a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, ";
                    str_SQL += " a.box_bcode1, a.box_bcode2, a.box_bcode3, ";
                    str_SQL += " a.bowl_bcode1, a.bowl_bcode2, a.bowl_bcode3, ";
                    // packqty and bowlpackqty give the amount one box or one bowl scan adds to the
                    // line's count.
                    str_SQL += " a.packqty, a.bowlpackqty ";
                    if (GVar.ConfigDB.AddonAllalor == true)
                    {
                        // Slots 4 to 20 of every kind enter the SELECT together under the same
                        // option that lets GetBcodeType read them. Without the option those
                        // columns are missing from the result, and GetBcodeType does not touch
                        // them.
                        for (int n = 4; n <= 20; n++)
                        {
                            str_SQL += ", a.pce_bcode" + n + ", a.box_bcode" + n + ", a.bowl_bcode" + n;
                        }
                    }
                    str_SQL += " FROM product_m AS a";
                    str_SQL += " WHERE";
                    // 1 = 1 gives the WHERE a fixed start, so the barcode condition can always
                    // begin with AND.
                    str_SQL += " 1 = 1";

                    str_Where = "";
                    // The bowl barcode columns join the search only when bowls are in use.
                    // Otherwise a bowl barcode finds no product.
                    if (GVar.IsBowlUse == false)
                    {
                        // The trimmed text goes through CnvSQLData before it is compared with each
                        // slot. GetBcodeType prepares its comparison value the same way, so both
                        // work on the same form of the barcode.
                        str_Where += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";

                        // Slots 4 to 20 are searched, selected and typed by GetBcodeType only
                        // with the AddonAllalor option.
                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            str_Where += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }
                        // The parenthesis groups the whole OR list, so it combines with 1 = 1 as a
                        // single condition.
                        str_Where += ")";
                    }
                    else
                    {
                        str_Where += " AND ( a.pce_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.pce_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.pce_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.box_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.box_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.box_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.bowl_bcode1 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.bowl_bcode2 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        str_Where += " OR a.bowl_bcode3 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";

                        if (GVar.ConfigDB.AddonAllalor == true)
                        {
                            str_Where += " OR a.pce_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.pce_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.box_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            // Bowl slots 4 to 20 are searched only when bowls are in use and the
                            // option is also on.
                            str_Where += " OR a.bowl_bcode4 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode5 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode6 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode7 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode8 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode9 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode10 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode11 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode12 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode13 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode14 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode15 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode16 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode17 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode18 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode19 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                            str_Where += " OR a.bowl_bcode20 = '" + GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false) + "'";
                        }
                        // Closes the OR group of the bowl branch. It matches the opening "( "
                        // before pce_bcode1.
                        str_Where += ")";
                    }
                    str_SQL += str_Where;

                    dtTable = GVar.Db.GetDataTable(str_SQL, true);
                    // A null table means the query failed. The box is cleared and the scan ends.
                    // An empty result falls through to the same clearing at the end.
                    if (dtTable == null)
                    {
                        txtSearchProd.Text = "";
                        return;
                    }

                    if (dtTable.Rows.Count > 0)
                    {
                        // One barcode can match several products. Each product is applied to the
                        // order lines in turn, so a shared barcode can raise the count of more
                        // than one line.
                        for (int i = 0; i < dtTable.Rows.Count; i++)
                        {

                            DataRow nRow = dtTable.Rows[i];
                            // The slot that matched decides the unit of the scan: 0 is a piece, 1
                            // is a bowl and 2 is a box.
                            nbcodetype = GetBcodeType(nRow);

                            // 검수창 표시 품번 매핑
                            str_Expr = string.Empty;
                            // pcode is numeric, so the expression uses no quotes.
                            str_Expr += " pcode = " + nRow["code"].ToString();
                            // Example: product code 1042 gives the filter "pcode = 1042". Several
                            // order lines of the same product all come back here.
                            DataRow[] nSelectRow = m_dtTable.Select(str_Expr);
                            if (nSelectRow.Length > 0)
                            {
                                for (int f = 0; f < nSelectRow.Length; f++)
                                {
                                    DataRow nMapRow = nSelectRow[f];
                                    // This walks the grid rows to find the grid row that holds
                                    // nMapRow. Only a row that is both in the grid and still open
                                    // is counted.
                                    for (int j = 0; j < m_dtTable.Rows.Count; j++)
                                    {
                                        // The walk goes by row handle, so only rows the grid
                                        // currently shows can be matched. A line hidden from the
                                        // grid is never counted, even when Select found it.
                                        DataRowView dr = dataGrid1.GetRow(j) as DataRowView;
                                        if (dr != null && nMapRow == dr.Row && double.Parse(nMapRow["non_qty"].ToString()) > 0 && int.Parse(nMapRow["check_code"].ToString()) == 0)
                                        {
                                            // Example: a box scan of a product with packqty 12
                                            // adds 12, a bowl scan adds bowlpackqty, and a piece
                                            // scan adds 1.
                                            if (nbcodetype == 1) // 발주 배수 계산
                                            {
                                                nqty = int.Parse(nRow["bowlpackqty"].ToString());
                                            }
                                            else if (nbcodetype == 2) // 발주 배수 계산
                                            {
                                                nqty = int.Parse(nRow["packqty"].ToString());
                                            }
                                            else
                                            {
                                                nqty = 1;
                                            }
                                            // A product with pack size 0 still counts one piece
                                            // per scan, so the count can always move.
                                            if (nqty == 0)
                                                nqty = 1;

                                            // Overshoot is clamped to the open quantity. Example:
                                            // packqty 12, qtycheck 30, non_qty 36. 30 + 12 = 42 >
                                            // 36, so qtycheck becomes 36 and the line is checked
                                            // at once.
                                            if (int.Parse(nMapRow["qtycheck"].ToString()) + nqty > double.Parse(nMapRow["non_qty"].ToString()))
                                            {
                                                nMapRow["qtycheck"] = nMapRow["non_qty"];
                                                // AcceptChanges keeps the unbound scan count from
                                                // showing as a pending edit.
                                                nMapRow.AcceptChanges();

                                                // BatchCheckRow re-reads the open quantity from the
                                                // database, so the new entry's quantity is the
                                                // stored remainder, not this qtycheck.
                                                BatchCheckRow(nMapRow);
                                                break;
                                            }
                                            // Example: qtycheck 24, a box scan with packqty 12,
                                            // non_qty 36. 24 + 12 = 36 is not above 36, so
                                            // qtycheck becomes 36 and the comparison below
                                            // matches.
                                            nMapRow["qtycheck"] = int.Parse(nMapRow["qtycheck"].ToString()) + nqty;
                                            nMapRow.AcceptChanges();
                                            // Checking fires on an exact match, compared as text.
                                            // The loop then stops so one scan checks at most one
                                            // row per match.
                                            if (nMapRow["non_qty"].ToString() == nMapRow["qtycheck"].ToString())
                                            {
                                                BatchCheckRow(nMapRow);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    // The box is cleared after every scan, found or not, so the next barcode
                    // starts fresh.
                    txtSearchProd.Text = "";
                }
            }
        }
        /// <summary>
        /// 검색된 바코드 타입[낱개, 박스, 파렛트, 낱개바코드가 박스데이터, 낱개바코드가 파렛트데이터]
        /// </summary>
        /// <param name="_nRow"></param>
        /// <returns></returns>
        private int GetBcodeType(DataRow _nRow)
        {
            // The slots are tested in a fixed order: piece 1–3, box 1–3, bowl 1–3, then slots 4 to
            // 20. The first match wins, so a barcode stored both as a piece and as a box barcode
            // counts as a piece.
            int ntype = 0;
            string sBcode = string.Empty;
            // The text is prepared exactly as the search query prepared it, so the comparisons
            // here test the same value the WHERE clause matched.
            sBcode = GMod.CnvSQLData(txtSearchProd.Text.ToString().Trim(), false);
            if (_nRow["pce_bcode1"].ToString() == sBcode)
            {
                ntype = 0;
            }
            else if (_nRow["pce_bcode2"].ToString() == sBcode)
            {
                ntype = 0;
            }
            else if (_nRow["pce_bcode3"].ToString() == sBcode)
            {
                ntype = 0;
            }
            else if (_nRow["box_bcode1"].ToString() == sBcode)
            {
                ntype = 2;
            }
            else if (_nRow["box_bcode2"].ToString() == sBcode)
            {
                ntype = 2;
            }
            else if (_nRow["box_bcode3"].ToString() == sBcode)
            {
                ntype = 2;
            }
            else if (_nRow["bowl_bcode1"].ToString() == sBcode)
            {
                ntype = 1;
            }
            else if (_nRow["bowl_bcode2"].ToString() == sBcode)
            {
                ntype = 1;
            }
            else if (_nRow["bowl_bcode3"].ToString() == sBcode)
            {
                ntype = 1;
            }
            else if (GVar.ConfigDB.AddonAllalor == true)
            {
                // The loop ends at the first slot number with any match. A piece match breaks out
                // with 0. A box or bowl match sets ntype, and the ntype == 0 test then stops the
                // loop. Example: box_bcode7 matches, ntype becomes 2, and slot 8 is never read.
                // Within one slot a box match wins over a bowl match.
                for (int n = 4; n <= 20 && ntype == 0; n++)
                {
                    if (_nRow["pce_bcode" + n].ToString() == sBcode)
                    {
                        break;
                    }
                    if (_nRow["box_bcode" + n].ToString() == sBcode)
                    {
                        ntype = 2;
                    }
                    else if (_nRow["bowl_bcode" + n].ToString() == sBcode)
                    {
                        ntype = 1;
                    }
                }
            }
            // When no slot matches, the result is 0 as well, so the scan counts as one piece.
            return ntype;
        }

        /// <summary>
        /// Creates one CHECKING entry for the whole remaining quantity of one order line and links
        /// the line to it. The remainder is re-read from the database, not taken from the grid. It
        /// must return exactly one open row (qty - out_tot_qty &gt; 0), or nothing happens.
        /// Example: qty 50, out_tot_qty 20 gives remainder_qty 30, split into box, bowl and piece
        /// counts.
        /// </summary>
        private void BatchCheckRow(DataRow _nRow, bool _bMsgYn = true)
        {
            int nCheckMidx = -1;
            // The entry date comes from the date picker, not from the clock.
            DateTime nCurrent = dtpDate.DateTime;
            // The cast needs non_qty to be stored as double. BatchCheck makes the same assumption.
            if ((double)_nRow["non_qty"] > 0)
            {
                // ABS on both sides tests lines by magnitude. Example: qty -10 with out_tot_qty -4
                // gives 10 - 4 = 6 > 0, so a return line with an open quantity is still found.
                StringBuilder sb = new StringBuilder();
                sb.Append(GetSqlSelect_Ord());
                sb.AppendFormat(" where a.midx={0} and a.seq={1} and ABS(qty) - ABS(out_tot_qty) > 0"
                        , _nRow["midx"].ToString(), _nRow["seq"].ToString());
                sb.Append(" order by a.seq");
                string selectSql = sb.ToString();
                DataTable dt = GVar.Db.GetDataTable(selectSql);
                // Zero rows or a failed query leave the line unlinked and its qtycheck unchanged.
                // This happens, for example, when the line was fully delivered after the grid was
                // loaded.
                if (dt != null && dt.Rows.Count == 1)
                {
                    DataRow dtRow = dt.Rows[0];
                    // The casts require remainder_qty to come back as double, and packqty and
                    // bowlpackqty as int.
                    double remainderqty = (double)dtRow["remainder_qty"];
                    int packqty = (int)dtRow["packqty"];
                    int bowlpackqty = (int)dtRow["bowlpackqty"];

                    double boxqty = 0;
                    double bowlqty = 0;
                    double pceqty = 0;

                    // A pallet must be selected in cmbPallet. Its value is parsed as int.
                    int ipalletcode = int.Parse(cmbPallet.SelectedValue.ToString());

                    // The remainder is split into box, bowl and piece counts with the product's
                    // pack sizes. The entry stores the parts together with the total.
                    GMod.CalculateQtyToBox(remainderqty, packqty, bowlpackqty, out boxqty, out bowlqty, out pceqty);

                    DataRow dtRowMaster = null;
                    // A fresh table helper and an empty shell table give the new row
                    // buy_ord_check's columns without touching m_dtTable_Check. The grid only
                    // receives the entry later, through InsertCheckRow.
                    TableBase dbOrdCheckMst = new BuyOrdCheckTable(GVar.Db);
                    DataTable dtShellMst = null;

                    dtShellMst = GVar.Db.GetEmptyDataTable(dbOrdCheckMst.TableName);
                    dtRowMaster = dbOrdCheckMst.GetNewRow(dtShellMst);
                    // ExportToMake takes the office, customer and product fields from the order
                    // line, and the quantities from the database remainder computed above.
                    nCheckMidx = ExportToMake(dbOrdCheckMst, dtRowMaster, nCurrent, _nRow, ipalletcode, remainderqty, boxqty, pceqty, bowlqty);

                    // -1 means validation or insert failed. The order line then stays unlinked and
                    // its qtycheck is kept.
                    if(nCheckMidx != -1)
                    {
                        // Resetting qtycheck before linking means a rescan of the same product
                        // starts from 0. check_code is no longer 0, so the scan loop skips this
                        // line.
                        _nRow["qtycheck"] = 0;
                        _nRow.AcceptChanges();
                        // Linking writes the entry key into buy_ord_d and, on success, into this
                        // grid row. The status column then shows the line as checked.
                        UpdateCheckRow(_nRow, false, nCheckMidx);
                        // Only the new entry is fetched and shown, not the whole entry list.
                        InsertCheckRow(nCheckMidx);
                    }
                }
            }
        }
        /// <summary>
        /// With _bCheckDelYn true, check_code on the order line is set to NULL (unlinked), and
        /// _iCheckKey is ignored. Otherwise check_code is set to the entry key. The in-memory row
        /// is updated only when the database reported an affected row, and only on linking.
        /// </summary>
        private bool UpdateCheckRow(DataRow _nRow, bool _bCheckDelYn, int _iCheckKey)
        {
            bool bResult = false;
            string str_SQL = string.Empty;

            str_SQL = "";
            str_SQL = "UPDATE buy_ord_d SET";
            if (_bCheckDelYn == true)
            {
                str_SQL += " check_code = NULL";
            }
            else
            {
                // Example: key 57 for line midx 12, seq 3 gives "UPDATE buy_ord_d SET check_code =
                // 57 WHERE midx = 12 AND seq = 3".
                str_SQL += " check_code = " + _iCheckKey.ToString();
            }

            str_SQL += " WHERE";
            // _nRow only needs midx and seq. The callers pass a grid line, a fresh query row, or a
            // new order detail row.
            str_SQL += " midx = " + _nRow["midx"].ToString();
            str_SQL += " AND seq = " + _nRow["seq"].ToString();

            // When no row is affected (no such line), the result is false and the DataRow is left
            // as it was.
            if (GVar.Db.ExecuteNonQuery(str_SQL) > 0)
            {
                // On unlinking, the in-memory value is left to the caller. UpdateBuyOrdCheck sets
                // its grid copy to 0 itself.
                if (_bCheckDelYn == false)
                {
                    _nRow["check_code"] = _iCheckKey;
                    _nRow.AcceptChanges();
                }

                bResult = true;
            }

            return bResult;
        }
        /// <summary>
        /// Fetches one entry by its key and appends it to the lower grid, above a fresh blank row.
        /// </summary>
        private void InsertCheckRow(int _iKey)
        {
            string str_SQL = string.Empty;
            DataTable dtTemp = null;

            // false selects by the entry key itself, not through the order lines.
            str_SQL = GetSelectSql_Check(_iKey.ToString(), false);
            dtTemp = GVar.Db.GetDataTable(str_SQL);
            if (dtTemp == null) return;

            // An empty result (no entry with this key) leaves the lower grid untouched, blank row
            // included.
            if (dtTemp.Rows.Count > 0)
            {
                DataRow nRow = dtTemp.Rows[0];

                // The row keyed 0 is removed before the import. AddEmptyCheckRow then appends a
                // fresh blank row, so the blank row stays last.
                GVar.Db.DataRowDelete(m_dtTable_Check, 0);
                // ImportRow copies the row and its values into m_dtTable_Check. Both tables come
                // from GetSelectSql_Check, so their columns line up.
                m_dtTable_Check.ImportRow(nRow);
                AddEmptyCheckRow();
            }
        }
        #endregion

        #region  그리그 초기화

        #region <그리드 일반쿼리관련>
        // 발주
        private string GetSqlSelect_Ord()
        {
            // BatchCheckRow appends the WHERE and ORDER BY to this query. Alias a is the order
            // line and p is the product.
            StringBuilder sb = new StringBuilder();

            // remainder_qty is what BatchCheckRow turns into a check entry. It comes from the
            // stored quantities, not from scans.
            sb.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");
            // packqty and bowlpackqty from product_m feed the box, bowl and piece split of the new
            // entry.
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(", p.unit");
            sb.AppendFormat(" from {0} a", "buy_ord_d");
            sb.Append(" inner join product_m p on a.pcode=p.code");

            return sb.ToString();
        }

        /// <summary>
        /// Fills and inserts one buy_ord_check row as CHECKING. It returns the new key, or -1 if
        /// validation or insert fails. InsertRow(…, true) is relied on to write the new midx back
        /// into _dtRowMst.
        /// </summary>
        private int ExportToMake(TableBase _dbMst, DataRow _dtRowMst, DateTime _destDate, DataRow _nRow, int _iPallet,
             double _dQty, double _dBox_qty, double _dPce_qty, double _dBowl_qty)
        {
            // Every field the entry needs is copied or set here. The caller only supplies an empty
            // row from GetNewRow.
            _dtRowMst["checkdate"] = _destDate;
            _dtRowMst["ocode"] = _nRow["ocode"];
            _dtRowMst["ccode"] = _nRow["ccode"];
            _dtRowMst["pcode"] = _nRow["pcode"];
            _dtRowMst["pname"] = _nRow["pname"];
            _dtRowMst["pnorm"] = _nRow["pnorm"];
            _dtRowMst["qty"] = _dQty;
            _dtRowMst["box_qty"] = _dBox_qty;
            _dtRowMst["pce_qty"] = _dPce_qty;
            _dtRowMst["bowl_qty"] = _dBowl_qty;
            _dtRowMst["pallet_code"] = _iPallet;
            _dtRowMst["pallet_num"] = string.Empty;
            // Entries made from order lines start at CHECKING, not READY. The hand-entry editors
            // therefore refuse to change them, and CheckAll skips them.
            _dtRowMst["check_state"] = (int)BuyOrdCheckState.CHECKING;
            _dtRowMst["input_type"] = DataInputPath.BASIC;
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // Validation runs before any insert. A failure shows the table's own message when it
            // has one, otherwise a generic one, and returns -1.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(Properties.Resources.Str08400 + " ["+ _nRow["midx"].ToString() +"], 발주상세번호 [" + _nRow["midx"].ToString() + "] - " + _dbMst.LastInvalidErrMessage, "확인");
                else
                    MessageBox.Show(Properties.Resources.Str08400 + " [" + _nRow["midx"].ToString() + "], 발주상세번호 [" + _nRow["midx"].ToString() + "] - " + Properties.Resources.Str03985, "확인");

                return -1;
            }
            // An insert failure returns -1 without a message of its own.
            if (!_dbMst.InsertRow(_dtRowMst, true))
                return -1;

            return (int)_dtRowMst["midx"];
        }
        #endregion
        /// <summary>
        /// Order lines load before entries, because AddEmptyCheckRow copies office and customer
        /// defaults from m_dtTable.
        /// </summary>
        private void RefreshSheet_Main()
        {
            // The wait cursor covers both loads. Each load catches its own exceptions, so the
            // cursor returns to the arrow even when a query fails.
            Cursor = Cursors.Wait;
            RefreshSheet_Ord();
            RefreshSheet_Check();
            Cursor = Cursors.Arrow;
        }

        #region 발주
        private void RefreshSheet_Ord()
        {
            string str_SQL = string.Empty;
            string str_Right = string.Empty;
            string ordtable = "buy_ord_m";
            string orddetailtable = "buy_ord_d";

            // The grid is detached first, so a failed query leaves it empty rather than bound to
            // the old table.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // With project management, the extra "(" matches the closing ")" of the LEFT JOIN
                // below. The paren count must stay balanced with the join list.
                str_Right += "(";
            }
            str_SQL = "";
            // orddate is formatted in SQL, so SetInfo can show it as text without further
            // formatting.
            str_SQL = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            str_SQL += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
            str_SQL += ", m.ccode, c.code2 AS ccode2";
            str_SQL += ", c.code1 AS ccode1";

            // non_qty (qty minus out_tot_qty) is the open quantity that every scan is capped at.
            // remain_amt prices that open quantity at the line price.
            str_SQL += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";

            str_SQL += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            str_SQL += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            str_SQL += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
            // ocode and pcode are selected for the code's own use: AddEmptyCheckRow copies ocode
            // into the blank entry, and the barcode scan selects lines by pcode.
            str_SQL += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                str_SQL += ", g.const_name";
            }
            str_SQL += ", d.box_qty, d.pce_qty";
            str_SQL += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            str_SQL += ", d.input_type";
            str_SQL += ", p.unit";
            // qtycheck starts at 0 on every load. Scan counts not yet turned into entries are lost
            // on refresh.
            str_SQL += ", 0 qtycheck";
            str_SQL += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
            // oname supplies the office name that AddEmptyCheckRow puts on the blank entry row.
            str_SQL += ", o.comp_name AS oname";
            // A NULL link reads as 0, so 0 means "not yet checked" everywhere in this window.
            str_SQL += ", IFNULL(d.check_code, 0) AS check_code";

            str_SQL += " FROM " + str_Right;
            // Each join below closes one of these eight parentheses. Adding or removing a join
            // means changing this count.
            str_SQL += "((((((((" + ordtable + " AS m";
            str_SQL += " INNER JOIN " + orddetailtable + " AS d ON (m.midx = d.midx))";
            str_SQL += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            str_SQL += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            str_SQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // product_d is joined only for the login office. A line appears only if its product
            // has a product_d row for that office.
            str_SQL += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            str_SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            str_SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            str_SQL += " INNER JOIN offices AS o ON(m.ocode = o.code))";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                str_SQL += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }
            // m_sMidx is digits or -1, so the query loads either one order's lines or no rows at
            // all.
            str_SQL += " WHERE m.midx = " + m_sMidx;

            str_SQL += " ORDER BY m.orddate, m.midx, d.seq";

            try
            {
                m_dtTable = GVar.Db.GetDataTable(str_SQL, true);
                // seq is unique only within one order. That is enough because the query selects
                // one midx.
                GVar.Db.CreateTablePrimaryKey(m_dtTable, "seq");
                // The grid is bound only after the key is set. If either call fails, the grid
                // stays unbound and m_dtTable may stay null, a case that the scan handler and
                // AddEmptyCheckRow check for.
                dataGrid1.ItemsSource = m_dtTable;
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }
        #endregion
        #region 검수
        /// <summary>
        /// Reloads entries linked to this order's lines, then appends the blank entry row.
        /// </summary>
        private void RefreshSheet_Check()
        {
            string str_SQL = string.Empty;

            dataGrid1_Check.ItemsSource = null;
            m_dtTable_Check = null;

            // Base mode, so the list holds only entries that this order's lines point at.
            str_SQL = GetSelectSql_Check(m_sMidx);
            try
            {
                m_dtTable_Check = GVar.Db.GetDataTable(str_SQL, true);
                // midx is the entry key. Setting it as the primary key lets InsertCheckRow,
                // DeleteCheck and the blank-row removal address rows by key.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Check, "midx");
                AddEmptyCheckRow();
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }
        private string GetSelectSql_Check(string _sMidx, bool _bBaseYn = true)
        {
            string str_SQL = string.Empty;
            string buyordcheck = "buy_ord_check";

            str_SQL = "SELECT";
            str_SQL += " a.*,";
            // packqty and bowlpackqty travel with each entry, so quantity edits can split totals
            // and the box and bowl cells can be opened or skipped.
            str_SQL += " p.packqty, p.bowlpackqty,";
            str_SQL += " c.comp_name AS cname,";
            str_SQL += " pa.name AS pallet_name,";
            // tax_yn, vattype and buy_price_no are read by ExportToOrdDetail when a confirmed
            // entry becomes an order line.
            str_SQL += " o.comp_name AS oname, p.tax_yn, c.vattype, c.sale_price_no, c.buy_price_no";
            str_SQL += " FROM " + buyordcheck + " AS a";
            str_SQL += " INNER JOIN product_m AS p ON a.pcode = p.code";
            str_SQL += " INNER JOIN customers AS c ON a.ccode = c.code";
            // With inner joins, an entry whose pallet, product, customer or office row is missing
            // does not appear in the list.
            str_SQL += " INNER JOIN pallet AS pa ON a.pallet_code = pa.code";
            str_SQL += " INNER JOIN offices AS o ON a.ocode = o.code";

            // The base mode lists entries that order lines point at through check_code. IFNULL(…,
            // -1) makes unlinked lines match no entry.
            if (_bBaseYn == true)
            {
                str_SQL += " WHERE";
                str_SQL += " a.midx IN(";
                str_SQL += " SELECT";
                str_SQL += " IFNULL(a.check_code, -1) AS check_code";
                str_SQL += " FROM buy_ord_d AS a";
                str_SQL += " WHERE";
                str_SQL += " a.midx = " + _sMidx;
                str_SQL += " )";
            }
            else
            {
                str_SQL += " WHERE";
                // Example: key 57 gives "WHERE a.midx  = 57", the single entry just inserted by
                // BatchCheckRow.
                str_SQL += " a.midx  = " + _sMidx;
            }
            str_SQL += " ORDER BY a.midx";
            return str_SQL;
        }
        /// <summary>
        /// 빈로우 검수아이템에 추가
        /// </summary>
        private void AddEmptyCheckRow()
        {
            // The grid is detached while the row is added, so it rebinds once with the new row.
            dataGrid1_Check.BeginDataUpdate();
            if (dataGrid1_Check.ItemsSource != null)
                dataGrid1_Check.ItemsSource = null;

            // The row returned here becomes the table's last row. Every handler that tests for the
            // blank row compares its list index with Rows.Count - 1.
            DataRow nRow = m_dbCheckMst.GetNewRow_Each(m_dtTable_Check);

            // Office and customer default from the loaded order, so the blank row can usually go
            // straight to product entry. Without order lines, the login office is used and the
            // customer stays empty, and the product check then refuses to continue.
            if (m_dtTable == null)
            {
                nRow["ocode"] = GVar.LoginUser.OfficeCodeStr;
                nRow["oname"] = GVar.LoginUser.OfficeName;
                nRow["ccode"] = System.DBNull.Value;
                nRow["cname"] = string.Empty;
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                nRow["ocode"] = m_dtTable.Rows[0]["ocode"];
                nRow["oname"] = m_dtTable.Rows[0]["oname"];
                nRow["ccode"] = m_dtTable.Rows[0]["ccode"];
                nRow["cname"] = m_dtTable.Rows[0]["comp_name"];
            }
            else
            {
                nRow["ocode"] = GVar.LoginUser.OfficeCodeStr;
                nRow["oname"] = GVar.LoginUser.OfficeName;
                nRow["ccode"] = System.DBNull.Value;
                nRow["cname"] = string.Empty;
            }
            // Pallet 0 with its placeholder name counts as chosen, because the product and
            // quantity checks only test that pallet_name is non-empty.
            nRow["pallet_code"] = 0;
            nRow["pallet_name"] = "[미지정]";
            // checkdate is filled from today's date text. RecSaveCheck later reads it back with a
            // DateTime cast.
            nRow["checkdate"] = System.DateTime.Now.ToString("yyyy-MM-dd");
            // New entries start READY, the only state in which the editors accept changes.
            nRow["check_state"] = (int)BuyOrdCheckState.READY;
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;
            nRow["pcode"] = System.DBNull.Value;
            nRow["qty"] = 0;
            nRow["box_qty"] = 0;
            nRow["pce_qty"] = 0;
            nRow["bowl_qty"] = 0;
            nRow["input_type"] = DataInputPath.BASIC;

            dataGrid1_Check.ItemsSource = m_dtTable_Check;
            //엔터쳐서 가는게 아니라, 커서가 자동으로 가므로..
            if (m_dtTable_Check.Rows.Count > 1)
                dataGrid1_Check.View.FocusedRowHandle = m_dtTable_Check.Rows.Count - 2;
            else
            {
                // This branch runs when the blank row is the only row: it gets focus at
                // pallet_name, and the grid takes keyboard focus. With more rows, the row before
                // the blank one, the latest entry, is focused instead. For 4 rows that is handle
                // 2.
                dataGrid1_Check.View.FocusedRowHandle = m_dtTable_Check.Rows.Count - 1;
                dataGrid1_Check.CurrentColumn = dataGrid1_Check.Columns["pallet_name"];
                dataGrid1_Check.View.Focus();
            }
            dataGrid1_Check.EndDataUpdate();
        }
        #endregion
        #endregion

        #region 컨트롤 이벤트
        /// <summary>
        /// Builds the same order-line query as RefreshSheet_Ord, but without the office join,
        /// oname, check_code and ORDER BY. It selects the one order in m_sMidx.
        /// </summary>
        public string GetSqlSelect()
        {
            string str_SQL = string.Empty;
            string str_Right = string.Empty;
            string ordtable = "buy_ord_m";
            string orddetailtable = "buy_ord_d";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                str_Right += "(";
            }
            str_SQL = " SELECT DATE_FORMAT(m.orddate, '%Y-%m-%d') as orddate, m.deliverydate, m.midx, d.seq, m.route, m.ordstate";
            str_SQL += ", c.comp_name, c.comp_alias, m.remarks as master_remarks, e.name as ord_charge_name, d.pname, d.pnorm";
            str_SQL += ", m.ccode, c.code2 AS ccode2";
            str_SQL += ", c.code1 AS ccode1";

            str_SQL += " , d.qty, d.delivery_qty, d.cancel_qty, d.delay_qty, d.keep_qty, d.qty - d.out_tot_qty as non_qty, d.price, d.tot_amt, (d.qty - out_tot_qty) * price AS remain_amt, d.out_tot_qty,  d.remarks AS detail_remarks, pd.loadplace";

            str_SQL += " , m.consignee_name, m.consignee_telno, m.consignee_hpno, CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) as consignee_address";
            str_SQL += " , m.transport_msg, m.tracking_number, cd.name as freight_term_name";
            str_SQL += " , m.consignee_zipcode, m.consignee_addr_m, m.consignee_addr_d, m.freight_term ";
            str_SQL += " , m.ocode, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pd.buyprice AS buy_price, pd.saleprice AS sale_price";
            if (GVar.ConfigDB.AddonProjectManage)
            {
                str_SQL += ", g.const_name";
            }
            str_SQL += ", d.box_qty, d.pce_qty";
            str_SQL += ", d.data_created, d.data_creator, d.data_updated, d.data_updater";
            str_SQL += ", d.input_type";
            str_SQL += ", p.unit";
            str_SQL += ", 0 qtycheck";
            str_SQL += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";

            str_SQL += " FROM " + str_Right;
            // Seven joins follow, each closing one of these seven parentheses. The optional
            // project "(" is closed by the LEFT JOIN.
            str_SQL += "(((((((" + ordtable + " AS m";
            str_SQL += " INNER JOIN " + orddetailtable + " AS d ON (m.midx = d.midx))";
            str_SQL += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            str_SQL += " INNER JOIN employees AS e ON (m.charge_code = e.code))";
            str_SQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            str_SQL += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            str_SQL += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS cd ON (cd.cate_code = 16 AND cd.code = m.freight_term" + GMod.GetTransWhr("cd") + "))";
            str_SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                str_SQL += " LEFT JOIN constrt AS g ON (m.gcode = g.code))";
            }
            str_SQL += " WHERE m.midx = " + m_sMidx;

            return str_SQL;
        }

        /// <summary>
        /// Line status. A zero quantity or not-yet-fully-delivered quantity gives Str00491. Full
        /// delivery with cancel ≥ qty gives Str00488. Otherwise Str00495. Magnitudes are compared,
        /// so negative (return) lines follow the same rules.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // col_ord_status shows the line's delivery status. col_check_state_name shows
                // whether the line is linked to an entry.
                if (e.Column == col_ord_status)
                {
                    string str_prdPrintFg = string.Empty;

                    if (e.GetListSourceFieldValue("qty") != DBNull.Value)
                    {
                        double qty = Convert.ToDouble(e.GetListSourceFieldValue("qty"));
                        double cancel_qty = Convert.ToDouble(e.GetListSourceFieldValue("cancel_qty"));
                        double outtotqty = Convert.ToDouble(e.GetListSourceFieldValue("out_tot_qty"));
                        // Example: qty 10, out_tot_qty 10, cancel_qty 0 gives Str00495. cancel_qty
                        // 10 instead gives Str00488. out_tot_qty 6 gives Str00491.
                        if (qty == 0 || (Math.Abs(outtotqty) < Math.Abs(qty)))
                        {
                            str_prdPrintFg = Properties.Resources.Str00491;
                        }
                        else if (Math.Abs(cancel_qty) >= Math.Abs(qty))
                        {
                            str_prdPrintFg = Properties.Resources.Str00488;
                        }
                        else
                        {
                            str_prdPrintFg = Properties.Resources.Str00495;
                        }
                    }
                    // A null qty leaves the status cell empty.
                    e.Value = str_prdPrintFg;
                }
                else if (e.Column == col_check_state_name)
                {
                    string str_CheckDesc = string.Empty;

                    // When check_code is null, e.Value is never set for this cell.
                    if (e.GetListSourceFieldValue("check_code") != DBNull.Value)
                    {
                        // check_code 0 means unlinked (see the IFNULL in RefreshSheet_Ord). Any
                        // other value means an entry exists.
                        if (int.Parse(e.GetListSourceFieldValue("check_code").ToString()) == 0)
                            str_CheckDesc = Properties.Resources.Str08391;
                        else
                            str_CheckDesc = Properties.Resources.Str08392;

                        e.Value = str_CheckDesc;
                    }
                }
            }
        }


        /// <summary>
        /// With a single line, the editor opens on focus so keys go straight to it.
        /// </summary>
        private void dataview_Main_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null && m_dtTable.Rows.Count == 1)
            {
                if (dataview_Main.ActiveEditor == null)
                {
                    dataview_Main.ShowEditor();
                }
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid1.RowChangedSelection(e);
        }
        /// <summary>
        /// Sets DialogResult true only when every line is fully delivered and not fully cancelled,
        /// using the same rules as the status column. Zero-quantity lines count against closing. An
        /// empty table never closes.
        /// </summary>
        private void CheckClose()
        {
            int nTotLen = 0;
            int nTotCheck = 0;
            double dblNonQty = 0;
            double dblCancelQty = 0;
            double dblOutOtyQty = 0;
            if (m_dtTable == null) return;
            if (m_dtTable.Rows.Count == 0) return;
            
            nTotLen = m_dtTable.Rows.Count;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable.Rows[i];
                // dblNonQty holds the ordered qty here, not the open non_qty column.
                dblNonQty = Convert.ToDouble(nRow["qty"]);
                dblCancelQty = Convert.ToDouble(nRow["cancel_qty"]);
                dblOutOtyQty = Convert.ToDouble(nRow["out_tot_qty"]);
                if (dblNonQty == 0)
                {
                    // A zero-quantity line is skipped without counting, so any such line keeps
                    // nTotCheck below nTotLen.
                    continue;
                }
                if (Math.Abs(dblOutOtyQty) < Math.Abs(dblNonQty))
                {
                    continue;
                }
                if (Math.Abs(dblCancelQty) >= Math.Abs(dblNonQty))
                {
                    continue;
                }
                nTotCheck++;
            }
            if(nTotCheck == nTotLen)
            {
                // Example: 3 lines, 2 fully delivered and 1 partly delivered, give nTotCheck 2 ≠
                // 3, so DialogResult stays unset. Setting DialogResult closes a window opened with
                // ShowDialog.
                this.DialogResult = true;
            }
        }
        /// <summary>
        /// Creates entries for every open, unlinked line, whatever has been scanned. Progress
        /// counts all lines, including skipped ones.
        /// </summary>
        private void btnExportToCheckAll_Click(object sender, RoutedEventArgs e)
        {
            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            dlg.Show(Application.Current.MainWindow, Properties.Resources.Str08426, double.Parse(m_dtTable.Rows.Count.ToString()));
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow nRow = m_dtTable.Rows[i];
                // Example: lines with (non_qty 5, check_code 0), (0, 0) and (3, 57). Only the
                // first is batch-checked; the second has nothing open and the third is already
                // linked.
                if (double.Parse(nRow["non_qty"].ToString()) > 0 && int.Parse(nRow["check_code"].ToString()) == 0)
                {
                    // BatchCheck repeats the open and unlinked test on its own, so it also works
                    // when called directly.
                    BatchCheck(nRow, false);
                }
                dlg.Increase();
            }
            dlg.Close();
        }

        private void BatchCheck(DataRow _nRow, bool _bMsgYn = true)
        {
            if ((double)_nRow["non_qty"] > 0 && int.Parse(_nRow["check_code"].ToString()) == 0)
            {
                BatchCheckRow(_nRow);
            }
        }

        #region 검수이벤트
        /// <summary>
        /// Deferred so the button click finishes before the editor is reset.
        /// </summary>
        private void ButtonEditSettingsCheck_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonCheckClick));
        }
        private void CellButtonCheckClick()
        {
            if (dataGrid1_Check.View.ActiveEditor == null) return;

            // The editor is first made non-empty, so the later set to empty is a real change.
            if (dataGrid1_Check.View.ActiveEditor.EditValue == null || dataGrid1_Check.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = 1;
            }

            dataGrid1_Check.View.ActiveEditor.EditValue = string.Empty;
            // Closing the editor posts the empty value, so the column's validation and with it the
            // search window run with an empty term. ShowEditor then reopens the cell.
            dataGrid1_Check.View.CloseEditor();
            dataGrid1_Check.View.ShowEditor();
        }

        // 검수각 셀 표시
        private void dataGrid1_Check_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                if (e.Column == colc_check_state_name)
                {
                    string str_CheckDesc = string.Empty;

                    if (e.GetListSourceFieldValue("check_state") != DBNull.Value)
                    {
                        // States 0 and 1 map to the enum. Any other value, such as 2, takes the
                        // third text.
                        int nState = Convert.ToInt32(e.GetListSourceFieldValue("check_state"));
                        if (nState == (int)BuyOrdCheckState.READY)
                            str_CheckDesc = Properties.Resources.Str08391;
                        else if (nState == (int)BuyOrdCheckState.CHECKING)
                            str_CheckDesc = Properties.Resources.Str08392;
                        else
                            str_CheckDesc = Properties.Resources.Str08393;

                    }

                    // A null state leaves the cell empty.
                    e.Value = str_CheckDesc;
                }
            }
        }

        //검수 출고일자 유효성검사
        private void GridColumn_checkdate_Validate(object sender, GridCellValidationEventArgs e)
        {
            // An emptied date is refused with a message, and the editor is set back to today.
            if (e.Value == null || e.Value.ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04973, GMod.GetApplicationProductName());
                dataGrid1_Check.View.ActiveEditor.EditValue = DateTime.Today;
                e.Handled = true;
            }
        }

        // 검수 사업장
        private void GridColumnOname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The last list index is the blank entry row. Only that row and READY entries may
            // change office, customer, pallet or product.
            bool bNewLineYn = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1 ? true : false;
            DataRowView dr = (DataRowView)e.Row;

            if (bNewLineYn == false)
            {
                // 기존 라인 출하상태 체크
                if (int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != (int)BuyOrdCheckState.READY)
                {
                    MessageBox.Show(Properties.Resources.Str08412, Properties.Resources.Str01055);
                    dataGrid1_Check.View.HideEditor();
                    return;
                }
            }

            // The typed text seeds the office search. A null value searches with an empty term.
            OfficesFindWindow.Params nParams = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            DataRow nRow = TableBase.ShowFindWindow(new OfficesTable.DataFind(), nParams, Window.GetWindow(this));
            if (nRow != null)
            {
                // The editor shows the office name while ocode receives the code, so RecSaveCheck
                // and the customer search see the new office.
                dataGrid1_Check.View.ActiveEditor.EditValue = nRow["comp_name"];
                dr["ocode"] = nRow["code"];
            }
            else
            {
                // A cancelled search closes the editor without a change. On Enter the current cell
                // is kept, so the user can try again.
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
            }

            nParams = null;
            nRow = null;
        }

        // 검수 거래처
        private void GridColumn_Cname_Validate(object sender, GridCellValidationEventArgs e)
        {
            bool bNewLineYn = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1 ? true : false;
            DataRowView dr = (DataRowView)e.Row;

            if (bNewLineYn == false)
            {
                // 기존 라인 출하상태 체크
                if (int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != (int)BuyOrdCheckState.READY)
                {
                    MessageBox.Show(Properties.Resources.Str08413, Properties.Resources.Str01055);
                    dataGrid1_Check.View.HideEditor();
                    return;
                }
            }

            CustomersFindWindow.Params nParams = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // The customer search is scoped to the office already on the row, so the office must
            // be set and numeric first.
            nParams.Ocode = int.Parse(dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, colc_ocode).ToString());
            // BizMode.BUY and IsAllowAddNew set the search to the buying side and allow a new
            // customer to be added from it.
            nParams.BizMode = BizMode.BUY;
            nParams.IsAllowAddNew = true;

            DataRow nRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), nParams, Window.GetWindow(this));


            if (nRow != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = nRow["comp_name"];
                dr["ccode"] = nRow["code"];
                // The vattype and buy_price_no copied here are what ExportToOrdDetail later uses
                // to price and tax an order line made from this entry.
                dr["vattype"] = nRow["vattype"];
                dr["sale_price_no"] = nRow["sale_price_no"];
                dr["buy_price_no"] = nRow["buy_price_no"];
            }
            else
            {
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
            }

            nParams = null;
            nRow = null;
        }

        // 검수 창고
        private void GridColumn_Pallet_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            bool bNewLineYn = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1 ? true : false;
            DataRowView dr = (DataRowView)e.Row;

            if (bNewLineYn == false)
            {
                // 기존 라인 출하상태 체크
                if (int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != (int)BuyOrdCheckState.READY)
                {
                    MessageBox.Show(Properties.Resources.Str08414, Properties.Resources.Str01055);
                    dataGrid1_Check.View.HideEditor();
                    return;
                }
            }

            PalletFindWindow.Params nParams = new PalletFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            // IsAllowAddNew lets a new pallet be created from the search.
            nParams.IsAllowAddNew = true;

            DataRow nRow = TableBase.ShowFindWindow(new PalletCodeTable.DataFind(), nParams, Window.GetWindow(this));

            if (nRow != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = nRow["name"];
                // pallet_code must be set for RecSaveCheck, which refuses an entry whose pallet
                // code is empty.
                dr["pallet_code"] = nRow["code"];
            }
            else
            {
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
            }

            nParams = null;
            nRow = null;
        }

        // 검수 제품명
        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // A product can be chosen only after office, customer and pallet are filled, in that
            // order.
            if (dataGrid1_Check.GetFocusedRowCellValue("oname").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str08415, GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();

                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }
            if (dataGrid1_Check.GetFocusedRowCellValue("cname").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str08416, GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();

                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }

            if (dataGrid1_Check.GetFocusedRowCellValue("pallet_name").ToString() == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str08417, GMod.GetApplicationProductName());
                dataGrid1_Check.View.HideEditor();

                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
                return;
            }

            int i = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle);
            bool bNewLineYn = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle) == m_dtTable_Check.Rows.Count - 1 ? true : false;
            DataRowView dr = (DataRowView)e.Row;

            if (bNewLineYn == false)
            {
                // 기존 라인 출하상태 체크
                if (int.Parse(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["check_state"].ToString()) != (int)BuyOrdCheckState.READY)
                {
                    MessageBox.Show(Properties.Resources.Str08418, Properties.Resources.Str01055);
                    dataGrid1_Check.View.HideEditor();
                    return;
                }
            }

            // Which product search opens comes from two PC settings. All three take the same
            // parameters. Multi-select is allowed only on the blank row, where each picked product
            // becomes its own entry.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // The first PC setting wins over the second. The short-form window opens only when
                // the first is off and the second is on.
                ProductDalvazoFindWindow.Params nParams = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                nParams.IsShowBoxData = false;
                nParams.IsGetByBarCode = true;
                // The product search is limited to the office already on the row, which therefore
                // must hold a numeric code.
                nParams.Ocode = int.Parse(dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, colc_ocode).ToString());
                if (GVar.ConfigDB.AddonProductSet)
                {
                    // With product sets on and set type 0, an existing entry may not pick a set.
                    nParams.IsProdSetNoSelect = !bNewLineYn && GVar.ConfigDB.ProductSetType == 0;
                    nParams.IsProdSetMulti = true;
                }
                nParams.IsAllowMultiSelect = bNewLineYn ? true : false;

                IFindBox dataFind = new ProductTable.DataFind();
                // m_prodFindedTable keeps the picked rows until the pname change saves them. A
                // cancelled search leaves it null or empty.
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, nParams, Window.GetWindow(this));
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params nParams = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                nParams.IsShowBoxData = false;
                nParams.IsGetByBarCode = true;
                nParams.Ocode = int.Parse(dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, colc_ocode).ToString());
                if (GVar.ConfigDB.AddonProductSet)
                {
                    nParams.IsProdSetNoSelect = !bNewLineYn && GVar.ConfigDB.ProductSetType == 0;
                    nParams.IsProdSetMulti = true;
                }
                nParams.IsAllowMultiSelect = bNewLineYn ? true : false;

                IFindBox dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, nParams, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params nParams = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                nParams.IsShowBoxData = false;
                nParams.IsGetByBarCode = true;
                nParams.Ocode = int.Parse(dataGrid1_Check.GetCellValue(dataGrid1_Check.View.FocusedRowHandle, colc_ocode).ToString());
                if (GVar.ConfigDB.AddonProductSet)
                {
                    nParams.IsProdSetNoSelect = !bNewLineYn && GVar.ConfigDB.ProductSetType == 0;
                    nParams.IsProdSetMulti = true;
                }
                nParams.IsAllowMultiSelect = bNewLineYn ? true : false;

                IFindBox dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, nParams, Window.GetWindow(this));
            }

            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                i = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle);
                // Only the first product goes into the edited row. The rest are added one by one
                // after the save in tableView_Check_CellValueChanged.
                InputProduct(i, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // When no product is picked, the editor closes, and on Enter the current cell is
                // kept.
                dataGrid1_Check.View.HideEditor();
                if (dataGrid1_Check.IsEnterKeyPressed)
                {
                    dataGrid1_Check.StayCurrentCell(e);
                }
            }
        }
        /// <summary>
        /// Writes a product into an entry row and splits the quantity into box, bowl and piece
        /// counts. An existing row keeps its own qty. The blank row keeps a typed non-zero qty,
        /// else it takes the qty from the search result. With an open editor the name goes through
        /// the editor, so the pname change runs through the grid's CellValueChanged.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // _listindex must be a list index into m_dtTable_Check, not a row handle.
            DataRow curDr = m_dtTable_Check.Rows[_listindex];
            bool bNewLineYn = _listindex == m_dtTable_Check.Rows.Count - 1 ? true : false;

            // Changes are batched, so the grid redraws once after all columns are written.
            dataGrid1_Check.BeginDataUpdate();

            curDr["pcode"] = _prodFindedRow["code"];
            // tax_yn stays on the entry for ExportToOrdDetail, which takes the line's tax type
            // from it.
            curDr["tax_yn"] = _prodFindedRow["tax_yn"];
            curDr["pnorm"] = _prodFindedRow["norm"];

            // Example: an existing entry with qty 5 keeps 5. A blank row with qty 0 takes the
            // search result's qty, and a blank row with a typed 3 keeps 3.
            double dQty = 1;
            if (bNewLineYn == false)
            {
                dQty = (double)curDr["qty"];
            }
            else
            {
                if (curDr["qty"] != DBNull.Value && GMod.ConvertDbToDouble(curDr["qty"]) != 0)
                    dQty = (double)curDr["qty"];
                else
                    dQty = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            int nPackQty = (int)_prodFindedRow["packqty"];
            int nBowlPackQty = (int)_prodFindedRow["bowlpackqty"];
            double boxqty = 0, bowlqty = 0, pceqty = 0;

            // The qty is split with the picked product's pack sizes. Those sizes are also stored
            // on the row below, for later edits and Tab stops.
            GMod.CalculateQtyToBox(dQty, nPackQty, nBowlPackQty, out boxqty, out bowlqty, out pceqty);
            curDr["box_qty"] = boxqty;
            curDr["bowl_qty"] = bowlqty;
            curDr["pce_qty"] = pceqty;
            curDr["qty"] = dQty;

            if (_isActiveEditor)
            {
                // Through the editor, the pname change reaches tableView_Check_CellValueChanged,
                // which saves the blank row. The save loop instead writes pname directly and calls
                // RecSaveCheck itself.
                dataGrid1_Check.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                curDr["pname"] = _prodFindedRow["name"];
            }

            // The pack sizes are stored last. ShowingEditor and IsTabStopColumn read them to
            // decide whether the box and bowl cells may be used.
            curDr["packqty"] = _prodFindedRow["packqty"];
            curDr["bowlpackqty"] = _prodFindedRow["bowlpackqty"];
            dataGrid1_Check.EndDataUpdate();

            return true;
        }

        private void RenewClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(RenewButtonClick));
        }

        private void RenewButtonClick()
        {
            string str_mCode = string.Empty;
            if (dataGrid1_Check.View.FocusedRowHandle < 0)
                return;

            DataRow nRow = m_dtTable_Check.Rows[dataGrid1_Check.View.FocusedRowHandle];
            if (nRow["midx"] != null && nRow["midx"].ToString() != "0" && nRow["midx"].ToString() != "")
            {
                if (nRow["midx"].ToString() != "")
                    str_mCode = nRow["midx"].ToString();
            }
        }

        /// <summary>
        /// The blank entry row always sorts last, in both directions. The other rows use the grid's
        /// own sort.
        /// </summary>
        private void dataGrid1_Check_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Example: with 5 rows the blank row is list index 4. In ascending order, comparing it
            // first gives 1 and comparing it second gives -1, so it lands below every other row.
            // The descending case uses the opposite signs.
            int nLastIndex = m_dtTable_Check.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == nLastIndex) //1번 값이 마지막일경우
            {
                if (e.SortOrder == ColumnSortOrder.Ascending)
                    e.Result = 1;
                else
                    e.Result = -1;
            }
            else if (e.ListSourceRowIndex2 == nLastIndex) //2번 값이 마지막일 경우
            {
                if (e.SortOrder == ColumnSortOrder.Ascending)
                    e.Result = -1;
                else
                    e.Result = 1;
            }
            else
            {
                // Handled false hands every other pair back to the grid's default comparison.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Handles every edit of an entry. A saved entry may change only while READY; otherwise the
        /// value is put back. On the blank row, quantities need office, customer, pallet and
        /// product first. Any quantity edit brings box, bowl, piece and qty back in step. An entry
        /// is saved to the database on every accepted change.
        /// </summary>
        private void tableView_Check_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;
            // These three are filled by the search handlers, which also set the code columns.
            // Saving happens when the product is chosen.
            if (e.Column.FieldName == "oname" || e.Column.FieldName == "cname" || e.Column.FieldName == "pallet_name")
                return;
            bool isOldRow;
            double dQty = 0, dBoxQty = 0, dPceQty = 0, dBowlQty = 0;
            int nPackQty = 0, nBowlPackQty = 0;

            DataRowView dr = (DataRowView)dataGrid1_Check.GetRow(e.RowHandle);
            // pRow is the DataRow behind the edited grid row. dr is the same row fetched by
            // handle.
            DataRow pRow = ((DataRowView)e.Row).Row;
            int i = dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle);
            // No midx (empty or 0) means the blank row, not yet in the database.
            if (pRow["midx"] == null || pRow["midx"].ToString() == "0" || pRow["midx"].ToString() == "")
            {
                isOldRow = false;
            }
            else
            {
                isOldRow = true;
            }
            // A saved entry that is past READY refuses the edit. The old value is written back,
            // and focus moves to the row's first Tab-stop column.
            if (isOldRow == true && dr.Row["check_state"].ToString() != ((int)BuyOrdCheckState.READY).ToString())
            {
                MessageBox.Show(Properties.Resources.Str08419, Properties.Resources.Str01055);
                dr.Row[e.Column.FieldName] = e.OldValue;
                dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                return;
            }

            // pallet_num takes part in the blank-row prerequisite check, but not in the quantity
            // recalculation below.
            if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "bowl_qty" || e.Column.FieldName == "pce_qty" ||
                    e.Column.FieldName == "qty" || e.Column.FieldName == "pallet_num")
            {
                // Clearing a cell skips the prerequisite checks and the recalculation.
                if (e.Value.ToString() != string.Empty)
                {
                    if (pRow["midx"] == null || pRow["midx"].ToString() == "0" || pRow["midx"].ToString() == "")
                    {
                        // The checks follow the product search order: office, customer, pallet,
                        // then product. The first missing one restores the old value and moves
                        // focus to the row's first Tab-stop column.
                        if (dr.Row["oname"] == null || dr.Row["oname"].ToString() == "")
                        {
                            MessageBox.Show("검수사업장을 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                            dr.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                            dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                            return;
                        }
                        if (dr.Row["cname"] == null || dr.Row["cname"].ToString() == "")
                        {
                            MessageBox.Show("거래처명을 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                            dr.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                            dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                            return;
                        }
                        if (dr.Row["pallet_name"] == null || dr.Row["pallet_name"].ToString() == "")
                        {
                            MessageBox.Show("파렛트를 먼저 선택하여 주십시오.", Properties.Resources.Str01055);
                            dr.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                            dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                            return;
                        }
                        if (dr.Row["pname"] == null || dr.Row["pname"].ToString() == "")
                        {
                            MessageBox.Show(Properties.Resources.Str08420, Properties.Resources.Str01055);
                            dr.Row[e.Column.FieldName] = e.OldValue;
                            dataGrid1_Check.CurrentColumn = dataGrid1_Check.GetFirstTabColumn(new MjDataGrid.IsTabStopColumnDelegate(IsTabStopColumn));
                            dataGrid1_Check.SelectItem(dataGrid1_Check.View.FocusedRowHandle);
                            return;
                        }
                    }
                } 
            }

            if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "bowl_qty" || e.Column.FieldName == "pce_qty" ||
                           e.Column.FieldName == "qty")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    if (dataGrid1_Check.GetCellValue(e.RowHandle, "qty").ToString() != string.Empty)
                    {
                        dQty = double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "qty").ToString());
                    }
                    // The pack sizes come from the entry row itself, filled either by InputProduct
                    // or by the entry query.
                    nPackQty = GMod.ConvertToInt(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString());
                    nBowlPackQty = GMod.ConvertToInt(m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["bowlpackqty"].ToString());
                    // An edited box, bowl or piece cell makes qty the total of the parts. Without
                    // pack sizes the piece count is the whole qty.
                    if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "bowl_qty" || e.Column.FieldName == "pce_qty")
                    {
                        if (e.Value.ToString() != string.Empty)
                        {
                            if (GVar.IsBowlUse == true)
                            {
                                if (nPackQty <= 0 && nBowlPackQty <= 0)
                                {
                                    dQty = double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString());
                                }
                                else
                                {
                                    string sBox = dataGrid1_Check.GetCellValue(e.RowHandle, "box_qty").ToString();
                                    string sBowl = dataGrid1_Check.GetCellValue(e.RowHandle, "bowl_qty").ToString();
                                    string sEa = dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString();

                                    // Blank parts count as 0. The total is then computed from box,
                                    // bowl and piece counts with both pack sizes.
                                    dBoxQty = sBox == string.Empty ? 0 : double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "box_qty").ToString());
                                    dBowlQty = sBowl == string.Empty ? 0 : double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "bowl_qty").ToString());
                                    dPceQty = sEa == string.Empty ? 0 : double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString());
                                    GMod.CalculateBoxToQty(nPackQty, nBowlPackQty, dBoxQty, dBowlQty, dPceQty, out dQty);
                                }
                            }
                            else
                            {
                                // Without bowls only packqty matters. The two-part overload
                                // computes the total from the box and piece counts.
                                if (nPackQty <= 0)
                                {
                                    dQty = double.Parse(dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString());
                                }
                                else
                                {
                                    string sBox = dataGrid1_Check.GetCellValue(e.RowHandle, "box_qty").ToString();
                                    string sEa = dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString();

                                    dBoxQty = sBox == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1_Check.GetCellValue(e.RowHandle, "box_qty").ToString());
                                    dPceQty = sEa == string.Empty ? 0 : GMod.ConvertToDouble(dataGrid1_Check.GetCellValue(e.RowHandle, "pce_qty").ToString());
                                    GMod.CalculateBoxToQty(nPackQty, dBoxQty, dPceQty, out dQty);
                                }
                            }
                        }
                    }
                    else
                    {
                        // An edited qty is split back into parts with the same pack sizes.
                        dQty = double.Parse(e.Value.ToString());
                        // The bowl setting picks the three-part or the two-part split, mirroring
                        // the total computation above.
                        if (GVar.IsBowlUse == true)
                        {
                            GMod.CalculateQtyToBox(dQty, nPackQty, nBowlPackQty, out dBoxQty, out dBowlQty, out dPceQty);
                        }
                        else
                        {
                            GMod.CalculateQtyToBox(dQty, nPackQty, out dBoxQty, out dPceQty);
                        }
                    }
                }
            }

            if (e.Column.FieldName == "box_qty" || e.Column.FieldName == "bowl_qty" || e.Column.FieldName == "pce_qty" ||
                   e.Column.FieldName == "qty")
            {
                if (e.Value.ToString() != string.Empty)
                {
                    dataGrid1_Check.BeginDataUpdate();

                    // With bowls off, only box_qty and pce_qty are rewritten, and bowl_qty keeps
                    // its previous value.
                    if (GVar.IsBowlUse == true)
                    {
                        m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = dBoxQty;
                        m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["bowl_qty"] = dBowlQty;
                        m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["pce_qty"] = dPceQty;
                    }
                    else
                    {
                        m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["box_qty"] = dBoxQty;
                        m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["pce_qty"] = dPceQty;
                    }

                    // qty is written after EndDataUpdate, outside the batch.
                    dataGrid1_Check.EndDataUpdate();
                    m_dtTable_Check.Rows[dataGrid1_Check.GetListIndexByRowHandle(e.RowHandle)]["qty"] = dQty;
                }
            }

            if (pRow["midx"] == null || pRow["midx"].ToString() == "0" || pRow["midx"].ToString() == "")
            {
                // The blank row is saved only when the product is chosen. Quantity edits before
                // that stay local.
                if (e.Column.FieldName != "pname")
                    return;
                int i2 = 0;
                MjWpfForms.ProgressDialog dlg = null;
                // On the blank row, pname changes through GridColumn_Pname_Validate, which sets
                // m_prodFindedTable before this handler runs.
                if (m_prodFindedTable.Rows.Count > 1)
                {
                    dlg = new MjWpfForms.ProgressDialog();
                    // The progress dialog appears only when more than one product was picked.
                    dlg.Show(this.Owner, Properties.Resources.Str08341, m_prodFindedTable.Rows.Count);
                }

                // Each pass saves the current last row. RecSaveCheck's insert calls
                // AddEmptyCheckRow, so a new blank last row exists for the next picked product.
                bool bSaved = true;
                do
                {
                    // A failed save stops the loop. Products not yet written stay unsaved, and the
                    // failure message is shown below.
                    if (!RecSaveCheck(m_dtTable_Check.Rows[m_dtTable_Check.Rows.Count - 1], e.Column.FieldName))
                    {
                        bSaved = false;
                        break;
                    }
                    // Example with 3 picked products: pass 1 saves product 1 (i2 = 1), and product
                    // 2 goes into the new blank row. Pass 2 saves it (i2 = 2), and product 3 goes
                    // in. Pass 3 saves it, and i2 = 3 ends the loop.
                    i2++;
                    if (i2 >= m_prodFindedTable.Rows.Count)
                        break;

                    #region 두번째 제품부터는 추가해준다.

                    // After the previous insert, the new blank row is the table's last row.
                    i = m_dtTable_Check.Rows.Count - 1;
                    InputProduct(i, m_prodFindedTable.Rows[i2], false);

                    if (dlg != null)
                        dlg.Increase();
                    #endregion
                } while (true);


                if (dlg != null)
                    dlg.Close();

                // One short message covers the whole batch, whether it was one product or many.
                MjWpfForms.FloatMsg.Show(bSaved ? Properties.Resources.MSG_SAVE_SUCC : Properties.Resources.MSG_SAVE_FAIL, false, 1000);
            }
            else
            {
                // A pending proposed value is committed before saving, so UpdateRow sees the new
                // value.
                if (pRow.RowState == DataRowState.Unchanged && pRow.HasVersion(DataRowVersion.Proposed))
                    pRow.EndEdit();

                if (RecSaveCheck(pRow, e.Column.FieldName))
                {
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, false, 1000);
                }
                else
                {
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, false, 1000);
                }
            }
            // All rows are marked unchanged because the database now holds them.
            m_dtTable_Check.AcceptChanges();
        }
        /// <summary>
        /// Inserts the entry if its midx is not yet in buy_ord_check, else updates only _sField. A
        /// missing office, customer, product or pallet quietly returns false. A successful insert
        /// appends a new blank row, so the saved row is no longer last.
        /// </summary>
        private bool RecSaveCheck(DataRow _CurrentRow, string _sField)
        {
            // checkdate must hold a DateTime, because the cast fails on any other value, DBNull
            // included.
            DateTime nConvertDate = (DateTime)_CurrentRow["checkdate"];

            if (IsDate(nConvertDate.ToString("yyyy-MM-dd")) == false)
            {
                MessageBox.Show(Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return false;
            }
            else
            {
                // Each required code is checked in turn. An empty one returns false without a
                // message, and the callers report that as a failed save.
                if (_CurrentRow["ocode"].ToString() == string.Empty)
                {
                    return false;
                }

                if (_CurrentRow["ccode"].ToString() == string.Empty)
                {
                    return false;
                }

                if (_CurrentRow["pcode"].ToString() == string.Empty)
                {
                    return false;
                }

                if (_CurrentRow["pallet_code"].ToString() == string.Empty)
                {
                    return false;
                }

                string str_Key = string.Empty;
                // An empty key is treated as 0, so the count is zero and the row is inserted.
                if (_CurrentRow["midx"] == null || _CurrentRow["midx"].ToString() == string.Empty)
                {
                    str_Key = "0";
                }
                else
                {
                    str_Key = _CurrentRow["midx"].ToString();
                }
                // Example: midx 57 gives "midx = 57". A key that buy_ord_check does not hold, such
                // as the blank row's, finds no row, so the entry is inserted.
                string strWhere = string.Format("midx = {0}", str_Key);

                if (GVar.Db.GetRowCount("buy_ord_check", strWhere) > 0)
                {
                    _CurrentRow["data_updater"] = GVar.LoginUser.UserCode;
                    // UpdateRow receives the edited field name together with the row.
                    if (!m_dbCheckMst.UpdateRow(_CurrentRow, _sField))
                    {
                        return false;
                    }
                }
                else
                {
                    if (m_dbCheckMst.InsertRow(_CurrentRow, false) == true)
                    {
                        m_dtRowCheckMst = _CurrentRow;
                        AddEmptyCheckRow();
                    }
                    else
                    {
                        return false;

                    }
                }
            }
            return true;
        }
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bResult = true;

            // A field name with no matching column is never a Tab stop.
            if (dataGrid1_Check.Columns[_fieldName] == null)
                return false;

            // Box and bowl cells are skipped by Tab when the product has no such pack size,
            // matching ShowingEditor.
            if ((DefaultBoolean)dataGrid1_Check.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty)
                == DefaultBoolean.False)
                bResult = false;

            if (bResult)
            {
                if (_fieldName == "box_qty")
                {
                    DataRowView drview = (DataRowView)dataGrid1_Check.GetFocusedRow();
                    if (drview["packqty"] == DBNull.Value || (int)drview["packqty"] == 0)
                        bResult = false;
                }
                else if (_fieldName == "bowl_qty")
                {
                    DataRowView drview = (DataRowView)dataGrid1_Check.GetFocusedRow();
                    if (drview["bowlpackqty"] == DBNull.Value || (int)drview["bowlpackqty"] == 0)
                        bResult = false;
                }
            }
            return bResult;
        }
        #endregion
        private void tableView_Check_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            // Only the four search columns. On Enter with an empty editor and no cell value, the
            // value is forced to change so the search handler still runs.
            if (!(new string[] { "cname", "oname", "pallet_name", "pname" }).Contains(dataGrid1_Check.CurrentColumn.FieldName))
                return;

            string quickpick = string.Empty;
            string editvalue = string.Empty;

            // quickpick is the cell's stored value. editvalue is the text in the open editor.
            if (dataGrid1_Check.GetFocusedValue() != null)
                quickpick = dataGrid1_Check.GetFocusedValue().ToString();

            if (dataGrid1_Check.View.ActiveEditor != null && dataGrid1_Check.View.ActiveEditor.EditValue != null)
                editvalue = dataGrid1_Check.View.ActiveEditor.EditValue.ToString();

            //-- (편집창이 열려있지만 값을 입력하지 않고 + 새로 입력한 값(퀵픽)이 없을 경우) + 편집창이 열려 있을 경우
            if (quickpick == string.Empty && editvalue == string.Empty && dataGrid1_Check.View.ActiveEditor != null)
            {
                dataGrid1_Check.View.ActiveEditor.EditValue = 1;
                dataGrid1_Check.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        private void tableView_Check_GotFocus(object sender, RoutedEventArgs e)
        {
            // The editor opens on focus whenever the entry grid has a row. After any load that is
            // at least the blank row.
            if (m_dtTable_Check != null && m_dtTable_Check.Rows.Count >= 1)
            {
                if (dataGrid1_Check.View.ActiveEditor == null)
                {
                    // The flag is set only while the editor opens on focus.
                    m_bShowEditorNo = true;
                    dataGrid1_Check.View.ShowEditor();
                    m_bShowEditorNo = false;
                }
            }
        }
        private void tableView_Check_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Deferred so the selection runs after the editor has loaded its text.
            this.Dispatcher.BeginInvoke(new System.Action(() => e.Editor.SelectAll()));
        }
        private void tableView_Check_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            DataRowView curRow = e.Row as DataRowView;
            if (curRow == null)
                return;

            if (e.Column == colc_box_qty)
            {
                // Box or bowl counts cannot be typed for a product without that pack size.
                if (curRow["packqty"] == DBNull.Value || (int)curRow["packqty"] == 0)
                    e.Cancel = true;
            }
            else if (e.Column == colc_bowl_qty)
            {
                if (curRow["bowlpackqty"] == DBNull.Value || (int)curRow["bowlpackqty"] == 0)
                    e.Cancel = true;
            }
        }

        // 날짜인지 여부 체크
        private bool IsDate(string date)
        {
            DateTime tempDate;
            // The text is parsed with the current culture. The caller passes yyyy-MM-dd text.
            if (DateTime.TryParse(date, out tempDate))
                return true;
            else
                return false;
        }

        #region  그리드 선행처리 후처리 검수[check]
        private void btnCheckDel_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Check == null) return;
            if (m_dtTable_Check.Rows.Count == 0) return;

            // A success message appears only when at least one entry was deleted. A refusal or a
            // cancellation shows nothing more here.
            if (DeleteCheck(false) > 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
        }
        /// <summary>
        /// Deletes the selected entries, or the focused one when nothing is selected. The blank row
        /// is never deleted. Each deletion removes the database row, unlinks its order line, then
        /// drops the local row. The first failure stops the loop, and the count done so far is
        /// returned.
        /// </summary>
        private int DeleteCheck(bool _isAllDelete)
        {
            int nResult = 0;
            // With only the blank row there is nothing to delete.
            if (m_dtTable_Check.Rows.Count <= 1)
                return nResult;

            //삭제할 행을 선택하지 않으면 초점이 있는 줄을 선택행으로..
            bool bSelectIsZero = false;
            if (!_isAllDelete)
            {
                // With no selection, the focused row is selected for this run, and bSelectIsZero
                // records that the selection should be cleared again if the user cancels.
                if (dataGrid1_Check.SelectedItems.Count == 0)
                {
                    dataGrid1_Check.SelectItem(tableView_Check.FocusedRowHandle);
                    bSelectIsZero = true;
                }
            }
            else
            {
                dataGrid1_Check.SelectAll();
                bSelectIsZero = true;
            }
            //마지막 새로운 행은 제외한다
            int nHandle = dataGrid1_Check.GetRowHandleByListIndex(m_dtTable_Check.Rows.Count - 1);



            // The blank row alone is refused with a message.
            if (dataGrid1_Check.SelectedItems.Count == 1 && dataGrid1_Check.GetSelectedRowHandles()[0] == nHandle)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                if (bSelectIsZero)
                    dataGrid1_Check.UnselectAll();
                return 0;
            }
            if (dataGrid1_Check.SelectedItems.Count == 1)
            {
                // A single selected row with a negative key is removed from the local table only,
                // with no database call, and 0 is returned.
                int nKey = (int)(dataGrid1_Check.SelectedItems[0] as DataRowView)[m_dbCheckMst.KeyField];
                if (nKey < 0)
                {
                    GVar.Db.DataRowDelete(m_dtTable_Check, nKey);
                    return 0;
                }
            }

            //삭제할 행수 셈. 마지막은 이미 새로 입력할 행이므로 제외하고 센다.
            dataGrid1_Check.UnselectItem(nHandle);


            string str_QueryMsg = string.Empty;
            string str_QueryCaption = string.Empty;

            if (!_isAllDelete)
            {
                str_QueryCaption = Properties.Resources.Str02600; //선택 삭제
                // The prompt shows the selection count after the blank row has been unselected.
                str_QueryMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid1_Check.SelectedItems.Count);
            }
            else
            {
                str_QueryCaption = Properties.Resources.Str00003;//전체 삭제
                str_QueryMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }

            // Answering No leaves the database untouched and clears any selection this method
            // made.
            if (MsgBox.ShowYesNo(str_QueryMsg, str_QueryCaption) == MessageBoxResult.No)
            {
                if (bSelectIsZero == true)
                    dataGrid1_Check.UnselectAll();
                return 0;
            }


            // Keys are copied first, because removing rows changes SelectedItems during the loop.
            string[] deletekeys = new string[dataGrid1_Check.SelectedItems.Count];
            int m = 0;
            foreach (DataRowView dr in dataGrid1_Check.SelectedItems)
            {
                deletekeys[m] = dr[m_dbCheckMst.KeyField].ToString();
                m += 1;
            }

            for (m = 0; m < deletekeys.Length; m++)
            {
                // Example: keys 57, 58 and 59, where the delete of 58 fails, return 1. Entries 58
                // and 59 stay in the database and in the grid.
                if (!m_dbCheckMst.DeleteRow(deletekeys[m])) return nResult;
                // An entry that no order line points at simply has no link to clear.
                UpdateBuyOrdCheck(int.Parse(deletekeys[m]));
                nResult++;
                GVar.Db.DataRowDelete(m_dtTable_Check, deletekeys[m]);
            }

            return nResult;
        }
        /// <summary>
        /// Unlinks the order line that points at the deleted entry. The grid shows check_code 0, so
        /// the line can be scanned or batch-checked again.
        /// </summary>
        private void UpdateBuyOrdCheck(int _iCheckCode)
        {
            string str_SQL = string.Empty;
            DataTable dtTemp = null;
            // The line is found by its link, so lines of any order can be unlinked, including
            // lines that CheckAllDet added to a new order.
            str_SQL = "SELECT a.midx, a.seq FROM buy_ord_d AS a WHERE a.check_code = " + _iCheckCode.ToString();
            dtTemp = GVar.Db.GetDataTable(str_SQL);
            if (dtTemp == null) return;

            if (dtTemp.Rows.Count > 0)
            {
                // Only the first returned line is unlinked.
                DataRow nRow = dtTemp.Rows[0];
                if (UpdateCheckRow(nRow, true, _iCheckCode) == true)
                {
                    // The local copy changes only when the line belongs to the loaded order. Lines
                    // of other orders change in the database only.
                    DataRow[] nSelectRow = m_dtTable.Select(" midx = " + nRow["midx"].ToString() + " AND seq = " + nRow["seq"].ToString());
                    if (nSelectRow.Length > 0)
                    {
                        for (int i = 0; i < nSelectRow.Length; i++)
                        {
                            nSelectRow[i]["check_code"] = 0;
                            nSelectRow[i].AcceptChanges();
                        }
                    }
                }
            }
        }
        private void btnCheckAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_Check == null) return;
            if (m_dtTable_Check.Rows.Count == 0) return;

            // CheckAll returns the number of entries confirmed. Zero shows no message and skips
            // the reload.
            if (CheckAll(false) > 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.Str08421, this, false, 1000);
                // Order lines are reloaded because confirmed entries may have added lines.
                RefreshSheet_Ord();
            }
        }
        /// <summary>
        /// Confirms the selected entries, or the focused one. Only rows whose state is "0" are
        /// counted and processed. Nothing happens and no prompt appears if none qualify.
        /// </summary>
        private int CheckAll(bool _isAllCheck)
        {
            double readystatqty = 0;
            int nSuccess = 0;
            // With only the blank row there is nothing to confirm.
            if (m_dtTable_Check.Rows.Count <= 1)
                return nSuccess;

            //검수할 행을 선택하지 않으면 초점이 있는 줄을 선택행으로..
            bool bSelectIsZero = false;
            if (!_isAllCheck)
            {
                if (dataGrid1_Check.SelectedItems.Count == 0)
                {
                    dataGrid1_Check.SelectItem(tableView_Check.FocusedRowHandle);
                    bSelectIsZero = true;
                }
            }
            else
            {
                dataGrid1_Check.SelectAll();
                bSelectIsZero = true;
            }

            //마지막 새로운 행은 제외한다
            int nHandle = dataGrid1_Check.GetRowHandleByListIndex(m_dtTable_Check.Rows.Count - 1);
            // The blank row alone returns 0 without any message.
            if (dataGrid1_Check.SelectedItems.Count == 1 && dataGrid1_Check.GetSelectedRowHandles()[0] == nHandle)
            {
                if (bSelectIsZero)
                    dataGrid1_Check.UnselectAll();
                return 0;
            }

            dataGrid1_Check.UnselectItem(nHandle);

            foreach (DataRowView dr in dataGrid1_Check.SelectedItems)
            {
                // The state is compared as the text "0", which is the READY value.
                if (dr.Row["check_state"].ToString() == "0")
                    readystatqty += 1;
            }

            if (readystatqty == 0)
            {
                return nSuccess;
            }

            string str_QueryMsg = string.Empty;
            string str_QueryCaption = string.Empty;

            if (!_isAllCheck)
            {
                str_QueryCaption = Properties.Resources.Str08422;
                str_QueryMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.Str08423, dataGrid1_Check.SelectedItems.Count);
            }
            else
            {
                str_QueryCaption = Properties.Resources.Str08424;
                str_QueryMsg = string.Format("{0}", Properties.Resources.Str08425);
            }

            if (MsgBox.ShowYesNo(str_QueryMsg, str_QueryCaption) == MessageBoxResult.No)
            {
                if (bSelectIsZero == true)
                    dataGrid1_Check.UnselectAll();
                return 0;
            }

            MjWpfForms.ProgressDialog dlg = new MjWpfForms.ProgressDialog();
            // The progress maximum is the number of READY rows, matching the Increase calls below.
            dlg.Show(this.Owner, Properties.Resources.Str08426, readystatqty);


            foreach (DataRowView dr1 in dataGrid1_Check.SelectedItems)
            {
                DataRow nRow = dr1.Row;
                if (nRow["check_state"].ToString() == "0")
                {
                    // Increase runs before the work, so the bar counts rows that have been
                    // started.
                    dlg.Increase();
                    if (CheckAllDet(nRow) == true)
                        nSuccess++;
                }
            }
            dlg.Close();
            return nSuccess;
        }
        /// <summary>
        /// An entry not yet linked to an order line becomes a new line. It is added to the current
        /// order when office and customer match the order, else to a new order master. The entry
        /// then moves to CHECKING. Linked entries only change state.
        /// </summary>
        private bool CheckAllDet(DataRow _nRow)
        {
            bool bNewOrdYn = true;
            // The entry's own midx is its key. GetBuyOrdCheckYn counts the order lines pointing at
            // it, and a count of zero means the entry still needs an order line.
            if (GetBuyOrdCheckYn(int.Parse(_nRow["midx"].ToString())) == false)
            {
                if (m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                    // The codes are compared as text with the first loaded line. Example: an entry
                    // with ocode 1 and ccode 200 on an order with 1 and 200 joins this order; any
                    // other customer starts a new order.
                    if (m_dtTable.Rows[0]["ocode"].ToString() == _nRow["ocode"].ToString()
                        && m_dtTable.Rows[0]["ccode"].ToString() == _nRow["ccode"].ToString())
                    {
                        bNewOrdYn = false;
                    }
                }

                // A failed insert returns false before the state changes, so the entry stays READY
                // and can be confirmed again.
                if (TransOrdMain(_nRow, bNewOrdYn) == false) return false;
                _nRow["check_state"] = (int)BuyOrdCheckState.CHECKING;
                // Only check_state is written back for the entry.
                m_dbCheckMst.UpdateRow(_nRow, "check_state");
            }
            else
            {
                _nRow["check_state"] = (int)BuyOrdCheckState.CHECKING;
                m_dbCheckMst.UpdateRow(_nRow, "check_state");
            }
            return true;
        }
        private bool GetBuyOrdCheckYn(int _iCheckCode)
        {
            string str_SQL = string.Empty;

            // The text from ExecuteScalar is parsed as int. The count is 0 for an entry that no
            // order line points at.
            str_SQL = "SELECT COUNT(*) AS cnt FROM buy_ord_d AS a WHERE a.check_code = " + _iCheckCode.ToString();
            if (int.Parse(GVar.Db.ExecuteScalar(str_SQL)) > 0)
                return true;

            return false;
        }
        /// <summary>
        /// Adds the order detail (and, for a new order, the master) and links the detail to the
        /// entry key. Returns false, leaving the entry unchanged, if any insert fails.
        /// </summary>
        private bool TransOrdMain(DataRow _nRow, bool _bNewOrdYn)
        {
            int nOrdMidx = -1;
            if (_bNewOrdYn)
            {
                DataRow dtRowOrdMst = null;
                // SaleOrderMstTable and SaleOrderDetTable in BUY mode build the new master and
                // detail rows.
                TableBase dbOrdMst = new SaleOrderMstTable(GVar.Db, BizMode.BUY);
                DataTable dtShellOrdMst = null;
                dtShellOrdMst = GVar.Db.GetEmptyDataTable(dbOrdMst.TableName);
                dtRowOrdMst = dbOrdMst.GetNewRow(dtShellOrdMst);

                // A failed master insert returns before any detail is created.
                nOrdMidx = ExportToOrdMaster(dbOrdMst, dtRowOrdMst, _nRow);
                if (nOrdMidx == -1) return false;


                TableBase dbOrdDet = null;
                DataTable dtShellOrdDet = null;
                dbOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
                dtShellOrdDet = GVar.Db.GetEmptyDataTable(dbOrdDet.TableName);
                DataRow dtRowOrdDet = dbOrdDet.GetNewRow(dtShellOrdDet);

                // ExportToOrdDetail gets the new master row, whose midx ExportToOrdMaster read
                // back after the insert.
                if (ExportToOrdDetail(dtRowOrdDet, dtRowOrdMst, _nRow, nOrdMidx, dbOrdDet) == false)
                    return false;

                // dtRowOrdDet carries the midx and seq of the new detail after insert, so the new
                // line points at this entry.
                UpdateCheckRow(dtRowOrdDet, false, (int)_nRow["midx"]);
            }
            else
            {
                // The loaded order's midx comes from its first line. bNewOrdYn is false only when
                // lines are loaded, so this row exists.
                nOrdMidx = (int)m_dtTable.Rows[0]["midx"];
                if (nOrdMidx == -1) return false;

                TableBase dbOrdDet = null;
                DataTable dtShellOrdDet = null;
                dbOrdDet = new SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);
                dtShellOrdDet = GVar.Db.GetEmptyDataTable(dbOrdDet.TableName);
                DataRow dtRowOrdDet = dbOrdDet.GetNewRow(dtShellOrdDet);

                // The first order line, not a buy_ord_m row, is passed as the master row for the
                // detail insert.
                if (ExportToOrdDetail(dtRowOrdDet, m_dtTable.Rows[0], _nRow, nOrdMidx, dbOrdDet) == false)
                    return false;

                UpdateCheckRow(dtRowOrdDet, false, (int)_nRow["midx"]);
            }
            return true;
        }
        private int ExportToOrdMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _nRow)
        {
            // Both the order date and the delivery date take the entry's check date.
            _dtRowMst["orddate"] = _nRow["checkdate"];
            _dtRowMst["deliverydate"] = _nRow["checkdate"];
            _dtRowMst["route"] = 0;
            _dtRowMst["ccode"] = _nRow["ccode"];
            _dtRowMst["ocode"] = _nRow["ocode"];
            _dtRowMst["input_type"] = 0;
            // The master and the detail both carry the same fixed remark text.
            _dtRowMst["remarks"] = "검수추가 주문자료";
            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // A validation or insert failure returns -1 without a message, and TransOrdMain stops
            // there.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
                return -1;

            if (!_dbMst.InsertRow(_dtRowMst, true))
                return -1;

            return (int)_dtRowMst["midx"];
        }
        /// <summary>
        /// Prices the entry with the customer's buy price on the check date. Example: qty 10 at
        /// 1500 gives tot_amt 15000. price, sup_amt and vat are then recomputed from that total
        /// using the product's tax type and the customer's VAT type.
        /// </summary>
        private bool ExportToOrdDetail(DataRow _dtRowOrdDet, DataRow _dtRowOrdMst, DataRow _nRow, int _iMidx, TableBase _dbOrdDet)
        {
            double dblSupAmt, dblVat, dblPrice, dblQty, dblAmt, dblDc;
            double boxqty = 0, bowlqty = 0, pceqty = 0;
            dblQty = 0;
            dblAmt = 0;
            dblVat = 0;
            dblPrice = 0;
            dblSupAmt = 0;
            int npackqty = 0;
            int nbowlpackqty = 0;
            // qty must be stored as double on the entry.
            dblQty = (double)_nRow["qty"];
            // The product's three base prices for the entry's office go to GetCustPrice, which
            // returns the price for this customer and check date based on the entry's
            // buy_price_no.
            double[] dPrices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["pcode"].ToString()), int.Parse(_nRow["ocode"].ToString()));
            dblPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nRow["pcode"].ToString()),
                                  int.Parse(_nRow["ccode"].ToString()),
                                  BizMode.BUY, int.Parse(_nRow["ocode"].ToString()),
                                  (DateTime)_nRow["checkdate"], (int)_nRow["buy_price_no"],
                                  dPrices[0], dPrices[1], dPrices[2]);
            dblDc = 0;
            dblAmt = dblQty * dblPrice;
            npackqty = int.Parse(_nRow["packqty"].ToString());
            nbowlpackqty = int.Parse(_nRow["bowlpackqty"].ToString());

            // The box split follows the bowl setting, as in the quantity edits of the lower grid.
            if (GVar.IsBowlUse == true)
            {
                GMod.CalculateQtyToBox(dblQty, npackqty, nbowlpackqty, out boxqty, out bowlqty, out pceqty);
            }
            else
            {
                GMod.CalculateQtyToBox(dblQty, npackqty, out boxqty, out pceqty);
            }

            // tax_yn is converted through SByte to TaxType, and vattype chooses how VAT is
            // calculated from the total.
            TaxType nTaxType = (TaxType)Convert.ToSByte(_nRow["tax_yn"]);
            TaxCalculateType nVatType = (TaxCalculateType)Convert.ToInt32(_nRow["vattype"]);
            FnPrice.GetPriceAmtVatByTotal(dblAmt, dblQty, nTaxType, nVatType, out dblPrice, out dblSupAmt, out dblVat);
            _dtRowOrdDet["midx"] = _iMidx;
            _dtRowOrdDet["pcode"] = _nRow["pcode"];
            _dtRowOrdDet["pname"] = _nRow["pname"];
            _dtRowOrdDet["pnorm"] = _nRow["pnorm"];
            _dtRowOrdDet["qty"] = dblQty;
            _dtRowOrdDet["price"] = dblPrice;
            _dtRowOrdDet["sup_amt"] = dblSupAmt;
            _dtRowOrdDet["vat"] = dblVat;
            _dtRowOrdDet["dc"] = dblDc;
            _dtRowOrdDet["tot_amt"] = dblAmt;
            _dtRowOrdDet["tax_type"] = _nRow["tax_yn"];
            _dtRowOrdDet["box_qty"] = boxqty;
            _dtRowOrdDet["bowl_qty"] = bowlqty;
            _dtRowOrdDet["pce_qty"] = pceqty;
            _dtRowOrdDet["remarks"] = "검수추가 주문자료";
            _dtRowOrdDet["input_type"] = DataInputPath.BASIC;
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
                return false;
            // An insert failure returns false, so TransOrdMain stops before linking the entry.
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
                return false;
            return true;
        }

        private void btnWmsPalletIn_Click(object sender, RoutedEventArgs e)
        {
            int nOfficeCode = GVar.LoginUser.OfficeCode;
            int nCustomerCode = -1;
            string sCustomerName = string.Empty;

            // Without loaded lines the pallet window opens for the user's office and no customer.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                nOfficeCode = int.Parse(m_dtTable.Rows[0]["ocode"].ToString());
                nCustomerCode = int.Parse(m_dtTable.Rows[0]["ccode"].ToString());
                sCustomerName = m_dtTable.Rows[0]["comp_name"].ToString();
            }

            // The pallet window opens in BUY mode for the date chosen in the date picker.
            WmsPalletinoutWindow_New WmsPalletinoutWindow_New = new WmsPalletinoutWindow_New(BizMode.BUY, dtpDate.DateTime, nOfficeCode, nCustomerCode, sCustomerName);
            // Its owner is this window's owner, not this window, and ShowDialog blocks until the
            // pallet window closes.
            WmsPalletinoutWindow_New.Owner = Owner;
            WmsPalletinoutWindow_New.ShowDialog();
        }

        #endregion
        #endregion
    }
}
