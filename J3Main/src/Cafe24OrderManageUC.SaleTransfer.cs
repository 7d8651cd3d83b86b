/*
 * Converts one shop order row shown in the grid into a sales slip in the database: a master row,
 * one detail line per mapped product, then extra signed lines for discounts, deposit, points,
 * coupon and shipping, then payment receipts. TransSaleMain drives the work and calls the Export*
 * methods in a fixed order, with countT numbering the lines. When the AddonChltmdans setting is
 * on, the order id is claimed in cafe24_sale_m before anything is written, the shipping requests
 * are moved from status 3 to 4, and the claim is linked to the slip number at the end; every
 * failure undoes the slip, the claim and the request status. When the setting is off, an existing
 * link blocks the order, and the link is written by InsertGodoSale only after everything else
 * succeeded. Errors and the processed slip number are written back onto the grid row passed in.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MsgBox = DevExpress.Xpf.Core.DXMessageBox;
using TableBase = J3Main.DbObject.TableBase;
using ProductTable = J3Main.DbObject.ProductTable;
using SaleMstTable = J3Main.DbObject.SaleMstTable;
using SaleDetTable = J3Main.DbObject.SaleDetTable;
using J3Main.DbObject;
using Newtonsoft.Json;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using MjLib.DB;
using DevExpress.XtraEditors;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.DocumentViewer;
using System.Speech.Synthesis;
using System.Xml.Serialization;
using MjLib.Email;
using DevExpress.Xpf.Grid.TreeList;

namespace J3Main
{
    /// <summary> 
    /// Cafe24OrderManageUC.xaml에 대한 상호 작용 논리
    /// </summary> 
    public partial class Cafe24OrderManageUC : MdiChildCommon
    {

        #region 전처리

        /// <summary>
        /// Turns one shop order into a sales slip: a header, one line per product, then extra lines
        /// for discounts, deposit, points, coupons and shipping, then payments. It returns false
        /// after recording an error on _nRow and undoing the slip. When AddonChltmdans is on, it
        /// also undoes the cafe24_sale_m reservation and the sale_request status.
        /// </summary>
        private bool TransSaleMain(DataRow _nRow, DateTime _destDate, int _IDateType, int _sCode, DataRow _nRow_Cust)
        {
            // Running line number for the slip. It is incremented before each line is built, so
            // the first line gets seq 1 and the adjustment lines continue after the products; for
            // example, two products plus a shipping fee give seq 1, 2 and 3.
            int countT = 0;
            // Stays -1 until ExportToSaleMaster has inserted the header; after that it holds the
            // new slip's midx and is what SaleDelRollBack and the receipt calls use.
            int returnSaleMIdx = -1;
            DataTable nTableCafe24Det;
            DateTime wDate;
            // _IDateType picks the slip date: 0 uses the caller's _destDate, 1 uses the order
            // date, 2 prefers the wished delivery date and falls back to the order date, and any
            // other value also uses the order date.
            if (_IDateType == 0)
            {
                wDate = _destDate;
            } else if (_IDateType == 1)
            {
                // DateTime.Parse throws on an empty or unreadable order_date, and nothing here
                // catches it, so the exception leaves TransSaleMain before any database write.
                wDate = DateTime.Parse(_nRow["order_date"].ToString());
            } else if (_IDateType == 2)
            {
                // TryParse is used here because the wished delivery date may be blank; a blank or
                // unreadable value falls back to order_date instead of throwing.
                if (DateTime.TryParse(_nRow["wished_delivery_date"].ToString(), out DateTime _dt))
                {
                    wDate = _dt;
                } else
                {
                    wDate = DateTime.Parse(_nRow["order_date"].ToString());
                }
            } else
            {
                wDate = DateTime.Parse(_nRow["order_date"].ToString());
            }
            // GetCafe24TableValid supplies the order's detail rows in nTableCafe24Det; when it
            // returns false this method stops at once, before any claim or slip exists, so there
            // is nothing to undo.
            if (!GetCafe24TableValid(_nRow, out nTableCafe24Det)) { return false; }

            // Pre-check for the AddonChltmdans path: every detail row, including rows with no
            // mapped product, must have a shipping request in status 3. The first row that fails
            // records an error and ends the call before any database write, so one bad row blocks
            // the whole order.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                for (int i = 0; i < nTableCafe24Det.Rows.Count; i++)
                {
                    DataRow nRow_det = nTableCafe24Det.Rows[i];
                    DataRow nRow_req = GetRequestInfo(nRow_det, nTableCafe24Det);
                    if (nRow_req == null) { SetErrDataTable(_nRow, "주문번호상세번호: [" + nRow_det["order_item_code"].ToString() + "] 출고요청된 주문이 아닙니다."); return false; }
                    if (GMod.ConvertToInt(nRow_req["status"]) != 3) { SetErrDataTable(_nRow, "주문번호상세번호: [" + nRow_det["order_item_code"].ToString() + "] 패킹완료 상태가 아닙니다."); return false; }
                }
            }

            // Called once per order, after the validity checks and before the slip is built, so a
            // rejected order does not reach it.
            LoadDataReceipt();
            bool bAddonSale = false;
            if (GVar.ConfigDB.AddonChltmdans)
            {
                bAddonSale = true;
            }
            if (bAddonSale)
            {
                // The claim must come before the header insert: a second run on the same order
                // finds the claim and stops with the already-processed message instead of making a
                // duplicate slip.
                if (!InsertCafe24Sync_OrderId(_nRow, "cafe24_sale_m"))
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]는 이미 처리된 주문입니다.");
                    return false;
                }

                DataRow nSaleMst;
                // A new empty row shaped like the sale master table; ExportToSaleMaster fills and
                // inserts it, and afterwards nSaleMst carries the midx that every detail line
                // copies.
                TableBase dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                DataTable nTableSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
                nSaleMst = dbSaleMst.GetNewRow(nTableSaleMst);
                returnSaleMIdx = ExportToSaleMaster(dbSaleMst, nSaleMst, _nRow, wDate, _nRow_Cust["code"].ToString());
                // Only the claim needs undoing here: no slip row exists yet and the request status
                // has not been changed, so neither SaleDelRollBack nor RestoreRequestStatus is
                // called.
                if (returnSaleMIdx == -1)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                    DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                    return false;
                }
                // One detail table object and one DataTable are shared by every line of this slip;
                // each line gets a fresh row from GetNewRow.
                TableBase dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                DataTable nTableSaleDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

                // Counts the status updates that reported affected rows; it is checked after the
                // product loop to decide whether the slip is kept.
                int iTransCount = 0;

                for (int i = 0; i < nTableCafe24Det.Rows.Count; i++)
                {
                    DataRow nRow_det = nTableCafe24Det.Rows[i];
                    // Detail rows with an empty detail_pcode get no slip line and use no sequence
                    // number, so with three rows of which the middle one is unmapped, the lines
                    // get seq 1 and 2.
                    if (nRow_det["detail_pcode"].ToString() != "")
                    {
                        countT++;
                        DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);

                        // The update is keyed on the order id, shop key and shop_type 0, not on
                        // the detail row, so it moves every request of the whole order to status 4
                        // and runs again for each mapped product row.
                        if (GVar.ConfigDB.AddonChltmdans)
                        {
                            string sQueryUpd = string.Empty;
                            sQueryUpd = " UPDATE sale_request";
                            sQueryUpd += " SET status=" + 4.ToString();
                            // Single quotes in the order id are doubled for the SQL string
                            // literal, and the shop key is converted to an int so it is written as
                            // a number.
                            sQueryUpd += string.Format(" WHERE group_no ='{0}'", _nRow["order_id"].ToString().Replace("'", "''"));
                            sQueryUpd += " AND shop_key = " + GMod.ConvertToInt(_nRow["cafe24_key"]).ToString();
                            sQueryUpd += " AND shop_type = 0";
                            if (GVar.Db.ExecuteNonQuerySilent(sQueryUpd) > 0)
                            {
                                iTransCount++;
                            }
                        }
                        // ExportToSaleDetail prices the line, works out supply and VAT, and
                        // inserts it under nSaleMst; sync_type decides whether shop prices or the
                        // customer's own prices are used.
                        if (!ExportToSaleDetail( _saleSeq: countT
                                                , _nRow: nRow_det
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _nRow_Cust: _nRow_Cust
                                                , _destDate: wDate
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()
                                                , _sync_type: GMod.ConvertToInt(_nRow["sync_type"])))
                        {
                            // Failure of a product line undoes everything in reverse: the slip
                            // written so far, the claim in cafe24_sale_m, and the request status
                            // back to 3.
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                            SaleDelRollBack(_nRow, returnSaleMIdx);
                            DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                            if (GVar.ConfigDB.AddonChltmdans)
                            {
                                string sQueryUpd = string.Empty;
                                sQueryUpd = " UPDATE sale_request";
                                sQueryUpd += " SET status=" + 3.ToString();
                                sQueryUpd += string.Format(" WHERE group_no ='{0}'", _nRow["order_id"].ToString().Replace("'", "''"));
                                sQueryUpd += " AND shop_key = " + GMod.ConvertToInt(_nRow["cafe24_key"]).ToString();
                                sQueryUpd += " AND shop_type = 0";
                                if (GVar.Db.ExecuteNonQuerySilent(sQueryUpd) > 0)
                                {
                                    iTransCount--;
                                }
                            }
                            return false;
                        }
                    }
                }
                // With AddonChltmdans, a slip is kept only when at least one request status update
                // affected rows.
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    // Zero can mean that no detail row had a product code, so the loop never ran
                    // an update, or that the updates matched no request. The slip and the claim
                    // are then removed and false is returned, with no SetErrDataTable call on this
                    // path.
                    if (iTransCount == 0) 
                    { 
                        SaleDelRollBack(_nRow, returnSaleMIdx); 
                        DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m"); 
                        return false; 
                    }
                }

                //할인모음
                double discount_total = 0d;
                // The shipping coupon and the shipping fee discount are merged into one line; for
                // example, 3000 plus 500 gives 3500, booked as "할인모음" with price -3500. A total of
                // zero or less adds no line.
                discount_total = GMod.ConvertToDouble(_nRow["coupon_shipping_fee_amount"].ToString()) + GMod.ConvertToDouble(_nRow["shipping_fee_discount_amount"].ToString());
                if (discount_total > 0)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    // The adjustment lines pass nTableCafe24Det.Rows[0] only for its order_id,
                    // used in the remarks, and its orderName, used in error texts, so this step
                    // needs at least one detail row.
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "할인모음"
                                                , _psPrice: discount_total * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                        // From this point on the request status has already moved to 4, so every
                        // failure also calls RestoreRequestStatus, unlike the header failure
                        // above.
                        RestoreRequestStatus(_nRow);
                        return false;
                    }
                }

                //예치금 별도적용
                double credits_spent_amount = 0d;
                // Store credit used by the customer becomes its own negative line; for example, a
                // credits_spent_amount of 2000 gives a "예치금" line of -2000. Zero or negative
                // amounts add nothing.
                credits_spent_amount = GMod.ConvertToDouble(_nRow["credits_spent_amount"].ToString());
                if (credits_spent_amount > 0d)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "예치금"
                                                , _psPrice: credits_spent_amount * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                        RestoreRequestStatus(_nRow);
                        return false;
                    }
                }

                // 적립금 별도적용
                double points_spent_amount = 0d;
                // Points used are handled the same way as credits: a positive points_spent_amount
                // becomes a negative "적립금" line.
                points_spent_amount = GMod.ConvertToDouble(_nRow["points_spent_amount"].ToString());
                if (points_spent_amount > 0d)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "적립금"
                                                , _psPrice: points_spent_amount * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                        RestoreRequestStatus(_nRow);
                        return false;
                    }
                }
                //쿠폰할인
                if (GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["coupon_discount_total"].ToString()) > 0)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "쿠폰할인"
                                                , _psPrice: GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["coupon_discount_total"].ToString()) * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 주문처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                        RestoreRequestStatus(_nRow);
                        return false;
                    }
                }

                //배송비
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString()) > 0)
                    {
                        countT++;
                        DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                        if (!ExportToSaleDetail_Etc_Allalor(_saleSeq: countT
                                                         , _nRow: nTableCafe24Det.Rows[0]
                                                         , _dtRowSaleDet: nSaleDet
                                                         , _dtRowSaleMst: nSaleMst
                                                         , _dbSaleDet: dbSaleDet
                                                         , _scode: _sCode
                                                         , _psName: "배송비"
                                                         , _psPrice: GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString())
                                                         , _nRow_Cust: _nRow_Cust
                                                         , _destDate: wDate
                                                         , _cafe24_key: _nRow["cafe24_key"].ToString()))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                            SaleDelRollBack(_nRow, returnSaleMIdx);
                            DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                            RestoreRequestStatus(_nRow);
                            return false;
                        }
                    }
                } else {
                    if (GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString()) > 0)
                    {
                        countT++;
                        DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                        if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                         , _nRow: nTableCafe24Det.Rows[0]
                                                         , _dtRowSaleDet: nSaleDet
                                                         , _dtRowSaleMst: nSaleMst
                                                         , _dbSaleDet: dbSaleDet
                                                         , _scode: _sCode
                                                         , _psName: "배송비"
                                                         , _psPrice: GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString())
                                                         , _nRow_Cust: _nRow_Cust
                                                         , _cafe24_key: _nRow["cafe24_key"].ToString()))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                            SaleDelRollBack(_nRow, returnSaleMIdx);
                            DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                            RestoreRequestStatus(_nRow);
                            return false;
                        }
                    }
                }

                if (GVar.ConfigDB.AddonChltmdans)
                {
                    // With AddonChltmdans, a bank-transfer order always records a receipt. Other
                    // payment methods record one only when the per-shop skip setting is False.
                    // bool.Parse throws if that setting holds anything other than True or False.
                    if (_nRow["payment_method_name"].ToString().Contains("계좌이체"))
                    {
                        // SaveRecv records the payment against the new slip, dated with the slip
                        // date and created by the logged-in user.
                        SaveRecv(returnSaleMIdx
                                        , _nRow
                                        , wDate
                                        , _nRow_Cust
                                        , GVar.LoginUser.UserCode);
                        // A Naver point amount above zero is recorded as a separate receipt after
                        // the main one.
                        if (GMod.ConvertToDouble(_nRow["naver_point"]) > 0)
                        {
                            SaveRecvNaverPoint(returnSaleMIdx
                                    , _nRow
                                    , wDate
                                    , _nRow_Cust
                                    , GVar.LoginUser.UserCode);
                        }
                    } else if (bool.Parse(m_cfgForm.GetValue("카페24_입금처리생략_" + _nRow["cafe24_key"]?.ToString(), "False")) == false)
                    {
                        SaveRecv(returnSaleMIdx
                                        , _nRow
                                        , wDate
                                        , _nRow_Cust
                                        , GVar.LoginUser.UserCode);
                        if (GMod.ConvertToDouble(_nRow["naver_point"]) > 0)
                        {
                            SaveRecvNaverPoint(returnSaleMIdx
                                    , _nRow
                                    , wDate
                                    , _nRow_Cust
                                    , GVar.LoginUser.UserCode);
                        }
                    }
                } else if (bool.Parse(m_cfgForm.GetValue("카페24_입금처리생략_" + _nRow["cafe24_key"]?.ToString(), "False")) == false)
                {
                    SaveRecv(returnSaleMIdx
                                , _nRow
                                , wDate
                                , _nRow_Cust
                                , GVar.LoginUser.UserCode);
                    if (GMod.ConvertToDouble(_nRow["naver_point"]) > 0)
                    {
                        SaveRecvNaverPoint(returnSaleMIdx
                                , _nRow
                                , wDate
                                , _nRow_Cust
                                , GVar.LoginUser.UserCode);
                    }
                }

                // This is the last step: the claim row gets the slip's midx and the grid row is
                // marked processed. If no claim row is updated, the slip, the claim and the
                // request status are all undone.
                if (!UpdateCafe24Sync_Midx(nSaleMst, _nRow, "cafe24_sale_m"))
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출전표번호 연결실패!");
                    SaleDelRollBack(_nRow, returnSaleMIdx);
                    DeleteCafe24Sync_OrderId(_nRow, "cafe24_sale_m");
                    RestoreRequestStatus(_nRow);
                    return false;
                }

            } else
            {
                // Without AddonChltmdans there is no claim step. An existing midx above zero means
                // the order already has a slip. The grid row is marked as processed with that slip
                // number and no new slip is made.
                string _check_m = GVar.Db.ExecuteScalar("SELECT ifnull(midx, 0) as midx FROM cafe24_sale_m WHERE c24_kcode=" + GMod.ConvertToInt(_nRow["cafe24_key"]).ToString() + " AND order_id='" + _nRow["order_id"].ToString().Replace("'", "''") + "'", false);
                // ifnull turns a claim row without a midx into 0, so only an order already linked
                // to a slip counts as processed here.
                if (GMod.ConvertToInt(_check_m) > 0)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "] 이미 매출처리된 자료입니다.");
                    // The grid row is updated to show the existing slip, yet false is still
                    // returned because no new slip was made.
                    _nRow["sale_midx"] = GMod.ConvertToInt(_check_m);
                    _nRow["sale_trans"] = "처리";
                    return false;
                }

                DataRow nSaleMst;
                TableBase dbSaleMst = new SaleMstTable(GVar.Db, BizMode.SALE);
                DataTable nTableSaleMst = GVar.Db.GetEmptyDataTable(dbSaleMst.TableName);
                nSaleMst = dbSaleMst.GetNewRow(nTableSaleMst);
                returnSaleMIdx = ExportToSaleMaster(dbSaleMst, nSaleMst, _nRow, wDate, _nRow_Cust["code"].ToString());
                // On this path nothing has been claimed or changed before the header insert, so a
                // failed header leaves nothing to undo.
                if (returnSaleMIdx == -1)
                {
                    SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                    return false;
                }

                TableBase dbSaleDet = new SaleDetTable(GVar.Db, BizMode.SALE);
                DataTable nTableSaleDet = GVar.Db.GetEmptyDataTable(dbSaleDet.TableName);

                // Same product loop as the AddonChltmdans path, but with no request status updates
                // and no claim to clean up on failure.
                for (int i = 0; i < nTableCafe24Det.Rows.Count; i++)
                {
                    DataRow nRow_det = nTableCafe24Det.Rows[i];
                    if (nRow_det["detail_pcode"].ToString() != "")
                    {
                        countT++;
                        DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                        if (!ExportToSaleDetail(_saleSeq: countT
                                                , _nRow: nRow_det
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _nRow_Cust: _nRow_Cust
                                                , _destDate: wDate
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()
                                                , _sync_type: GMod.ConvertToInt(_nRow["sync_type"])))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                            // Only the slip is removed here; this path has no claim row and no
                            // request status to restore.
                            SaleDelRollBack(_nRow, returnSaleMIdx);
                            return false;
                        }
                    }
                }
                //할인모음
                double discount_total = 0d;
                // Same merged discount as on the other path, for example 3000 plus 500 booked as
                // one line of -3500.
                discount_total = GMod.ConvertToDouble(_nRow["coupon_shipping_fee_amount"].ToString()) + GMod.ConvertToDouble(_nRow["shipping_fee_discount_amount"].ToString());
                if (discount_total > 0)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "할인모음"
                                                , _psPrice: discount_total * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        return false;
                    }
                }

                //예치금 별도적용
                double credits_spent_amount = 0d;
                // A positive credits amount becomes a negative line, as on the other path.
                credits_spent_amount = GMod.ConvertToDouble(_nRow["credits_spent_amount"].ToString());
                if (credits_spent_amount > 0d)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "예치금"
                                                , _psPrice: credits_spent_amount * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        return false;
                    }
                }

                // 적립금 별도적용
                double points_spent_amount = 0d;
                // A positive points amount becomes a negative line, as on the other path.
                points_spent_amount = GMod.ConvertToDouble(_nRow["points_spent_amount"].ToString());
                if (points_spent_amount > 0d)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "적립금"
                                                , _psPrice: points_spent_amount * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        return false;
                    }
                }
                //쿠폰할인
                if (GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["coupon_discount_total"].ToString()) > 0)
                {
                    countT++;
                    DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                    if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                , _nRow: nTableCafe24Det.Rows[0]
                                                , _dtRowSaleDet: nSaleDet
                                                , _dtRowSaleMst: nSaleMst
                                                , _dbSaleDet: dbSaleDet
                                                , _scode: _sCode
                                                , _psName: "쿠폰할인"
                                                , _psPrice: GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["coupon_discount_total"].ToString()) * -1
                                                , _nRow_Cust: _nRow_Cust
                                                , _cafe24_key: _nRow["cafe24_key"].ToString()))
                    {
                        SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 주문처리시 오류발생!");
                        SaleDelRollBack(_nRow, returnSaleMIdx);
                        return false;
                    }
                }

                //배송비
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString()) > 0)
                    {
                        countT++;
                        DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                        if (!ExportToSaleDetail_Etc_Allalor(_saleSeq: countT
                                                         , _nRow: nTableCafe24Det.Rows[0]
                                                         , _dtRowSaleDet: nSaleDet
                                                         , _dtRowSaleMst: nSaleMst
                                                         , _dbSaleDet: dbSaleDet
                                                         , _scode: _sCode
                                                         , _psName: "배송비"
                                                         , _psPrice: GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString())
                                                         , _nRow_Cust: _nRow_Cust
                                                         , _destDate: wDate
                                                         , _cafe24_key: _nRow["cafe24_key"].ToString()))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                            SaleDelRollBack(_nRow, returnSaleMIdx);
                            return false;
                        }
                    }
                }
                else
                {
                    if (GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString()) > 0)
                    {
                        countT++;
                        DataRow nSaleDet = dbSaleDet.GetNewRow(nTableSaleDet);
                        if (!ExportToSaleDetail_Etc(_saleSeq: countT
                                                         , _nRow: nTableCafe24Det.Rows[0]
                                                         , _dtRowSaleDet: nSaleDet
                                                         , _dtRowSaleMst: nSaleMst
                                                         , _dbSaleDet: dbSaleDet
                                                         , _scode: _sCode
                                                         , _psName: "배송비"
                                                         , _psPrice: GMod.ConvertToDouble(nTableCafe24Det.Rows[0]["shipping_fee"].ToString())
                                                         , _nRow_Cust: _nRow_Cust
                                                         , _cafe24_key: _nRow["cafe24_key"].ToString()))
                        {
                            SetErrDataTable(_nRow, "주문번호: [" + _nRow["order_id"].ToString() + "]자료 매출처리시 오류발생!");
                            SaleDelRollBack(_nRow, returnSaleMIdx);
                            return false;
                        }
                    }
                }

                // Receipts are recorded after all slip lines succeeded; the per-shop skip setting
                // is parsed with bool.Parse, which throws on any text other than True or False.
                if (GVar.ConfigDB.AddonChltmdans)
                {
                    if (_nRow["payment_method_name"].ToString().Contains("계좌이체"))
                    {
                        SaveRecv(returnSaleMIdx
                                        , _nRow
                                        , wDate
                                        , _nRow_Cust
                                        , GVar.LoginUser.UserCode);
                        if (GMod.ConvertToDouble(_nRow["naver_point"]) > 0)
                        {
                            SaveRecvNaverPoint(returnSaleMIdx
                                    , _nRow
                                    , wDate
                                    , _nRow_Cust
                                    , GVar.LoginUser.UserCode);
                        }
                    }
                    else if (bool.Parse(m_cfgForm.GetValue("카페24_입금처리생략_" + _nRow["cafe24_key"]?.ToString(), "False")) == false)
                    {
                        SaveRecv(returnSaleMIdx
                                        , _nRow
                                        , wDate
                                        , _nRow_Cust
                                        , GVar.LoginUser.UserCode);
                        if (GMod.ConvertToDouble(_nRow["naver_point"]) > 0)
                        {
                            SaveRecvNaverPoint(returnSaleMIdx
                                    , _nRow
                                    , wDate
                                    , _nRow_Cust
                                    , GVar.LoginUser.UserCode);
                        }
                    }
                }
                else if (bool.Parse(m_cfgForm.GetValue("카페24_입금처리생략_" + _nRow["cafe24_key"]?.ToString(), "False")) == false)
                {
                    // Main receipt for the slip, followed by a separate Naver point receipt when
                    // that amount is above zero.
                    SaveRecv(returnSaleMIdx
                                    , _nRow
                                    , wDate
                                    , _nRow_Cust
                                    , GVar.LoginUser.UserCode);
                    if (GMod.ConvertToDouble(_nRow["naver_point"]) > 0)
                    {
                        SaveRecvNaverPoint(returnSaleMIdx
                                , _nRow
                                , wDate
                                , _nRow_Cust
                                , GVar.LoginUser.UserCode);
                    }
                }

                // The cafe24_sale_m link is written only after all lines and receipts, so an
                // earlier failure leaves no link and the existence check above lets the order be
                // retried.
                InsertGodoSale(nSaleMst, _nRow);
            }
            // Reached only after every step succeeded; every failure path has already returned
            // false.
            return true;
        }

        /// <summary>
        /// Puts the order's shipping requests back to packed (3) so the order can be picked up again.
        /// </summary>
        private void RestoreRequestStatus(DataRow _nRow)
        {
            // Same statement that the product loop uses with status 4, here setting status 3 for
            // every request of the order, with the same quoting of the order id and int conversion
            // of the shop key.
            string sQueryUpd = string.Empty;
            sQueryUpd = " UPDATE sale_request";
            sQueryUpd += " SET status=" + 3.ToString();
            sQueryUpd += string.Format(" WHERE group_no ='{0}'", _nRow["order_id"].ToString().Replace("'", "''"));
            sQueryUpd += " AND shop_key = " + GMod.ConvertToInt(_nRow["cafe24_key"]).ToString();
            sQueryUpd += " AND shop_type = 0";
            // The affected-row count is ignored: a restore that matches nothing does not change
            // the caller's failure path.
            GVar.Db.ExecuteNonQuerySilent(sQueryUpd);
        }

        /// <summary>
        /// Fills the slip header with the date, customer code, m_iOcode, input path, a fixed remark
        /// and the creator, then validates and inserts it. It returns the new midx, or -1 on a
        /// validation or insert failure; only the validation failure writes its own error onto the
        /// order row.
        /// </summary>
        private int ExportToSaleMaster(TableBase _dbMst,
                                  DataRow _dtRowMst, DataRow _nRow_Sale, DateTime _destDate, string _sCCode)
        {
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _sCCode;
            _dtRowMst["ocode"] = m_iOcode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowMst["remarks"] = "카페24 주문자료";

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // When the table reports a reason, it is added in brackets to the error text;
            // otherwise the generic validation message is used.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["orderName"].ToString() + "] " + "매출등록시 유효성점검실패[" + _dbMst.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow_Sale, "주문자 : [" + _nRow_Sale["orderName"].ToString() + "] " + "매출등록시 유효성점검실패");

                return -1;
            }
            // An insert failure returns -1 without an error text of its own; the caller then
            // records its generic processing-error message.
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }
            // midx is read back from the row after the insert, so the insert must fill it in; the
            // cast requires the column to hold an int.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Builds and inserts one product line. With sync_type 0 the shop's own price minus the
        /// shop discounts is used. Any other sync_type uses the customer price and discount rules
        /// for the slip date. The quantity is then split into box, bowl and piece counts, and
        /// delivery, remark and shop fields are added before the row is validated and inserted
        /// under the slip master.
        /// </summary>
        private bool ExportToSaleDetail(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet,
                    DataRow _dtRowSaleMst, TableBase _dbSaleDet, int _scode, DataRow _nRow_Cust, DateTime _destDate, string _cafe24_key
                    , int _sync_type)
        {
            double sup = 0;
            double vat = 0;
            double unitPrice = 0;
            double total = 0;
            // double.Parse throws on an empty or non-numeric quantity; the exception is not caught
            // here or in TransSaleMain.
            double qty = double.Parse(_nRow["quantity"].ToString());
            double price;
            double price_amount;
            double box_qty = 0d;
            double bowl_qty = 0d;
            double pce_qty = 0d;
            int _packqty = 0;
            int _bowlpackqty = 0;
            string dc_Bigo = string.Empty;

            if (_sync_type == 0)
            {
                // Shop pricing: the unit price is product price plus option price, and
                // price_amount adds up the five discount fields of the detail row.
                price = GMod.ConvertToDouble(_nRow["product_price"].ToString()) + GMod.ConvertToDouble(_nRow["option_price"].ToString());
                price_amount = GMod.ConvertToDouble(_nRow["app_discount_amount"].ToString()) + GMod.ConvertToDouble(_nRow["additional_discount_price"].ToString()) + GMod.ConvertToDouble(_nRow["app_item_discount_amount"].ToString()) + GMod.ConvertToDouble(_nRow["coupon_discount_price"].ToString()) + GMod.ConvertToDouble(_nRow["market_discount_amount"].ToString());
                // For option type "E", the price is split evenly across the detail rows with the
                // same order, option type and product number; for example, 30000 over three such
                // rows gives 10000 each. The count includes the current row, so it is at least 1.
                if (_nRow["option_type"].ToString() == "E")
                {
                    int eanCount = _nRow.Table.AsEnumerable().Count(r => r["order_id"].ToString() == _nRow["order_id"].ToString() && r["option_type"].ToString() == _nRow["option_type"].ToString() && r["product_no"].ToString() == _nRow["product_no"].ToString());
                    if (eanCount > 0)
                    {
                        price = price / eanCount;
                    }
                }
                // For example, qty 2, price 10000 and discounts of 1500 give a total of 18500.
                // GetPriceAmtVatByTotal then splits that total into supply and VAT by the row's
                // tax type and the customer's VAT calculation type.
                total = qty * price - price_amount;
                TaxType taxtype_dt = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType taxcalvtp_cust = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);
                FnPrice.GetPriceAmtVatByTotal(total, qty, taxtype_dt, taxcalvtp_cust, out unitPrice, out sup, out vat);
            }
            else
            {
                // Customer pricing: the product's stored prices for the customer's ocode supply
                // the three base prices that GetCustPrice uses.
                double[] prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nRow["detail_pcode"].ToString()), int.Parse(_nRow_Cust["ocode"].ToString()));

                //고객단가 기준별로 적용을 하는 것에 대한 유무는 기준정보에 설정값을 확인
                int pcode = GMod.ConvertToInt(_nRow["detail_pcode"]);
                int ccode = GMod.ConvertToInt(_nRow_Cust["code"].ToString());
                int ocode = GMod.ConvertToInt(_nRow_Cust["ocode"].ToString());
                // The customer price is looked up for the slip's dealdate, so the header must
                // already carry the date chosen in TransSaleMain.
                price = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, BizMode.SALE, ocode, Convert.ToDateTime(_dtRowSaleMst["dealdate"]), -1, prices[0], prices[1], prices[2],
                    false, false, false); //여기서는 라운딩 하지않음 다건중에 하나임
                price_amount = 0d;
                total = qty * price - price_amount;

                TaxType tax_type;
                tax_type = (TaxType)Convert.ToSByte(_nRow["detail_tax_type"]);
                TaxCalculateType taxcalvtp_cust = (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]);

                // The line amount is rounded to OptAmtDecNum decimals, away from zero; for
                // example, with 0 decimals, qty 3 at 1250.5 gives 3751.5, which becomes 3752.
                double itemAmount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum
                    , MidpointRounding.AwayFromZero);
                //부가세 먼저 구함
                FnPrice.GetAmtVatTot(itemAmount, tax_type, taxcalvtp_cust, out sup, out vat, out total, 0, BizMode.SALE);
                bool isContainedMulti;
                // GetAllDiscount returns two kinds of value: when isContainedMulti is set it is a
                // final unit price, otherwise it is a discount amount.
                double discountRate = FnPrice.GetAllDiscount(GVar.Db, BizMode.SALE, Convert.ToDateTime(_dtRowSaleMst["dealdate"]), ccode, pcode, -1d, qty, price, false, total, out isContainedMulti);
                if (isContainedMulti)
                {
                    //마지막 할인율을 조건으로 구한 단가
                    price = discountRate;
                    // The amounts are recomputed from the new unit price, with no separate
                    // discount, so dc stays 0 for this line.
                    itemAmount = Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                    FnPrice.GetAmtVatTot(itemAmount, tax_type, taxcalvtp_cust, out sup, out vat, out total, 0, BizMode.SALE);
                }
                else
                {
                    //중복은 아닌할인율 
                    price_amount = discountRate;
                    // A non-zero discount amount is passed into GetAmtVatTot so supply, VAT and
                    // total reflect it; with zero, the amounts from the first GetAmtVatTot call
                    // stand.
                    if (price_amount != 0)
                    {
                        FnPrice.GetAmtVatTot(itemAmount, tax_type, taxcalvtp_cust, out sup, out vat, out total, price_amount, BizMode.SALE);
                    }
                }
            }

            // int.Parse throws if packqty or bowlpackqty is empty or not a whole number.
            _packqty = int.Parse(_nRow["packqty"].ToString());
            _bowlpackqty = int.Parse(_nRow["bowlpackqty"].ToString());

            // With bowls enabled, the quantity is split three ways; otherwise bowl_qty stays 0 and
            // only box and piece counts are set.
            if (GVar.IsBowlUse)
            {
                GMod.CalculateQtyToBox(qty, _packqty, _bowlpackqty, out box_qty, out bowl_qty, out pce_qty);
            }
            else
            {
                GMod.CalculateQtyToBox(qty, _packqty, out box_qty, out pce_qty);
            }

            // Copying midx from the inserted header ties the line to the slip, so
            // ExportToSaleMaster must have run first.
            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = _nRow["detail_pcode"];
            _dtRowSaleDet["pname"] = _nRow["detail_pname"];
            _dtRowSaleDet["pnorm"] = _nRow["detail_pnorm"];
            _dtRowSaleDet["qty"] = qty;
            _dtRowSaleDet["price"] = price;
            _dtRowSaleDet["sup_amt"] = sup;
            _dtRowSaleDet["vat"] = vat;
            // dc holds the shop discounts on the sync_type 0 path and the GetAllDiscount amount on
            // the other path, which is 0 when a final unit price was returned instead.
            _dtRowSaleDet["dc"] = price_amount;
            _dtRowSaleDet["tot_amt"] = total;
            _dtRowSaleDet["tax_type"] = _nRow["detail_tax_type"];
            _dtRowSaleDet["box_qty"] = box_qty;
            _dtRowSaleDet["bowl_qty"] = bowl_qty;
            _dtRowSaleDet["pce_qty"] = pce_qty;

            //배송처정보입력
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                // Receiver name, phones, address and zip code are copied only when the sale
                // delivery add-on is on; otherwise these columns keep their defaults.
                _dtRowSaleDet["consignee_name"] = _nRow["receiverName"].ToString();
                _dtRowSaleDet["consignee_telno"] = _nRow["receiverPhone"].ToString();
                _dtRowSaleDet["consignee_hpno"] = _nRow["receiverCellPhone"].ToString();
                _dtRowSaleDet["consignee_addr_m"] = _nRow["receiverAddress"].ToString();
                _dtRowSaleDet["consignee_addr_d"] = _nRow["receiverAddressSub"].ToString();
                _dtRowSaleDet["consignee_zipcode"] = _nRow["receiverZipcode"].ToString();
            }

            // The per-shop remark setting defaults to True, and bool.Parse throws if it holds any
            // other text than True or False.
            if (bool.Parse(m_cfgForm.GetValue("카페24_주문매출처리시비고입력_" + _cafe24_key, "True")))
            {
                _dtRowSaleDet["remarks"] = "카페24에서 넘어온 자료 [" + _nRow["order_id"].ToString() + "]";
            }

            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            // Marks the line as coming from this shop type through the order export path,
            // alongside scode from the caller.
            _dtRowSaleDet["shop_type"] = ShopType.CAFE24;
            // With AddonAllalor, the shop order number and item code are kept on the line. dc_Bigo
            // is still empty at this point, so the line gets an empty note.
            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["cafe24_orderno_mast"] = _nRow["order_id"].ToString();
                _dtRowSaleDet["cafe24_orderno_det"] = _nRow["order_item_code"].ToString();
                _dtRowSaleDet["dc_bigo"] = dc_Bigo;
            }

            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            // Validation failure records the table's reason on the order row when one is given; an
            // insert failure returns false with no message of its own.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] " + "매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] " + "매출등록시 유효성점검실패");
                return false;
            }
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds a non-product line (discounts, deposit, points, coupons, shipping) to the sales slip,
        /// with quantity 1 and no box or bowl split, as ExportToOrdDetail_Etc does for orders.
        /// </summary>
        private bool ExportToSaleDetail_Etc(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet,
                    int _scode, string _psName, double _psPrice, DataRow _nRow_Cust, string _cafe24_key)
        {
            int pCode = 1;  //배송비 상품 코드
            string pName = _psName;
            int taxYn = 1;
            // qty is fixed at 1, so the line total equals the passed price: negative for
            // discounts, deposit, points and coupons, positive for shipping.
            double qty = 1, price = _psPrice, sup, vat, total, calcPrice;

            // For this one database user the shipping fee is booked on a product read from
            // product_m instead of product code 1, as the order side does.
            if (_psName == "배송비" && GVar.Db.DbUser == "sampleuser02")
            {
                // Only when exactly one product row comes back are the code, name and tax flag
                // replaced; otherwise code 1, the passed name and tax flag 1 are used.
                DataTable dt = GVar.Db.GetDataTable("SELECT a.code, a.name, a.tax_yn FROM product_m AS a WHERE a.code = 10082");
                if (dt != null && dt.Rows.Count == 1)
                {
                    pCode = int.Parse(dt.Rows[0]["code"].ToString());
                    pName = dt.Rows[0]["name"].ToString();
                    taxYn = int.Parse(dt.Rows[0]["tax_yn"].ToString());
                }
            }

            // For example, a -3500 discount gives total -3500, and GetPriceAmtVatByTotal splits
            // that negative total into supply and VAT like a positive one.
            total = qty * price;
            FnPrice.GetPriceAmtVatByTotal(total, qty, (TaxType)taxYn, (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]), out calcPrice, out sup, out vat);

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = pCode;
            _dtRowSaleDet["pname"] = pName;
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] = qty;
            _dtRowSaleDet["price"] = price;
            _dtRowSaleDet["sup_amt"] = sup;
            _dtRowSaleDet["vat"] = vat;
            // Adjustment lines carry their amount in price and tot_amt, never in dc, and the whole
            // quantity of 1 is counted as one piece.
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = total;
            _dtRowSaleDet["tax_type"] = taxYn;
            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = qty;
            if (bool.Parse(m_cfgForm.GetValue("카페24_주문매출처리시비고입력_" + _cafe24_key, "True")))
            {
                _dtRowSaleDet["remarks"] = "카페24에서 넘어온 자료 [" + _nRow["order_id"].ToString() + "]";
            }
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.CAFE24;
            // Only the order number is stored with AddonAllalor; adjustment lines have no order
            // item code.
            if (GVar.ConfigDB.AddonAllalor)
            {
                _dtRowSaleDet["cafe24_orderno_mast"] = _nRow["order_id"].ToString();
            }
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            return InsertSaleDetail(_nRow, _dtRowSaleDet, _dtRowSaleMst, _dbSaleDet);
        }

        /// <summary>
        /// The Allalor form of ExportToSaleDetail_Etc: the shipping fee is booked on the product set
        /// in "무토배송비코드" (889 by default), tax free when that product is missing.
        /// </summary>
        private bool ExportToSaleDetail_Etc_Allalor(int _saleSeq, DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet,
                    int _scode, string _psName, double _psPrice, DataRow _nRow_Cust, DateTime _destDate, string _cafe24_key)
        {
            int pCode = 1;
            string pName = _psName;
            int taxYn = 1;
            // total is set in the declaration, and with qty 1 it equals _psPrice.
            double qty = 1, price = _psPrice, sup, vat, total = qty * _psPrice, calcPrice;

            if (_psName == "배송비")
            {
                // The shipping product code comes from the "무토배송비코드" setting, converted to an int
                // and defaulting to 889; only one matching product row replaces the defaults.
                DataTable dt = GVar.Db.GetDataTable("SELECT a.code, a.name, a.tax_yn FROM product_m AS a WHERE a.code = " + GMod.ConvertToInt(GVar.ConfigDB.GetValue("무토배송비코드", "889")).ToString());
                if (dt != null && dt.Rows.Count == 1)
                {
                    pCode = int.Parse(dt.Rows[0]["code"].ToString());
                    pName = dt.Rows[0]["name"].ToString();
                    taxYn = int.Parse(dt.Rows[0]["tax_yn"].ToString());
                }
            }

            // pCode still 1 means the configured product was not found; the fee is then booked
            // fully as supply with no VAT, so a 3000 fee gives sup 3000 and vat 0. Names other
            // than "배송비" skip the lookup and use code 1 with tax flag 1 through
            // GetPriceAmtVatByTotal.
            if (pCode == 1 && _psName == "배송비")
            {
                //배송비상품 등록에 실패한 경우 기존 배송비(1번 상품), 부가세 없음
                taxYn = 0;
                sup = total;
                vat = 0;
            }
            else
            {
                FnPrice.GetPriceAmtVatByTotal(total, qty, (TaxType)taxYn, (TaxCalculateType)Convert.ToInt32(_nRow_Cust["vattype"]), out calcPrice, out sup, out vat);
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["pcode"] = pCode;
            _dtRowSaleDet["pname"] = pName;
            _dtRowSaleDet["pnorm"] = string.Empty;
            _dtRowSaleDet["qty"] = qty;
            _dtRowSaleDet["price"] = price;
            _dtRowSaleDet["sup_amt"] = sup;
            _dtRowSaleDet["vat"] = vat;
            _dtRowSaleDet["dc"] = 0;
            _dtRowSaleDet["tot_amt"] = total;
            _dtRowSaleDet["tax_type"] = taxYn;
            _dtRowSaleDet["box_qty"] = 0;
            _dtRowSaleDet["bowl_qty"] = 0;
            _dtRowSaleDet["pce_qty"] = qty;
            if (bool.Parse(m_cfgForm.GetValue("카페24_주문매출처리시비고입력_" + _cafe24_key, "True")))
            {
                _dtRowSaleDet["remarks"] = "카페24에서 넘어온 자료 [" + _nRow["order_id"].ToString() + "]";
            }
            _dtRowSaleDet["scode"] = _scode;
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["shop_type"] = ShopType.CAFE24;
            // This builder runs only with AddonAllalor, so the order number is stored on every
            // line it makes.
            _dtRowSaleDet["cafe24_orderno_mast"] = _nRow["order_id"].ToString();
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            return InsertSaleDetail(_nRow, _dtRowSaleDet, _dtRowSaleMst, _dbSaleDet);
        }

        /// <summary>Validates and inserts one slip line; a validation failure is recorded on the order row.</summary>
        private bool InsertSaleDetail(DataRow _nRow, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet)
        {
            // Shared last step of both adjustment builders. A validation failure is recorded on
            // the order row, with the table's reason when it has one.
            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != string.Empty)
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] " + "매출등록시 유효성점검실패[" + _dbSaleDet.LastInvalidErrMessage + "]");
                else
                    SetErrDataTable(_nRow, "주문자 : [" + _nRow["orderName"].ToString() + "] " + "매출등록시 유효성점검실패");
                return false;
            }
            // The insert result is returned as is, so an insert failure gives false with no extra
            // message.
            return _dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst);
        }

        /// <summary>
        /// 카페24 주문번호를 매출마스터와 연결하여 저장 (cafe24_sale_m), and marks the grid row as processed.
        /// </summary>
        private bool InsertGodoSale(DataRow _SaleRow, DataRow _GodoRow)
        {
            // Writes the link row with midx already set, keyed by shop key and order id; this path
            // has no earlier claim row.
            string sql = "INSERT INTO `cafe24_sale_m` (`c24_kcode`, `midx`, `order_id`) VALUES (@kcode, @midx, @order_id)";
            // Only a negative result from ExecuteNonQuery is treated as failure; the grid row is
            // left unchanged in that case.
            if (GVar.Db.ExecuteNonQuery(sql, new System.Data.Common.DbParameter[] {
                GVar.Db.CreateDbParameter("@kcode", GMod.ConvertToInt(_GodoRow["cafe24_key"])),
                GVar.Db.CreateDbParameter("@midx", _SaleRow["midx"]),
                GVar.Db.CreateDbParameter("@order_id", _GodoRow["order_id"].ToString()) }) < 0)
            {
                return false;
            }

            _GodoRow["sale_midx"] = _SaleRow["midx"];
            _GodoRow["sale_trans"] = "처리";
            // AcceptChanges clears the pending-edit state of the grid row after sale_midx and
            // sale_trans are set.
            _GodoRow.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Claims the order id in _sTableName (cafe24_sale_m) before the slip is made: false when the
        /// order is already there or the insert fails. The claim has no midx until UpdateCafe24Sync_Midx.
        /// </summary>
        private bool InsertCafe24Sync_OrderId(DataRow _nRow, string _sTableName)
        {
            // Both statements use the shop key and order id as parameters; the table name is
            // joined into the SQL text as passed by the caller.
            var prms = new System.Data.Common.DbParameter[] {
                GVar.Db.CreateDbParameter("@kcode", GMod.ConvertToInt(_nRow["cafe24_key"])),
                GVar.Db.CreateDbParameter("@order_id", _nRow["order_id"].ToString()) };
            // The existence check and the insert are separate statements; an existing row for this
            // shop key and order id makes the claim fail at once.
            if (GMod.ConvertToInt(GVar.Db.ExecuteScalarObject("SELECT COUNT(*) FROM " + _sTableName + " WHERE c24_kcode = @kcode AND order_id = @order_id", prms)) > 0)
            {
                return false;
            }
            // The claim row is inserted without a midx, and success requires at least one inserted
            // row.
            return GVar.Db.ExecuteNonQuery("INSERT INTO " + _sTableName + " (c24_kcode, order_id) VALUES (@kcode, @order_id)", new System.Data.Common.DbParameter[] {
                GVar.Db.CreateDbParameter("@kcode", GMod.ConvertToInt(_nRow["cafe24_key"])),
                GVar.Db.CreateDbParameter("@order_id", _nRow["order_id"].ToString()) }) > 0;
        }

        /// <summary>
        /// Links the claimed order id to the finished slip (midx), and marks the grid row as processed.
        /// </summary>
        private bool UpdateCafe24Sync_Midx(DataRow _SaleRow, DataRow _nRow, string _sTableName)
        {
            // Zero affected rows means no claim exists for this shop key and order id, and the
            // caller then undoes the slip.
            if (GVar.Db.ExecuteNonQuery("UPDATE " + _sTableName + " SET midx = @midx WHERE c24_kcode = @kcode AND order_id = @order_id", new System.Data.Common.DbParameter[] {
                GVar.Db.CreateDbParameter("@midx", _SaleRow["midx"]),
                GVar.Db.CreateDbParameter("@kcode", GMod.ConvertToInt(_nRow["cafe24_key"])),
                GVar.Db.CreateDbParameter("@order_id", _nRow["order_id"].ToString()) }) <= 0)
            {
                return false;
            }

            _nRow["sale_midx"] = _SaleRow["midx"];
            _nRow["sale_trans"] = "처리";
            // Clears the pending-edit state of the grid row once the slip number and processed
            // mark are set, as InsertGodoSale does.
            _nRow.AcceptChanges();
            return true;
        }

        /// <summary>Removes the claim of the order id from _sTableName, so the order can be processed again.</summary>
        private void DeleteCafe24Sync_OrderId(DataRow _nRow, string _sTableName)
        {
            // The affected-row count is ignored, so this delete can be called on any failure path
            // whether or not the claim row still exists.
            GVar.Db.ExecuteNonQuery("DELETE FROM " + _sTableName + " WHERE c24_kcode = @kcode AND order_id = @order_id", new System.Data.Common.DbParameter[] {
                GVar.Db.CreateDbParameter("@kcode", GMod.ConvertToInt(_nRow["cafe24_key"])),
                GVar.Db.CreateDbParameter("@order_id", _nRow["order_id"].ToString()) });
        }
        #endregion
    }
}
