/*
 * Handles three OCR-slip jobs on a partial OCR management control: mapping OCR-read products that
 * lack a product code, registering one OCR record as a buy or sale slip, and deleting the slips
 * linked to selected OCR records. Mapping builds an in-memory table of unmapped detail lines, lets
 * the user pick products in a modal window, and saves every pick in one database transaction.
 * Registration resolves the date, storehouse and customer, checks that every product is mapped,
 * and then creates the slip. Deletion rereads the current link from the database. It removes each
 * slip detail together with its add-on links, deletes the empty master, and resets the OCR link,
 * all in one transaction per OCR record.
 */
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib.DB;


namespace J3Main
{
    public partial class OCRMapManageUC : MdiChildCommon
    {

        #region 상품 검색
        /// <summary>
        /// Returns true when nothing needs mapping or when the mappings were saved. Returns false
        /// when the user cancels the window or the save fails.
        /// </summary>
        private Boolean ShowUnmappedProductMapWindow(List<DataRow> selectedRows)
        {
            // The table has one row per OCR detail line that has no product code, taken only from
            // OCR records that are not yet linked to a slip.
            DataTable unmappedTable = CreateUnmappedProductMapTable(selectedRows);
            if (unmappedTable == null || unmappedTable.Rows.Count == 0)
            {
                return true;
            }

            // The window gets the mapping table, the register-mapped-only setting, and a callback.
            // The callback runs the product search for a single mapping row.
            OCRUnmappedProductMapWindow window = new OCRUnmappedProductMapWindow(
                unmappedTable,
                IsRegisterMappedProductsOnly(),
                new OCRUnmappedProductMapWindow.ProductSelectHandler(SelectProductForUnmappedMapWindow));
            window.Owner = Window.GetWindow(this);

            if (window.ShowDialog() != true)
            {
                return false;
            }

            // The window edits the same table rows in place, so MappingTable carries the picks
            // made through SelectProductForUnmappedMapWindow.
            return SaveUnmappedProductMappings(window.MappingTable);
        }

        /// <summary>
        /// Builds the grid source for the mapping window; an empty table (never null) comes back
        /// when selectedRows is null or nothing qualifies.
        /// </summary>
        private DataTable CreateUnmappedProductMapTable(List<DataRow> selectedRows)
        {
            DataTable table = new DataTable();

            table.Columns.Add("ocr_midx", typeof(int));
            table.Columns.Add("ocr_seq", typeof(int));
            table.Columns.Add("ocr_pname", typeof(string));
            table.Columns.Add("ocr_pnorm", typeof(string));

            table.Columns.Add("connect_inner_code", typeof(int));
            table.Columns.Add("connect_code", typeof(string));

            table.Columns.Add("connect_name", typeof(string));
            table.Columns.Add("connect_norm", typeof(string));

            table.Columns.Add("map_state", typeof(string));

            // These two columns hold live DataRow references as plain objects: the source OCR
            // detail row and the chosen product row. The save step reads them back instead of
            // querying again.
            table.Columns.Add("_source_ocr_row", typeof(object));
            table.Columns.Add("_product_row", typeof(object));

            if (selectedRows == null)
            {
                return table;
            }

            // The initial state text depends on the register-mapped-only setting, so the user can
            // see how an unpicked line will be treated.
            String unmappedState = IsRegisterMappedProductsOnly() ? "미매핑(등록제외)" : "미매핑(임의상품)";

            foreach (DataRow ocrRow in selectedRows)
            {
                if (ocrRow == null || ocrRow.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                // Records that are already linked to a slip (d_midx > 0) are skipped because their
                // products were already resolved at registration.
                if (ToInt(GetRowValue(ocrRow, "d_midx"), 0) > 0)
                {
                    continue;
                }

                int ocrMidx = ToInt(GetRowValue(ocrRow, "midx"), 0);
                if (ocrMidx <= 0)
                {
                    continue;
                }

                // Details are loaded fresh per OCR header, so a record selected twice in the list
                // would add its lines twice. The save step removes such duplicates by midx:seq.
                DataTable detailTable = GetOcrReadingRows(ocrMidx);
                if (detailTable == null)
                {
                    continue;
                }

                foreach (DataRow ocrDetailRow in detailTable.Rows)
                {
                    if (ocrDetailRow.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    // Only lines without a product code (pcode <= 0) need mapping. Lines that are
                    // already mapped never reach the window.
                    int existingPcode = GetRowInt(ocrDetailRow, "pcode");
                    if (existingPcode > 0)
                    {
                        continue;
                    }

                    DataRow row = table.NewRow();
                    row["ocr_midx"] = ocrMidx;
                    row["ocr_seq"] = GetRowInt(ocrDetailRow, "ocr_seq");
                    row["ocr_pname"] = GetDataRowValue(ocrDetailRow, "ocr_pname");
                    row["ocr_pnorm"] = GetDataRowValue(ocrDetailRow, "ocr_pnorm");

                    // The connect columns start as 0 or empty. An inner code of 0 is what the save
                    // step treats as "no product chosen".
                    row["connect_inner_code"] = 0;
                    row["connect_code"] = String.Empty;
                    row["connect_name"] = String.Empty;
                    row["connect_norm"] = String.Empty;
                    row["map_state"] = unmappedState;
                    row["_source_ocr_row"] = ocrDetailRow;
                    row["_product_row"] = DBNull.Value;

                    table.Rows.Add(row);
                }
            }

            return table;
        }

        /// <summary>
        /// Callback for the mapping window. It returns true only after it has filled mappingRow
        /// with a valid product. Every rejection leaves the row unchanged and returns false.
        /// </summary>
        private Boolean SelectProductForUnmappedMapWindow(Window ownerWindow, DataRow mappingRow, string keyword)
        {
            if (mappingRow == null)
            {
                return false;
            }

            // A null keyword becomes an empty search, and the keyword is trimmed before the find
            // window opens.
            DataRow productRow = ShowProductFindWindow((keyword ?? String.Empty).Trim(), ownerWindow);
            if (productRow == null)
            {
                return false;
            }

            // The search result is enriched first so that its internal code can be read.
            productRow = GetProductRowWithFullInfo(productRow);

            int productCode = GetProductCode(productRow);
            // Product code 1 is refused with an explanation. Such lines are left unpicked so the
            // configured fallback handles them, which matches the save step skipping codes <= 1.
            if (productCode == 1)
            {
                MessageBox.Show(
                    "임의상품(상품코드 1)은 상품 매핑자료로 저장할 수 없습니다.\n" +
                    "상품을 선택하지 않은 상태로 두면 환경설정에 따라 등록제외 또는 임의상품으로 처리됩니다.",
                    "OCR 상품 매핑");
                return false;
            }

            if (productCode <= 0)
            {
                MessageBox.Show("선택한 상품의 내부 상품코드를 확인할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            // The product is loaded again by code for the current business site. The row stored in
            // _product_row is this reloaded row, not the search result.
            productRow = GetProductRowForOcr(productCode);
            if (productRow == null)
            {
                MessageBox.Show("선택한 상품의 현재 사업장 상품상세 자료를 확인할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            string productMapCode = GetProductMapCode(productRow).Trim();
            string productName = GetProductName(productRow).Trim();
            string productNorm = GetProductNorm(productRow).Trim();

            // A product with an empty code1 cannot be saved as a mapping, so it is rejected even
            // though its internal code is valid.
            if (productMapCode == String.Empty)
            {
                MessageBox.Show("선택한 상품의 상품코드(code1)를 확인할 수 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            mappingRow["connect_inner_code"] = productCode;
            mappingRow["connect_code"] = productMapCode;
            mappingRow["connect_name"] = productName;
            mappingRow["connect_norm"] = productNorm;
            // The state changes to a waiting marker. The row is actually written only when
            // SaveUnmappedProductMappings runs after the window is confirmed.
            mappingRow["map_state"] = "매핑대기";
            mappingRow["_product_row"] = productRow;

            return true;
        }

        /// <summary>
        /// Writes all picked mappings inside one transaction. Any error rolls back every row
        /// written so far, shows the message and returns false. An empty or null table counts as
        /// success.
        /// </summary>
        private Boolean SaveUnmappedProductMappings(DataTable mappingTable)
        {
            if (mappingTable == null || mappingTable.Rows.Count == 0)
            {
                return true;
            }

            int savedCount = 0;
            // Keys look like "15:3" (OCR midx 15, seq 3). HashSet.Add returns false on a repeat,
            // so each OCR detail line is updated at most once.
            HashSet<string> savedKeys = new HashSet<string>();

            try
            {
                GVar.Db.ExecuteNonQuery("START TRANSACTION");

                foreach (DataRow mappingRow in mappingTable.Rows)
                {
                    if (mappingRow.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }

                    int connectInnerCode = ToInt(GetDataRowValue(mappingRow, "connect_inner_code"), 0);

                    // 상품 선택을 하지 않았거나 1번 임의상품은 저장하지 않는다.
                    if (connectInnerCode <= 1)
                    {
                        // Unpicked rows (0) and product code 1 are skipped silently. They are not
                        // errors.
                        continue;
                    }

                    DataRow ocrRow = null;
                    DataRow productRow = null;

                    object sourceOcrRowObject = mappingRow["_source_ocr_row"];
                    if (sourceOcrRowObject != null && sourceOcrRowObject != DBNull.Value)
                    {
                        ocrRow = sourceOcrRowObject as DataRow;
                    }

                    object productRowObject = mappingRow["_product_row"];
                    if (productRowObject != null && productRowObject != DBNull.Value)
                    {
                        productRow = productRowObject as DataRow;
                    }

                    int ocrMidx = ToInt(GetDataRowValue(mappingRow, "ocr_midx"), 0);
                    int ocrSeq = ToInt(GetDataRowValue(mappingRow, "ocr_seq"), 0);

                    // A picked row without its source references or positive keys aborts the whole
                    // batch through the catch block, which rolls back earlier updates.
                    if (ocrMidx <= 0 || ocrSeq <= 0 || ocrRow == null || productRow == null)
                    {
                        throw new Exception("상품 매핑 저장에 필요한 OCR 품목정보를 확인할 수 없습니다.");
                    }

                    string savedKey = ocrMidx.ToString() + ":" + ocrSeq.ToString();
                    if (savedKeys.Add(savedKey))
                    {
                        UpdateOcrProductMapping(ocrMidx, ocrSeq, ocrRow, productRow);
                        savedCount++;
                    }
                }

                GVar.Db.ExecuteNonQuery("COMMIT");
            }
            catch (Exception ex)
            {
                try
                {
                    GVar.Db.ExecuteNonQuery("ROLLBACK");
                }
                catch
                {
                    // 롤백 실패는 원본 오류를 우선 표시한다.
                }

                MessageBox.Show(
                    "OCR 상품 매핑 저장 중 오류가 발생했습니다.\n\n" + ex.Message,
                    Properties.Resources.Str01055);
                return false;
            }

            // The float message appears only when something was written. Returning true with zero
            // saved is still success.
            if (savedCount > 0)
            {
                FloatMsg.Show("미매핑 OCR 상품 " + savedCount.ToString() + "건을 상품 매핑자료에 저장했습니다.", this, false, 1000);
            }

            return true;
        }

        #endregion




        #region 전표등록

        /// <summary>
        /// OCR 연결전표 등록 시 적용할 날짜구분/날짜/입고창고를 선택한다.
        /// 취소 시 null 을 반환한다.
        /// </summary>
        private OcrSlipRegisterOptions ShowOcrSlipRegisterOptionDialog(BizMode bizMode, List<DataRow> selectedRows)
        {
            // Falls back to today when there are no selected rows.
            DateTime defaultDate = DateTime.Today.Date;

            if (selectedRows != null)
            {
                // The loop breaks after the first row, so only the first selected row's dealdate
                // sets the dialog default. An unparsable value gives today.
                foreach (DataRow row in selectedRows)
                {
                    defaultDate = ParseDateOrDefault(GetRowValue(row, "dealdate"), DateTime.Today);
                    break;
                }
            }

            OCRSlipRegisterOptionDialog dialog = new OCRSlipRegisterOptionDialog(bizMode, defaultDate);
            dialog.Owner = Window.GetWindow(this);

            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            OcrSlipRegisterOptions options = new OcrSlipRegisterOptions();
            options.DateType = dialog.ResultDateType;
            // Only the date part is kept, so later comparisons and formatting do not carry a time
            // of day.
            options.DealDate = dialog.ResultDate.Date;
            options.StorehouseCode = dialog.ResultStorehouseCode;

            return options;
        }

        /// <summary>
        /// 개별 등록 시 적용할 전표날짜를 결정한다.
        /// - 주문일기준: OCR 일자(ocr_m.dealdate), 없으면 화면에서 선택한 날짜
        /// - 주문일/선택일: 화면에서 선택한 날짜
        /// </summary>
        private DateTime GetOcrRegisterDealDate(DataRow row, OcrSlipRegisterOptions registerOptions, int ocrMidx)
        {
            // With no options (no dialog was shown), the row's own dealdate is used, falling back
            // to today.
            if (registerOptions == null)
            {
                return ParseDateOrDefault(GetRowValue(row, "dealdate"), DateTime.Today).Date;
            }

            // DateType 1 tries three sources in order. For example, when the grid dealdate is
            // blank, the date is read from ocr_m; when that is also empty, the dialog date is
            // used.
            if (registerOptions.DateType == 1)
            {
                DateTime ocrDealDate = ParseDateOrDefault(GetRowValue(row, "dealdate"), DateTime.MinValue);
                if (ocrDealDate != DateTime.MinValue)
                {
                    return ocrDealDate.Date;
                }

                // registerOptions.DealDate is passed as the default, so a missing or unparsable
                // database value falls back to the chosen date.
                return GetOcrMasterDealDateFromDb(ocrMidx, registerOptions.DealDate).Date;
            }

            return registerOptions.DealDate.Date;
        }

        /// <summary>
        /// Reads the header date as yyyy-mm-dd text. A non-positive midx skips the query and
        /// returns the default date.
        /// </summary>
        private DateTime GetOcrMasterDealDateFromDb(int ocrMidx, DateTime defaultValue)
        {
            if (ocrMidx <= 0)
            {
                return defaultValue.Date;
            }

            string query = string.Format(
                "SELECT DATE_FORMAT(dealdate, '%Y-%m-%d') FROM ocr_m WHERE midx = {0}",
                ocrMidx);

            string valueText = GVar.Db.ExecuteScalar(query, false);
            return ParseDateOrDefault(valueText, defaultValue).Date;
        }

        /// <summary>
        /// 개별 등록 시 적용할 입고창고를 결정한다.
        /// 선택창고가 있으면 선택창고를 사용하고, 값이 0이면 로그인 시점 창고를 기본값으로 본다.
        /// </summary>
        private int GetOcrRegisterStorehouseCode(OcrSlipRegisterOptions registerOptions)
        {
            if (registerOptions != null && registerOptions.StorehouseCode > 0)
            {
                return registerOptions.StorehouseCode;
            }

            return GVar.LoginUser.StoreHouseCode;
        }

        /// <summary>
        /// Registers one OCR record and reports the outcome. Exactly one of Failed,
        /// AlreadyRegistered (returned early without Success) or Success ends up set. Steps run in
        /// a fixed order: validate, check type, check existing link, resolve customer, check
        /// product mapping, create.
        /// </summary>
        private OcrRegisterResult RegisterSingleOcrToSlip(
            DataRow row,
            BizMode bizMode,
            OcrSlipRegisterOptions registerOptions,
            Boolean openRegisteredIfAlready,
            Boolean showCompleteMessage,
            Dictionary<int, OcrPendingCustomerSelection> pendingCustomers)
        {
            OcrRegisterResult result = new OcrRegisterResult();

            if (row == null)
            {
                result.Failed = true;
                return result;
            }

            int ocrMidx = ToInt(GetRowValue(row, "midx"), 0);
            int existingMidx = ToInt(GetRowValue(row, "d_midx"), 0);

            // The raw grid dealdate is kept for opening an already registered slip.
            // result.DealDateText uses the computed register date instead.
            string dealDateText = GetRowValue(row, "dealdate");
            DateTime registerDealDate = GetOcrRegisterDealDate(row, registerOptions, ocrMidx);
            int registerStorehouseCode = GetOcrRegisterStorehouseCode(registerOptions);

            int customerInnerCode = GetOcrMasterCustomerInnerCode(row);
            string compName = GetRowValue(row, "comp_name");

            // Result fields are filled before validation so that callers can report which record
            // and customer a failure belongs to.
            result.OcrMidx = ocrMidx;
            result.ExistingMidx = existingMidx;
            result.CustomerCode = customerInnerCode;
            result.DealDateText = registerDealDate.ToString("yyyy-MM-dd");
            result.CompName = compName;

            if (ocrMidx <= 0)
            {
                MessageBox.Show("OCR 번호를 확인할 수 없습니다.", Properties.Resources.Str01055);
                result.Failed = true;
                return result;
            }

            // OCR 헤더에 저장된 매입/매출 구분이 버튼과 맞지 않으면 전체 등록을 중단한다.
            if (!EnsureOcrSlipTypeMatchesButton(row, bizMode))
            {
                result.Failed = true;
                return result;
            }

            // An existing link is never registered again. The user may only open the linked slip,
            // and the result carries neither Success nor Failed.
            if (existingMidx > 0)
            {
                result.AlreadyRegistered = true;

                if (openRegisteredIfAlready)
                {
                    MessageBoxResult regResult = MsgBox.ShowYesNo(
                        "이미 전표로 등록된 OCR 자료입니다. 등록된 전표를 여시겠습니까?",
                        "OCR 전표등록",
                        false);

                    if (regResult == MessageBoxResult.Yes)
                    {
                        OpenRegisteredSlip(
                            existingMidx.ToString(),
                            GetRowValue(row, "slip_type_code"),
                            dealDateText,
                            customerInnerCode.ToString(),
                            compName);
                    }
                }

                return result;
            }

            // A customer chosen earlier for this OCR midx (keyed by midx) takes priority, so the
            // customer prompt is not shown again during a batch.
            OcrPendingCustomerSelection pendingSelection = null;
            if (pendingCustomers != null)
            {
                pendingCustomers.TryGetValue(ocrMidx, out pendingSelection);
            }

            if (pendingSelection != null)
            {
                customerInnerCode = pendingSelection.CustomerCode;
                compName = pendingSelection.CompName;
            }
            else
            {
                // The customer code and name are passed by ref and may be replaced by the mapping
                // step. A false return stops registration of this record.
                if (!EnsureOcrCustomerMapped(ocrMidx, bizMode, ref customerInnerCode, ref compName))
                {
                    result.Failed = true;
                    return result;
                }
            }

            result.CustomerCode = customerInnerCode;
            result.CompName = compName;

            // Runs after the customer is known because product mapping receives the customer code.
            if (!EnsureOcrProductsMapped(ocrMidx, bizMode, customerInnerCode))
            {
                result.Failed = true;
                return result;
            }

            int createdMidx = RegisterOcrReadingToSlip(
                ocrMidx,
                bizMode,
                customerInnerCode,
                compName,
                registerDealDate,
                registerStorehouseCode,
                showCompleteMessage);

            // A non-positive midx from the slip creator counts as failure. A positive one is the
            // new slip's midx.
            if (createdMidx <= 0)
            {
                result.Failed = true;
                return result;
            }

            result.CreatedMidx = createdMidx;
            result.Success = true;

            return result;
        }

        #endregion

        #region 전표 삭제

        /// <summary>
        /// Deletes the slips linked to the selected OCR records and reports counts. It works only
        /// on the third tab (index 2) and only after a delete-permission check and a user
        /// confirmation.
        /// </summary>
        private void DeleteSelectedRegisteredSlips()
        {
            if (myTabCtrl.SelectedIndex != 2)
            {
                MessageBox.Show("전표등록 탭에서 사용할 수 있습니다.", Properties.Resources.Str01055);
                return;
            }

            if (!GVar.Auth.CheckAuth(
                    GetType().Name,
                    DbObject.AuthorityType.DEL,
                    false,
                    true,
                    true))
            {
                return;
            }

            List<DataRow> selectedRows = GetSelectedOcrMasterRows();
            if (selectedRows.Count == 0)
            {
                MessageBox.Show("삭제할 OCR 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            // This count uses the grid values and only drives the prompt. Each row is checked
            // again against the database during deletion.
            int registeredCount = 0;

            foreach (DataRow row in selectedRows)
            {
                if (ToInt(GetRowValue(row, "d_midx"), 0) > 0)
                {
                    registeredCount++;
                }
            }

            if (registeredCount <= 0)
            {
                FloatMsg.Show("선택한 OCR 자료 중 연결된 전표가 없습니다.", this, false, 1000);
                return;
            }

            StringBuilder confirmMsg = new StringBuilder();
            confirmMsg.AppendLine(string.Format("선택한 OCR 자료 중 연결된 전표 {0}건을 삭제합니다.", registeredCount));
            confirmMsg.AppendLine("전표 마스터/상세가 삭제되고 OCR 자료는 전표 연결 전 상태로 되돌아갑니다.");
            confirmMsg.AppendLine();
            confirmMsg.AppendLine("계속 진행하시겠습니까?");

            MessageBoxResult confirmRegister = MsgBox.ShowYesNo(
                confirmMsg.ToString(),
                "OCR 연결전표 삭제",
                false);

            if (confirmRegister != MessageBoxResult.Yes)
            {
                return;
            }

            int successCount = 0;
            int notRegisteredCount = 0;
            int failCount = 0;
            int lastOcrMidx = 0;

            this.Cursor = Cursors.Wait;

            try
            {
                // Every selected row is processed, including rows that look unlinked. Each row
                // uses its own transaction, so some rows can succeed while others fail.
                foreach (DataRow row in selectedRows)
                {
                    // Failures inside this call have already shown their own error dialog, so the
                    // summary only counts them.
                    OcrDeleteResult result = DeleteConnectedSlipAndResetOcr(row);
                    if (result == null)
                    {
                        failCount++;
                        continue;
                    }

                    if (result.OcrMidx > 0)
                    {
                        lastOcrMidx = result.OcrMidx;
                    }

                    if (result.Success)
                    {
                        successCount++;
                    }
                    else if (result.NotRegistered)
                    {
                        notRegisteredCount++;
                    }
                    else
                    {
                        failCount++;
                    }
                }
            }
            finally
            {
                // The wait cursor is restored in finally, so an unexpected exception in the loop
                // still resets it.
                this.Cursor = Cursors.Arrow;
            }

            // 전표 삭제/OCR 초기화는 DB에 반영된 상태를 바로 다시 조회하여 필터 목록을 갱신한다.
            RefreshSheet_OcrSlip();

            // Selection returns to the last OCR record that was processed, after the list is
            // reloaded.
            if (lastOcrMidx > 0)
            {
                SelectOcrMasterRow(lastOcrMidx);
            }

            StringBuilder resultMsg = new StringBuilder();
            resultMsg.AppendLine("OCR 연결전표 삭제 처리가 완료되었습니다.");
            resultMsg.AppendLine(string.Format("삭제완료: {0}건", successCount));
            if (notRegisteredCount > 0)
            {
                resultMsg.AppendLine(string.Format("연결전표 없음: {0}건", notRegisteredCount));
            }
            if (failCount > 0)
            {
                resultMsg.AppendLine(string.Format("삭제실패: {0}건", failCount));
            }

            MsgBox.ShowInformation(resultMsg.ToString(), "");
        }

        /// <summary>
        /// Deletes one linked slip and resets the OCR link. Returns NotRegistered when the database
        /// no longer shows a link, and Failed on any error after the rollback.
        /// </summary>
        private OcrDeleteResult DeleteConnectedSlipAndResetOcr(DataRow row)
        {
            OcrDeleteResult result = new OcrDeleteResult();

            if (row == null)
            {
                result.Failed = true;
                return result;
            }

            int ocrMidx = ToInt(GetRowValue(row, "midx"), 0);
            int linkedMidx = ToInt(GetRowValue(row, "d_midx"), 0);
            string slipTypeCode = GetRowValue(row, "slip_type_code");

            result.OcrMidx = ocrMidx;
            result.LinkedMidx = linkedMidx;

            if (ocrMidx <= 0)
            {
                result.Failed = true;
                return result;
            }

            // The link is reread from ocr_m, not taken from the grid, so a slip unlinked elsewhere
            // is reported as not registered instead of being deleted twice.
            int currentLinkedMidx = GetCurrentOcrLinkedSlipMidx(ocrMidx);
            if (currentLinkedMidx <= 0)
            {
                result.NotRegistered = true;
                return result;
            }

            linkedMidx = currentLinkedMidx;
            result.LinkedMidx = linkedMidx;

            // The slip type code chooses the buy_* or sale_* tables. Any mode other than BUY uses
            // the sale tables.
            BizMode bizMode = GetBizModeBySlipType(slipTypeCode);
            string mstTableName = (bizMode == BizMode.BUY ? "buy_m" : "sale_m");
            string detTableName = (bizMode == BizMode.BUY ? "buy_d" : "sale_d");

            DbObject.SaleMstTable slipMstTable = new DbObject.SaleMstTable(GVar.Db, bizMode);
            DbObject.SaleDetTable slipDetTable = new DbObject.SaleDetTable(GVar.Db, bizMode);

            try
            {
                GVar.Db.ExecuteNonQuery("START TRANSACTION");

                // The master row is read before any detail is deleted so that the delete log can
                // record it.
                DataRow slipMstRow = GetSlipMasterRowForDelete(mstTableName, linkedMidx);
                DataTable slipDetRows = GetSlipDetailRowsForDelete(detTableName, linkedMidx);

                if (slipDetRows != null)
                {
                    foreach (DataRow slipDetRow in slipDetRows.Rows)
                    {
                        int slipSeq = GetRowInt(slipDetRow, "seq");
                        if (slipSeq <= 0)
                        {
                            continue;
                        }

                        // The animal trace link is removed before the validity check and the row
                        // delete. If it throws, the transaction rolls back.
                        DeleteAnimalTraceLinkForSlipDetail(bizMode, linkedMidx, slipSeq, slipDetRow);

                        // A failed validity check aborts the whole slip with the table's own
                        // message, or with a generic message when that one is empty.
                        if (!slipDetTable.IsValidDelete(linkedMidx.ToString(), slipSeq.ToString(), 0))
                        {
                            string errMsg = slipDetTable.LastInvalidErrMessage;
                            if (string.IsNullOrEmpty(errMsg))
                            {
                                errMsg = "전표 상세 삭제 유효성 검사 실패";
                            }

                            throw new Exception(errMsg);
                        }

                        if (!slipDetTable.DeleteRow(linkedMidx.ToString(), slipSeq.ToString(), true))
                        {
                            throw new Exception("전표 상세 삭제 실패");
                        }

                        // A failure to write the delete log is ignored, so logging never blocks
                        // the delete.
                        try { slipDetTable.WriteDeletedLog(slipMstRow, slipDetRow, false, DataInputPath.BASIC); } catch { }

                        int detailSlipType = GetRowInt(slipDetRow, "slip_type");
                        // The serial and stock-raising links are cleared after the detail row is
                        // gone, inside the same transaction.
                        DeleteSerialLinkForSlipDetail(bizMode, linkedMidx, slipSeq, detailSlipType);
                        DeleteStockRaisingLinkForSlipDetail(bizMode, linkedMidx, slipSeq);
                    }
                }

                // Details are counted again so that lines skipped for a non-positive seq, or left
                // behind by the delete, block the master delete and the OCR reset.
                int remainDetailCount = GetSlipDetailCount(detTableName, linkedMidx);

                if (remainDetailCount <= 0)
                {
                    ClearDealListNoForOcrDelete(linkedMidx, bizMode, ocrMidx);

                    // The master is deleted only if it still exists. A missing master is not an
                    // error.
                    if (IsSlipMasterExists(mstTableName, linkedMidx))
                    {
                        bool deleted = slipMstTable.DeleteEmptyMaster(linkedMidx);

                        if (!deleted)
                        {
                            throw new Exception("빈 전표 마스터 삭제 실패");
                        }
                    }
                }
                else
                {
                    // Throwing here rolls back all detail deletes, so the slip and the OCR link
                    // stay unchanged.
                    throw new Exception("연결 전표에 삭제되지 않은 상세 내역이 남아 있어 OCR 연결을 초기화하지 않았습니다.");
                }

                GVar.Db.ExecuteNonQuery("COMMIT");
            }
            catch (Exception ex)
            {
                try
                {
                    GVar.Db.ExecuteNonQuery("ROLLBACK");
                }
                catch
                {
                    // 롤백 실패는 원본 오류를 우선 표시한다.
                }

                MsgBox.ShowError(
                    string.Format("OCR번호 {0} 연결전표 삭제 실패\n{1}", ocrMidx, ex.Message), "");

                result.Failed = true;
                return result;
            }

            result.Success = true;
            return result;
        }

        /// <summary>
        /// Returns the current d_midx for the header, with NULL mapped to 0. Any value ToInt cannot
        /// parse also gives 0.
        /// </summary>
        private int GetCurrentOcrLinkedSlipMidx(int ocrMidx)
        {
            if (ocrMidx <= 0)
            {
                return 0;
            }

            string query = string.Format("SELECT IFNULL(d_midx, 0) FROM ocr_m WHERE midx = {0}", ocrMidx);
            string value = GVar.Db.ExecuteScalar(query, false);

            return ToInt(value, 0);
        }

        /// <summary>
        /// Returns the first master row, or null when midx &lt;= 0 or nothing matches.
        /// </summary>
        private DataRow GetSlipMasterRowForDelete(string mstTableName, int midx)
        {
            if (midx <= 0)
            {
                return null;
            }

            string query = string.Format(
                "SELECT * FROM {0} WHERE midx = {1}",
                mstTableName,
                midx);

            DataTable dt = GVar.Db.GetDataTable(query);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// The details come back ordered by seq, so they are deleted from the lowest line up.
        /// </summary>
        private DataTable GetSlipDetailRowsForDelete(string detTableName, int midx)
        {
            if (midx <= 0)
            {
                return null;
            }

            string query = string.Format(
                "SELECT * FROM {0} WHERE midx = {1} ORDER BY seq",
                detTableName,
                midx);

            return GVar.Db.GetDataTable(query);
        }

        private bool IsSlipMasterExists(string mstTableName, int midx)
        {
            if (midx <= 0)
            {
                return false;
            }

            string query = string.Format(
                "SELECT COUNT(*) FROM {0} WHERE midx = {1}",
                mstTableName,
                midx);

            return ToInt(GVar.Db.ExecuteScalar(query, false), 0) > 0;
        }

        private int GetSlipDetailCount(string detTableName, int midx)
        {
            if (midx <= 0)
            {
                return 0;
            }

            string query = string.Format(
                "SELECT COUNT(*) FROM {0} WHERE midx = {1}",
                detTableName,
                midx);

            return ToInt(GVar.Db.ExecuteScalar(query, false), 0);
        }

        /// <summary>
        /// Clears the receive/pay deal reference, removes the PlayAuto sale link when that add-on
        /// is on, and finally resets the OCR link. It does nothing for a non-positive slip midx.
        /// </summary>
        private void ClearDealListNoForOcrDelete(int linkedMidx, BizMode bizMode, int ocrMidx)
        {
            if (linkedMidx <= 0)
            {
                return;
            }

            DbObject.RecvPayTable recvPayTable = new DbObject.RecvPayTable(GVar.Db);
            recvPayTable.ClearDealIdx(linkedMidx, bizMode);

            if (GVar.ConfigDB.AddonPlayAuto)
            {
                string tableNm = "playauto20_sale_m";

                // A setting of "0" selects playauto20_sale_m. Any other value selects
                // playauto_sale_m.
                if (GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
                {
                    tableNm = "playauto20_sale_m";
                }
                else
                {
                    tableNm = "playauto_sale_m";
                }

                string query = string.Empty;

                query = "DELETE FROM " + tableNm;
                query += " WHERE";
                query += " midx = " + linkedMidx.ToString();

                // The silent variant is used here.
                GVar.Db.ExecuteNonQuerySilent(query);
            }

            ResetOcrRegisterLink(ocrMidx, linkedMidx);
        }

        /// <summary>
        /// Both ids must be positive. The WHERE clause also requires s.d_midx to equal linkedMidx,
        /// so a header relinked to another slip is left alone.
        /// </summary>
        private void ResetOcrRegisterLink(int ocrMidx, int linkedMidx)
        {
            if (ocrMidx <= 0 || linkedMidx <= 0)
            {
                return;
            }

            // OCR 헤더/상세의 전표 연결 정보를 연결 전 상태로 되돌린다.
            string query = string.Empty;

            // The join updates the header and all its detail rows in one statement. Because it is
            // an inner join, a header with no ocr_d rows matches nothing and stays unchanged.
            query = "UPDATE ocr_m AS s";
            query += " INNER JOIN ocr_d AS sd ON s.midx = sd.midx";
            query += " SET";
            query += " s.d_midx = 0";
            query += " , s.slip_type = 3";
            query += " , s.ccode = 0";
            query += " , sd.d_midx = 0";
            // The column is probed each time. When ocr_seq exists, d_seq goes back to it unless it
            // is NULL, in which case the current d_seq is kept.
            if (TableColumnExists("ocr_d", "ocr_seq"))
            {
                query += " , sd.d_seq = IFNULL(sd.ocr_seq, sd.d_seq)";
            }
            query += " WHERE";
            query += string.Format(" s.midx = {0}", ocrMidx);
            query += string.Format(" AND s.d_midx = {0}", linkedMidx);

            GVar.Db.ExecuteNonQuery(query);
        }

        /// <summary>
        /// Removes the animal trace links of one slip detail when that add-on is on. The
        /// animal_type value chooses the table class. Types that are not listed do nothing, and a
        /// failed delete throws to roll back the slip delete.
        /// </summary>
        private void DeleteAnimalTraceLinkForSlipDetail(BizMode bizMode, int midx, int seq, DataRow detRow)
        {
            if (!GVar.ConfigDB.AddonAnimalTrace || detRow == null)
            {
                return;
            }

            int animalType = GetRowInt(detRow, "animal_type");
            string returnYn = GetDataRowValue(detRow, "return_yn");

            DbObject.AnimalTraceBuyTable traceBuyTable = new DbObject.AnimalTraceBuyTable(GVar.Db);
            DbObject.AnimalTradeBuyTable tradeBuyTable = new DbObject.AnimalTradeBuyTable(GVar.Db);
            DbObject.AnimalEggTradeBuyTable eggTradeBuyTable = new DbObject.AnimalEggTradeBuyTable(GVar.Db);

            // Only this branch passes return_yn to the delete call.
            if (animalType == 1 || animalType == 2 || animalType == 5 || animalType == 6)
            {
                if (!traceBuyTable.AnimalTrace_Delete(bizMode, midx.ToString(), seq.ToString(), returnYn))
                {
                    throw new Exception("축산물이력제 자료 삭제 실패");
                }
            }
            else if (animalType == 3)
            {
                if (!tradeBuyTable.AnimalTrace_Delete(bizMode, midx.ToString(), seq.ToString()))
                {
                    throw new Exception("축산물이력제 닭 자료 삭제 실패");
                }
            }
            else if (animalType == 4)
            {
                if (!eggTradeBuyTable.AnimalTrace_Delete(bizMode, midx.ToString(), seq.ToString()))
                {
                    throw new Exception("축산물이력제 계란 자료 삭제 실패");
                }
            }
        }

        /// <summary>
        /// Unlinks the serial numbers tied to one slip detail. It is skipped when the serial add-on
        /// is off or the detail's slip type has no serial mapping (GetSerialSlipType returns 0).
        /// </summary>
        private void DeleteSerialLinkForSlipDetail(BizMode bizMode, int midx, int seq, int detailSlipType)
        {
            if (!GVar.ConfigDB.AddonSerialManager)
            {
                return;
            }

            int slipType = GetSerialSlipType(bizMode, detailSlipType);
            if (slipType <= 0)
            {
                return;
            }

            string query = string.Empty;

            query = "SELECT sm.serialno, sd.midx, sd.seq FROM serial_m AS sm";
            query += " INNER JOIN serial_d AS sd ON sm.midx = sd.midx";
            query += " WHERE";
            query += string.Format(
                " sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}",
                midx,
                seq,
                slipType);

            DataTable serialDt = GVar.Db.GetDataTable(query);
            if (serialDt == null || serialDt.Rows.Count <= 0)
            {
                return;
            }

            List<string> serialMList = new List<string>();
            string invalidSerialMidx = string.Empty;

            // Each serial's newest serial_d entry (highest seq) must have this slip type.
            // Otherwise a later transaction used the serial, and the delete is refused.
            foreach (DataRow serialRow in serialDt.Rows)
            {
                query = string.Format("SELECT d.slip_type FROM serial_d AS d WHERE d.midx = {0} ORDER BY d.seq DESC LIMIT 1", serialRow["midx"]);
                string tempType = GVar.Db.ExecuteScalar(query, false);

                if (ToInt(tempType, 0) != slipType)
                {
                    invalidSerialMidx = invalidSerialMidx + serialRow["serialno"].ToString() + ", ";
                }
            }

            if (!string.IsNullOrEmpty(invalidSerialMidx))
            {
                // Substring drops the trailing ", ". For example, "A1, B2, " becomes "A1, B2".
                throw new Exception("수정할 수 없는 시리얼 내역이 포함되어 있습니다. 시리얼번호 : " + invalidSerialMidx.Substring(0, invalidSerialMidx.Length - 2));
            }

            foreach (DataRow serialRow in serialDt.Rows)
            {
                // For buy slips, the serial masters are only collected here and removed together
                // after the loop.
                if (bizMode == BizMode.BUY)
                {
                    serialMList.Add(serialRow["midx"].ToString());
                }
                else
                {
                    query = string.Format("DELETE FROM serial_d WHERE midx = {0} AND seq = {1}", serialRow["midx"], serialRow["seq"]);
                    GVar.Db.ExecuteNonQuery(query);

                    // With the serial stock setting at "1", the master stays and out_yn is set
                    // back to 0. Otherwise the master is deleted once it has no serial_d rows
                    // left.
                    if (GVar.ConfigDB.GetValue("시리얼_재고관리", "0").ToString() == "1")
                    {
                        query = string.Format("UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {0}", serialRow["midx"]);
                        GVar.Db.ExecuteNonQuery(query);
                    }
                    else
                    {
                        if (ToInt(GVar.Db.ExecuteScalar(string.Format("SELECT COUNT(*) FROM serial_d AS d WHERE midx = {0}", serialRow["midx"]), false), 0) < 1)
                        {
                            query = string.Format("DELETE FROM serial_m WHERE midx = {0}", serialRow["midx"]);
                            GVar.Db.ExecuteNonQuery(query);
                        }
                        else
                        {
                            query = string.Format("UPDATE serial_m AS s SET s.out_yn = 0 WHERE s.midx = {0}", serialRow["midx"]);
                            GVar.Db.ExecuteNonQuery(query);
                        }
                    }
                }
            }

            if (bizMode == BizMode.BUY)
            {
                if (serialMList.Count > 0)
                {
                    // One IN statement deletes all collected serial masters. This branch does not
                    // delete serial_d rows itself.
                    query = "DELETE FROM serial_m WHERE midx IN (" + string.Join(",", serialMList) + ")";
                    GVar.Db.ExecuteNonQuery(query);
                }
            }
        }

        /// <summary>
        /// Only detail slip types 0 and 10 map to a serial slip type. Any other value returns 0,
        /// which makes the caller skip serial handling.
        /// </summary>
        private int GetSerialSlipType(BizMode bizMode, int detailSlipType)
        {
            // 매입 일반상품=2, 매입 재고조정상품=15, 매출 일반상품=12, 매출 재고조정상품=5
            if (bizMode == BizMode.BUY)
            {
                if (detailSlipType == 0)
                {
                    return 2;
                }
                else if (detailSlipType == 10)
                {
                    return 15;
                }
            }
            else
            {
                if (detailSlipType == 0)
                {
                    return 12;
                }
                else if (detailSlipType == 10)
                {
                    return 5;
                }
            }

            return 0;
        }

        /// <summary>
        /// Removes the stock-raising links of one slip detail when that add-on is on. Each linked
        /// row's midx, seq and qnt go to StockRasingUtill.DeleteDetail.
        /// </summary>
        private void DeleteStockRaisingLinkForSlipDetail(BizMode bizMode, int midx, int seq)
        {
            if (!GVar.ConfigDB.AddonStockraising)
            {
                return;
            }

            // The slip type is fixed by mode (2 for buy, 12 for sale) and, unlike the serial path,
            // does not depend on the detail's slip type.
            int slipType = bizMode == BizMode.BUY ? 2 : 12;

            string query = string.Empty;

            query = "SELECT sd.midx, sd.seq, sd.qnt FROM stock_raising_d AS sd";
            query += " WHERE";
            query += string.Format(
                " sd.slip_midx = {0} AND sd.slip_seq = {1} AND sd.slip_type = {2}",
                midx,
                seq,
                slipType);

            DataTable stockRaisingDt = GVar.Db.GetDataTable(query);
            if (stockRaisingDt == null)
            {
                return;
            }

            foreach (DataRow stockRaisingRow in stockRaisingDt.Rows)
            {
                J3Main.Stockrasing.StockRasingUtill.DeleteDetail(
                    GMod.ConvertToInt(stockRaisingRow["midx"]),
                    GMod.ConvertToInt(stockRaisingRow["seq"]),
                    GMod.ConvertToDouble(stockRaisingRow["qnt"]));
            }
        }

        /// <summary>
        /// Checks for a column with SHOW COLUMNS and a LIKE pattern. Empty names give false without
        /// a query.
        /// </summary>
        private Boolean TableColumnExists(string tableName, string columnName)
        {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(columnName))
            {
                return false;
            }

            string query;
            DataTable dt;

            query = string.Format(
                "SHOW COLUMNS FROM {0} LIKE '{1}'",
                tableName,
                SqlText(columnName));

            dt = GVar.Db.GetDataTable(query);
            return (dt != null && dt.Rows.Count > 0);
        }

        /// <summary>
        /// Checks that the table exists with SHOW TABLES and a LIKE pattern. A null or empty name
        /// gives false.
        /// </summary>
        private Boolean TableExists(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return false;
            }

            string query = "SHOW TABLES LIKE '" + SqlText(tableName) + "'";
            DataTable dt = GVar.Db.GetDataTable(query);
            return (dt != null && dt.Rows.Count > 0);
        }

        /// <summary>
        /// True only when the table and all three columns exist. The &amp;&amp; chain stops at the
        /// first missing one, so up to four metadata queries run per call.
        /// </summary>
        private Boolean HasOcrImageTable()
        {
            return TableExists("ocr_image") &&
                TableColumnExists("ocr_image", "midx") &&
                TableColumnExists("ocr_image", "image_seq") &&
                TableColumnExists("ocr_image", "image_path");
        }


        /// <summary>
        /// Uses the focused row, not the multi-selection, and shows a short notice when no slip is
        /// linked yet.
        /// </summary>
        private void OpenSelectedRegisteredSlip()
        {
            DataRow row = GetFocusedOcrMasterRow();
            if (row == null)
            {
                return;
            }

            int registeredMidx = ToInt(GetRowValue(row, "d_midx"), 0);

            if (registeredMidx <= 0)
            {
                FloatMsg.Show("아직 등록된 전표가 없습니다.", this, false, 1000);
                return;
            }

            OpenRegisteredSlip(
                registeredMidx.ToString(),
                GetRowValue(row, "slip_type_code"),
                GetRowValue(row, "dealdate"),
                GetOcrMasterCustomerInnerCode(row).ToString(),
                GetRowValue(row, "comp_name"));
        }
        /// <summary>
        /// Prefers ccode_inner. Otherwise it looks up the customer by the trimmed ccode text and
        /// takes its code column. It returns 0 when both are missing or the lookup finds nothing.
        /// </summary>
        private int GetOcrMasterCustomerInnerCode(DataRow row)
        {
            if (row == null)
            {
                return 0;
            }

            int inner = ToInt(GetRowValue(row, "ccode_inner"), 0);
            if (inner > 0)
            {
                return inner;
            }

            string ccode = GetRowValue(row, "ccode").Trim();
            if (ccode != string.Empty)
            {
                DataRow customerRow = GetCustomerRowForOcrByCode1(ccode);
                if (customerRow != null)
                {
                    return ToInt(GetDataRowValue(customerRow, "code"), 0);
                }
            }

            return 0;
        }

        private Boolean EnsureOcrSlipTypeMatchesButton(DataRow row, BizMode bizMode)
        {
            int headerTypeCode = ToInt(GetRowValue(row, "slip_type_code"), 0);
            if (headerTypeCode <= 0)
            {
                // 이전 버전으로 수신된 자료는 헤더 타입이 없을 수 있으므로 기존 흐름을 유지한다.
                return true;
            }

            // Codes 1 and 3 are buy and codes 2 and 4 are sale. Any other positive code passes
            // both checks and returns true.
            bool headerIsBuy = (headerTypeCode == 1 || headerTypeCode == 3);
            bool headerIsSale = (headerTypeCode == 2 || headerTypeCode == 4);

            // A mismatch shows a notice and returns false. The caller treats false as a failed
            // registration.
            if (headerIsBuy && bizMode != BizMode.BUY)
            {
                MsgBox.ShowInformation("이 OCR 자료는 매입 거래처/매입 자료입니다.\n매출등록으로 등록할 수 없습니다.", "");
                return false;
            }

            if (headerIsSale && bizMode != BizMode.SALE)
            {
                MsgBox.ShowInformation("이 OCR 자료는 매출 거래처/매출 자료입니다.\n매입등록으로 등록할 수 없습니다.", "");
                return false;
            }

            return true;
        }

        #endregion
    }
}
