/*
 * Turns the detail rows of one OCR reading (ocr_d rows under a given OCR master index) into a
 * single purchase or sales slip. The customer is settled first by EnsureOcrCustomerMapped, which
 * tries the code it is given, then the latest customer mapping for the OCR name, then a search
 * window, and checks the business type at each step. EnsureOcrProductsMapped then checks every row
 * against the latest product mapping for its name and spec, with product code 1 as the fallback
 * unless the mapped-only option is on. RegisterOcrReadingToSlip reads the rows again and writes
 * the master, the details and the OCR links inside one database transaction. It returns the new
 * slip number, or 0 after a rollback and an error message. The lookup helpers read customers and
 * products only where they belong to the login office, or for customers, where they are shared.
 */
using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
	public partial class OCRMapManageUC : MdiChildCommon
	{
        /// <summary>
        /// Returns false with a message when the row is null or the business type does not suit the
        /// slip mode. A negative business type, which includes the -1 that the customer queries
        /// give for NULL, is accepted without any further check.
        /// </summary>
        private bool EnsureCustomerBizTypeMatches(DataRow custRow, BizMode bizMode)
        {
            if (custRow == null)
            {
                MsgBox.ShowInformation("거래처 정보를 확인할 수 없습니다.");
                return false;
            }

            // A customer with no recorded business type can go on either kind of slip. The
            // compatibility check only runs when the type is 0 or more.
            if (ToInt(GetDataRowValue(custRow, "biztype"), -1) < 0)
            {
                return true;
            }

            if (IsCustomerBizTypeCompatible(custRow, bizMode))
            {
                return true;
            }

            // The message names the opposite side. A BUY slip refuses a sales customer, and any
            // other mode refuses a purchase customer.
            if (bizMode == BizMode.BUY)
            {
                MsgBox.ShowInformation("현재 매핑된 거래처는 매출거래처입니다.\n매입전표로 등록할 수 없습니다.");
            }
            else
            {
                MsgBox.ShowInformation("현재 매핑된 거래처는 매입거래처입니다.\n매출전표로 등록할 수 없습니다.");
            }

            return false;
        }

        /// <summary>
        /// Settles ccode and compName for the caller by reference and returns whether registration
        /// may go on. A positive ccode is used as it is. Otherwise a saved OCR-name mapping is
        /// tried, and finally a search window opens. Every path ends in the business-type check, so
        /// a customer of the wrong side stops registration even when it was picked by hand.
        /// </summary>
        private bool EnsureOcrCustomerMapped(int ocrMidx, BizMode bizMode, ref int ccode, ref string compName)
        {
            if (ccode > 0)
            {
                // A code coming from the OCR data must still be visible in the current office,
                // meaning its own ocode or custshare = 1. Otherwise the code is rejected rather
                // than replaced.
                DataRow currentRow = GetCustomerRowForOcr(ccode);
                if (currentRow == null)
                {
                    MsgBox.ShowInformation("OCR 자료에 연결된 거래처를 현재 사업장에서 확인할 수 없습니다.");
                    return false;
                }

                if (string.IsNullOrEmpty(compName))
                {
                    // The caller's name is kept when it is already set. The first non-empty value
                    // among alias, company name, name and code1 is used only to fill a blank one.
                    compName = GetFirstDataRowValue(currentRow, "comp_alias", "comp_name", "name", "code1");
                }

                return EnsureCustomerBizTypeMatches(currentRow, bizMode);
            }

            if (TryApplyOcrMapCustomer(ocrMidx, ref ccode, ref compName))
            {
                // The row is fetched again here. A null result is reported inside
                // EnsureCustomerBizTypeMatches, so this step needs no null check of its own.
                DataRow mappedRow = GetCustomerRowForOcr(ccode);
                return EnsureCustomerBizTypeMatches(mappedRow, bizMode);
            }

            // The search starts with empty text. A cancelled window gives null and ends
            // registration with a message.
            DataRow selectedRow = ShowCustomerFindWindow(string.Empty, bizMode);
            if (selectedRow == null)
            {
                MsgBox.ShowInformation("거래처 선택이 취소되어 전표등록을 중단합니다.");
                return false;
            }

            ccode = ToInt(GetDataRowValue(selectedRow, "code"), 0);
            // Unlike the other two paths, this name list leaves out code1. A customer with no
            // alias or company name therefore ends with a blank compName.
            compName = GetFirstDataRowValue(selectedRow, "comp_alias", "comp_name", "name");

            if (ccode <= 0)
            {
                MsgBox.ShowInformation("선택한 거래처 코드를 확인할 수 없습니다.");
                return false;
            }

            // The chosen row is read again through GetCustomerRowForOcr so that the office scope
            // and the normalised biztype column apply, whatever columns the search window
            // returned.
            DataRow checkedRow = GetCustomerRowForOcr(ccode);
            if (!EnsureCustomerBizTypeMatches(checkedRow, bizMode))
            {
                return false;
            }

            return true;
        }

        private bool TryApplyOcrMapCustomer(int ocrMidx, ref int ccode, ref string compName)
        {
            // The OCR customer text is trimmed here and trimmed again inside the name lookup.
            // Padding around the name never blocks a match.
            string ocrName = GetOcrCustomerSearchText(ocrMidx).Trim();
            return TryApplyOcrMapCustomerByName(ocrName, ref ccode, ref compName);
        }

        /// <summary>
        /// Returns false without touching ccode or compName when the name is blank, has no mapping,
        /// or maps to a customer not visible in the login office.
        /// </summary>
        private bool TryApplyOcrMapCustomerByName(string ocrName, ref int ccode, ref string compName)
        {
            if (string.IsNullOrEmpty(ocrName) || ocrName.Trim() == string.Empty)
            {
                return false;
            }

            int mappedCCode = GetMappedCustomerCodeByOcrName(ocrName.Trim());

            if (mappedCCode <= 0)
            {
                return false;
            }

            DataRow customerRow = GetCustomerRowForOcr(mappedCCode);
            if (customerRow == null)
            {
                return false;
            }

            // The code is taken from the fetched row rather than from mappedCCode. Both are the
            // same value, because the row was selected by that code.
            ccode = ToInt(GetDataRowValue(customerRow, "code"), 0);
            compName = GetFirstDataRowValue(customerRow, "comp_alias", "comp_name", "name", "code1");

            if (ccode <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the connect_code of the newest customer mapping (type 0, highest midx) whose OCR
        /// name matches exactly and whose spec is empty. It returns 0 when there is none, since a
        /// missing scalar falls back to ToInt's default of 0.
        /// </summary>
        private int GetMappedCustomerCodeByOcrName(string ocrName)
        {
            if (ocrName == null || ocrName.Trim() == string.Empty)
            {
                return 0;
            }

            string sql = string.Empty;
            sql += "SELECT IFNULL(connect_code, 0)";
            sql += " FROM ocr_map";
            sql += " WHERE type = 0";
            // The trimmed name passes through SqlText before it is placed inside the quoted
            // literal.
            sql += " AND ocr_name = '" + SqlText(ocrName.Trim()) + "'";
            // Customer mappings carry no spec. Only rows with a NULL or empty ocr_norm count as
            // customer entries.
            sql += " AND IFNULL(ocr_norm,'') = ''";
            sql += " AND IFNULL(connect_code,0) <> 0";
            sql += " ORDER BY midx DESC";
            sql += " LIMIT 1";

            return ToInt(GVar.Db.ExecuteScalar(sql), 0);
        }

        /// <summary>
        /// A dry run before registration. The rows it changes belong to a local table that is
        /// thrown away, so RegisterOcrReadingToSlip reads the rows again and applies the mapping a
        /// second time.
        /// </summary>
        private bool EnsureOcrProductsMapped(int ocrMidx, BizMode bizMode, int ccode)
        {
            DataTable dt = GetOcrReadingRows(ocrMidx);
            if (dt == null || dt.Rows.Count == 0)
            {
                MsgBox.ShowInformation("등록할 OCR 품목이 없습니다.");
                return false;
            }

            // With the option on, unmapped rows are skipped later and never block registration.
            // Only a reading with no mapped row at all fails. With the option off, every row must
            // either map or take product code 1.
            bool mappedOnly = IsRegisterMappedProductsOnly();
            int mappedCount = 0;
            List<string> unmappedItems = new List<string>();
            DataRow arbitraryProductRow = null;

            if (!mappedOnly)
            {
                // The fallback product code 1 must exist in product_m and also have a product_d
                // row for the login office. Otherwise nothing can be registered in non-mapped-only
                // mode.
                arbitraryProductRow = GetProductRowForOcr(1);
                if (arbitraryProductRow == null)
                {
                    MsgBox.ShowInformation("임의상품(상품코드 1)을 확인할 수 없습니다.\n상품마스터와 현재 사업장의 상품상세 자료를 확인해 주세요.");
                    return false;
                }
            }

            foreach (DataRow row in dt.Rows)
            {
                int ocrSeq = GetRowInt(row, "ocr_seq");

                if (TryApplyOcrMapProduct(ocrMidx, ocrSeq, row))
                {
                    mappedCount++;
                }
                else
                {
                    // A row lands in the unmapped list only when it is neither mapped nor accepted
                    // as the fallback product.
                    if (!mappedOnly && ApplyArbitraryProductForRegister(row, arbitraryProductRow))
                    {
                        continue;
                    }

                    unmappedItems.Add(MakeOcrItemText(row));
                }
            }

            // Example: five rows with one mapped returns true, and the four others are skipped
            // during registration. Five rows with none mapped returns false.
            if (mappedOnly)
            {
                if (mappedCount <= 0)
                {
                    MsgBox.ShowInformation("전표등록할 매핑된 상품이 없습니다.\n상품 매핑 탭에서 먼저 상품 매핑을 완료하거나 옵션을 해제해 주세요.");
                    return false;
                }

                return true;
            }

            // The message shows the count and lists at most ten items, through AppendOcrItemList.
            if (unmappedItems.Count > 0)
            {
                StringBuilder msg = new StringBuilder();
                msg.AppendLine(string.Format("임의상품으로 처리할 수 없는 OCR 품목이 {0}건 있습니다.", unmappedItems.Count));
                msg.AppendLine("임의상품(상품코드 1)과 OCR 품목 정보를 확인해 주세요.");
                AppendOcrItemList(msg, unmappedItems);
                MsgBox.ShowInformation(msg.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks an OCR row as the fallback product by setting pcode to 1 and the arbitrary flag to
        /// 1. pname and pnorm are left alone, so CreateSlipDetailRow still prints the OCR text. It
        /// refuses when either row is null or the product row's code is not 1.
        /// </summary>
        private bool ApplyArbitraryProductForRegister(DataRow ocrRow, DataRow arbitraryProductRow)
        {
            if (ocrRow == null || arbitraryProductRow == null)
            {
                return false;
            }

            int pcode = GetProductCode(arbitraryProductRow);
            if (pcode != 1)
            {
                return false;
            }

            // Each column is written only if it exists, so the method also works on rows that lack
            // these fields.
            if (ocrRow.Table.Columns.Contains("pcode"))
            {
                ocrRow["pcode"] = pcode;
            }

            if (ocrRow.Table.Columns.Contains("is_arbitrary_product"))
            {
                ocrRow["is_arbitrary_product"] = 1;
            }

            return true;
        }

        /// <summary>
        /// Builds a line such as "3번 - Apple / 1kg" from sequence 3, name "Apple" and spec "1kg".
        /// The OCR columns come before the mapped ones, and the spec is shown only when a name is
        /// present.
        /// </summary>
        private string MakeOcrItemText(DataRow ocrRow)
        {
            int ocrSeq = GetRowInt(ocrRow, "ocr_seq");
            string ocrPName = GetFirstDataRowValue(ocrRow, "ocr_pname", "pname");
            string ocrPNorm = GetFirstDataRowValue(ocrRow, "ocr_pnorm", "pnorm");
            string text = string.Format("{0}번", ocrSeq);

            if (!string.IsNullOrEmpty(ocrPName))
            {
                text += " - " + ocrPName;
                if (!string.IsNullOrEmpty(ocrPNorm))
                {
                    text += " / " + ocrPNorm;
                }
            }

            return text;
        }

        private void AppendOcrItemList(StringBuilder msg, List<string> items)
        {
            // Example: 12 items add a blank line, the first 10 items and then "...". An empty list
            // adds nothing, not even the blank line.
            int maxCount = Math.Min(items.Count, 10);

            if (maxCount <= 0)
            {
                return;
            }

            msg.AppendLine();

            for (int i = 0; i < maxCount; i++)
            {
                msg.AppendLine(items[i]);
            }

            if (items.Count > maxCount)
            {
                msg.AppendLine("...");
            }
        }

        /// <summary>
        /// Looks up the newest product mapping (type 1) by the trimmed OCR name and spec. An empty
        /// spec matches a NULL or empty ocr_norm. ocrMidx and ocrSeq play no part in the query. On
        /// success, pcode, pname and pnorm are replaced with product-master values and the
        /// arbitrary flag is cleared.
        /// </summary>
        private bool TryApplyOcrMapProduct(int ocrMidx, int ocrSeq, DataRow ocrRow)
        {
            string ocrPName = GetDataRowValue(ocrRow, "ocr_pname").Trim();
            string ocrPNorm = GetDataRowValue(ocrRow, "ocr_pnorm").Trim();

            // A row with a blank name is never mapped. It goes to the fallback product, or it is
            // skipped in mapped-only mode.
            if (ocrPName == string.Empty)
            {
                return false;
            }

            string sql = string.Empty;
            sql += "SELECT IFNULL(connect_code, 0)";
            sql += " FROM ocr_map";
            sql += " WHERE type = 1";
            sql += " AND ocr_name = '" + SqlText(ocrPName.Trim()) + "'";
            sql += " AND IFNULL(ocr_norm,'') = '" + SqlText(ocrPNorm.Trim()) + "'";
            sql += " AND IFNULL(connect_code,0) <> 0";
            sql += " ORDER BY midx DESC";
            sql += " LIMIT 1";

            // When several mappings match, the highest midx wins. A missing result becomes 0,
            // which counts as unmapped.
            int pcode = ToInt(GVar.Db.ExecuteScalar(sql), 0);

            if (pcode <= 0)
            {
                return false;
            }

            // A mapping whose product has no product_d row for the login office is treated as
            // unmapped, and the row is left unchanged.
            DataRow productRow = GetProductRowForOcr(pcode);
            if (productRow == null)
            {
                return false;
            }

            if (ocrRow.Table.Columns.Contains("pcode"))
            {
                ocrRow["pcode"] = pcode;
            }

            if (ocrRow.Table.Columns.Contains("pname"))
            {
                ocrRow["pname"] = GetProductName(productRow);
            }

            if (ocrRow.Table.Columns.Contains("pnorm"))
            {
                ocrRow["pnorm"] = GetProductNorm(productRow);
            }

            if (ocrRow.Table.Columns.Contains("is_arbitrary_product"))
            {
                ocrRow["is_arbitrary_product"] = 0;
            }

            return true;
        }

        /// <summary>
        /// Registers all eligible rows of one OCR reading as one new slip and returns the slip's
        /// master midx. Every failure shows its message and returns 0. The summary message appears
        /// only when showCompleteMessage is true.
        /// </summary>
        private int RegisterOcrReadingToSlip(int ocrMidx, BizMode bizMode, int ccode, string compName, DateTime dealdate, int storehouseCode, bool showCompleteMessage)
        {
            DataTable readingRows = GetOcrReadingRows(ocrMidx);
            if (readingRows == null || readingRows.Rows.Count == 0)
            {
                MsgBox.ShowInformation("등록할 OCR 품목이 없습니다.");
                return 0;
            }

            // BUY writes buy_m and buy_d and records link type 1. Every other mode writes sale_m
            // and sale_d and records link type 2.
            string mstTableName = bizMode == BizMode.BUY ? "buy_m" : "sale_m";
            string detTableName = bizMode == BizMode.BUY ? "buy_d" : "sale_d";
            int regType = bizMode == BizMode.BUY ? 1 : 2;

            J3Main.DbObject.SaleMstTable dbMst = new J3Main.DbObject.SaleMstTable(GVar.Db, bizMode);
            J3Main.DbObject.SaleDetTable dbDet = new J3Main.DbObject.SaleDetTable(GVar.Db, bizMode);

            int newMidx = 0;
            int registeredCount = 0;
            int ignoredCount = 0;
            int arbitraryCount = 0;
            // The duplicate key is ocrMidx:source_d_seq:ocr_seq. For example, "15:0:3" stands for
            // reading 15, a NULL d_seq and OCR sequence 3. A second row with the same key counts
            // as ignored, not registered.
            HashSet<string> registeredOcrKeys = new HashSet<string>();

            // The option is read again here rather than passed in, so the fallback product is
            // looked up again for this run.
            bool mappedOnly = IsRegisterMappedProductsOnly();
            DataRow arbitraryProductRow = null;

            if (!mappedOnly)
            {
                arbitraryProductRow = GetProductRowForOcr(1);
                if (arbitraryProductRow == null)
                {
                    MsgBox.ShowInformation("임의상품(상품코드 1)을 확인할 수 없습니다.\n상품마스터와 현재 사업장의 상품상세 자료를 확인해 주세요.");
                    return 0;
                }
            }

            try
            {
                // Every exception thrown after this point, including those from the helper
                // methods, reaches the catch block. That block rolls back the master, the details
                // and the link updates together.
                GVar.Db.ExecuteNonQuery("START TRANSACTION");

                // 전표등록 실행 시점에 빈 전표정보 생성.
                DataRow newMst = CreateSlipMasterRow(dbMst, mstTableName, bizMode, ccode, dealdate, storehouseCode);
                if (newMst == null)
                {
                    throw new Exception("전표 마스터 생성 실패");
                }

                // The master number is read from the row after CreateSlipMasterRow has inserted
                // it. A value of 0 means the insert did not hand back a key, and the whole
                // registration is abandoned.
                newMidx = GetRowInt(newMst, "midx");
                if (newMidx <= 0)
                {
                    throw new Exception("전표 마스터번호 생성 실패");
                }

                // The customer's VAT method is shared by reference with CreateSlipDetailRow. It is
                // read at most once per registration, and only when a row needs its amounts
                // computed.
                int? customerVatType = null;

                foreach (DataRow ocrRow in readingRows.Rows)
                {
                    int rowOcrSeq = GetRowInt(ocrRow, "ocr_seq");
                    int sourceDSeq = GetRowInt(ocrRow, "source_d_seq");
                    string registerKey = ocrMidx.ToString() + ":" + sourceDSeq.ToString() + ":" + rowOcrSeq.ToString();

                    if (!registeredOcrKeys.Add(registerKey))
                    {
                        ignoredCount++;
                        continue;
                    }

                    // The mapping is applied again because the rows were just read from the
                    // database. An unmapped row is skipped in mapped-only mode. Otherwise it must
                    // become the fallback product, or the whole slip is rolled back.
                    if (!TryApplyOcrMapProduct(ocrMidx, rowOcrSeq, ocrRow))
                    {
                        if (mappedOnly)
                        {
                            ignoredCount++;
                            continue;
                        }

                        if (!ApplyArbitraryProductForRegister(ocrRow, arbitraryProductRow))
                        {
                            throw new Exception(string.Format("{0}번 OCR 품목을 임의상품으로 처리할 수 없습니다.", rowOcrSeq));
                        }

                        arbitraryCount++;
                    }

                    int pcode = GetRowInt(ocrRow, "pcode");
                    double qty = GetRowDouble(ocrRow, "qty");

                    if (pcode <= 0)
                    {
                        throw new Exception(string.Format("{0}번 OCR 품목의 상품코드를 확인할 수 없습니다.", rowOcrSeq));
                    }

                    // Only an exact zero quantity is skipped. Negative quantities go on to become
                    // detail rows.
                    if (qty == 0d)
                    {
                        ignoredCount++;
                        continue;
                    }

                    DataRow newDet = CreateSlipDetailRow(dbDet, detTableName, newMst, bizMode, ccode, dealdate, storehouseCode, ocrRow, ref customerVatType);

                    // A detail row that cannot be built, because its schema query failed, is
                    // skipped and counted as ignored. It does not abort the slip.
                    if (newDet == null)
                    {
                        ignoredCount++;
                        continue;
                    }

                    // Validation failure aborts the slip, using the table object's own message or
                    // a general one when that is empty.
                    if (!dbDet.IsValidInput(SaveMode.ADDNEW, newDet))
                    {
                        string validMsg = dbDet.LastInvalidErrMessage;
                        if (string.IsNullOrEmpty(validMsg))
                        {
                            validMsg = "전표 상세 유효성 검사 실패";
                        }
                        throw new Exception(validMsg);
                    }

                    // The chosen storehouse is written again after validation and just before the
                    // insert. Nothing changes when the code is 0 or less.
                    ApplyRegisterStorehouseToDetail(newDet, storehouseCode);

                    if (!dbDet.InsertRow(newDet, newMst, true, false))
                    {
                        throw new Exception("전표 상세 저장 실패");
                    }

                    int newDSeq = GetRowInt(newDet, "seq");
                    if (newDSeq <= 0)
                    {
                        // DataRow에 seq가 반영되지 않은 경우 마지막 상세번호를 조회한다.
                        newDSeq = GetLastSlipSeq(detTableName, newMidx);
                    }

                    // The stored scode is read back from the database. Because the check fails for
                    // any storehouse code of 0 or less, registration without a positive storehouse
                    // always rolls back at the first inserted detail.
                    if (!EnsureSlipDetailStorehouseSaved(detTableName, newMidx, newDSeq, storehouseCode))
                    {
                        throw new Exception("선택한 창고가 전표 상세에 반영되지 않았습니다. 전표등록을 취소합니다.");
                    }

                    // Each OCR row is linked to its new slip line through link type, slip number
                    // and detail sequence, inside the same transaction as the insert.
                    UpdateOcrRegisterLink(ocrMidx, GetRowInt(ocrRow, "ocr_seq"), GetRowInt(ocrRow, "source_d_seq"), regType, newMidx, newDSeq);
                    registeredCount++;
                }

                // When every row was skipped, the master that was already inserted is rolled back
                // as well, so no empty slip remains.
                if (registeredCount <= 0)
                {
                    throw new Exception("전표로 등록된 OCR 품목이 없습니다. 상품코드와 수량을 확인해 주세요.");
                }

                // The master link and the saved customer mapping commit together with the slip.
                UpdateOcrMasterRegisterLink(ocrMidx, regType, ccode, newMidx);
                SaveOcrCustomerMapIfPossible(ocrMidx, ccode, compName);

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
                    // 롤백 실패는 원인 메시지를 덮지 않는다.
                }

                // newMidx may already hold a number from the rolled-back insert. It is not
                // returned, and the caller gets 0.
                MsgBox.ShowError(ex.Message);
                return 0;
            }

            if (showCompleteMessage)
            {
                // The summary gives the registered count and the side. The fallback-product count
                // and the skipped count are added only when they are not zero.
                string msg = string.Format("OCR 자료 {0}건을 {1} 전표로 등록했습니다.", registeredCount, bizMode == BizMode.BUY ? "매입" : "매출");

                if (arbitraryCount > 0)
                {
                    msg += string.Format("\n임의상품 등록: {0}건", arbitraryCount);
                }

                if (ignoredCount > 0)
                {
                    msg += string.Format("\n등록 제외 품목: {0}건", ignoredCount);
                }

                MsgBox.ShowInformation(msg);
            }

            return newMidx;
        }

        /// <summary>
        /// Builds the new master from an empty result (WHERE 1 = 0), so it has the table's columns
        /// plus is_new and the two name columns. The row is then filled, validated and inserted. A
        /// schema or new-row failure returns null, while a validation or insert failure throws into
        /// the caller's transaction.
        /// </summary>
        private DataRow CreateSlipMasterRow(J3Main.DbObject.SaleMstTable dbMst, string mstTableName, BizMode bizMode, int ccode, DateTime dealdate, int storehouseCode)
        {
            string sql = string.Format("SELECT m.*, 0 AS is_new, '' AS data_updater_name, '' AS data_creator_name FROM {0} AS m WHERE 1 = 0", mstTableName);
            DataTable schemaTable = GVar.Db.GetDataTable(sql, true, false);

            if (schemaTable == null)
            {
                return null;
            }

            try
            {
                // The key column is made the primary key but may still be null, so the row can
                // exist before the insert gives it a number. Any error here is ignored.
                GVar.Db.CreateTablePrimaryKey(schemaTable, new string[] { dbMst.KeyField });
                schemaTable.Columns[dbMst.KeyField].AllowDBNull = true;
            }
            catch
            {
                // PK 생성에 실패해도 등록은 계속 진행한다.
            }

            DataRow newRow = dbMst.GetNewRow(schemaTable);
            if (newRow == null)
            {
                return null;
            }

            // Each value is set only when that column exists. The storehouse goes into both scode
            // and out_stock.
            SetValueIfColumnExists(newRow, "is_new", 1);
            SetValueIfColumnExists(newRow, "dealdate", dealdate);
            SetValueIfColumnExists(newRow, "ccode", ccode);
            SetValueIfColumnExists(newRow, "ocode", GVar.LoginUser.OfficeCode);
            SetValueIfColumnExists(newRow, "scode", storehouseCode);
			SetValueIfColumnExists(newRow, "out_stock", storehouseCode);
            SetValueIfColumnExists(newRow, "receipt_yn", false);
            SetValueIfColumnExists(newRow, "receipt_date", DBNull.Value);
            SetValueIfColumnExists(newRow, "acnt_stat", 0);
            SetValueIfColumnExists(newRow, "remarks", "OCR 리딩자료 등록");
            SetValueIfColumnExists(newRow, "input_type", DataInputPath.BASIC);
            SetValueIfColumnExists(newRow, "data_created", DateTime.Now);
            SetValueIfColumnExists(newRow, "data_creator", GVar.LoginUser.UserCode);
            SetValueIfColumnExists(newRow, "data_updated", DateTime.Now);
            SetValueIfColumnExists(newRow, "data_updater", GVar.LoginUser.UserCode);

            if (!dbMst.IsValidInput(SaveMode.ADDNEW, newRow))
            {
                string validMsg = dbMst.LastInvalidErrMessage;
                if (string.IsNullOrEmpty(validMsg))
                {
                    validMsg = "전표 마스터 유효성 검사 실패";
                }
                throw new Exception(validMsg);
            }

            // The caller then reads midx from this same row, so the insert is expected to write
            // the generated key back into it.
            if (!dbMst.InsertRow(newRow, true))
            {
                throw new Exception("전표 마스터 저장 실패");
            }

            return newRow;
        }

        /// <summary>
        /// 전표상세 INSERT 시 전표창고가 비어 들어가지 않도록
        /// 전표 선택 창고를 상세 행에 반영한다.
        /// </summary>
        private void ApplyRegisterStorehouseToDetail(DataRow detRow, int storehouseCode)
        {
            // A storehouse code of 0 or less leaves the row untouched. The check after the insert
            // will then reject the slip anyway.
            if (detRow == null || storehouseCode <= 0)
            {
                return;
            }

            // OCR 등록 시 전표 선택 창고를 상세 scode에 함께 저장한다.
            SetValueIfColumnExists(detRow, "scode", storehouseCode);
        }

        /// <summary>
        /// Returns false when any argument is 0 or less. It returns true without a query when the
        /// detail table has no scode column. Otherwise it compares the stored scode, with NULL read
        /// as 0, to the chosen storehouse.
        /// </summary>
        private bool EnsureSlipDetailStorehouseSaved(string detTableName, int midx, int seq, int storehouseCode)
        {
            if (storehouseCode <= 0 || midx <= 0 || seq <= 0)
            {
                return false;
            }

            if (!TableColumnExists(detTableName, "scode"))
            {
                return true;
            }

            string sql = string.Format(
                "SELECT IFNULL(scode, 0) FROM {0} WHERE midx = {1} AND seq = {2}",
                detTableName,
                midx,
                seq);

            int savedStorehouse = ToInt(GVar.Db.ExecuteScalar(sql), 0);
            return savedStorehouse == storehouseCode;
        }

        /// <summary>
        /// Builds one unsaved detail row from an OCR row. Names and specs come from the OCR text
        /// for the fallback product, and from the product master for mapped rows. Tax type, pack
        /// sizes, codes and buy price come from the product master whenever it is found. Returns
        /// null only when the schema query or new-row creation fails.
        /// </summary>
        private DataRow CreateSlipDetailRow(J3Main.DbObject.SaleDetTable dbDet, string detTableName, DataRow mstRow, BizMode bizMode, int ccode, DateTime dealdate, int storehouseCode, DataRow ocrRow, ref int? customerVatType)
        {
            string sql = string.Format("SELECT * FROM {0} WHERE 1 = 0", detTableName);
            DataTable schemaTable = GVar.Db.GetDataTable(sql, true, false);

            if (schemaTable == null)
            {
                return null;
            }

            DataRow newRow = dbDet.GetNewRow(schemaTable);
            if (newRow == null)
            {
                return null;
            }

            int pcode = GetRowInt(ocrRow, "pcode");
            DataRow productRow = GetProductRowForOcr(pcode);

            double qty = GetRowDouble(ocrRow, "qty");
            double price = GetRowDouble(ocrRow, "price");
            double supAmt = GetRowDouble(ocrRow, "amount");
            double vat = GetRowDouble(ocrRow, "vat");
            double tot = GetRowDouble(ocrRow, "total");
            bool isArbitraryProduct = GetRowInt(ocrRow, "is_arbitrary_product") == 1;

            // The fallback product keeps the text read by OCR. A mapped product prefers the master
            // name already copied into pname.
            string pName = isArbitraryProduct ? GetFirstDataRowValue(ocrRow, "ocr_pname", "pname") : GetFirstDataRowValue(ocrRow, "pname", "ocr_pname");
            string pNorm = isArbitraryProduct ? GetFirstDataRowValue(ocrRow, "ocr_pnorm", "pnorm") : GetFirstDataRowValue(ocrRow, "pnorm", "ocr_pnorm");
            int taxYn = 0;
            int packQty = 0;
            int bowlPackQty = 0;

            if (productRow != null)
            {
                if (!isArbitraryProduct)
                {
                    pName = GetFirstDataRowValue(productRow, "name");
                    pNorm = GetFirstDataRowValue(productRow, "norm");
                }
                taxYn = GetRowInt(productRow, "tax_yn");
                packQty = GetRowInt(productRow, "packqty");
                bowlPackQty = GetRowInt(productRow, "bowlpackqty");

                SetValueIfColumnExists(newRow, "pcode1", GetFirstDataRowValue(productRow, "code1"));
                SetValueIfColumnExists(newRow, "pcode2", GetFirstDataRowValue(productRow, "code2"));
                SetValueIfColumnExists(newRow, "unit_det", GetFirstDataRowValue(productRow, "unit"));
                SetValueIfColumnExists(newRow, "buyprice", GetRowDouble(productRow, "buyprice"));
            }

            // Amounts are computed only when the OCR row has neither a supply amount nor VAT, has
            // a non-zero quantity and price, and is a mapped product with a code above 1. In every
            // other case the OCR amount, VAT and total are kept as they are.
            if (supAmt == 0d && vat == 0d && qty != 0d && price != 0d && !isArbitraryProduct && pcode > 1)
            {
                if (productRow == null)
                {
                    throw new Exception("OCR 품목의 상품 과면세 정보를 확인할 수 없습니다.");
                }

                // Only VAT methods 0 to 3 are accepted. The value is cached in the ref parameter,
                // so later rows reuse it without another query.
                if (customerVatType == null)
                {
                    object vatTypeObj = GVar.Db.ExecuteScalar(string.Format("SELECT vattype FROM customers WHERE code = {0}", ccode));
                    int vatType;
                    if (ccode <= 0 || vatTypeObj == null || vatTypeObj == DBNull.Value || !int.TryParse(Convert.ToString(vatTypeObj), out vatType) || vatType < 0 || vatType > 3)
                    {
                        throw new Exception("OCR 거래처의 부가세 계산방법을 확인할 수 없습니다.");
                    }
                    customerVatType = vatType;
                }

                // The base is quantity times price, rounded away from zero to the configured
                // decimals. Example: 3 × 1234.5 = 3703.5, which becomes 3704 with 0 decimals. The
                // helper then splits the base into supply amount, VAT and total.
                J3Main.DbObject.FnPrice.GetAmtVatTot(System.Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), (TaxType)taxYn, (TaxCalculateType)customerVatType.Value, out supAmt, out vat, out tot, 0d, bizMode);
            }

            double boxQty = 0d;
            double bowlQty = 0d;
            double pceQty = 0d;
            // The quantity is split into boxes, bowls and pieces using the pack sizes. Both sizes
            // are 0 when the product row is missing or its values are NULL.
            GMod.CalculateQtyToBox(qty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);

            SetValueIfColumnExists(newRow, "midx", GetRowInt(mstRow, "midx"));
            SetValueIfColumnExists(newRow, "ccode", ccode);
            SetValueIfColumnExists(newRow, "ocode", GVar.LoginUser.OfficeCode);
            SetValueIfColumnExists(newRow, "dealdate", dealdate);
            SetValueIfColumnExists(newRow, "slip_type", 0);

            SetValueIfColumnExists(newRow, "pcode", pcode);
            SetValueIfColumnExists(newRow, "pname", pName);
            SetValueIfColumnExists(newRow, "pnorm", pNorm);
            SetValueIfColumnExists(newRow, "qty", qty);
            SetValueIfColumnExists(newRow, "price", price);
            SetValueIfColumnExists(newRow, "sup_amt", supAmt);
            SetValueIfColumnExists(newRow, "vat", vat);
            SetValueIfColumnExists(newRow, "dc", 0d);
            SetValueIfColumnExists(newRow, "tot_amt", tot);
            SetValueIfColumnExists(newRow, "tax_type", taxYn);
            SetValueIfColumnExists(newRow, "tax_yn", taxYn);
            // A pack size of 0 is stored as database NULL rather than 0.
            SetValueIfColumnExists(newRow, "packqty", packQty == 0 ? DBNull.Value : (object)packQty);
            SetValueIfColumnExists(newRow, "bowlpackqty", bowlPackQty == 0 ? DBNull.Value : (object)bowlPackQty);
            SetValueIfColumnExists(newRow, "box_qty", boxQty);
            SetValueIfColumnExists(newRow, "bowl_qty", bowlQty);
            SetValueIfColumnExists(newRow, "pce_qty", pceQty);
            SetValueIfColumnExists(newRow, "scode", storehouseCode);
            SetValueIfColumnExists(newRow, "charge_code", GVar.LoginUser.UserCode);
            SetValueIfColumnExists(newRow, "gcode", 0);

            SetValueIfColumnExists(newRow, "input_type", DataInputPath.BASIC);
            SetValueIfColumnExists(newRow, "data_created", DateTime.Now);
            SetValueIfColumnExists(newRow, "data_creator", GVar.LoginUser.UserCode);
            SetValueIfColumnExists(newRow, "data_updated", DateTime.Now);
            SetValueIfColumnExists(newRow, "data_updater", GVar.LoginUser.UserCode);

            return newRow;
        }
        /// <summary>
        /// Reads the OCR detail rows of one reading, skipping rows whose d_midx is set and
        /// non-zero. The sequence falls back to d_seq when ocr_seq is NULL, and rows are sorted by
        /// that value. pcode is 0 and names are empty when no mapping exists. The arbitrary flag
        /// always starts at 0.
        /// </summary>
        private DataTable GetOcrReadingRows(int ocrMidx)
        {
            string sql = string.Empty;

            sql += "SELECT";
            sql += " IFNULL(d.ocr_seq, d.d_seq) AS ocr_seq";
            sql += " , IFNULL(d.d_seq, 0) AS source_d_seq";
            sql += " , IFNULL(pm.connect_code, 0) AS pcode";
            sql += " , 0 AS is_arbitrary_product";
            sql += " , IFNULL(p.name, '') AS pname";
            sql += " , IFNULL(p.norm, '') AS pnorm";
            sql += " , IFNULL(d.ocr_pname, '') AS ocr_pname";
            sql += " , IFNULL(d.ocr_pnorm, '') AS ocr_pnorm";
            sql += " , IFNULL(d.price, 0) AS price";
            sql += " , IFNULL(d.amount, 0) AS amount";
            sql += " , IFNULL(d.vat, 0) AS vat";
            sql += " , IFNULL(d.qty, 0) AS qty";
            sql += " , IFNULL(d.total, 0) AS total";
            sql += " FROM ocr_d AS d";
            // Picks the newest product mapping with the same name and spec, using the same rule as
            // TryApplyOcrMapProduct except that the values here are compared untrimmed.
            sql += " LEFT JOIN ocr_map AS pm ON pm.midx = (";
            sql += "     SELECT MAX(pm2.midx)";
            sql += "     FROM ocr_map AS pm2";
            sql += "     WHERE pm2.type = 1";
            sql += "     AND pm2.ocr_name = IFNULL(d.ocr_pname,'')";
            sql += "     AND IFNULL(pm2.ocr_norm,'') = IFNULL(d.ocr_pnorm,'')";
            sql += "     AND IFNULL(pm2.connect_code,0) <> 0";
            sql += " )";
            // The product_m join has no office filter, so pname and pnorm can be filled even for a
            // product that GetProductRowForOcr would not find.
            sql += " LEFT JOIN product_m AS p ON pm.connect_code = p.code";
            sql += string.Format(" WHERE d.midx = {0}", ocrMidx);
            sql += " AND IFNULL(d.d_midx, 0) = 0";
            sql += " ORDER BY IFNULL(d.ocr_seq, d.d_seq)";

            return GVar.Db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// Uses the first non-empty value among code1, cust_code1 and customer_code1 in the given
        /// row. Only when all are blank does it look the code up by the customer's internal code.
        /// </summary>
        private string GetCustomerMapCode(DataRow customerRow)
        {
            if (customerRow == null)
            {
                return string.Empty;
            }

            string code = GetFirstDataRowValue(customerRow, "code1", "cust_code1", "customer_code1").Trim();
            if (code != string.Empty)
            {
                return code;
            }

            int ccode = ToInt(GetDataRowValue(customerRow, "code"), 0);
            return GetCustomerMapCodeByCode(ccode);
        }

        private string GetCustomerMapCodeByCode(int ccode)
        {
            if (ccode <= 0)
            {
                return string.Empty;
            }

            string sql = string.Empty;
            sql += "SELECT IFNULL(code1, '')";
            sql += " FROM customers";
            sql += string.Format(" WHERE code = {0}", ccode);
            sql += " LIMIT 1";

            // A missing customer gives a null scalar, which becomes an empty string here, so the
            // code falls through to the padded form.
            string code = Convert.ToString(GVar.Db.ExecuteScalar(sql)).Trim();

            if (code != string.Empty)
            {
                return code;
            }

            // Falls back to the internal code padded to six digits, so 42 becomes "000042". The
            // lookup above has no office filter.
            return ccode.ToString("000000");
        }

        /// <summary>
        /// Returns the customer only when it belongs to the login office or is shared. It returns
        /// null for a code of 0 or less or when no such customer exists.
        /// </summary>
        private DataRow GetCustomerRowForOcr(int ccode)
        {
            if (ccode <= 0)
            {
                return null;
            }

            string sql = string.Empty;
            sql += "SELECT";
            sql += " code";
            sql += " , IFNULL(code1, '') AS code1";
            sql += " , IFNULL(comp_alias, '') AS comp_alias";
            sql += " , IFNULL(comp_name, '') AS comp_name";
            // The name column repeats comp_alias, so lists that start with "comp_alias" and later
            // include "name" gain nothing from the repeat.
            sql += " , IFNULL(comp_alias, '') AS name";
            // A NULL business type becomes -1, which EnsureCustomerBizTypeMatches accepts without
            // checking.
            sql += " , IFNULL(biztype, -1) AS biztype";
            sql += " FROM customers";
            sql += string.Format(" WHERE code = {0}", ccode);
            sql += string.Format(" AND (ocode = {0} OR custshare = 1)", GVar.LoginUser.OfficeCode);
            sql += " LIMIT 1";

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        private DataRow GetCustomerRowForOcrByCode1(string code1)
        {
            if (code1 == null || code1.Trim() == string.Empty)
            {
                return null;
            }

            string sql = string.Empty;
            sql += "SELECT";
            sql += " code";
            sql += " , IFNULL(code1, '') AS code1";
            sql += " , IFNULL(comp_alias, '') AS comp_alias";
            sql += " , IFNULL(comp_name, '') AS comp_name";
            sql += " , IFNULL(comp_alias, '') AS name";
            sql += " , IFNULL(biztype, -1) AS biztype";
            sql += " FROM customers";
            // When several customers share a code1, the one with the lowest internal code is
            // returned.
            sql += " WHERE code1 = '" + SqlText(code1.Trim()) + "'";
            sql += string.Format(" AND (ocode = {0} OR custshare = 1)", GVar.LoginUser.OfficeCode);
            sql += " ORDER BY code";
            sql += " LIMIT 1";

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// The inner join means a product without a product_d row for the login office gives null.
        /// The query has no LIMIT, so the first returned row is used.
        /// </summary>
        private DataRow GetProductRowForOcr(int pcode)
        {
            if (pcode <= 0)
            {
                return null;
            }

            string sql = string.Empty;
            sql += "SELECT";
            sql += " p.code";
            sql += " , IFNULL(p.code1, '') AS code1";
            sql += " , IFNULL(p.code2, '') AS code2";
            sql += " , IFNULL(p.name, '') AS name";
            sql += " , IFNULL(p.norm, '') AS norm";
            sql += " , IFNULL(p.tax_yn, 0) AS tax_yn";
            sql += " , IFNULL(p.packqty, 0) AS packqty";
            sql += " , IFNULL(p.bowlpackqty, 0) AS bowlpackqty";
            sql += " , IFNULL(p.unit, '') AS unit";
            sql += " , IFNULL(pd.buyprice, 0) AS buyprice";
            sql += " FROM product_m AS p";
            // buyprice is taken from the office's product_d row. The other fields come from
            // product_m.
            sql += " INNER JOIN product_d AS pd on p.code = pd.pcode";
            sql += " WHERE";
            sql += string.Format(" p.code = {0}", pcode);
            sql += string.Format(" AND pd.ocode = {0}", GVar.LoginUser.OfficeCode);

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        private DataRow GetProductRowForOcrByCode1(string code1)
        {
            if (code1 == null || code1.Trim() == string.Empty)
            {
                return null;
            }

            string sql = string.Empty;
            sql += "SELECT";
            sql += " p.code";
            sql += " , IFNULL(p.code1, '') AS code1";
            sql += " , IFNULL(p.code2, '') AS code2";
            sql += " , IFNULL(p.name, '') AS name";
            sql += " , IFNULL(p.norm, '') AS norm";
            sql += " , IFNULL(p.tax_yn, 0) AS tax_yn";
            sql += " , IFNULL(p.packqty, 0) AS packqty";
            sql += " , IFNULL(p.bowlpackqty, 0) AS bowlpackqty";
            sql += " , IFNULL(p.unit, '') AS unit";
            sql += " , IFNULL(pd.buyprice, 0) AS buyprice";
            sql += " FROM product_m AS p";
            sql += " INNER JOIN product_d AS pd on p.code = pd.pcode";
            sql += " WHERE";
            // When several products share a code1, the lowest code wins, with the same office rule
            // as the lookup by code.
            sql += " p.code1 = '" + SqlText(code1.Trim()) + "'";
            sql += string.Format(" AND pd.ocode = {0}", GVar.LoginUser.OfficeCode);
            sql += " ORDER BY p.code";
            sql += " LIMIT 1";

            DataTable dt = GVar.Db.GetDataTable(sql, true, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }

            return null;
        }

        /// <summary>
        /// Reloads a product by its code when its code1, name or spec is blank. Example: a row with
        /// code 25 and an empty spec is replaced by the full row for 25. If the reload finds
        /// nothing, or the code is 0 or less, the original row is returned.
        /// </summary>
        private DataRow GetProductRowWithFullInfo(DataRow productRow)
        {
            if (productRow == null)
            {
                return null;
            }

            int pcode = GetProductCode(productRow);
            string productCode1 = GetProductMapCode(productRow);
            string productName = GetProductName(productRow);
            string productNorm = GetProductNorm(productRow);

            if (pcode > 0)
            {
                bool hasEmptyInfo = productCode1 == string.Empty || productName == string.Empty || productNorm == string.Empty;
                if (hasEmptyInfo)
                {
                    DataRow detailRow = GetProductRowForOcr(pcode);
                    if (detailRow != null)
                    {
                        return detailRow;
                    }
                }
            }

            return productRow;
        }
    }
}
