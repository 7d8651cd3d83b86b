/*
 * Turns the confirmed lines of a chat order session into a sales order, and can undo that.
 * RegisterOrder claims the session and reads the customer's VAT and price settings. Then, in one
 * GVar.Db transaction, it writes a registration record, a sale_ord_m master and one sale_ord_d row
 * per confirmed line, links each line to its row, marks registration and session complete, learns
 * product aliases and logs. CancelRegistration deletes those rows and the record, clears the line
 * keys and restores the status logged at registration. Both return null on success or a message
 * after rolling back.
 */
using System;
using System.Data;
using System.Data.Common;
using J3Main.DbObject;
using MjLib.DB;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 주문검토 세션(chat_session) → sale_ord_m + sale_ord_d 등록 처리기.
    /// 
    /// 처리 순서:
    /// 1. 담당자 단위 트랜잭션 획득 (동시 등록 방지)
    /// 2. order_registrations 이력 레코드 생성
    /// 3. sale_ord_m 마스터 생성
    /// 4. sale_ord_d 상세 행 생성 (단가/세금 계산 원자재 포함)
    /// 5. sale_ord_chat_order_line 등록 키 연결
    /// 6. 이력/세션 상태 최종 완료 처리
    /// 7. 품목 별칭 학습 (ChatProductAlias)
    /// </summary>
    public class ChatOrderRegistrar
    {
        /// <summary>
        /// All five table wrappers are built on GVar.Db, the same object both methods begin their
        /// transactions on.
        /// </summary>
        private readonly ChatSessionTable        m_dbSession;
        private readonly SessionOrderLineTable   m_dbOrderLine;
        private readonly OrderRegistrationTable  m_dbOrderReg;
        private readonly ReviewLogTable          m_dbReviewLog;
        private readonly ProductAliasTable       m_dbProductAlias;

        public ChatOrderRegistrar()
        {
            m_dbSession      = new ChatSessionTable(GVar.Db);
            m_dbOrderLine    = new SessionOrderLineTable(GVar.Db);
            m_dbOrderReg     = new OrderRegistrationTable(GVar.Db);
            m_dbReviewLog    = new ReviewLogTable(GVar.Db);
            m_dbProductAlias = new ProductAliasTable(GVar.Db);
        }

        /// <summary>
        /// 주문 등록 완료 상태인 세션의 등록을 취소한다.
        /// 생성된 수주(sale_ord_m/sale_ord_d)를 삭제하고, 라인 등록 키를 초기화하며,
        /// 세션을 등록완료(70) 직전 상태로 되돌린다.
        /// </summary>
        /// <returns>실패 시 오류 메시지, 성공 시 null</returns>
        public string CancelRegistration(int sessionMidx)
        {
            // Only a registration recorded as successful can be cancelled. Without one, or when
            // its sales order key is 0 or less, the method returns before any transaction is
            // opened.
            DataRow regRow = m_dbOrderReg.GetSuccessBySession(sessionMidx);
            if (regRow == null) return "등록 완료 이력을 찾을 수 없습니다.";

            int  regMidx  = GMod.ConvertToInt(regRow["midx"]);
            int  saleMidx = GMod.ConvertToInt(regRow["sale_ord_m_key"]);
            if (saleMidx <= 0) return "연결된 수주 번호가 없습니다.";

            // Every step below runs before Commit. Any exception, including those thrown for a
            // false or zero result, is rolled back and returned as the message.
            DbTransaction trans = GVar.Db.BeginTransaction();
            try
            {
                // 1. 수주 상세/마스터 직접 삭제
                GVar.Db.ExecuteNonQuery(
                    $"DELETE FROM sale_ord_d WHERE midx={saleMidx}");
                GVar.Db.ExecuteNonQuery(
                    $"DELETE FROM sale_ord_m WHERE midx={saleMidx}");

                // 2. 등록 연결 레코드 삭제 (재등록 시 새 행 INSERT)
                if (!m_dbOrderReg.Delete(regMidx))
                    throw new Exception("주문 등록 이력 삭제에 실패했습니다.");

                // 3. 라인 등록 키 초기화
                m_dbOrderLine.ClearRegistrationKeysBySession(sessionMidx);

                // 3-b. review_log에서 70 직전 상태 조회 (없으면 60)
                int revertStatus = 60;
                // The revert target is the before_value of an OrderRegistered entry, which
                // RegisterOrder writes as the status it claimed from. Rows are scanned from the
                // last one backward, and the first match ends the search. For example,
                // before_value 62 gives 62, while an empty, non-numeric or non-positive value, or
                // no match, keeps 60.
                DataTable dtReviewLog = m_dbReviewLog.GetListBySession(sessionMidx);
                if (dtReviewLog != null)
                {
                    for (int i = dtReviewLog.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow row = dtReviewLog.Rows[i];
                        if (GMod.ConvertToInt(row["action"]) == (int)ChatReviewAction.OrderRegistered)
                        {
                            if (int.TryParse(row["before_value"].ToString(), out int logRevert) && logRevert > 0)
                                revertStatus = logRevert;
                            break;
                        }
                    }
                }

                // 4. 세션 상태 → 등록 직전 상태로 되돌림 (70 → 60/61/62/69)
                // WHERE status=70 가드: 다른 담당자가 상태를 변경한 경우 0행 반환
                if (m_dbSession.RevertFromRegistered(sessionMidx, revertStatus) == 0)
                    throw new Exception("세션 상태를 이전 상태로 복원하는 데 실패했습니다. 이미 다른 담당자가 처리했을 수 있습니다.");

                // 5. 이력 기록
                m_dbReviewLog.AddLog(
                    sessionMidx, null,
                    ChatReviewAction.OrderCancelled,
                    "등록완료", revertStatus.ToString(),
                    GVar.LoginUser.UserCode);

                // Commit comes only after the status revert affected a row and the cancel log was
                // added.
                trans.Commit();
                return null; // 성공
            }
            catch (Exception ex)
            {
                trans.Rollback();
                return "등록취소 실패: " + ex.Message;
            }
        }

        /// <summary>
        /// 주문 등록 처리.
        /// </summary>
        /// <param name="sessionMidx">챗주문 세션 midx</param>
        /// <param name="customerCode">거래처 코드</param>
        /// <param name="ocode">수주구분 코드</param>
        /// <param name="dtOrderLines">확인된 품목 라인 DataTable (sale_ord_chat_order_line 전체)</param>
        /// <returns>성공 시 null, 실패 시 오류 메시지</returns>
        public string RegisterOrder(int sessionMidx, int customerCode, int ocode,
                                    DataTable dtOrderLines)
        {
            // 1. 담당자 단위 트랜잭션 획득 (이중등록 방지)
            int status = m_dbSession.TryClaimForRegistration(sessionMidx);
            // Any value other than -1 lets registration go on. It is kept as status: the session
            // is set back to it on each later failure, and it is logged as the before value that
            // CancelRegistration reads.
            if (status == -1)
                return "다른 담당자가 동시에 등록 중입니다.";

            // 2. 품목 검토확인 여부 체크
            var confirmedLines = dtOrderLines.Select("deleted_yn = 0 AND action = " + 
                                        ((int)ChatLineAction.Confirmed).ToString());
            // Only rows with deleted_yn 0 and action Confirmed are registered. When none match,
            // the session goes to InReview rather than back to the claimed status.
            if (confirmedLines.Length == 0)
            {
                m_dbSession.RevertStatus(sessionMidx, (int)ChatSessionStatus.InReview);
                return "등록할 주문 라인이 없습니다.";
            }

            TaxCalculateType vatType;
            int salePriceNo;
            DateTime deliveryDate;
            try
            {
                // 공통 데이터 로드 (명세서 4.4)
                DataRow custRow = GVar.Db.GetDataRow($"SELECT vattype, sale_price_no FROM customers WHERE code = {customerCode} LIMIT 1");
                // A missing customer row gives vatType 0 and salePriceNo -1 instead of failing. A
                // null or unconvertible final_delivery_date on the first confirmed line throws in
                // this block, which restores the claimed status before any transaction starts.
                // That one date is used for the whole order.
                vatType = (TaxCalculateType)(custRow != null ? GMod.ConvertToInt(custRow["vattype"]) : 0);
                salePriceNo = custRow != null ? GMod.ConvertToInt(custRow["sale_price_no"]) : -1;

                // 등록일 결정: 첫 행의 final_delivery_date 사용
                deliveryDate = Convert.ToDateTime(confirmedLines[0]["final_delivery_date"]).Date;
            }
            catch (Exception ex)
            {
                m_dbSession.RevertStatus(sessionMidx, status);
                return "등록 실패: " + ex.Message;
            }

            DbTransaction trans = GVar.Db.BeginTransaction();
            try
            {
                // 0. 현재 이력 차수 계산 (명세서 3.4 - ord_m_seq)
                int ordMSeq = m_dbOrderReg.GetMaxOrdMSeq(sessionMidx) + 1;

                // ord_m_seq is one above the highest stored for the session, e.g. 2 gives 3. The
                // throwaway DataTable only exists so NewRow yields a row with these four columns.
                DataTable dtReg = new DataTable() 
                { 
                    Columns = { { "session_midx", typeof(int) }, { "ord_m_seq", typeof(int) }, { "delivery_date", typeof(DateTime) }, { "register_type", typeof(int) } } 
                };
                DataRow regDr = dtReg.NewRow();
                regDr["session_midx"] = sessionMidx;
                regDr["ord_m_seq"]    = ordMSeq;
                regDr["delivery_date"] = deliveryDate;
                regDr["register_type"] = (int)RegisterType.Manual;
                dtReg.Rows.Add(regDr);

                if (!m_dbOrderReg.InsertRow(regDr, false))
                    throw new Exception("주문 등록 이력 저장에 실패했습니다.");

                // The new registration's midx is read back as the maximum for this session and seq
                // pair. A null result throws, sending the whole registration to the rollback.
                int regMidx = int.Parse(GVar.Db.GetMaxData("order_registrations", "midx",
                    $"session_midx={sessionMidx} AND ord_m_seq={ordMSeq}", false).ToString());

                // SaleOrderMstTable 로드
                SaleOrderMstTable     saleOrdMTable = new SaleOrderMstTable(GVar.Db, BizMode.SALE);
                DataTable             dtSaleOrdM    = GVar.Db.GetEmptyDataTable(saleOrdMTable.TableName);
                DataRow               saleOrdMDr    = saleOrdMTable.GetNewRow(dtSaleOrdM);

                // orddate is today and deliverydate is the first line's date. route, route_online
                // and input_type are fixed, and input_type 49 is also set on every detail row.
                saleOrdMDr["orddate"]      = DateTime.Today;
                saleOrdMDr["deliverydate"] = deliveryDate;
                saleOrdMDr["ccode"]        = customerCode;
                saleOrdMDr["ocode"]        = ocode;
                saleOrdMDr["route"]        = 1;
                saleOrdMDr["route_online"] = 4;
                saleOrdMDr["input_type"]   = 49;
                saleOrdMDr["data_creator"] = GVar.LoginUser.UserCode;
                saleOrdMDr["data_updater"] = GVar.LoginUser.UserCode;

                if (!saleOrdMTable.InsertRow(saleOrdMDr, false))
                    throw new Exception("수주 마스터 저장에 실패했습니다.");

                // midx is read from the master row after InsertRow. It becomes the parent key of
                // every detail row, the line links and the success record.
                int saleMidx = GMod.ConvertToInt(saleOrdMDr["midx"]);

                SaleOrderDetTable     saleOrdDTable = new SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
                DataTable             dtSaleOrdD     = GVar.Db.GetEmptyDataTable(saleOrdDTable.TableName);

                foreach (DataRow orderLine in confirmedLines)
                {
                    int    lineMidx    = GMod.ConvertToInt(orderLine["midx"]);
                    int    productCode = GMod.ConvertToInt(orderLine["final_product_link_code"]);

                    // 상품 마스터 조회
                    string whereClause = $"code = {productCode}";
                    // Name, norm, unit and tax flag come from separate product_m lookups by code.
                    // The line's final_unit is used unless it is null or empty.
                    string productName = GVar.Db.GetMaxData("product_m", "name", whereClause, false) ?? string.Empty;
                    string productNorm = GVar.Db.GetMaxData("product_m", "norm", whereClause, false) ?? string.Empty;
                    string unitDet     = orderLine["final_unit"] as string ?? string.Empty;
                    if (string.IsNullOrEmpty(unitDet))
                        unitDet = GVar.Db.GetMaxData("product_m", "unit", whereClause, false) ?? string.Empty;
                    TaxType    taxType     = (TaxType)GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "tax_yn", whereClause, false));

                    double qty         = Convert.ToDouble(orderLine["final_quantity"]);

                    // 단가 조회
                    double[] stocCost = ProductTable.GetAllPrices(GVar.Db, productCode, ocode);
                    double salePrice = FnPrice.GetCustPrice(
                        GVar.Db, productCode, customerCode, BizMode.SALE, ocode, DateTime.Today,
                        salePriceNo, stocCost[0], stocCost[1], stocCost[2]);

                    string priceType;
                    // LastPriceKind is read right after this line's GetCustPrice call, so the
                    // price type follows the kind that produced salePrice. Only MULTI passes
                    // salePriceNo and BizMode.SALE, and any unlisted kind falls back to the base
                    // price type.
                    if (FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL)
                        priceType = ProductTable.inputPriceType((int)InputPriceType.FixCust, "", 0, BizMode.BOTH);
                    else if (FnPrice.LastPriceKind == FnPrice.PriceKind.MULTI)
                        priceType = ProductTable.inputPriceType((int)InputPriceType.FixMultiPrice, "", salePriceNo, BizMode.SALE);
                    else if (FnPrice.LastPriceKind == FnPrice.PriceKind.EVENT)
                        priceType = ProductTable.inputPriceType((int)InputPriceType.FixEvent, "", 0, BizMode.BOTH);
                    else if (FnPrice.LastPriceKind == FnPrice.PriceKind.AUTO)
                        priceType = ProductTable.inputPriceType((int)InputPriceType.FixAutoPrice, "", 0, BizMode.BOTH);
                    else
                        priceType = ProductTable.inputPriceType((int)InputPriceType.FixBasePrice, "", 0, BizMode.BOTH);

                    // 금액 및 부가세 계산 (명세서 5번 기준)
                    double dc = 0; // 품목 DC 없음
                    // With no discount the total is qty times the customer price, e.g. 3 × 1100 =
                    // 3300. GetPriceAmtVatByTotal splits it into unit price, supply amount and VAT
                    // by the product tax type and customer VAT type, and that computed price, not
                    // salePrice, is stored.
                    double totAmt = qty * salePrice - dc;
                    double price, supAmt, vat;
                    FnPrice.GetPriceAmtVatByTotal(totAmt, qty, taxType, vatType, out price, out supAmt, out vat);

                    // SaleOrderDetTable 행 생성 (원자재 컬럼 포함)
                    DataRow saleOrdDDr = saleOrdDTable.GetNewRow(dtSaleOrdD);
                    saleOrdDDr["midx"]         = saleMidx;
                    saleOrdDDr["pcode"]        = productCode;
                    saleOrdDDr["pname"]        = productName;
                    saleOrdDDr["pnorm"]        = productNorm;
                    saleOrdDDr["qty"]          = qty;
                    saleOrdDDr["price"]        = price;
                    saleOrdDDr["sup_amt"]      = supAmt;
                    saleOrdDDr["vat"]          = vat;
                    saleOrdDDr["dc"]           = dc;
                    saleOrdDDr["tot_amt"]      = totAmt;
                    saleOrdDDr["tax_type"]     = (int)taxType;
                    saleOrdDDr["remarks"]      = "";
                    saleOrdDDr["input_type"]   = 49;
                    saleOrdDDr["data_creator"] = GVar.LoginUser.UserCode;
                    saleOrdDDr["data_updater"] = GVar.LoginUser.UserCode;
                    // 원자재 컬럼
                    saleOrdDDr["pricetype"]    = priceType;
                    saleOrdDDr["unit_det"]     = unitDet;

                    // sale_ord_d INSERT (상세 SEQ 획득)
                    if (!saleOrdDTable.InsertRow(saleOrdDDr, saleOrdMDr, false, false))
                        throw new Exception("수주 상세 항목 저장에 실패했습니다. (상품코드: " + productCode + ")");

                    // seq is read from the detail row after InsertRow, which receives the master
                    // row. saleMidx and seq are then stored on the chat line, tying it to its
                    // sale_ord_d row.
                    int saleDSeq = GMod.ConvertToInt(saleOrdDDr["seq"]);

                    // sale_ord_chat_order_line 등록 키 연결
                    if (!m_dbOrderLine.UpdateRegistrationKeys(lineMidx, saleMidx, saleDSeq))
                        throw new Exception("주문 라인 등록 연결 처리에 실패했습니다. (라인번호: " + lineMidx + ")");
                }

                // 이력 연결 및 세션 상태 처리 (트랜잭션 내 실행)
                if (!m_dbOrderReg.UpdateSuccess(regMidx, saleMidx, GVar.LoginUser.UserCode))
                    throw new Exception("주문 등록 완료 처리에 실패했습니다.");

                // These run before Commit, so an exception from here on still reaches the rollback
                // and status revert.
                if (!m_dbSession.SetRegistered(sessionMidx))
                    throw new Exception("세션 등록 완료 상태 변경에 실패했습니다.");

                // 품목 별칭 학습 (상품 확정된 라인만)
                foreach (DataRow learnLine in confirmedLines)
                {
                    // Aliases are learned only from lines with non-empty ai_product_text and a
                    // product code above 0.
                    string txt  = learnLine["ai_product_text"] as string ?? "";
                    int    code = GMod.ConvertToInt(learnLine["final_product_link_code"]);
                    if (!string.IsNullOrEmpty(txt) && code > 0)
                        m_dbProductAlias.LearnAlias(txt, code, GVar.LoginUser.UserCode);
                }

                // 수주 등록 성공 이력 기록
                m_dbReviewLog.AddLog(
                    sessionMidx, null,
                    ChatReviewAction.OrderRegistered,
                    status.ToString(), "등록완료",
                    GVar.LoginUser.UserCode);

                trans.Commit();
                return null; // 성공
            }
            catch (Exception ex)
            {
                // The rollback comes first; the session is then set back to the claimed status
                // outside the transaction.
                trans.Rollback();
                m_dbSession.RevertStatus(sessionMidx, status);
                return "등록 실패: " + ex.Message;
            }
        }
    }
}
