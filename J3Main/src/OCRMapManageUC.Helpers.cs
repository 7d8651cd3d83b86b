/*
 * Backs the OCR mapping management screen. It reads product fields from rows whose column names
 * vary, and writes customer, product and slip links to ocr_m and ocr_d. It also keeps the learned
 * OCR-text mappings in ocr_map and drives grid selection, printing, export and button state for
 * each tab. Product mapping flows from UpdateOcrProductMapping through SaveOcrProductMapFromRows
 * into UpsertOcrMap, with type 1 for products and type 0 for customers. SQL is built as text, with
 * strings passed through SqlText and numbers through ToInt. myTabCtrl.SelectedIndex decides which
 * grid and table most helpers act on, and the customer-name column lookup is cached in two shared
 * fields.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class OCRMapManageUC : MdiChildCommon
    {
        /// <summary>
        /// Takes the first non-empty value among the listed columns, in order, and parses it; a row
        /// where code is empty and pcode holds "123" gives 123, and no usable column gives 0.
        /// </summary>
        private int GetProductCode(DataRow productRow)
        {
            return ToInt(GetFirstDataRowValue(productRow, new string[5] { "code", "pcode", "p_code", "prod_code", "product_code" }), 0);
        }

        /// <summary>
        /// Returns the trimmed code1-style value from the first candidate column that has one, or
        /// an empty string when the row is null or none match.
        /// </summary>
        private string GetProductMapCode(DataRow productRow)
        {
            return GetFirstDataRowValue(productRow, new string[4] { "code1", "pcode1", "prod_code1", "product_code1" });
        }

        /// <summary>
        /// Returns the first non-empty, trimmed value among the name-style columns, or an empty
        /// string.
        /// </summary>
        private string GetProductName(DataRow productRow)
        {
            return GetFirstDataRowValue(productRow, new string[5] { "name", "pname", "prod_name", "product_name", "p_name" });
        }

        /// <summary>
        /// Tries the norm-style columns first, then falls back to "standard" and "spec"; returns an
        /// empty string when none has a value.
        /// </summary>
        private string GetProductNorm(DataRow productRow)
        {
            return GetFirstDataRowValue(productRow, new string[7] { "norm", "pnorm", "prod_norm", "product_norm", "p_norm", "standard", "spec" });
        }

        /// <summary>
        /// Stores the chosen customer on the OCR master row and stamps the update time and the
        /// login user code.
        /// </summary>
        private void UpdateOcrMasterCustomer(int ocrMidx, int ccode)
        {
            string cmdText = "";
            cmdText += "UPDATE ocr_m SET";
            cmdText += $" ccode = {ccode}";
            cmdText += $" , data_updated = NOW(), data_updater = {GetLoginUserCode()}";
            cmdText += $" WHERE midx = {ocrMidx}";
            GVar.Db.ExecuteNonQuery(cmdText);
        }

        /// <summary>
        /// The product row is first widened by GetProductRowWithFullInfo, so code, name and norm
        /// come from the full product record rather than the grid row passed in. After the detail
        /// line is rewritten, the mapping is saved so that the same OCR text can be matched again
        /// later.
        /// </summary>
        private void UpdateOcrProductMapping(int ocrMidx, int ocrSeq, DataRow ocrRow, DataRow productRow)
        {
            productRow = GetProductRowWithFullInfo(productRow);
            int productCode = GetProductCode(productRow);
            string productName = GetProductName(productRow);
            string productNorm = GetProductNorm(productRow);
            string cmdText = "";
            cmdText += "UPDATE ocr_d SET";
            cmdText += $" pcode = {productCode}";
            cmdText += $" , pname = '{SqlText(productName)}'";
            cmdText += $" , pnorm = '{SqlText(productNorm)}'";
            cmdText += $" , data_updated = NOW(), data_updater = {GetLoginUserCode()}";
            cmdText += $" WHERE midx = {ocrMidx}";
            // Detail lines without an ocr_seq are matched by their d_seq instead, so the caller's
            // ocrSeq must follow that same rule.
            cmdText += $" AND IFNULL(ocr_seq, d_seq) = {ocrSeq}";
            GVar.Db.ExecuteNonQuery(cmdText);
            // SaveOcrProductMapFromRows expands productRow with GetProductRowWithFullInfo again,
            // this time on the already expanded row.
            SaveOcrProductMapFromRows(ocrRow, productRow);
        }

        /// <summary>
        /// Points an OCR detail line at the slip line it was registered into. The method does
        /// nothing when any of the four ids is zero or negative.
        /// </summary>
        private void UpdateOcrRegisterLink(int ocrMidx, int ocrSeq, int sourceDSeq, int ocrSlipType, int slipMidx, int slipSeq)
        {
            if (ocrMidx <= 0 || ocrSeq <= 0 || slipMidx <= 0 || slipSeq <= 0)
            {
                return;
            }
            string cmdText = "";
            cmdText += "UPDATE ocr_d SET";
            cmdText += $" d_midx = {slipMidx}";
            cmdText += $" , d_seq = {slipSeq}";
            cmdText += $" , data_updated = NOW(), data_updater = {GetLoginUserCode()}";
            cmdText += $" WHERE midx = {ocrMidx}";
            // Only lines whose d_midx is NULL or 0 are touched, so a line already linked to a slip
            // keeps that link.
            cmdText += " AND IFNULL(d_midx, 0) = 0";
            // A positive sourceDSeq selects the line by its stored d_seq; for example, 3 adds "AND
            // d_seq = 3". Otherwise the ocr_seq/d_seq fallback match is used.
            if (sourceDSeq > 0)
            {
                cmdText += $" AND d_seq = {sourceDSeq}";
            }
            else
            {
                cmdText += $" AND IFNULL(ocr_seq, d_seq) = {ocrSeq}";
            }
            GVar.Db.ExecuteNonQuery(cmdText);
        }

        /// <summary>
        /// Records on the OCR master row the slip type, the registered slip's master id and the
        /// customer used, plus the update stamp.
        /// </summary>
        private void UpdateOcrMasterRegisterLink(int ocrMidx, int ocrSlipType, int ccode, int slipMidx)
        {
            string cmdText = "";
            cmdText += "UPDATE ocr_m SET";
            cmdText += $" slip_type = {ocrSlipType}";
            cmdText += $" , d_midx = {slipMidx}";
            cmdText += $" , ccode = {ccode}";
            cmdText += $" , data_updated = NOW(), data_updater = {GetLoginUserCode()}";
            cmdText += $" WHERE midx = {ocrMidx}";
            GVar.Db.ExecuteNonQuery(cmdText);
        }

        /// <summary>
        /// A product mapping is saved only when the OCR line has a non-empty trimmed ocr_pname and
        /// the resolved product code is positive; an empty OCR norm is still allowed. The entry is
        /// saved as type 1 with isAutoMapping set to 1.
        /// </summary>
        private void SaveOcrProductMapFromRows(DataRow ocrRow, DataRow productRow)
        {
            productRow = GetProductRowWithFullInfo(productRow);
            string ocrName = GetDataRowValue(ocrRow, "ocr_pname").Trim();
            string ocrNorm = GetDataRowValue(ocrRow, "ocr_pnorm").Trim();
            int productCode = GetProductCode(productRow);
            string productName = GetProductName(productRow).Trim();
            string productNorm = GetProductNorm(productRow).Trim();
            if (!(ocrName == string.Empty) && productCode > 0)
            {
                UpsertOcrMap(1, ocrName, ocrNorm, productName, productNorm, productCode.ToString(), 1);
            }
        }

        /// <summary>
        /// Reads the OCR customer text from ocr_m, through whichever name column was detected, and
        /// saves it as a type 0 mapping with empty norms. The save happens only when that text is
        /// non-empty and ccode is positive.
        /// </summary>
        private void SaveOcrCustomerMapIfPossible(int ocrMidx, int ccode, string compName)
        {
            string ocrName = GetOcrCustomerSearchText(ocrMidx).Trim();
            if (!(ocrName == string.Empty) && ccode > 0)
            {
                UpsertOcrMap(0, ocrName, string.Empty, compName, string.Empty, ccode.ToString(), 1);
            }
        }

        /// <summary>
        /// Looks up the newest ocr_map row with the same type, OCR name and OCR norm, where a NULL
        /// norm matches ''. If one exists, its connect fields are rewritten; otherwise a new row is
        /// inserted. When duplicates exist, only the highest midx is updated.
        /// </summary>
        private void UpsertOcrMap(int type, string ocrName, string ocrNorm, string connectName, string connectNorm, string connectCode, int isAutoMapping)
        {
            string cmdText = "";
            cmdText += "SELECT midx FROM ocr_map";
            cmdText += $" WHERE type = {type}";
            cmdText = cmdText + " AND ocr_name = '" + SqlText(ocrName) + "'";
            cmdText = cmdText + " AND IFNULL(ocr_norm,'') = '" + SqlText(ocrNorm) + "'";
            cmdText += " ORDER BY midx DESC LIMIT 1";
            // ExecuteScalar's text becomes the row id; no match or unparsable text gives 0, which
            // leads to the insert branch.
            int mapMidx = ToInt(GVar.Db.ExecuteScalar(cmdText, false), 0);
            if (mapMidx > 0)
            {
                cmdText = "";
                cmdText += "UPDATE ocr_map SET";
                cmdText = cmdText + " connect_name = '" + SqlText(connectName) + "'";
                cmdText = cmdText + " , connect_norm = '" + SqlText(connectNorm) + "'";
                // connect_code is written unquoted through ToOcrMapConnectCodeValue, so
                // non-numeric codes are stored as 0.
                cmdText = cmdText + " , connect_code = " + ToOcrMapConnectCodeValue(connectCode);
                cmdText += $" , isAutoMapping = {isAutoMapping}";
                cmdText += " , data_updated = NOW()";
                cmdText += $" WHERE midx = {mapMidx}";
                GVar.Db.ExecuteNonQuery(cmdText);
                return;
            }
            cmdText = "";
            cmdText += "INSERT INTO ocr_map";
            cmdText += " (type, ocr_name, ocr_norm, connect_name, connect_norm, connect_code, isAutoMapping, data_created, data_updated)";
            cmdText += " VALUES (";
            cmdText += $" {type}";
            cmdText = cmdText + " , '" + SqlText(ocrName) + "'";
            cmdText = cmdText + " , '" + SqlText(ocrNorm) + "'";
            cmdText = cmdText + " , '" + SqlText(connectName) + "'";
            cmdText = cmdText + " , '" + SqlText(connectNorm) + "'";
            cmdText = cmdText + " , " + ToOcrMapConnectCodeValue(connectCode);
            cmdText += $" , {isAutoMapping}";
            cmdText += " , NOW()";
            cmdText += " , NOW()";
            cmdText += " )";
            GVar.Db.ExecuteNonQuery(cmdText);
        }

        /// <summary>
        /// Finds which ocr_m column holds the OCR customer name and caches it. The checked flag is
        /// set before the query, so an empty result or an exception caches an empty name and the
        /// schema is not queried again for this instance.
        /// </summary>
        private string GetOcrCustomerNameColumnName()
        {
            if (m_ocrCustomerNameColumnChecked)
            {
                return m_ocrCustomerNameColumnName;
            }
            m_ocrCustomerNameColumnChecked = true;
            m_ocrCustomerNameColumnName = string.Empty;
            try
            {
                // Candidates are in priority order; the first one that exists in ocr_m wins, even
                // when later ones also exist.
                string[] candidates = new string[10] { "ocr_cname", "ocr_customer_name", "customer_name", "cust_name", "buyer_name", "supplier_name", "company_name", "comp_alias", "comp_name", "cname" };
                // SHOW COLUMNS returns one row per column, with the column name in "Field".
                DataTable dataTable = GVar.Db.GetDataTable("SHOW COLUMNS FROM ocr_m", true, false);
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    return string.Empty;
                }
                // Comparison ignores case, so a column named OCR_CNAME still matches "ocr_cname".
                System.Collections.Generic.HashSet<string> hashSet = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataRow row in dataTable.Rows)
                {
                    string dataRowValue = GetDataRowValue(row, "Field").Trim();
                    if (dataRowValue != string.Empty)
                    {
                        hashSet.Add(dataRowValue);
                    }
                }
                foreach (string candidate in candidates)
                {
                    if (hashSet.Contains(candidate))
                    {
                        m_ocrCustomerNameColumnName = candidate;
                        break;
                    }
                }
            }
            catch
            {
                m_ocrCustomerNameColumnName = string.Empty;
            }
            return m_ocrCustomerNameColumnName;
        }

        /// <summary>
        /// Returns the trimmed OCR customer text for one master row. The result is an empty string
        /// for a non-positive midx, when no name column was found, when the row is missing or NULL,
        /// or on any exception.
        /// </summary>
        private string GetOcrCustomerSearchText(int ocrMidx)
        {
            if (ocrMidx <= 0)
            {
                return string.Empty;
            }
            try
            {
                string ocrCustomerNameColumnName = GetOcrCustomerNameColumnName();
                if (ocrCustomerNameColumnName == string.Empty)
                {
                    return string.Empty;
                }
                // The column name comes only from the fixed candidate list and is backquoted;
                // IFNULL turns NULL into an empty string.
                string cmdText = "SELECT IFNULL(`" + ocrCustomerNameColumnName + "`, '') AS ocr_customer_name";
                cmdText += " FROM ocr_m";
                cmdText += $" WHERE midx = {ocrMidx}";
                cmdText += " LIMIT 1";
                DataRow dataRow = GVar.Db.GetDataRow(cmdText);
                return (dataRow == null) ? string.Empty : GetDataRowValue(dataRow, "ocr_customer_name").Trim();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Turns a user-entered code into the inner code stored in connect_code. It first looks the
        /// code up as a code1 value for products (type 1) or customers (type 0), then falls back to
        /// parsing it as a number. For example, "57" with no code1 match gives "57", while "A100"
        /// with no match gives an empty string.
        /// </summary>
        private string ResolveMapConnectInnerCode(int mapType, string displayOrInnerCode)
        {
            string code = ((displayOrInnerCode != null) ? displayOrInnerCode.Trim() : string.Empty);
            if (code == string.Empty || code == "0")
            {
                return string.Empty;
            }
            if (mapType == 1)
            {
                DataRow productRowForOcrByCode = GetProductRowForOcrByCode1(code);
                if (productRowForOcrByCode != null)
                {
                    // The product's own code is taken from the looked-up row through the same
                    // column fallbacks used everywhere else.
                    return GetProductCode(productRowForOcrByCode).ToString();
                }
            }
            else if (mapType == 0)
            {
                DataRow customerRowForOcrByCode = GetCustomerRowForOcrByCode1(code);
                if (customerRowForOcrByCode != null)
                {
                    // The customer's inner code is read from its "code" column.
                    return ToInt(GetDataRowValue(customerRowForOcrByCode, "code"), 0).ToString();
                }
            }
            int innerCode = ToInt(code, 0);
            return (innerCode <= 0) ? string.Empty : innerCode.ToString();
        }

        /// <summary>
        /// Produces the SQL literal for connect_code. Null, blank, "0" and anything int.TryParse
        /// rejects become "0"; " 012 " becomes "12", and "1.5" becomes "0".
        /// </summary>
        private string ToOcrMapConnectCodeValue(string code)
        {
            if (code == null)
            {
                return "0";
            }
            string trimmed = code.Trim();
            if (trimmed == string.Empty || trimmed == "0")
            {
                return "0";
            }
            if (int.TryParse(trimmed, out var parsed))
            {
                return parsed.ToString();
            }
            return "0";
        }

        /// <summary>
        /// A code counts as mapped when its trimmed text is neither empty nor exactly "0". The
        /// check is a string comparison, so "00" counts as mapped.
        /// </summary>
        private bool IsMappedCode(string code)
        {
            if (code == null)
            {
                return false;
            }
            string trimmed = code.Trim();
            return trimmed != string.Empty && trimmed != "0";
        }

        /// <summary>
        /// Non-positive codes return false without a query; otherwise the count of product_m rows
        /// with that code decides the result.
        /// </summary>
        private bool IsProductExists(int pcode)
        {
            if (pcode <= 0)
            {
                return false;
            }
            string value = GVar.Db.ExecuteScalar($"SELECT COUNT(*) FROM product_m WHERE code = {pcode}", false);
            return ToInt(value, 0) > 0;
        }

        /// <summary>
        /// Returns the highest seq among the detail lines of one slip, or 0 when the slip has none,
        /// because of the IFNULL. The table name is placed into the SQL as given.
        /// </summary>
        private int GetLastSlipSeq(string detTableName, int midx)
        {
            string cmdText = $"SELECT IFNULL(MAX(seq), 0) FROM {detTableName} WHERE midx = {midx}";
            return ToInt(GVar.Db.ExecuteScalar(cmdText, false));
        }

        /// <summary>
        /// Same as SelectOcrMasterRowInternal, with the found/not-found result ignored.
        /// </summary>
        private void SelectOcrMasterRow(int ocrMidx)
        {
            SelectOcrMasterRowInternal(ocrMidx);
        }

        /// <summary>
        /// Scans the DefaultView, which is the filtered and sorted view, for the row with this
        /// midx. It makes that row current, clears the checked selection and reloads the detail
        /// grid. A second clear is queued at Background priority so that it runs after pending
        /// higher-priority dispatcher work. Returns false when the row is not in the view or the
        /// grid or table is missing.
        /// </summary>
        private bool SelectOcrMasterRowInternal(int ocrMidx)
        {
            if (ocrMidx <= 0 || m_dtTable_OcrM == null || m_dtTable_OcrM.DefaultView == null || dataGrid_OcrM == null)
            {
                return false;
            }
            foreach (DataRowView dataRowView in m_dtTable_OcrM.DefaultView)
            {
                if (ToInt(dataRowView["midx"]) == ocrMidx)
                {
                    dataGrid_OcrM.CurrentItem = dataRowView;
                    ClearOcrMasterCheckedSelection();
                    RefreshSheet_OcrDetail(ocrMidx);
                    ClearOcrMasterCheckedSelectionAsync();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Focuses the first visible master row and loads its details. When there are no rows, the
        /// detail grid's ItemsSource is cleared instead.
        /// </summary>
        private void SelectFirstOcrMasterRow()
        {
            if (m_dtTable_OcrM == null || m_dtTable_OcrM.DefaultView == null || m_dtTable_OcrM.DefaultView.Count <= 0 || dataGrid_OcrM == null)
            {
                dataGrid_OcrD.ItemsSource = null;
                return;
            }
            DataRowView dataRowView = m_dtTable_OcrM.DefaultView[0];
            int ocrMidx = ToInt(dataRowView["midx"]);
            dataGrid_OcrM.CurrentItem = dataRowView;
            ClearOcrMasterCheckedSelection();
            RefreshSheet_OcrDetail(ocrMidx);
            ClearOcrMasterCheckedSelectionAsync();
        }

        /// <summary>
        /// Each clearing step is in its own try block, so a failure in UnselectAll does not stop
        /// SelectedItems.Clear, and errors are ignored.
        /// </summary>
        private void ClearOcrMasterCheckedSelection()
        {
            if (dataGrid_OcrM == null)
            {
                return;
            }
            try
            {
                dataGrid_OcrM.UnselectAll();
            }
            catch
            {
            }
            try
            {
                if (dataGrid_OcrM.SelectedItems != null)
                {
                    dataGrid_OcrM.SelectedItems.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Queues the clear at Background priority instead of running it now; it does nothing when
        /// there is no grid or dispatcher.
        /// </summary>
        private void ClearOcrMasterCheckedSelectionAsync()
        {
            if (dataGrid_OcrM == null || dataGrid_OcrM.Dispatcher == null)
            {
                return;
            }
            dataGrid_OcrM.Dispatcher.BeginInvoke((Action)delegate
            {
                ClearOcrMasterCheckedSelection();
            }, System.Windows.Threading.DispatcherPriority.Background, new object[0]);
        }

        /// <summary>
        /// Collects the checked master rows, skipping rows whose midx is 0 or less and keeping only
        /// the first row for each midx. When nothing qualifies, it falls back to the focused row,
        /// which is added without the midx check.
        /// </summary>
        private System.Collections.Generic.List<DataRow> GetSelectedOcrMasterRows()
        {
            System.Collections.Generic.List<DataRow> list = new System.Collections.Generic.List<DataRow>();
            System.Collections.Generic.HashSet<int> hashSet = new System.Collections.Generic.HashSet<int>();
            if (dataGrid_OcrM != null && dataGrid_OcrM.SelectedItems != null)
            {
                foreach (object selectedItem in dataGrid_OcrM.SelectedItems)
                {
                    DataRow dataRow = null;
                    if (selectedItem is DataRowView)
                    {
                        dataRow = ((DataRowView)selectedItem).Row;
                    }
                    if (dataRow != null)
                    {
                        int midx = ToInt(GetRowValue(dataRow, "midx"));
                        if (midx > 0 && hashSet.Add(midx))
                        {
                            list.Add(dataRow);
                        }
                    }
                }
            }
            if (list.Count == 0)
            {
                DataRow focusedOcrMasterRow = GetFocusedOcrMasterRow();
                if (focusedOcrMasterRow != null)
                {
                    list.Add(focusedOcrMasterRow);
                }
            }
            return list;
        }

        /// <summary>
        /// The current (focused) item is preferred over the selected item; null means neither is a
        /// DataRowView.
        /// </summary>
        private DataRow GetFocusedOcrMasterRow()
        {
            if (dataGrid_OcrM == null)
            {
                return null;
            }
            if (dataGrid_OcrM.CurrentItem is DataRowView)
            {
                return ((DataRowView)dataGrid_OcrM.CurrentItem).Row;
            }
            if (dataGrid_OcrM.SelectedItem is DataRowView)
            {
                return ((DataRowView)dataGrid_OcrM.SelectedItem).Row;
            }
            return null;
        }

        /// <summary>
        /// Same current-then-selected rule as GetFocusedOcrMasterRow, applied to the detail grid.
        /// </summary>
        private DataRow GetFocusedOcrDetailRow()
        {
            if (dataGrid_OcrD == null)
            {
                return null;
            }
            if (dataGrid_OcrD.CurrentItem is DataRowView)
            {
                return ((DataRowView)dataGrid_OcrD.CurrentItem).Row;
            }
            if (dataGrid_OcrD.SelectedItem is DataRowView)
            {
                return ((DataRowView)dataGrid_OcrD.SelectedItem).Row;
            }
            return null;
        }

        /// <summary>
        /// Opens the registered slip in an editor chosen by a PC config value: "0", which is also
        /// the default, uses SaleSaveUC with the master id, and any other value uses SaleSaveUC2
        /// with the date, customer and id. Only a null or empty midx is screened out, so
        /// non-numeric text makes int.Parse throw.
        /// </summary>
        private void OpenRegisteredSlip(string midx, string slipType, string dealdate, string ccode, string compName)
        {
            if (string.IsNullOrEmpty(midx))
            {
                return;
            }
            MdiChildCommon mdiChildCommon = null;
            BizMode bizModeBySlipType = GetBizModeBySlipType(slipType);
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                mdiChildCommon = new SaleSaveUC(bizModeBySlipType, int.Parse(midx));
            }
            else
            {
                SaleSaveUC2.Params parameter = new SaleSaveUC2.Params
                {
                    DealYearMonth = dealdate,
                    CustomerCode = ToInt(ccode),
                    CustomerName = compName,
                    MasterIdx = int.Parse(midx)
                };
                mdiChildCommon = new SaleSaveUC2(bizModeBySlipType, parameter);
            }
            if (mdiChildCommon != null)
            {
                MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
                mainWindow.MdiChildClose(mdiChildCommon);
                mainWindow.MdiChildShow(mdiChildCommon, false, true);
            }
        }

        /// <summary>
        /// Slip types "2" and "4" map to SALE; every other value, including null, maps to BUY.
        /// </summary>
        private BizMode GetBizModeBySlipType(string slipType)
        {
            if (!(slipType == "2") && !(slipType == "4"))
            {
                return BizMode.BUY;
            }
            return BizMode.SALE;
        }

        /// <summary>
        /// DateTime.TryParse uses the current culture; text it rejects, including null, yields
        /// defaultValue.
        /// </summary>
        private DateTime ParseDateOrDefault(string text, DateTime defaultValue)
        {
            if (DateTime.TryParse(text, out var parsed))
            {
                return parsed;
            }
            return defaultValue;
        }

        private int GetRowInt(DataRow row, string columnName)
        {
            return ToInt(GetDataRowValue(row, columnName));
        }

        private double GetRowDouble(DataRow row, string columnName)
        {
            return ToDouble(GetDataRowValue(row, columnName));
        }

        /// <summary>
        /// Tries invariant parsing first and current-culture parsing second, returning 0.0 for
        /// null, DBNull or text both reject. Invariant wins whenever it succeeds: "1,5" becomes 15,
        /// because NumberStyles.Any accepts the comma as a thousands separator.
        /// </summary>
        private double ToDouble(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return 0.0;
            }
            string s = Convert.ToString(value);
            if (double.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var parsed))
            {
                return parsed;
            }
            if (double.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out parsed))
            {
                return parsed;
            }
            return 0.0;
        }

        /// <summary>
        /// Writes a value converted to the column's type, ignoring columns the row's table lacks.
        /// Null becomes DBNull, and Nullable&lt;T&gt; columns are converted to T. If the conversion
        /// throws, the raw value is assigned as a last attempt.
        /// </summary>
        private void SetValueIfColumnExists(DataRow row, string columnName, object value)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
            {
                return;
            }
            if (value == null || value == DBNull.Value)
            {
                row[columnName] = DBNull.Value;
                return;
            }
            DataColumn dataColumn = row.Table.Columns[columnName];
            Type type = Nullable.GetUnderlyingType(dataColumn.DataType) ?? dataColumn.DataType;
            try
            {
                if (type == typeof(string))
                {
                    row[columnName] = Convert.ToString(value);
                }
                else if (type == typeof(bool))
                {
                    row[columnName] = Convert.ToBoolean(value);
                }
                else if (type == typeof(DateTime))
                {
                    row[columnName] = Convert.ToDateTime(value);
                }
                else if (type.IsEnum)
                {
                    // Enum.ToObject accepts integral values; a string value throws here and falls
                    // through to the raw assignment.
                    row[columnName] = Enum.ToObject(type, value);
                }
                else
                {
                    row[columnName] = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                row[columnName] = value;
            }
        }

        /// <summary>
        /// Printing needs the print authority; without it, an information message is shown and
        /// nothing prints. Tabs 0, 1 and 2 print the customer map, product map and OCR master
        /// grids, and any other index prints the receive grid, each in landscape with a
        /// tab-specific title.
        /// </summary>
        private void PrintMain()
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");
                return;
            }
            MjDataGridPrintContent pc = new MjDataGridPrintContent();
            if (myTabCtrl.SelectedIndex == 0)
            {
                pc.Header.Title = "OCR 거래처 매핑";
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                pc.Header.Title = "OCR 상품 매핑";
            }
            else if (myTabCtrl.SelectedIndex == 2)
            {
                pc.Header.Title = "OCR 전표등록 자료";
            }
            else
            {
                pc.Header.Title = "OCR 입출금자료";
            }
            pc.IsLandscape = true;
            if (myTabCtrl.SelectedIndex == 0)
            {
                dataGrid_CustMap.PrintDialog(pc, false, null, true);
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                dataGrid_ProdMap.PrintDialog(pc, false, null, true);
            }
            else if (myTabCtrl.SelectedIndex == 2)
            {
                dataGrid_OcrM.PrintDialog(pc, false, null, true);
            }
            else
            {
                dataGrid_Receive.PrintDialog(pc, false, null, true);
            }
        }

        /// <summary>
        /// Exports the grid of the current tab, using the same tab-to-grid choice as PrintMain.
        /// </summary>
        private void ExcelMain()
        {
            if (myTabCtrl.SelectedIndex == 0)
            {
                GMod.ExportToExcel(dataGrid_CustMap, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
            else if (myTabCtrl.SelectedIndex == 1)
            {
                GMod.ExportToExcel(dataGrid_ProdMap, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
            else if (myTabCtrl.SelectedIndex == 2)
            {
                GMod.ExportToExcel(dataGrid_OcrM, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
            else
            {
                GMod.ExportToExcel(dataGrid_Receive, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
        }

        /// <summary>
        /// Clearing mappings is enabled on both mapping tabs, auto product mapping only on the
        /// product tab (1), and buy/sale registration only on the slip tab (2). Receipt buttons are
        /// then set separately.
        /// </summary>
        private void SetTabButtonState()
        {
            bool isMapTab = myTabCtrl.SelectedIndex == 0 || myTabCtrl.SelectedIndex == 1;
            bool isSlipTab = myTabCtrl.SelectedIndex == 2;
            if (btnClearMap != null)
            {
                btnClearMap.IsEnabled = isMapTab;
            }
            if (btnAutoProductMap != null)
            {
                btnAutoProductMap.IsEnabled = myTabCtrl.SelectedIndex == 1;
            }
            if (btnRegisterBuy != null)
            {
                btnRegisterBuy.IsEnabled = isSlipTab;
            }
            if (btnRegisterSale != null)
            {
                btnRegisterSale.IsEnabled = isSlipTab;
            }
            SetOcrReceiptRegisterButtonState();
        }

        /// <summary>
        /// Receipt and payment registration are enabled only on tab 3, and only for a focused row
        /// with no linked_nidx and a process_status other than 1. source_type "R" enables receive
        /// and "P" enables payment; the value is upper-cased first, so "r" also counts.
        /// </summary>
        private void SetOcrReceiptRegisterButtonState()
        {
            bool isReceiveEnabled = false;
            bool isPaymentEnabled = false;
            if (myTabCtrl != null && myTabCtrl.SelectedIndex == 3)
            {
                DataRow focusedReceiveRow = GetFocusedReceiveRow();
                if (focusedReceiveRow != null)
                {
                    string ocrSourceTypeValue = GetRowValue(focusedReceiveRow, "source_type").Trim().ToUpperInvariant();
                    int nidx = ToInt(GetRowValue(focusedReceiveRow, "linked_nidx"));
                    int ocrProcessStatusValue = ToInt(GetRowValue(focusedReceiveRow, "process_status"));
                    bool canRegister = nidx <= 0 && ocrProcessStatusValue != 1;
                    isReceiveEnabled = canRegister && ocrSourceTypeValue == "R";
                    isPaymentEnabled = canRegister && ocrSourceTypeValue == "P";
                }
            }
            if (btnRegisterReceive != null)
            {
                btnRegisterReceive.IsEnabled = isReceiveEnabled;
            }
            if (btnRegisterPayment != null)
            {
                btnRegisterPayment.IsEnabled = isPaymentEnabled;
            }
        }

        /// <summary>
        /// Tab 0 gives map type 0 (customer) and every other tab gives 1 (product), matching the
        /// type values written to ocr_map.
        /// </summary>
        private int GetCurrentMapType()
        {
            if (myTabCtrl.SelectedIndex != 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns null outside the two mapping tabs, so callers must handle tabs 2 and 3.
        /// </summary>
        private DataTable GetCurrentDataTable()
        {
            if (myTabCtrl.SelectedIndex == 0)
            {
                return m_dtTable_CustMap;
            }
            if (myTabCtrl.SelectedIndex == 1)
            {
                return m_dtTable_ProdMap;
            }
            return null;
        }

        private MjDataGrid GetCurrentGrid()
        {
            if (myTabCtrl.SelectedIndex == 0)
            {
                return dataGrid_CustMap;
            }
            if (myTabCtrl.SelectedIndex == 1)
            {
                return dataGrid_ProdMap;
            }
            return null;
        }

        /// <summary>
        /// Commits a cell still being edited on the active mapping tab, so that its value reaches
        /// the DataRow before the row is read. Exceptions from committing are ignored.
        /// </summary>
        private void EndGridEditing()
        {
            try
            {
                if (myTabCtrl.SelectedIndex == 0 && dataview_CustMap.ActiveEditor != null)
                {
                    dataview_CustMap.CommitEditing();
                }
                else if (myTabCtrl.SelectedIndex == 1 && dataview_ProdMap.ActiveEditor != null)
                {
                    dataview_ProdMap.CommitEditing();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tries the current item, then the selected item, then the first entry of SelectedItems;
        /// returns null when there is no mapping grid or no DataRowView.
        /// </summary>
        private DataRow GetFocusedRow()
        {
            MjDataGrid currentGrid = GetCurrentGrid();
            if (currentGrid == null)
            {
                return null;
            }
            if (currentGrid.CurrentItem is DataRowView)
            {
                return ((DataRowView)currentGrid.CurrentItem).Row;
            }
            if (currentGrid.SelectedItem is DataRowView)
            {
                return ((DataRowView)currentGrid.SelectedItem).Row;
            }
            if (currentGrid.SelectedItems != null && currentGrid.SelectedItems.Count > 0 && currentGrid.SelectedItems[0] is DataRowView)
            {
                return ((DataRowView)currentGrid.SelectedItems[0]).Row;
            }
            return null;
        }

        /// <summary>
        /// Unlike GetSelectedOcrMasterRows, rows are not de-duplicated or filtered by id. The
        /// focused row is used only when no selected item is a DataRowView.
        /// </summary>
        private System.Collections.Generic.List<DataRow> GetSelectedRows()
        {
            System.Collections.Generic.List<DataRow> list = new System.Collections.Generic.List<DataRow>();
            MjDataGrid currentGrid = GetCurrentGrid();
            if (currentGrid == null)
            {
                return list;
            }
            foreach (object selectedItem in currentGrid.SelectedItems)
            {
                if (selectedItem is DataRowView)
                {
                    list.Add(((DataRowView)selectedItem).Row);
                }
            }
            if (list.Count == 0)
            {
                DataRow focusedRow = GetFocusedRow();
                if (focusedRow != null)
                {
                    list.Add(focusedRow);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns an empty string for a null row, a missing column or DBNull; otherwise it returns
        /// the value's ToString, untrimmed.
        /// </summary>
        private string GetRowValue(DataRow row, string columnName)
        {
            if (row == null)
            {
                return string.Empty;
            }
            if (!row.Table.Columns.Contains(columnName))
            {
                return string.Empty;
            }
            if (row[columnName] == DBNull.Value)
            {
                return string.Empty;
            }
            return row[columnName].ToString();
        }

        /// <summary>
        /// Same rules as GetRowValue: empty for a null row, missing column or DBNull, otherwise the
        /// untrimmed ToString.
        /// </summary>
        private string GetDataRowValue(DataRow row, string columnName)
        {
            if (row == null)
            {
                return string.Empty;
            }
            if (!row.Table.Columns.Contains(columnName))
            {
                return string.Empty;
            }
            if (row[columnName] == DBNull.Value)
            {
                return string.Empty;
            }
            return row[columnName].ToString();
        }

        /// <summary>
        /// Checks columns in the order given and returns the first value that is non-empty after
        /// trimming. For example, columns ("a", "b") with a = "  " and b = "x" return "x".
        /// </summary>
        private string GetFirstDataRowValue(DataRow row, params string[] columnNames)
        {
            if (row == null || columnNames == null)
            {
                return string.Empty;
            }
            foreach (string columnName in columnNames)
            {
                string dataRowValue = GetDataRowValue(row, columnName).Trim();
                if (dataRowValue != string.Empty)
                {
                    return dataRowValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads a form-level option that defaults to false when it is absent or unreadable.
        /// </summary>
        private bool IsRegisterMappedProductsOnly()
        {
            return GetFormBoolValue("전표등록시매핑된상품만처리", defaultValue: false);
        }

        /// <summary>
        /// The stored text goes through bool.TryParse, which accepts "True" or "False" in any case.
        /// Any other text, or an exception from m_cfgForm, returns defaultValue.
        /// </summary>
        private bool GetFormBoolValue(string key, bool defaultValue)
        {
            try
            {
                if (bool.TryParse(m_cfgForm.GetValue(key, defaultValue ? "True" : "False"), out var parsed))
                {
                    return parsed;
                }
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Doubles backslashes, then single quotes, for use inside '...' literals; for example
        /// O'Neil\ becomes O''Neil\\. Null becomes an empty string.
        /// </summary>
        private string SqlText(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Parses through double using the current culture, then rounds with Convert.ToInt32, which
        /// rounds halves to even: "2.5" gives 2 and "3.5" gives 4. Empty, non-numeric and
        /// out-of-range input all give defaultValue.
        /// </summary>
        private int ToInt(object value, int defaultValue = 0)
        {
            try
            {
                if (value == null || value == DBNull.Value)
                {
                    return defaultValue;
                }
                string text = value.ToString().Trim();
                if (text == string.Empty)
                {
                    return defaultValue;
                }
                if (!double.TryParse(text, out var parsed))
                {
                    return defaultValue;
                }
                return Convert.ToInt32(parsed);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Accepts "true"/"false" text first, then integers, where any non-zero value is true.
        /// Input such as "yes" returns defaultValue.
        /// </summary>
        private bool ToBool(object value, bool defaultValue)
        {
            try
            {
                if (value == null || value == DBNull.Value)
                {
                    return defaultValue;
                }
                if (bool.TryParse(value.ToString(), out var boolValue))
                {
                    return boolValue;
                }
                if (int.TryParse(value.ToString(), out var intValue))
                {
                    return intValue != 0;
                }
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the login user's code as text, or "0" if reading it throws, for example when no
        /// user is set. The result is placed unquoted into SQL.
        /// </summary>
        private string GetLoginUserCode()
        {
            try
            {
                return GVar.LoginUser.UserCode.ToString();
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// Opens the options window modally on the same m_cfgForm this form reads its settings
        /// from, with this control's Owner as the window's owner.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            new J3Main.ZALRORIA.OCRManageOptionWindow(m_cfgForm)
            {
                Owner = Owner
            }.ShowDialog();
        }
    }
}
