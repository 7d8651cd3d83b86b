/*
 * Shows a dialog where the user resolves OCR-read rows in a caller-supplied DataTable, in one of
 * two modes fixed by the constructor: linking OCR product name/spec pairs to real products, or
 * assigning a customer to each OCR record. The grid is bound directly to that table, so every
 * action edits its rows in place, and the caller reads the result through MappingTable. The
 * lookups themselves are delegated to caller-supplied handlers that write into the focused row.
 * This window then spreads product choices to matching rows, recounts the status line and moves
 * focus to the next unresolved row. Window_Loaded must run first, because it binds the grid and
 * sets up the columns and text for the mode.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Grid;
using MjLib;

namespace J3Main
{
    public partial class OCRUnmappedProductMapWindow : Window
    {
        private const string DEFAULT_TITLE = "OCR 미매핑 상품 처리";
        private const string DEFAULT_GUIDE1 = "환경설정의 [전표등록시 매핑된 상품만 처리]가 해제되어 있습니다. 여기서 매핑하지 않은 품목은 상품코드 1 임의상품으로 등록됩니다.";
        private const string DEFAULT_GUIDE2 = "매핑 상품명 셀에 검색할 상품명을 입력하고 Enter를 누르거나, 상품선택 버튼 또는 행을 더블클릭하면 상품검색창이 열립니다. 같은 OCR 상품명과 규격은 한 번 선택하면 함께 적용됩니다.";
        /// <summary>
        /// Shared with the caller by reference and edited in place. Product mode reads ocr_pname,
        /// ocr_pnorm, the connect_* columns, map_state and _product_row. Customer mode reads
        /// ccode_inner, is_valid, ocr_midx and the customer columns.
        /// </summary>
        private readonly DataTable m_mappingTable;
        /// <summary>
        /// In product mode this chooses the guide text and the state label written when a mapping
        /// is cleared. The customer constructor forces it to true, and no customer path reads it.
        /// </summary>
        private readonly bool m_mappedProductsOnly;
        private readonly OCRUnmappedProductMapWindow.ProductSelectHandler m_productSelectHandler;
        private readonly OCRUnmappedProductMapWindow.CustomerSelectHandler m_customerSelectHandler;
        private readonly OCRUnmappedProductMapWindow.CustomerImageHandler m_customerImageHandler;
        /// <summary>
        /// Passed to the customer handler and used to pick the buy or sell wording. The product
        /// constructor sets it to true, but product paths never read it.
        /// </summary>
        private readonly bool m_isCustomerBuyMode;
        /// <summary>
        /// Fixed at construction; nearly every handler branches on it.
        /// </summary>
        private readonly OCRUnmappedProductMapWindow.WindowMode m_windowMode;

        /// <summary>
        /// Asked to show the source image for the given row; it returns nothing, so this window
        /// changes no state afterwards.
        /// </summary>
        public delegate void CustomerImageHandler(Window ownerWindow, DataRow mappingRow);

        /// <summary>
        /// Must write the chosen customer into the row and return true. A false result leaves the
        /// row, the status and the focus untouched here.
        /// </summary>
        public delegate bool CustomerSelectHandler(Window ownerWindow, DataRow mappingRow, bool isBuyMode);

        /// <summary>
        /// Receives the prefilled search text as keyword. It must write connect_* and _product_row
        /// into the row and return true, and this window then copies those values to rows with the
        /// same OCR key.
        /// </summary>
        public delegate bool ProductSelectHandler(Window ownerWindow, DataRow mappingRow, string keyword);

        private enum WindowMode
        {
            Product = 0,
            Customer = 1,
        }

        /// <summary>
        /// Returns the same table instance given to the constructor, so edits made before the
        /// dialog was cancelled are still in it.
        /// </summary>
        public DataTable MappingTable
        {
            get { return this.m_mappingTable; }
        }

        /// <summary>
        /// Product mode. The customer handlers are null, so the customer-only actions do nothing.
        /// </summary>
        public OCRUnmappedProductMapWindow(DataTable mappingTable, bool mappedProductsOnly, OCRUnmappedProductMapWindow.ProductSelectHandler productSelectHandler)
        {
            this.InitializeComponent();
            this.m_mappingTable = mappingTable;
            this.m_mappedProductsOnly = mappedProductsOnly;
            this.m_productSelectHandler = productSelectHandler;
            this.m_customerSelectHandler = null;
            this.m_customerImageHandler = null;
            this.m_isCustomerBuyMode = true;
            m_windowMode = WindowMode.Product;
        }

        /// <summary>
        /// Customer mode. The product handler is null, so product selection returns early.
        /// </summary>
        public OCRUnmappedProductMapWindow(DataTable mappingTable, bool isBuyMode,
                                           CustomerSelectHandler customerSelectHandler,
                                           CustomerImageHandler customerImageHandler)
        {
            this.InitializeComponent();
            this.m_mappingTable = mappingTable;
            this.m_mappedProductsOnly = true;
            this.m_productSelectHandler = null;
            this.m_customerSelectHandler = customerSelectHandler;
            this.m_customerImageHandler = customerImageHandler;
            this.m_isCustomerBuyMode = isBuyMode;
            m_windowMode = WindowMode.Customer;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding has to happen before FocusFirstRow, which maps list indexes to row handles.
            this.dataGrid1.ItemsSource = this.m_mappingTable;
            if (this.m_windowMode == WindowMode.Customer)
            {
                this.InitializeCustomerMode();
            }
            else
            {
                this.InitializeProductMode();
            }
            this.UpdateStatus();
            this.FocusFirstRow();
        }

        private void InitializeProductMode()
        {
            this.Title = DEFAULT_TITLE;
            this.Width = 900.0;
            this.Height = 580.0;
            this.MinWidth = 760.0;
            this.MinHeight = 440.0;
            this.txtTitle.Text = "미매핑 OCR 상품을 확인하고 실제 상품으로 연결합니다.";
            // A checked setting means unmapped items are left out of slip registration. Otherwise
            // DEFAULT_GUIDE1 warns that they fall back to product code 1.
            this.txtGuide.Text = this.m_mappedProductsOnly ? "환경설정의 [전표등록시 매핑된 상품만 처리]가 체크되어 있습니다. 여기서 매핑하지 않은 품목은 전표등록 대상에서 제외됩니다." : DEFAULT_GUIDE1;
            this.txtGuideSub.Text = DEFAULT_GUIDE2;
            this.btnSelectProduct.Margin = new Thickness(0);
            this.lblSelect.Content = "상품선택";
            this.imgSelect.Source = CreateImageSource("/Images/상품_32.png");
            this.lblContinue.Content = "매핑 저장 후 계속";
            this.SetProductColumnsVisible(true);
            this.SetCustomerColumnsVisible(false);
            // Editing is allowed so the user can type a search keyword into the connect_name cell.
            // Customer mode turns editing off.
            this.tableView1.AllowEditing = true;
        }

        private void InitializeCustomerMode()
        {
            var actionName = this.m_isCustomerBuyMode ? "매입" : "매출";
            this.Title = "OCR 거래처 일괄 선택 - " + actionName;
            this.Width = 1120.0;
            this.Height = 620.0;
            this.MinWidth = 900.0;
            this.MinHeight = 470.0;
            this.txtTitle.Text = "선택한 OCR 자료별 거래처를 확인하고 지정합니다.";
            this.txtGuide.Text = "OCR번호·구분·거래일자·OCR 거래처명을 확인한 뒤 각 자료에 사용할 " + actionName + " 거래처를 선택해 주세요.";
            this.txtGuideSub.Text = "기존 매핑은 OCR 거래처명이 정확히 일치할 때만 표시됩니다. 자료가 헷갈리면 각 행의 [보기] 버튼으로 원본 이미지를 확인하고, [거래처선택] 또는 행 더블클릭으로 거래처를 지정합니다.";
            this.btnSelectProduct.Margin = new Thickness(0);
            this.lblSelect.Content = "거래처선택";
            this.imgSelect.Source = CreateImageSource("/Images/거래처_32.png");
            this.lblContinue.Content = "선택 완료 후 계속";
            this.SetProductColumnsVisible(false);
            this.SetCustomerColumnsVisible(true);
            this.tableView1.AllowEditing = false;
        }

        /// <summary>
        /// Any exception while building the URI or image yields null, so the button shows no icon
        /// instead of the window failing to load.
        /// </summary>
        private static BitmapImage CreateImageSource(string uriText)
        {
            try
            {
                return new BitmapImage(new Uri(uriText, UriKind.Relative));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The two column groups are toggled together; each mode shows one group and hides the
        /// other.
        /// </summary>
        private void SetProductColumnsVisible(bool visible)
        {
            this.colProductOcrSeq.Visible = visible;
            this.colProductOcrName.Visible = visible;
            this.colProductOcrNorm.Visible = visible;
            this.col_connect_name.Visible = visible;
            this.colProductConnectNorm.Visible = visible;
            this.colProductMapState.Visible = visible;
        }

        private void SetCustomerColumnsVisible(bool visible)
        {
            this.colCustomerImage.Visible = visible;
            this.colCustomerSlipType.Visible = visible;
            this.colCustomerDealDate.Visible = visible;
            this.colCustomerOcrName.Visible = visible;
            this.colCustomerItemCount.Visible = visible;
            this.colCustomerCode.Visible = visible;
            this.colCustomerCompName.Visible = visible;
            this.colCustomerMapState.Visible = visible;
        }

        /// <summary>
        /// Same dispatch as a grid double-click: customer mode opens the customer lookup, and
        /// product mode opens the product lookup with the current keyword.
        /// </summary>
        private void btnSelectProduct_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_windowMode == WindowMode.Customer)
            {
                this.SelectCustomerForCurrentRow();
                return;
            }
            this.SelectProductForCurrentRow(this.GetCurrentSearchKeyword());
        }

        private void btnCustomerRowImage_Click(object sender, RoutedEventArgs e)
        {
            // Marks the routed click handled first, so it does not reach ancestor handlers even
            // when the method returns early.
            e.Handled = true;
            if (this.m_windowMode != WindowMode.Customer)
            {
                return;
            }
            var button = sender as FrameworkElement;
            // The button's Tag may hold a DataRow or a DataRowView. If it resolves to neither, the
            // focused row is used instead.
            var row = GetDataRowFromTag(button == null ? null : button.Tag);
            if (row == null)
            {
                row = this.GetFocusedRow();
            }
            if (row == null)
            {
                MessageBox.Show("이미지를 확인할 OCR 자료를 확인할 수 없습니다.", "OCR 거래처 선택");
                return;
            }
            if (this.m_customerImageHandler != null)
            {
                this.m_customerImageHandler(this, row);
            }
        }

        /// <summary>
        /// Accepts either a DataRow or a DataRowView; anything else, including null, yields null.
        /// </summary>
        private static DataRow GetDataRowFromTag(object tag)
        {
            var row = tag as DataRow;
            if (row != null)
            {
                return row;
            }
            var rowView = tag as DataRowView;
            if (rowView != null)
            {
                return rowView.Row;
            }
            return null;
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.m_windowMode == WindowMode.Customer)
            {
                this.SelectCustomerForCurrentRow();
                return;
            }
            this.SelectProductForCurrentRow(this.GetCurrentSearchKeyword());
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.m_windowMode != WindowMode.Product)
            {
                return;
            }
            // Only a bare Enter is intercepted; Enter with Shift or Ctrl keeps the grid's default
            // behaviour.
            if (e.Key != Key.Return || e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }
            if (this.dataGrid1.CurrentColumn == null || this.dataGrid1.CurrentColumn.FieldName != "connect_name")
            {
                return;
            }
            // Marking the key handled stops the grid from running its own Enter handling after the
            // lookup opens.
            e.Handled = true;
            this.SelectProductForCurrentRow(this.GetCurrentSearchKeyword());
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            var row = this.GetFocusedRow();
            if (row == null)
            {
                // The message text and caption follow the mode.
                MessageBox.Show(this.m_windowMode == WindowMode.Customer ? "선택을 해제할 OCR 자료를 선택해 주세요." : "선택을 해제할 OCR 품목을 선택해 주세요.", this.m_windowMode == WindowMode.Customer ? "OCR 거래처 선택" : "OCR 상품 매핑");
                return;
            }
            if (this.m_windowMode == WindowMode.Customer)
            {
                ClearCustomerRow(row);
            }
            else
            {
                // Product clearing affects every row that shares the OCR name and spec, mirroring
                // how a selection spreads. Customer clearing affects only the focused row.
                this.ClearSameOcrKey(row);
            }
            // The rows were changed directly in the table, so the grid is refreshed before the
            // counts are redrawn.
            this.dataGrid1.RefreshData();
            this.UpdateStatus();
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            // Only customer mode blocks closing while a row is unresolved; product mode continues
            // even with unmapped rows left.
            if (this.m_windowMode == WindowMode.Customer)
            {
                var firstUnresolvedRow = this.FindFirstUnresolvedCustomerRow();
                if (firstUnresolvedRow != null)
                {
                    // An ocr_midx that is null or unparseable shows as 0 in the message.
                    var ocrMidx = ToInt(firstUnresolvedRow["ocr_midx"], 0);
                    MessageBox.Show("거래처가 선택되지 않은 OCR 자료가 있습니다.\nOCR 번호 " + ocrMidx.ToString() + "의 거래처를 선택해 주세요.", "OCR 거래처 선택");
                    this.FocusCustomerRow(firstUnresolvedRow);
                    return;
                }
            }
            this.DialogResult = true;
            this.Close();
        }

        private void SelectProductForCurrentRow(string keyword)
        {
            var row = this.GetFocusedRow();
            if (row == null)
            {
                MessageBox.Show("상품을 매핑할 OCR 품목을 선택해 주세요.", "OCR 상품 매핑");
                return;
            }
            if (this.m_productSelectHandler == null)
            {
                return;
            }

            try
            {
                // The cell editor is closed before the lookup opens. The keyword was already read
                // from it when the caller evaluated its argument.
                if (this.tableView1 != null && this.tableView1.ActiveEditor != null)
                {
                    this.tableView1.HideEditor();
                }
            }
            catch
            {
                // 편집 상태를 닫지 못해도 선택창 호출은 계속 진행합니다.
            }

            // A null keyword is passed on as an empty string.
            if (!this.m_productSelectHandler(this, row, keyword ?? string.Empty))
            {
                int connectInnerCode;
                // 미매핑 상태에서 Enter나 선택창 진입만 한 행은 입력값으로 간주하지 않습니다.
                // 실제 상품이 선택된 행에서 취소한 경우에는 기존 선택을 유지합니다.
                if (!int.TryParse(Convert.ToString(row["connect_inner_code"]), out connectInnerCode) || connectInnerCode <= 1)
                {
                    // Example: the user types "milk" into an unmapped row and then cancels.
                    // connect_inner_code is 0, so the typed text is wiped rather than left looking
                    // like a mapped name.
                    row["connect_name"] = string.Empty;
                    this.dataGrid1.RefreshData();
                }
                return;
            }

            // The order matters: first copy the choice to rows with the same key, then refresh,
            // recount, and move focus, which skips rows mapped by that copy.
            this.ApplySelectionToSameOcrKey(row);
            this.dataGrid1.RefreshData();
            this.UpdateStatus();
            this.MoveFocusToNextUnmappedRow();
        }

        private void SelectCustomerForCurrentRow()
        {
            var row = this.GetFocusedRow();
            if (row == null)
            {
                MessageBox.Show("거래처를 지정할 OCR 자료를 선택해 주세요.", "OCR 거래처 선택");
                return;
            }
            if (this.m_customerSelectHandler == null)
            {
                return;
            }
            // The handler writes the customer into the row itself; a false result means nothing
            // was chosen.
            if (!this.m_customerSelectHandler(this, row, this.m_isCustomerBuyMode))
            {
                return;
            }
            this.dataGrid1.RefreshData();
            this.UpdateStatus();
            this.MoveFocusToNextUnresolvedCustomerRow();
        }

        /// <summary>
        /// Prefers the text in an open cell editor, trimmed; for example "  milk " becomes "milk".
        /// If that is empty, it falls back to the row's trimmed connect_name, and otherwise returns
        /// an empty string.
        /// </summary>
        private string GetCurrentSearchKeyword()
        {
            var keyword = string.Empty;
            try
            {
                if (this.tableView1 != null && this.tableView1.ActiveEditor != null)
                {
                    keyword = Convert.ToString(this.tableView1.ActiveEditor.EditValue).Trim();
                }
            }
            catch
            {
                // 포커스 이동 과정에서 편집값을 읽지 못하면 행의 기존 값을 사용합니다.
            }
            if (keyword != string.Empty)
            {
                return keyword;
            }

            var row = this.GetFocusedRow();
            // The column check keeps this from throwing when the table has no connect_name column.
            if (row != null && row.Table.Columns.Contains("connect_name"))
            {
                keyword = Convert.ToString(row["connect_name"]).Trim();
            }
            return keyword;
        }

        private DataRow GetFocusedRow()
        {
            // A null focused row or a non-DataRowView object yields null, and callers treat that
            // as "nothing selected".
            var rowView = this.dataGrid1.GetFocusedRow() as DataRowView;
            return rowView == null ? null : rowView.Row;
        }

        /// <summary>
        /// Rows match on exact string equality of both ocr_pname and ocr_pnorm, with DBNull reading
        /// as an empty string. The source row matches itself. Example: three rows with name "Milk"
        /// and spec "1L" all receive the same connect_* values and _product_row from one selection.
        /// </summary>
        private void ApplySelectionToSameOcrKey(DataRow sourceRow)
        {
            if (sourceRow == null || this.m_mappingTable == null)
            {
                return;
            }

            var sourceName = Convert.ToString(sourceRow["ocr_pname"]);
            var sourceNorm = Convert.ToString(sourceRow["ocr_pnorm"]);
            foreach (DataRow row in this.m_mappingTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (Convert.ToString(row["ocr_pname"]) != sourceName)
                {
                    continue;
                }
                if (Convert.ToString(row["ocr_pnorm"]) != sourceNorm)
                {
                    continue;
                }

                row["connect_inner_code"] = sourceRow["connect_inner_code"];
                row["connect_code"] = sourceRow["connect_code"];
                row["connect_name"] = sourceRow["connect_name"];
                row["connect_norm"] = sourceRow["connect_norm"];
                // Every matched row, the source included, gets the same waiting state, whatever
                // its previous label was.
                row["map_state"] = "매핑대기";
                row["_product_row"] = sourceRow["_product_row"];
            }
        }

        private void ClearSameOcrKey(DataRow sourceRow)
        {
            if (sourceRow == null || this.m_mappingTable == null)
            {
                return;
            }

            var sourceName = Convert.ToString(sourceRow["ocr_pname"]);
            var sourceNorm = Convert.ToString(sourceRow["ocr_pnorm"]);
            // The cleared label depends on the setting: either excluded from registration, or
            // registered as the fallback product.
            var clearState = this.m_mappedProductsOnly ? "미매핑(등록제외)" : "미매핑(임의상품)";
            foreach (DataRow row in this.m_mappingTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (Convert.ToString(row["ocr_pname"]) != sourceName)
                {
                    continue;
                }
                if (Convert.ToString(row["ocr_pnorm"]) != sourceNorm)
                {
                    continue;
                }

                // A code of 0 falls under the "<= 1" unmapped rule used by UpdateStatus and
                // MoveFocusToNextUnmappedRow.
                row["connect_inner_code"] = 0;
                row["connect_code"] = string.Empty;
                row["connect_name"] = string.Empty;
                row["connect_norm"] = string.Empty;
                row["map_state"] = clearState;
                row["_product_row"] = DBNull.Value;
            }
        }

        /// <summary>
        /// Resets the row so that FindFirstUnresolvedCustomerRow and UpdateStatus treat it as
        /// unresolved again: is_valid becomes false and ccode_inner becomes 0.
        /// </summary>
        private static void ClearCustomerRow(DataRow row)
        {
            if (row == null)
            {
                return;
            }
            row["ccode_inner"] = 0;
            row["ccode"] = string.Empty;
            row["comp_name"] = string.Empty;
            row["cust_biztype"] = -1;
            row["map_state"] = "미선택";
            row["is_valid"] = false;
        }

        /// <summary>
        /// Counts rows that are not deleted. Customer mode counts a row as resolved only when
        /// is_valid is true and ccode_inner is positive. Product mode counts a row as mapped when
        /// connect_inner_code parses above 1. Example: of 5 rows, 3 with code 57 and 2 with code 1
        /// give 5, 3 and 2.
        /// </summary>
        private void UpdateStatus()
        {
            if (this.m_windowMode == WindowMode.Customer)
            {
                var customerTotal = 0;
                var customerMapped = 0;
                if (this.m_mappingTable != null)
                {
                    foreach (DataRow row in this.m_mappingTable.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        customerTotal++;
                        // ToBool accepts "True"/"False" text or an integer, where any non-zero
                        // value is true.
                        if (ToBool(row["is_valid"], false) && ToInt(row["ccode_inner"], 0) > 0)
                        {
                            customerMapped++;
                        }
                    }
                }
                this.txtStatus.Text = "선택 OCR " + customerTotal.ToString() + "건 / 거래처 선택완료 " + customerMapped.ToString() + "건 / 남은 미선택 " + (customerTotal - customerMapped).ToString() + "건";
                return;
            }

            var total = 0;
            var mapped = 0;
            if (this.m_mappingTable != null)
            {
                foreach (DataRow row in this.m_mappingTable.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    total++;
                    int connectInnerCode;
                    // Code 1 is the fallback product, so it is not counted as mapped; DBNull fails
                    // to parse and is not counted either.
                    if (int.TryParse(Convert.ToString(row["connect_inner_code"]), out connectInnerCode) && connectInnerCode > 1)
                    {
                        mapped++;
                    }
                }
            }
            this.txtStatus.Text = "미매핑 " + total.ToString() + "건 / 이번에 매핑 " + mapped.ToString() + "건 / 남은 미매핑 " + (total - mapped).ToString() + "건";
        }

        private void FocusFirstRow()
        {
            if (this.m_mappingTable == null || this.m_mappingTable.Rows.Count == 0)
            {
                return;
            }
            // Customer mode starts at the first unresolved row, or at the top if every row is
            // resolved. Product mode always starts at the top.
            if (this.m_windowMode == WindowMode.Customer)
            {
                var firstUnresolvedRow = this.FindFirstUnresolvedCustomerRow();
                if (firstUnresolvedRow != null)
                {
                    this.FocusCustomerRow(firstUnresolvedRow);
                }
                else
                {
                    this.tableView1.FocusedRowHandle = 0;
                }
                this.dataGrid1.CurrentColumn = this.colCustomerCompName;
                return;
            }

            this.tableView1.FocusedRowHandle = 0;
            this.dataGrid1.CurrentColumn = this.col_connect_name;
        }

        /// <summary>
        /// Searches forward from the row after the focused one and wraps to the start. Example:
        /// with 5 rows and focus at index 3, pass 0 checks index 4 and pass 1 checks 0 through 3.
        /// If every row is mapped, focus stays where it is.
        /// </summary>
        private void MoveFocusToNextUnmappedRow()
        {
            if (this.m_mappingTable == null || this.m_mappingTable.Rows.Count == 0)
            {
                return;
            }
            var startIndex = this.dataGrid1.GetListIndexByRowHandle(this.tableView1.FocusedRowHandle) + 1;
            // A negative list index from the lookup clamps the start of the search to the first
            // row.
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            for (var pass = 0; pass < 2; pass++)
            {
                var from = pass == 0 ? startIndex : 0;
                var to = pass == 0 ? this.m_mappingTable.Rows.Count : startIndex;
                for (var i = from; i < to; i++)
                {
                    // Indexes table rows by grid list index, so this relies on the grid listing
                    // rows in table order.
                    var row = this.m_mappingTable.Rows[i];
                    int connectInnerCode;
                    if (int.TryParse(Convert.ToString(row["connect_inner_code"]), out connectInnerCode) && connectInnerCode > 1)
                    {
                        continue;
                    }
                    this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(i);
                    this.dataGrid1.CurrentColumn = this.col_connect_name;
                    return;
                }
            }
        }

        /// <summary>
        /// Scans the table in order and returns the first row that is not deleted and lacks a valid
        /// customer, or null when every row is resolved.
        /// </summary>
        private DataRow FindFirstUnresolvedCustomerRow()
        {
            if (this.m_mappingTable == null)
            {
                return null;
            }
            foreach (DataRow row in this.m_mappingTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (!ToBool(row["is_valid"], false) || ToInt(row["ccode_inner"], 0) <= 0)
                {
                    return row;
                }
            }
            return null;
        }

        private void FocusCustomerRow(DataRow targetRow)
        {
            if (targetRow == null || this.m_mappingTable == null)
            {
                return;
            }
            for (var i = 0; i < this.m_mappingTable.Rows.Count; i++)
            {
                // Rows are matched by reference, and the matching table index is then converted to
                // a grid row handle.
                if (object.ReferenceEquals(this.m_mappingTable.Rows[i], targetRow))
                {
                    this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(i);
                    this.dataGrid1.CurrentColumn = this.colCustomerCompName;
                    return;
                }
            }
        }

        /// <summary>
        /// Uses the same forward-then-wrap search as MoveFocusToNextUnmappedRow, with the customer
        /// resolution rule instead.
        /// </summary>
        private void MoveFocusToNextUnresolvedCustomerRow()
        {
            if (this.m_mappingTable == null || this.m_mappingTable.Rows.Count == 0)
            {
                return;
            }
            var currentListIndex = this.dataGrid1.GetListIndexByRowHandle(this.tableView1.FocusedRowHandle);
            var startIndex = currentListIndex + 1;
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            for (var pass = 0; pass < 2; pass++)
            {
                var from = pass == 0 ? startIndex : 0;
                var to = pass == 0 ? this.m_mappingTable.Rows.Count : startIndex;
                for (var i = from; i < to; i++)
                {
                    var row = this.m_mappingTable.Rows[i];
                    if (!ToBool(row["is_valid"], false) || ToInt(row["ccode_inner"], 0) <= 0)
                    {
                        this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(i);
                        this.dataGrid1.CurrentColumn = this.colCustomerCompName;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Parses the value's string form, so DBNull or "" returns the default, as does "12.5".
        /// </summary>
        private static int ToInt(object value, int defaultValue)
        {
            int parsed;
            return int.TryParse(Convert.ToString(value), out parsed) ? parsed : defaultValue;
        }

        /// <summary>
        /// Tries boolean text first, case-insensitively, and then integers: "true" gives true, "0"
        /// gives false, and "abc" or DBNull gives the default.
        /// </summary>
        private static bool ToBool(object value, bool defaultValue)
        {
            bool parsed;
            if (bool.TryParse(Convert.ToString(value), out parsed))
            {
                return parsed;
            }
            int number;
            if (int.TryParse(Convert.ToString(value), out number))
            {
                return number != 0;
            }
            return defaultValue;
        }
    }
}
