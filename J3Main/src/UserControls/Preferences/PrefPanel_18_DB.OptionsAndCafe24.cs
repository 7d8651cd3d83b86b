/*
 * Part of the preferences panel that edits shop-link settings in DevExpress grids and runs a few
 * database maintenance actions. In the Godo5 grid, the office and customer cells are filled
 * through find windows, and a cell button clears them. A shared flag lets the next validation skip
 * the find window after a clear. The Cafe24 grid loads keys from cafe24_key, always keeps a blank
 * row with code -1 at the bottom for new input, and saves each edited row as soon as a cell
 * changes. Other handlers create a ShopLinker mapping table on demand and copy each product's
 * current norm into five detail tables.
 */
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// PrefPanel_18.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PrefPanel_18_DB : UserControl, BaseClasses.IPreferences
    {
        /// <summary>
        /// Validates the office cell of the Godo5 grid by opening the office find window with the
        /// typed text as the search term. A chosen office puts its comp_name into the editor and
        /// its code into the hidden ocode column. Cancelling hides the editor, and if Enter was
        /// pressed it keeps focus on the cell.
        /// </summary>
        private void GridColumnOname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            string sValue = string.Empty;
            // CellButtonClick_o sets this flag after it clears the cell, so the validation that
            // follows is consumed here without opening the find window; the flag is reset so only
            // that one validation is skipped.
            if (m_OfficeNoFindYn == true)
            {
                m_OfficeNoFindYn = false;
                return;
            }

            // The row with code -1 has not been saved yet, so an office cannot be attached to it.
            // The message asks the user to enter the site name first.
            if (dataGrid_Godo5.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[사이트명]부터 입력하여 주십시오.", "확인");
                dataGrid_Godo5.View.HideEditor();
                if (dataGrid_Godo5.IsEnterKeyPressed == true)
                    dataGrid_Godo5.StayCurrentCell(e);

                return;
            }

            // A null cell value is sent as an empty search string. Adding new offices is allowed,
            // but only one office can be picked.
            var param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;
            param.IsAllowMultiSelect = false;
            var row = TableBase.ShowFindWindow(new OfficesTable.DataFind(), param, Window.GetWindow(this));
            if (row != null)
            {
                dataGrid_Godo5.View.ActiveEditor.EditValue = row["comp_name"];
                dataGrid_Godo5.SetFocusedRowCellValue("ocode", row["code"]);
            }
            else
            {
                dataGrid_Godo5.View.HideEditor();
                if (dataGrid_Godo5.IsEnterKeyPressed == true)
                    dataGrid_Godo5.StayCurrentCell(e);
            }
        }
        /// <summary>
        /// Validates the customer cell of the Godo5 grid. It needs a saved row and an office that
        /// is already set, because the customer search is limited to that office and to sales mode.
        /// A chosen customer fills the editor text plus the ccode and code1 columns.
        /// </summary>
        private void GridColumnCname_Validate1(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // Set by either clear handler, so the validation that follows the clear does not
            // reopen the find window.
            if (m_CustNoFindYn == true)
            {
                m_CustNoFindYn = false;
                return;
            }

            if (dataGrid_Godo5.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[사이트명]부터 입력하여 주십시오.", "확인");
                dataGrid_Godo5.View.HideEditor();
                if (dataGrid_Godo5.IsEnterKeyPressed == true)
                    dataGrid_Godo5.StayCurrentCell(e);

                return;
            }

            // An empty ocode string means no office is set (a DBNull value also gives an empty
            // string). Checking it here also keeps the int.Parse below from running on an empty
            // value.
            if (dataGrid_Godo5.GetFocusedRowCellValue("ocode").ToString() == "")
            {
                MessageBox.Show("[사업장]부터 입력하여 주십시오.", "확인");
                dataGrid_Godo5.View.HideEditor();
                if (dataGrid_Godo5.IsEnterKeyPressed == true)
                    dataGrid_Godo5.StayCurrentCell(e);

                return;
            }

            var param = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;
            param.IsAllowMultiSelect = false;
            param.BizMode = BizMode.SALE;
            // ocode holds the office code written by GridColumnOname_Validate1, so it parses as an
            // integer once the empty check above has passed.
            param.Ocode = int.Parse(dataGrid_Godo5.GetFocusedRowCellValue("ocode").ToString());

            var row = TableBase.ShowFindWindow(new CustomersTable.DataFind(), param, Window.GetWindow(this));
            if (row != null)
            {
                dataGrid_Godo5.View.ActiveEditor.EditValue = row["comp_name"];
                dataGrid_Godo5.SetFocusedRowCellValue("ccode", row["code"]);
                dataGrid_Godo5.SetFocusedRowCellValue("code1", row["code1"]);
            }
            else
            {
                dataGrid_Godo5.View.HideEditor();
                if (dataGrid_Godo5.IsEnterKeyPressed == true)
                    dataGrid_Godo5.StayCurrentCell(e);
            }
        }
        /// <summary>
        /// Runs only for Enter in the customer (comp_name) or office (oname) column of the Godo5
        /// grid. When the stored cell value and the editor text are both empty, the editor value is
        /// changed to 1 and then back to empty. The editor therefore goes through an edit, even
        /// though it ends with the same empty value it started with.
        /// </summary>
        private void dataview_Godo5_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            string[] columns = { "comp_name", "oname" };
            if (columns.Contains(dataGrid_Godo5.CurrentColumn.FieldName) == false)
                return;

            string giryonui = string.Empty;
            string inputValue = string.Empty;

            if (dataGrid_Godo5.GetFocusedValue() != null)
                giryonui = dataGrid_Godo5.GetFocusedValue().ToString();

            if (dataGrid_Godo5.View.ActiveEditor != null && dataGrid_Godo5.View.ActiveEditor.EditValue != null)
                inputValue = dataGrid_Godo5.View.ActiveEditor.EditValue.ToString();

            // Both strings stay empty when their source is null, so a null cell with a null editor
            // value counts as empty here too.
            if (giryonui == string.Empty && inputValue == string.Empty && dataGrid_Godo5.View.ActiveEditor != null)
            {
                dataGrid_Godo5.View.ActiveEditor.EditValue = 1;
                dataGrid_Godo5.View.ActiveEditor.EditValue = string.Empty;
            }
        }
        /// <summary>
        /// The office clear is posted through the dispatcher, so CellButtonClick_o runs after the
        /// button click event has finished, not inside it.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_o(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick_o), null);
        }
        /// <summary>
        /// Clears the office link of the focused Godo5 row, and the customer link with it, because
        /// the customer search depends on the office. It asks for confirmation first, then saves
        /// the row at once with SaveGodo5.
        /// </summary>
        private void CellButtonClick_o()
        {
            // A negative handle means no data row has focus, for example when focus is on the
            // new-item row or nothing is focused.
            if (dataGrid_Godo5.View.FocusedRowHandle < 0)
                return;

            int nFocusedRow = dataGrid_Godo5.View.FocusedRowHandle;
            // The focused row handle is resolved through the grid, so sorting and filtering do
            // not change which m_dtTable row is used.
            System.Data.DataRow row = ((DataRowView)dataGrid_Godo5.GetRow(nFocusedRow)).Row;

            // The unsaved placeholder row and rows with no office have nothing to clear.
            if (row["code"].ToString() == "-1")
                return;

            if (row["ocode"].ToString() == "")
                return;

            if (MessageBox.Show("정말 해당사이트와 연결된 사업장을 삭제하시겠습니까?\n\n설정된 거래처도 같이 삭제됩니다.", "사업장삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            // Text columns are reset to empty strings and key columns to DBNull. The customer
            // columns are cleared as well, as the confirmation message warns.
            row["comp_name"] = "";
            row["ccode"] = System.DBNull.Value;
            row["code1"] = System.DBNull.Value;
            row["oname"] = "";
            row["ocode"] = System.DBNull.Value;

            // The cleared values are accepted on the DataRow first, and then the row is passed to
            // SaveGodo5.
            row.AcceptChanges();

            SaveGodo5(row);

            // Both flags are set because the editor writes below can trigger cell validation. The
            // flags make those validations return early without opening a find window.
            m_CustNoFindYn = true;
            m_OfficeNoFindYn = true;

            dataGrid_Godo5.View.ActiveEditor.EditValue = "";
            dataGrid_Godo5.SetFocusedRowCellValue("comp_name", "");
        }
        /// <summary>
        /// Deferred through the dispatcher for the same reason as the office clear button.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(CellButtonClick), null);
        }
        /// <summary>
        /// Clears only the customer link (comp_name, ccode, code1) of the focused Godo5 row after
        /// confirmation. The office stays set, and the row is saved at once.
        /// </summary>
        private void CellButtonClick()
        {
            if (dataGrid_Godo5.View.FocusedRowHandle < 0)
                return;
            
            int nFocusedRow = dataGrid_Godo5.View.FocusedRowHandle;
            System.Data.DataRow row = ((DataRowView)dataGrid_Godo5.GetRow(nFocusedRow)).Row;

            if (row["code"].ToString() == "-1")
                return;

            // An empty ccode means there is no customer to clear.
            if (row["ccode"].ToString() == "")
                return;

            if (MessageBox.Show("정말 해당사이트와 연결된 거래처를 삭제하시겠습니까?", "거래처삭제", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            row["comp_name"] = "";
            row["ccode"] = System.DBNull.Value;
            row["code1"] = System.DBNull.Value;

            row.AcceptChanges();

            SaveGodo5(row);

            // Only the customer flag is set, because only the customer editor is written
            // afterwards.
            m_CustNoFindYn = true;

            dataGrid_Godo5.View.ActiveEditor.EditValue = "";
        }
        /// <summary>
        /// When the ShopLinker SKU option is unchecked, this creates the slinker_prod_nosku table
        /// if it is missing. Checking the box does nothing here.
        /// </summary>
        private void chkShopLinkerSkuYn_Click(object sender, RoutedEventArgs e)
        {
            if (chkShopLinkerSkuYn.IsChecked == false)
            {
                if (GVar.Db.IsExistTable("slinker_prod_nosku") == false)
                {
                    var sQuery = string.Empty;
                    sQuery = " CREATE TABLE `slinker_prod_nosku` (";
                    sQuery += " `pcode` INT(11) NOT NULL COMMENT '상품코드',";
                    sQuery += " `pname` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '상품명',";
                    sQuery += " `pname_op` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '옵션명',";
                    // The key is (pcode, pname, pname_op), so one product can map to several name
                    // and option pairs, but each pair only once. Deleting or renumbering a product
                    // in product_m cascades to its rows here.
                    sQuery += " PRIMARY KEY(`pcode`, `pname`, `pname_op`),";
                    sQuery += " CONSTRAINT `fk_slinker_prod_nosku__pcode` FOREIGN KEY(`pcode`) REFERENCES `product_m` (`code`) ON UPDATE CASCADE ON DELETE CASCADE";
                    sQuery += " )";
                    sQuery += " COMMENT = '샵링커 상품 매핑 테이블(일반방식 NO_SKU방식)'";
                    sQuery += " COLLATE = 'utf8_general_ci'";
                    sQuery += " ENGINE = INNODB";

                    GVar.Db.ExecuteNonQuery(sQuery);
                }
            }
        }
        /// <summary>
        /// Empty handler. Clicking the box runs no extra logic.
        /// </summary>
        private void chkPosSettingScroll_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Copies the current product_m.norm into the pnorm column of sale_d, buy_d, estimate_d,
        /// sale_ord_d and buy_ord_d wherever the two differ. The user confirms the total first, and
        /// a progress bar counts the UPDATE statements.
        /// </summary>
        private void btnAllUpdatePnorm_Click(object sender, RoutedEventArgs e)
        {
            string sQuery = "";
            // The five mismatch counts are summed into one total that is shown in the confirmation
            // message.
            sQuery = "SELECT SUM(z.count) as count FROM (";
            sQuery += " SELECT COUNT(*) AS count FROM sale_d AS sd";
            sQuery += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " sd.pnorm <> p.norm";
            sQuery += " UNION ALL ";
            sQuery += " SELECT COUNT(*) AS count FROM buy_d AS sd";
            sQuery += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " sd.pnorm <> p.norm";
            sQuery += " UNION ALL";
            sQuery += " SELECT COUNT(*) AS count FROM estimate_d AS sd";
            sQuery += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " sd.pnorm <> p.norm";
            sQuery += " UNION ALL";
            sQuery += " SELECT COUNT(*) AS count FROM sale_ord_d AS sd";
            sQuery += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " sd.pnorm <> p.norm";
            sQuery += " UNION ALL";
            sQuery += " SELECT COUNT(*) AS count FROM buy_ord_d AS sd";
            sQuery += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " sd.pnorm <> p.norm";
            sQuery += " ) AS z";

            DataRow row = GVar.Db.GetDataRow(sQuery);

            int totalCnt = 0;
            if (row != null)
            {
                // The total counts every mismatched detail row, including rows with pcode 1. The
                // UPDATE lists below leave out pcode 1 and group by product, so the two numbers
                // can differ. Example: 3 mismatched sale_d rows for product 7 and 2 for product 9
                // give a total of 5, but only 2 UPDATE statements.
                totalCnt = Convert.ToInt32(row[0].ToString());
            }
            if (totalCnt <= 0)
                return;
            if (MsgBox.ShowYesNo(string.Format("총 {0}건의 데이터의 규격맞춤을 진행합니다.", totalCnt), "", false) != MessageBoxResult.Yes)
                return;

            // The progress bar takes the same Visibility value this panel currently has.
            m_curProgressBar.Visibility = Visibility;

            // Each list holds one row per product code whose detail rows differ from
            // product_m.norm. Product code 1 is always left out.
            sQuery = "SELECT p.code, p.norm FROM sale_d AS s";
            sQuery += " INNER JOIN product_m AS p ON s.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " s.pnorm <> p.norm AND s.pcode <> 1";
            sQuery += " GROUP BY p.code";
            System.Data.DataTable _dtSaleD = GVar.Db.GetDataTable(sQuery);

            sQuery = "SELECT p.code, p.norm FROM buy_d AS s";
            sQuery += " INNER JOIN product_m AS p ON s.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " s.pnorm <> p.norm AND s.pcode <> 1";
            sQuery += " GROUP BY p.code";
            System.Data.DataTable _dtBuyD = GVar.Db.GetDataTable(sQuery);

            sQuery = "SELECT p.code, p.norm FROM estimate_d AS s";
            sQuery += " INNER JOIN product_m AS p ON s.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " s.pnorm <> p.norm AND s.pcode <> 1";
            sQuery += " GROUP BY p.code";
            System.Data.DataTable _dtEstimate_D = GVar.Db.GetDataTable(sQuery);

            sQuery = "SELECT p.code, p.norm FROM sale_ord_d AS s";
            sQuery += " INNER JOIN product_m AS p ON s.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " s.pnorm <> p.norm AND s.pcode <> 1";
            sQuery += " GROUP BY p.code";
            System.Data.DataTable _dtSaleOrdD = GVar.Db.GetDataTable(sQuery);

            sQuery = "SELECT p.code, p.norm FROM buy_ord_d AS s";
            sQuery += " INNER JOIN product_m AS p ON s.pcode = p.code";
            sQuery += " WHERE";
            sQuery += " s.pnorm <> p.norm AND s.pcode <> 1";
            sQuery += " GROUP BY p.code";
            System.Data.DataTable _dtBuyOrdD = GVar.Db.GetDataTable(sQuery);

            int _cnt = 0;
            if (_dtSaleD != null)
                _cnt += _dtSaleD.Rows.Count;
            if (_dtBuyD != null)
                _cnt += _dtBuyD.Rows.Count;
            if (_dtEstimate_D != null)
                _cnt += _dtEstimate_D.Rows.Count;
            if (_dtSaleOrdD != null)
                _cnt += _dtSaleOrdD.Rows.Count;
            if (_dtBuyOrdD != null)
                _cnt += _dtBuyOrdD.Rows.Count;

            UpdateProgressUtil.SetValue(m_curProgressBar, 0);
            // The maximum is the number of UPDATE statements plus 2. The bar is advanced once per
            // statement, so it stops 2 steps short of full.
            UpdateProgressUtil.SetMaximum(m_curProgressBar, _cnt + 2);

            string _sQuery = "";

            string _TableName = string.Empty;
            int _count = 0;
            // i selects the table in a fixed order: 0 sale_d, 1 buy_d, 2 estimate_d, 3 sale_ord_d,
            // 4 buy_ord_d. The inner switch reads from the same table's list.
            for (int i = 0; i < 5; i++)
            {
                switch (i)
                {
                    case 0:
                        _TableName = "sale_d";
                        _count = _dtSaleD.Rows.Count;
                        break;
                    case 1:
                        _TableName = "buy_d";
                        _count = _dtBuyD.Rows.Count;
                        break;
                    case 2:
                        _TableName = "estimate_d";
                        _count = _dtEstimate_D.Rows.Count;
                        break;
                    case 3:
                        _TableName = "sale_ord_d";
                        _count = _dtSaleOrdD.Rows.Count;
                        break;
                    case 4:
                        _TableName = "buy_ord_d";
                        _count = _dtBuyOrdD.Rows.Count;
                        break;
                }
                for (int a = 0; a < _count; a++)
                {
                    switch (i)
                    {
                        case 0:
                            // One UPDATE rewrites every row of that table for the product code,
                            // not only the rows counted as mismatched. The norm text is passed
                            // through AddSlashes before it is placed inside the single quotes.
                            _sQuery = string.Format("UPDATE {0} AS s SET s.pnorm = '{1}' WHERE s.pcode = {2}", _TableName, GVar.Db.AddSlashes(_dtSaleD.Rows[a]["norm"]), _dtSaleD.Rows[a]["code"]);
                            break;
                        case 1:
                            _sQuery = string.Format("UPDATE {0} AS s SET s.pnorm = '{1}' WHERE s.pcode = {2}", _TableName, GVar.Db.AddSlashes(_dtBuyD.Rows[a]["norm"]), _dtBuyD.Rows[a]["code"]);
                            break;
                        case 2:
                            _sQuery = string.Format("UPDATE {0} AS s SET s.pnorm = '{1}' WHERE s.pcode = {2}", _TableName, GVar.Db.AddSlashes(_dtEstimate_D.Rows[a]["norm"]), _dtEstimate_D.Rows[a]["code"]);
                            break;
                        case 3:
                            _sQuery = string.Format("UPDATE {0} AS s SET s.pnorm = '{1}' WHERE s.pcode = {2}", _TableName, GVar.Db.AddSlashes(_dtSaleOrdD.Rows[a]["norm"]), _dtSaleOrdD.Rows[a]["code"]);
                            break;
                        case 4:
                            _sQuery = string.Format("UPDATE {0} AS s SET s.pnorm = '{1}' WHERE s.pcode = {2}", _TableName, GVar.Db.AddSlashes(_dtBuyOrdD.Rows[a]["norm"]), _dtBuyOrdD.Rows[a]["code"]);
                            break;
                    }

                    GVar.Db.ExecuteNonQuery(_sQuery);
                    Console.WriteLine(_sQuery);
                    // A failure while updating the progress bar is ignored, so the remaining
                    // UPDATE statements still run.
                    try
                    {
                        UpdateProgressUtil.SetValue(m_curProgressBar, (int)m_curProgressBar.Value + 1);
                    }
                    catch (Exception) { }
                }
            }

            MsgBox.ShowInformation("작업이 완료되었습니다.", "");
        }
        /// <summary>
        /// Makes the group with the bulk norm update button visible. The group is only shown when
        /// this is called.
        /// </summary>
        public void ShowUpdatePnorm()
        {
            grpAutoPnorm.Visibility = Visibility.Visible;
        }
        private void chkSpaceCut_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// Shows a fixed help text from resources. No setting is changed.
        /// </summary>
        private void btnBizMode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str10124, J3Main.Properties.Resources.Str01055);
        }
        private void chkCompSn_Click(object sender, RoutedEventArgs e)
        {

        }
        private void btnCompSn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str13029, J3Main.Properties.Resources.Str01055);
        }
        /// <summary>
        /// The Cafe24 grid is loaded only when the Cafe24 add-on is enabled. The combo source is
        /// set up before the data is loaded and bound.
        /// </summary>
        void LoadDataCafe24()
        {
            if (GVar.ConfigDB.AddonCafe24 == false)
                return;

            InitSpread_Cafe24();

            this.Cursor = Cursors.Wait;
            RefreshData_Cafe24();
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Applies the grid style and fills the sync_type combo. The query supplies the code and
        /// name column layout, and two fixed choices, codes 0 and 1, are added to it. It also sets
        /// the Cafe24 field names held in m_gridTabStops.
        /// </summary>
        void InitSpread_Cafe24()
        {
            dataGrid_Cafe24.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            string sQuery = string.Empty;
            DataTable dtData = null;

            sQuery = "SELECT a.code, a.name FROM code_dictionary AS a WHERE a.cate_code = -1";
            dtData = GVar.Db.GetDataTable(sQuery);

            System.Data.DataRow newRow = dtData.NewRow();
            newRow["code"] = 0;
            newRow["name"] = "카페24상품단가";
            dtData.Rows.Add(newRow);

            newRow = dtData.NewRow();
            newRow["code"] = 1;
            newRow["name"] = "천년상품단가";
            dtData.Rows.Add(newRow);

            // AcceptChanges marks the two added options as unchanged rows before the table is
            // bound to the combo.
            dtData.AcceptChanges();

            cmbCafe24ColSyncType.ItemsSource = dtData;

            m_gridTabStops = new string[] { "shop_no", "name", "mall_id", "redirect", "client_id", "secret_key", "sync_type" };
        }
        /// <summary>
        /// Reloads every Cafe24 key ordered by code and disposes the previous table. It sets code
        /// as the primary key, binds the table, and appends the blank placeholder row. Focus then
        /// moves to the first tab-stop column of the last row, so the user starts typing into the
        /// new row.
        /// </summary>
        void RefreshData_Cafe24()
        {
            string sQuery = GetSqlSelect_Cafe24();
            sQuery += " ORDER BY a.code ";

            if (m_dtTableCafe24 != null)
                m_dtTableCafe24.Dispose();

            m_dtTableCafe24 = GVar.Db.GetDataTable(sQuery);
            // The primary key on code lets rows be found by code later, for example when deleted
            // keys are removed from this table by code.
            GVar.Db.CreateTablePrimaryKey(m_dtTableCafe24, new string[] { "code" });

            dataGrid_Cafe24.ItemsSource = m_dtTableCafe24;
            AddNewRow_Cafe24();
            dataview_Cafe24.MoveLastRow();

            dataGrid_Cafe24.CurrentColumn = dataGrid_Cafe24.GetFirstTabColumn(IsTabStopColumn);

            ShowEditor_Cafe24();
        }
        /// <summary>
        /// Opens the editor once, about 100 ms later, after focus has settled. The timer stops on
        /// its first tick, and the editor is opened only if none is already active.
        /// </summary>
        void ShowEditor_Cafe24()
        {
            // 포커스 셋팅 됐을 때 ShowEditor
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Start();
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (dataview_Cafe24.ActiveEditor == null)
                    dataview_Cafe24.ShowEditor();
            };
        }
        /// <summary>
        /// The LEFT JOINs keep keys that have no customer or office. Those keys get nulls in
        /// comp_name, ccode, code1, ocode and oname. The aliases match the field names the grid
        /// handlers read.
        /// </summary>
        string GetSqlSelect_Cafe24()
        {
            string sFilter = string.Empty;

            string sQuery = "";
            sQuery += "SELECT a.code, a.shop_no, a.name, a.mall_id, a.redirect, a.client_id, a.secret_key";
            sQuery += ", c.comp_name AS comp_name, c.code AS ccode, c.code1 AS code1,";
            sQuery += " o.code AS ocode, o.comp_name AS oname, a.sync_type";
            sQuery += " FROM cafe24_key AS a";
            sQuery += " LEFT JOIN customers AS c ON a.ccode = c.code";
            sQuery += " LEFT JOIN offices AS o ON a.ocode = o.code";

            return sQuery;
        }
        /// <summary>
        /// The placeholder row uses code -1. Handlers treat that value as unsaved: validations
        /// refuse to link it, and deletes skip it. sync_type 0 preselects the first fixed combo
        /// choice.
        /// </summary>
        void AddNewRow_Cafe24()
        {
            System.Data.DataRow newRow = m_dtTableCafe24.NewRow();
            newRow["code"] = -1;
            newRow["shop_no"] = DBNull.Value;
            newRow["name"] = string.Empty;
            newRow["mall_id"] = string.Empty;
            newRow["redirect"] = string.Empty;
            newRow["client_id"] = string.Empty;
            newRow["secret_key"] = string.Empty;
            newRow["sync_type"] = 0;

            newRow["ccode"] = DBNull.Value;
            newRow["ocode"] = DBNull.Value;

            // The row is added without AcceptChanges, so it stays in the Added state.
            // RejectChanges in the change handler therefore removes it from the table.
            m_dtTableCafe24.Rows.Add(newRow);
        }
        private void dataview_Cafe24_GotFocus(object sender, RoutedEventArgs e)
        {
            // Nothing is edited while the table is missing or empty.
            if (m_dtTableCafe24 == null || m_dtTableCafe24.Rows.Count < 1)
                return;

            if (dataview_Cafe24.ActiveEditor == null)
                dataview_Cafe24.ShowEditor();
        }
        /// <summary>
        /// Selects all existing text when any editor except the sync_type combo opens. The
        /// selection is posted through the dispatcher so it runs after the editor has finished
        /// opening.
        /// </summary>
        private void dataview_Cafe24_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            System.Data.DataRowView currentRow = (DataRowView)e.Row;
            if (e.Column != col_sync_type)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    e.Editor.SelectAll();
                }), null);
            }
        }
        /// <summary>
        /// Saves the row as soon as one of the listed Cafe24 columns changes. Changes made by code
        /// while isCellValueChangedNotEvent is set are skipped. Values are compared by their string
        /// form, so changing 5 to "5" does nothing.
        /// </summary>
        private void dataview_Cafe24_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (dataGrid_Cafe24.isCellValueChangedNotEvent == true)
                return;

            if (e.OldValue.ToString() == e.Value.ToString())
                return;

            if (e.Column.FieldName == "shop_no" || e.Column.FieldName == "name" || e.Column.FieldName == "mall_id" || e.Column.FieldName == "redirect"
                || e.Column.FieldName == "comp_name" || e.Column.FieldName == "oname" || e.Column.FieldName == "sync_type" || e.Column.FieldName == "client_id" || e.Column.FieldName == "secret_key")
            {
                DataRowView _currentRow = dataGrid_Cafe24.GetRow(e.RowHandle) as DataRowView;
                {
                    // The placeholder row cannot be saved without a shop number. RejectChanges
                    // removes this Added row, so a fresh placeholder is added and focus moves to
                    // it.
                    if (_currentRow.Row["code"].ToString() == "-1" && _currentRow.Row["shop_no"].ToString() == "")
                    {
                        MessageBox.Show("[쇼핑몰번호]부터 입력하여 주십시오.", "확인");
                        _currentRow.Row.RejectChanges();
                        AddNewRow_Cafe24();
                        dataview_Cafe24.MoveLastRow();
                        return;
                    }
                    // 라인 수정 처리
                    SaveCafe24(_currentRow.Row);
                }
            }
        }
        /// <summary>
        /// Rows with a positive code already exist in the database and are updated. Any other code,
        /// such as -1, is inserted. On failure the row's edits are rolled back and false is
        /// returned.
        /// </summary>
        bool SaveCafe24(System.Data.DataRow _nRow)
        {
            if ((int)_nRow["code"] > 0)
            {
                // 이 정보를 업데이트합니다.
                if (m_dbObjectCafe24.UpdateRow(_nRow) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }
            }
            else // 이 정보를 추가합니다.
            {
                if (m_dbObjectCafe24.InsertRow(_nRow) == false)
                {
                    _nRow.RejectChanges();
                    return false;
                }
                // After the placeholder is inserted, a new blank row is appended, so there is
                // always an empty row for the next key.
                AddNewRow_Cafe24();
            }
            return true;
        }
        private void btnCafe24KeyDel_Click(object sender, RoutedEventArgs e)
        {
            DelCafe24Key();
        }
        /// <summary>
        /// Checks that real rows are selected, deletes them behind a wait cursor, and returns focus
        /// to the grid.
        /// </summary>
        void DelCafe24Key()
        {
            int iMaxCnt = 0;
            if (DelCafe24KeyValidity(out iMaxCnt) == false)
                return;

            this.Cursor = Cursors.Wait;
            DataDeleteCafe24(iMaxCnt);
            this.Cursor = Cursors.Arrow;
            dataGrid_Cafe24.View.Focus();
        }
        /// <summary>
        /// Counts the selected rows that are not the placeholder. Selecting nothing, or only the
        /// placeholder, gives the same message and returns false.
        /// </summary>
        bool DelCafe24KeyValidity(out int _iDelCnt)
        {
            _iDelCnt = 0;
            if (dataGrid_Cafe24.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }
            foreach (object item in dataGrid_Cafe24.SelectedItems)
            {
                if (((System.Data.DataRowView)item)["code"].ToString() != "-1")
                {
                    _iDelCnt++;
                }
            }
            if (_iDelCnt == 0)
            {
                MessageBox.Show("삭제할 내역을 선택하여 주십시오.", "확인");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Asks for confirmation, then deletes each selected saved key in the database. It stops at
        /// the first failure. Keys deleted before that point are still removed from the local
        /// table, and a success message is shown only when every delete succeeded.
        /// </summary>
        bool DataDeleteCafe24(int _iMaxCnt)
        {
            bool bResult = true;
            string _no;
            string _delNos = string.Empty;
            // 삭제 여부
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, "KEY삭제") == MessageBoxResult.No)
                return false;

            foreach (object item in dataGrid_Cafe24.SelectedItems)
            {
                _no = ((System.Data.DataRowView)item).Row["code"].ToString();
                if (_no != "-1")
                {
                    if (m_dbObjectCafe24.DeleteRow(_no) == false)
                    {
                        this.Cursor = Cursors.Arrow;
                        bResult = false;
                        break;
                    }
                    // Codes are collected with a leading comma, which Substring(1) removes later.
                    // For example, deleting keys 3 and 8 builds ",3,8", which splits into "3" and
                    // "8".
                    _delNos += String.Format(",{0}", _no);
                }
            }

            // Rows are removed from m_dtTableCafe24 only after the loop over SelectedItems has
            // finished.
            if (_delNos != string.Empty)
            {
                var dels = _delNos.Substring(1).Split(',');
                for (int i = 0; i < dels.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTableCafe24, dels[i]);
                }
            }

            if (bResult)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
            }
            else
            {
                return false;
            }
            return bResult;
        }
        /// <summary>
        /// Same office lookup as the Godo5 handler, but for the Cafe24 grid. It uses the same
        /// m_OfficeNoFindYn flag, so a pending skip set for one grid is used up by whichever
        /// validation runs next.
        /// </summary>
        private void GridColumnOname_ValidateCafe24(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            string sValue = string.Empty;
            if (m_OfficeNoFindYn == true)
            {
                m_OfficeNoFindYn = false;
                return;
            }

            if (dataGrid_Cafe24.GetFocusedRowCellValue("code").ToString() == "-1")
            {
                MessageBox.Show("[사이트명]부터 입력하여 주십시오.", "확인");
                dataGrid_Cafe24.View.HideEditor();
                if (dataGrid_Cafe24.IsEnterKeyPressed == true)
                    dataGrid_Cafe24.StayCurrentCell(e);

                return;
            }

            var param = new OfficesFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            param.IsAllowAddNew = true;
            param.IsAllowMultiSelect = false;
            var row = TableBase.ShowFindWindow(new OfficesTable.DataFind(), param, Window.GetWindow(this));
            if (row != null)
            {
                dataGrid_Cafe24.View.ActiveEditor.EditValue = row["comp_name"];
                dataGrid_Cafe24.SetFocusedRowCellValue("ocode", row["code"]);
            }
            else
            {
                dataGrid_Cafe24.View.HideEditor();
                if (dataGrid_Cafe24.IsEnterKeyPressed == true)
                    dataGrid_Cafe24.StayCurrentCell(e);
            }
        }
    }
}
