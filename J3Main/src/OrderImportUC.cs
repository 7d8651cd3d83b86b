// 엑셀 발주/수주 가져오기 (메인 메뉴 mnuBuyOrderImport / mnuSaleOrderImport: new OrderImportUC(BizMode.BUY/SALE)).
// 엑셀 시트를 읽어(GMod.GetExcelConnectString, 형제 화면 SaleImportUC / MarsaSaleOrdImportUC와 같은 OleDb 읽기) 열마다 항목을 골라
// 거래처·주문일자·납기일자별로 주문서(buy_ord_m/d, sale_ord_m/d)를 만든다: 줄은 SaleOrderDetTable, 주문서는 SaleOrderMstTable이 넣는다.
// 넣은 줄은 "midx;seq;시각"으로 DBS\엑셀가져오기_로그\{모드}_{시각}_{파일}.log에 적어, 가져오기 취소(OrderImportCancelWindow)가 지운다.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// Screen for importing orders from an Excel sheet. m_dtExcel holds the loaded sheet, and
    /// m_fields holds one column-choice combo per import field, which Cell reads through. Picking a
    /// file lists its sheets, and picking a sheet loads it and resets every column choice. DoImport
    /// checks every row before inserting anything.
    /// </summary>
    public class OrderImportUC : MdiChildCommon
    {
        /// <summary>
        /// Each instance handles buy or sale orders only. The mode chosen at construction picks the
        /// tables, title, config key and the price used when the sheet has none.
        /// </summary>
        private readonly BizMode m_bizMode;
        private readonly string MST_TABLE_NAME, DET_TABLE_NAME;
        private readonly IConfigManager m_cfgForm;
        private readonly SaleOrderMstTable m_dbMst;
        private readonly SaleOrderDetTable m_dbDet;
        /// <summary>
        /// Null until a sheet loads, so DoImport refuses to run before then.
        /// </summary>
        private DataTable m_dtExcel;

        private readonly TextBox txtPath = new TextBox { Width = 320, Margin = new Thickness(3) };
        private readonly ComboBox cmbSheet = new ComboBox { Width = 140, Margin = new Thickness(3), DisplayMemberPath = "Value", SelectedValuePath = "Key" };
        private readonly ComboBox cmbProdKey = new ComboBox { Width = 100, Margin = new Thickness(3) };
        private readonly Dictionary<string, ComboBox> m_fields = new Dictionary<string, ComboBox>();
        private readonly DataGrid dataGridExcel = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true, Margin = new Thickness(3) };
        private readonly ListBox listLog = new ListBox { Height = 110, Margin = new Thickness(3) };

        // 항목: 열 이름 → (필수 여부)
        private static readonly string[] FIELDS = { "거래처코드", "주문일자", "납기일자", "상품", "수량", "단가", "비고" };
        /// <summary>
        /// Only these fields must be mapped. Without a delivery-date column the order date is used,
        /// and without a price column the product_d price for the mode is used.
        /// </summary>
        private static readonly string[] REQUIRED = { "거래처코드", "주문일자", "상품", "수량" };

        public OrderImportUC(BizMode _bizMode)
        {
            m_bizMode = _bizMode;
            // The control is named after the mode, and the config key combines the type name and
            // mode, so buy and sale keep separate settings.
            Name = _bizMode.ToString();
            MST_TABLE_NAME = _bizMode == BizMode.BUY ? "buy_ord_m" : "sale_ord_m";
            DET_TABLE_NAME = _bizMode == BizMode.BUY ? "buy_ord_d" : "sale_ord_d";
            Title = (_bizMode == BizMode.BUY ? Properties.Resources.Str01035 : Properties.Resources.Str01036) + " Excel";
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            m_dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);
            BuildView();
            // The screen closes itself when LoadedCommon fails or when the permission check on
            // first render fails.
            Loaded += (s, e) => { if (!LoadedCommon(m_cfgForm)) Close(); };
            ContentRendered += (s, e) => { if (!GVar.Auth.CheckAuth(GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true)) Close(); };
            Closing += (object s, ItemCancelEventArgs e) => ClosingCommon(m_cfgForm);
        }

        private void BuildView()
        {
            var top = new WrapPanel();
            top.Children.Add(new Label { Content = "엑셀 파일" });
            top.Children.Add(txtPath);
            top.Children.Add(NewButton("찾기", (s, e) => OpenFile()));
            top.Children.Add(new Label { Content = "시트" });
            // Clearing the sheet list leaves SelectedValue null, so that does not trigger a load.
            cmbSheet.SelectionChanged += (s, e) => { if (cmbSheet.SelectedValue != null) LoadExcelSheet(); };
            top.Children.Add(cmbSheet);
            top.Children.Add(NewButton("가져오기", (s, e) => DoImport()));
            top.Children.Add(NewButton("가져오기 취소", (s, e) => new OrderImportCancelWindow(m_bizMode) { Owner = Window.GetWindow(this) }.ShowDialog()));
            top.Children.Add(NewButton("닫기", (s, e) => Close()));

            var map = new WrapPanel();
            foreach (string f in FIELDS)
            {
                map.Children.Add(new Label { Content = REQUIRED.Contains(f) ? f + "*" : f });
                var cmb = new ComboBox { Width = 110, Margin = new Thickness(3) };
                m_fields[f] = cmb;
                map.Children.Add(cmb);
                // cmbProdKey sits right after the product column combo. Its items, in order
                // product code, management code and barcode, match by index the key columns in
                // ReadLines.
                if (f == "상품") map.Children.Add(cmbProdKey);
            }
            cmbProdKey.Items.Add("상품코드");
            cmbProdKey.Items.Add("관리코드");
            cmbProdKey.Items.Add("바코드");
            cmbProdKey.SelectedIndex = 0;

            var root = new DockPanel();
            DockPanel.SetDock(top, Dock.Top); root.Children.Add(top);
            DockPanel.SetDock(map, Dock.Top); root.Children.Add(map);
            DockPanel.SetDock(listLog, Dock.Bottom); root.Children.Add(listLog);
            root.Children.Add(dataGridExcel);
            Content = root;
        }

        private static Button NewButton(string _text, RoutedEventHandler _click)
        {
            var btn = new Button { Content = _text, Margin = new Thickness(3), Padding = new Thickness(8, 0, 8, 0) };
            btn.Click += _click;
            return btn;
        }

        private void AddLog(string _msg)
        {
            listLog.Items.Add(DateTime.Now.ToString("HH:mm:ss") + " " + _msg);
            // Each entry gets a clock-time prefix, and the list scrolls to keep the newest entry
            // visible.
            listLog.ScrollIntoView(listLog.Items[listLog.Items.Count - 1]);
        }

        #region 엑셀 읽기
        private void OpenFile()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog { Filter = "Excel (*.xls;*.xlsx)|*.xls;*.xlsx" };
            if (dlg.ShowDialog() != true) return;
            txtPath.Text = dlg.FileName;
            // The sheet list is cleared before opening, so a failed open leaves it empty.
            cmbSheet.Items.Clear();
            try
            {
                using (var cn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    cn.Open();
                    DataTable schema = cn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    if (schema == null) { MsgBox.ShowInformation(Properties.Resources.Str04391); return; }
                    foreach (DataRow r in schema.Rows)
                    {
                        string table = r["TABLE_NAME"].ToString();
                        // The display name is the text before the first '$' with quotes removed:
                        // "'Sheet 1$'" shows as "Sheet 1". The key keeps the full table name for
                        // the SELECT.
                        string sheet = table.Split('$')[0].Replace("'", "").Trim();
                        // Excel이 시트 이름으로 붙이는 필터/인쇄 제목 범위는 뺀다
                        if (table.Contains("FilterDatabase") || table.Contains("Print_Titles")) continue;
                        cmbSheet.Items.Add(new KeyValuePair<string, string>(table, sheet));
                    }
                }
            }
            catch (InvalidOperationException) // OLEDB 공급자가 없을 때
            {
                // A missing OLE DB provider is handed to GVar.SetUpAccessDataBaseX64, and the
                // sheet list stays empty.
                GVar.SetUpAccessDataBaseX64();
                return;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return;
            }
            // Selecting the first sheet raises SelectionChanged, which loads it immediately.
            if (cmbSheet.Items.Count > 0) cmbSheet.SelectedIndex = 0;
        }

        private void LoadExcelSheet()
        {
            try
            {
                using (var cn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                using (var da = new OleDbDataAdapter("SELECT * FROM [" + cmbSheet.SelectedValue + "]", cn))
                {
                    m_dtExcel = new DataTable();
                    da.Fill(m_dtExcel);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return;
            }
            dataGridExcel.ItemsSource = m_dtExcel.DefaultView;
            // 열 고르기: 열 이름이 항목 이름과 같으면 그 열을 미리 고른다
            foreach (var pair in m_fields)
            {
                // Each combo gets a blank first entry, then every sheet column. A column whose
                // name equals the field name is preselected, otherwise the blank is.
                pair.Value.Items.Clear();
                pair.Value.Items.Add("");
                foreach (DataColumn c in m_dtExcel.Columns) pair.Value.Items.Add(c.ColumnName);
                pair.Value.SelectedItem = m_dtExcel.Columns.Contains(pair.Key) ? pair.Key : "";
            }
            AddLog(string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value));
        }

        private string Cell(DataRow _row, string _field)
        {
            string col = m_fields[_field].SelectedItem as string;
            // Returns an empty string when no column is mapped. DBNull cells also become empty
            // through ToString.
            return string.IsNullOrEmpty(col) ? string.Empty : _row[col].ToString().Trim();
        }
        #endregion

        #region 가져오기
        /// <summary>
        /// One checked sheet row with customer and product data already looked up, so inserting
        /// needs no further lookups.
        /// </summary>
        private class ImportLine
        {
            public int Ccode, Pcode, Tax, PackQty, BowlPackQty, VatType;
            public DateTime OrdDate, DeliveryDate;
            public string Pname, Pnorm, Remarks;
            public double Qty, Price;
        }

        /// <summary>모든 줄을 먼저 검사하고(하나라도 틀리면 아무것도 넣지 않는다), 거래처·주문일자·납기일자별로 주문서를 넣는다.</summary>
        private void DoImport()
        {
            if (m_dtExcel == null || m_dtExcel.Rows.Count == 0) { MsgBox.ShowInformation(Properties.Resources.MSG_ROWS_ZERO); return; }
            foreach (string f in REQUIRED)
            {
                if (string.IsNullOrEmpty(m_fields[f].SelectedItem as string)) { MsgBox.ShowInformation(f + " 열을 지정하십시오."); return; }
            }
            // A Yes answer is needed before anything is read from the database.
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04379, 1, m_dtExcel.Rows.Count, m_dtExcel.Rows.Count)) != MessageBoxResult.Yes) return;

            // Null means at least one row failed a check. The reasons are already in the log list
            // and nothing has been inserted.
            List<ImportLine> lines = ReadLines();
            if (lines == null) { MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName()); return; }
            int count = InsertOrders(lines);
            AddLog(count + Properties.Resources.Str04422);
            // Fewer inserted lines than read means insertion stopped at the first failure. Orders
            // and lines inserted before it remain.
            if (count < lines.Count) MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
        }

        private List<ImportLine> ReadLines()
        {
            var lines = new List<ImportLine>();
            var customers = new Dictionary<string, DataRow>();
            var products = new Dictionary<string, DataRow>();
            string[] prodKeyCols = { "a.code", "a.code1", "a.pce_bcode1" };
            bool ok = true;
            for (int i = 0; i < m_dtExcel.Rows.Count; i++)
            {
                DataRow row = m_dtExcel.Rows[i];
                // Row index 0 is reported as sheet row 2.
                string excelRow = (i + 2).ToString() + "행: ";   // 1행은 열 이름
                string custKey = Cell(row, "거래처코드"), prodKey = Cell(row, "상품");
                // A row is skipped only when both customer and product cells are empty. One empty
                // key alone is reported as not found.
                if (custKey == "" && prodKey == "") continue;   // 빈 줄

                DataRow cust;
                // Lookups are cached by cell text, misses included as null, so a repeated bad key
                // queries the database once.
                if (!customers.TryGetValue(custKey, out cust))
                {
                    DataTable dt = GVar.Db.GetDataTable("SELECT code, vattype, hidden FROM customers WHERE code = @code",
                        new[] { GVar.Db.CreateDbParameter("@code", GMod.ConvertToInt(custKey)) });
                    cust = dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
                    customers[custKey] = cust;
                }
                if (cust == null) { AddLog(excelRow + "거래처를 찾을 수 없습니다. " + custKey); ok = false; continue; }

                DataRow prod;
                if (!products.TryGetValue(prodKey, out prod))
                {
                    string sql = "SELECT a.code, a.name, a.norm, a.packqty, a.bowlpackqty, a.tax_yn, a.hidden, b.buyprice, b.saleprice FROM product_m AS a"
                        + " INNER JOIN product_d AS b ON (a.code = b.pcode AND b.ocode = @ocode) WHERE " + prodKeyCols[cmbProdKey.SelectedIndex] + " = @key";
                    DataTable dt = GVar.Db.GetDataTable(sql, new[] { GVar.Db.CreateDbParameter("@ocode", GVar.LoginUser.OfficeCode), GVar.Db.CreateDbParameter("@key", prodKey) });
                    prod = dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
                    products[prodKey] = prod;
                }
                if (prod == null || GMod.ConvertToInt(prod["hidden"]) == 1) { AddLog(excelRow + "상품을 찾을 수 없습니다. " + prodKey); ok = false; continue; }

                DateTime ordDate, delivDate;
                if (!DateTime.TryParse(Cell(row, "주문일자"), out ordDate)) { AddLog(excelRow + "주문일자가 날짜가 아닙니다."); ok = false; continue; }
                // Order dates on or before the last closing date are rejected.
                if (DateTime.Compare(ordDate.Date, GVar.ConfigDB.LastClosingDate) <= 0) { AddLog(excelRow + Properties.Resources.MSG_DATA_CLOSED); ok = false; continue; }
                if (!DateTime.TryParse(Cell(row, "납기일자"), out delivDate)) delivDate = ordDate;
                double qty, price;
                // Zero or non-numeric quantities are rejected, while negative ones pass.
                if (!double.TryParse(Cell(row, "수량"), out qty) || qty == 0) { AddLog(excelRow + "수량이 숫자가 아닙니다."); ok = false; continue; }
                // Only an unparsable or missing price falls back to the product price: buy price
                // in buy mode, sale price otherwise.
                if (!double.TryParse(Cell(row, "단가"), out price))
                    price = GMod.ConvertToDouble(m_bizMode == BizMode.BUY ? prod["buyprice"] : prod["saleprice"]);

                lines.Add(new ImportLine
                {
                    Ccode = (int)cust["code"], VatType = GMod.ConvertToInt(cust["vattype"]), OrdDate = ordDate.Date, DeliveryDate = delivDate.Date,
                    Pcode = (int)prod["code"], Pname = prod["name"].ToString(), Pnorm = prod["norm"].ToString(), Tax = GMod.ConvertToInt(prod["tax_yn"]),
                    PackQty = GMod.ConvertToInt(prod["packqty"]), BowlPackQty = GMod.ConvertToInt(prod["bowlpackqty"]),
                    Qty = qty, Price = price, Remarks = Cell(row, "비고")
                });
            }
            // Every row is checked so all errors get logged, and any single failure discards the
            // whole list.
            return ok ? lines : null;
        }

        private int InsertOrders(List<ImportLine> _lines)
        {
            string logDir = Path.Combine(Directory.GetCurrentDirectory(), "DBS", "엑셀가져오기_로그");
            Directory.CreateDirectory(logDir);
            // The file name combines the numeric mode, the current time and the Excel file name
            // without extension, so each run writes its own log.
            string logFile = Path.Combine(logDir, ((int)m_bizMode).ToString() + "_" + DateTime.Now.ToString("yyMMdd_HHmmss_") + Path.GetFileNameWithoutExtension(txtPath.Text) + ".log");

            // The midx = -1 filter returns empty tables with the right columns, which GetNewRow
            // uses as templates. The joins add the two name columns filled below.
            DataTable mstTable = GVar.Db.GetDataTable(string.Format("SELECT s.*, e1.name AS data_updater_name, e2.name AS data_creator_name FROM {0} AS s"
                + " INNER JOIN employees AS e1 ON s.data_updater = e1.code INNER JOIN employees AS e2 ON s.data_creator = e2.code WHERE s.midx = -1", MST_TABLE_NAME));
            DataTable detTable = GVar.Db.GetDataTable(string.Format("SELECT s.* FROM {0} AS s WHERE s.midx = -1", DET_TABLE_NAME));
            if (mstTable == null || detTable == null) return 0;

            int count = 0;
            var progress = new ProgressDialog();
            progress.Show(Owner, (m_bizMode == BizMode.BUY ? Properties.Resources.Str01035 : Properties.Resources.Str01036) + Properties.Resources.Str04414, _lines.Count);
            try
            {
                // One master row is inserted per distinct customer, order date and delivery date,
                // and its lines keep sheet order.
                foreach (var order in _lines.GroupBy(l => new { l.Ccode, l.OrdDate, l.DeliveryDate }))
                {
                    DataRow mst = m_dbMst.GetNewRow(mstTable);
                    mst["orddate"] = order.Key.OrdDate;
                    mst["deliverydate"] = order.Key.DeliveryDate;
                    mst["route"] = 0;
                    mst["ccode"] = order.Key.Ccode;
                    mst["ocode"] = GVar.LoginUser.OfficeCode;
                    mst["ordstate"] = 0;
                    mst["input_type"] = DataInputPath.EXCEL;
                    mst["data_creator"] = GVar.LoginUser.UserCode;
                    mst["data_creator_name"] = GVar.LoginUser.UserName;
                    mst["data_updater"] = GVar.LoginUser.UserCode;
                    mst["data_updater_name"] = GVar.LoginUser.UserName;
                    if (!m_dbMst.IsValidInput(SaveMode.ADDNEW, mst))
                    {
                        AddLog(m_dbMst.LastInvalidErrMessage != string.Empty ? m_dbMst.LastInvalidErrMessage : Properties.Resources.Str03985);
                        // A validation or insert failure stops the whole run, and count tells the
                        // caller how many lines went in.
                        return count;
                    }
                    if (!m_dbMst.InsertRow(mst, true)) return count;
                    // midx is read from the row after InsertRow and becomes the key of every
                    // detail line in this group.
                    int midx = (int)mst["midx"];

                    // seq restarts at 1 for each order.
                    int seq = 1;
                    foreach (ImportLine l in order)
                    {
                        DataRow det = m_dbDet.GetNewRow(detTable);
                        det["midx"] = midx;
                        det["seq"] = seq++;
                        det["pcode"] = l.Pcode;
                        det["pname"] = l.Pname;
                        det["pnorm"] = l.Pnorm;
                        TaxType tax = (TaxType)(sbyte)l.Tax;
                        TaxCalculateType vat = (TaxCalculateType)l.VatType;
                        // A normal-tax product sold to a customer whose VAT type is zero tax is
                        // stored as zero tax. Every other combination keeps the product's tax
                        // type.
                        det["tax_type"] = (vat == TaxCalculateType.ZERO_TAX && tax == TaxType.NORMAL_TAX) ? TaxType.ZERO_TAX : tax;
                        double box, bowl = 0, pce;
                        // The quantity is split into boxes, bowls and pieces by the product's pack
                        // quantities. Bowls stay 0 unless IsBowlUse is set.
                        if (GVar.IsBowlUse) GMod.CalculateQtyToBox(l.Qty, l.PackQty, l.BowlPackQty, out box, out bowl, out pce);
                        else GMod.CalculateQtyToBox(l.Qty, l.PackQty, out box, out pce);
                        det["box_qty"] = box;
                        det["bowl_qty"] = bowl;
                        det["pce_qty"] = pce;
                        det["qty"] = l.Qty;
                        det["price"] = l.Price;
                        double sup, vatAmt, tot;
                        // The amount is qty × price rounded away from zero to OptAmtDecNum places
                        // before VAT is split. With 0 places, 2.5 × 101 = 252.5 becomes 253.
                        FnPrice.GetAmtVatTot(Math.Round(l.Qty * l.Price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), tax, vat, out sup, out vatAmt, out tot, 0d, m_bizMode);
                        det["sup_amt"] = sup;
                        det["vat"] = vatAmt;
                        det["dc"] = 0d;
                        det["tot_amt"] = tot;
                        det["remarks"] = l.Remarks;
                        det["data_creator"] = GVar.LoginUser.UserCode;
                        det["data_updater"] = GVar.LoginUser.UserCode;
                        // Progress advances per line before validation, so a failing line still
                        // counts toward it.
                        progress.Increase();
                        if (!m_dbDet.IsValidInput(SaveMode.ADDNEW, det))
                        {
                            AddLog(m_dbDet.LastInvalidErrMessage != string.Empty ? m_dbDet.LastInvalidErrMessage : Properties.Resources.Str03985);
                            return count;
                        }
                        if (!m_dbDet.InsertRow(det, mst, true, false)) return count;
                        // A log line is written only after its insert succeeds, so the cancel
                        // window sees exactly the lines that went in.
                        File.AppendAllText(logFile, midx + ";" + det["seq"] + ";" + DateTime.Now.ToString("yyMMddHHmm") + Environment.NewLine);
                        count++;
                    }
                }
            }
            finally
            {
                // The progress dialog closes on every path, including the early returns inside the
                // loop.
                progress.Close();
            }
            return count;
        }
        #endregion
    }
}
