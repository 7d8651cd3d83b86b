/*
 * Keeps the stock_current table in step with every stock change, and reads, rebuilds and values
 * stock from it. UpdateQty sends a change to UpdateQty_Base or UpdateQty_Wms_Base. Each of these
 * reads the old quantity, updates or inserts the row, pushes stock to the enabled shop
 * integrations, caches the new figure under the key GetQtyInCache reads, and calls StockAlert
 * last. GetStock rebuilds stock as of a date from the last carry-over balance plus later
 * movements. GetStockAmount values an office's stock: it takes quantities from
 * GetNewStockAmount_DataTable and prices them with newest-first cost layers from GetStockCostTable
 * through NewGetCost. CostColumn must run before ReturnPrice, because it sets the shared static
 * sCostAmtColumnName that ReturnPrice reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Runtime.Caching;

using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using Options = CallaVel.DbObject.Options;

namespace J3Main.DbObject
{
    /// <summary>
    /// Static helpers over the stock_current table. A row is keyed by product (pcode), office
    /// (ocode) and warehouse (scode), plus rack (rcode, rccode) when the WMS add-on is on. The
    /// helpers also push stock to the shop integrations, build as-of-date stock queries and value
    /// stock from layered purchase costs.
    /// </summary>
    internal class StockCurrentTable
    {
        /// <summary>
        /// melsavia_stock_log.inputtype. The only type the code writes is the all-products stock collection
        /// (InsertStockLog when a Godo-mall key is missing or unmapped or the collection fails); no source
        /// reads the column or names another type, so its number is not in the sources: it is numbered 1
        /// here (the first type).
        /// </summary>
        public enum MOpCode_StockMode { AllProd_Collect = 1 }

        /// <summary>
        /// Entry point for every stock change. With the WMS add-on on and a rack code given, the
        /// change goes to the rack-level row. Otherwise it goes to the plain pcode/ocode/scode row,
        /// so a WMS install that passes no rcode still updates the non-rack row.
        /// </summary>
        public static void UpdateQty(Database _db, int _pcode, Double _addQty, int _scode, int _ocode, bool _isStockAlertOff = false, bool _bAfterYn = false, int _rcode = -1, int _rccode = -1, int _parentPcode = -1)
        {
            // 창고 재고 요청건
            if (GVar.ConfigDB.AddonWms)
            {
                // wms 옵션이면
                if (_rcode == -1)
                {
                    // wms 옵션인데 rcode가 없으면...일반으로 재고계산
                    UpdateQty_Base(_db, _pcode, _addQty, _scode, _ocode, _isStockAlertOff, _bAfterYn, _parentPcode);
                }
                else
                {
                    // Both rack codes are passed down as given. When rcode is set but _rccode is
                    // still -1, UpdateQty_Wms_Base returns at its own check. The change is then
                    // written to no row at all, and no push, cache entry or alert follows.
                    UpdateQty_Wms_Base(_db, _pcode, _addQty, _scode, _ocode, _isStockAlertOff, _bAfterYn, _rcode, _rccode, _parentPcode);
                }
            }
            else
            {
                // Without the WMS add-on, any rack codes the caller passed are ignored and the
                // change lands on the plain pcode/ocode/scode row. _parentPcode is forwarded so
                // the PlayAuto push can use it for set products.
                UpdateQty_Base(_db, _pcode, _addQty, _scode, _ocode, _isStockAlertOff, _bAfterYn, _parentPcode);
            }
        }

        /// <summary>
        /// Applies _addQty to one stock_current row: it updates the row if it exists and inserts it
        /// otherwise. After that it pushes the new quantity to the enabled shop integrations,
        /// caches it for 30 seconds and may raise a stock alert. The order matters: the read of the
        /// old quantity comes before the write, and the integrations run only if the write hit a
        /// row.
        /// </summary>
        private static void UpdateQty_Base(Database _db, int _pcode, Double _addQty, int _scode, int _ocode, bool _isStockAlertOff = false, bool _bAfterYn = false, int _parentPcode = -1)
        {
            // A zero change writes nothing and triggers no integration pushes or alerts.
            if (_addQty == 0)
            {
                return;
            }

            // Product code 1 is skipped outright, and several other helpers here also exclude it
            // (pcode <> 1, _iPcode <= 1).
            if (_pcode == 1)
            {
                return;
            }

            // Queued before the stock write, so it still runs when the write later fails.
            RepairListTable.InsertList(_db, 1, _pcode, "", false);

            // ret records whether the UPDATE or INSERT touched at least one row. Every later step
            // (shop pushes, shortage log, cache entry and alert) runs only when it ends up true.
            bool ret = false;
            // chkUpdate chooses UPDATE (true) or INSERT (false). The initial value is always
            // replaced below: in shared mode by a direct row count, otherwise by whether the
            // pre-read found a stored quantity.
            bool chkUpdate = true;
            string sSQL = string.Empty;
            // The same builder first holds the pre-read SELECT and is later cleared and reused for
            // the write statement. The Clear calls before each write are therefore required.
            System.Text.StringBuilder sbSQLWhere = new System.Text.StringBuilder();

            // When alerts are off, only the current quantity is read. When alerts are on, the
            // product name, codes and min/max optimum levels are read in the same query, because
            // StockAlert_Base needs that row.
            if (_isStockAlertOff || GVar.ConfigDB.OptStockAlert == 0)
            {
                // With stock sharing on, the quantity is summed over every office for this
                // warehouse, so curQty below is the shared total and not just this office's row.
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    // SUM with GROUP BY returns no row at all when no stock_current row matches,
                    // so in this mode tbl can be empty rather than holding a null cur_qty.
                    // Example: office 1 holds 4 and office 2 holds 6 in this warehouse, so cur_qty
                    // reads 10.
                    sbSQLWhere.Append("SELECT SUM(qty) AS cur_qty");
                    sbSQLWhere.Append(" FROM stock_current AS sc");
                    sbSQLWhere.AppendFormat(" WHERE pcode = {0} AND scode = {1}", _pcode, _scode);
                    sbSQLWhere.Append(" GROUP BY sc.pcode");
                }
                else
                {
                    // Reads only this office's row for the warehouse. Zero rows means the row does
                    // not exist yet, and the INSERT path is chosen below.
                    sbSQLWhere.Append("SELECT qty AS cur_qty");
                    sbSQLWhere.Append(" FROM stock_current");
                    sbSQLWhere.AppendFormat(" WHERE pcode = {0} AND ocode = {1} AND scode = {2}", _pcode, _ocode, _scode);
                }
            }
            else
            {
                // Product master and detail are joined first so a row comes back even when
                // stock_current has none. The WHERE clause d.ocode = s.ocode still drops rows that
                // have no stock match.
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    // 재고공유일떄, 재고가 0건이어도 product_m 에 1건, product_d 에 1건. 둘을 inner join 하기 때문에 결과가 1건이내화.
                    // 따라서 stock_current 와 left join 을 건다.
                    sbSQLWhere.Append("SELECT SUM(s.qty) AS cur_qty");
                    // These columns feed StockAlert_Base: name and codes for the message text,
                    // stock_mng_yn to decide whether to alert at all, and the optimum limits for
                    // the range checks.
                    sbSQLWhere.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                    sbSQLWhere.Append(", pl.min_optimum_qty, pl.max_optimum_qty");
                    sbSQLWhere.Append(" FROM product_m AS m");
                    sbSQLWhere.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                    // The warehouse condition sits in the ON clause rather than the WHERE. A
                    // product with no stock in this warehouse therefore still gives a joined row,
                    // with s.qty null.
                    sbSQLWhere.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", _scode);
                    // In shared mode the load-place limits are matched by product and warehouse
                    // only. The non-shared query below also matches the office.
                    sbSQLWhere.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND pl.scode = {0})", _scode);
                    // Example: product 7 is registered for offices 1 and 2, and both hold stock in
                    // this warehouse. Both product_d rows join to their stock rows, and the GROUP
                    // BY folds them into one row carrying the summed quantity.
                    sbSQLWhere.AppendFormat(" WHERE m.code = {0} AND d.ocode = s.ocode", _pcode);
                    sbSQLWhere.Append(" GROUP BY m.name, m.stock_mng_yn, m.code1, m.code2, pl.min_optimum_qty, pl.max_optimum_qty");
                }
                else
                {
                    // Non-shared alert read: one row for the product as registered in this office.
                    // cur_qty is null when stock_current has no matching row, and that null is
                    // what selects INSERT further down.
                    sbSQLWhere.Append("SELECT s.qty as cur_qty");
                    sbSQLWhere.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                    sbSQLWhere.Append(", pl.min_optimum_qty, pl.max_optimum_qty");
                    sbSQLWhere.Append(" FROM product_m AS m");
                    sbSQLWhere.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                    sbSQLWhere.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0})", _scode);
                    // Here the limits are matched on office as well as warehouse, so each office
                    // can keep its own minimum and maximum for the same warehouse.
                    sbSQLWhere.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND d.ocode = pl.ocode AND pl.scode = {0})", _scode);
                    sbSQLWhere.AppendFormat(" WHERE m.code = {0}", _pcode);
                    // The office filter on product_d keeps the result to this office's
                    // registration of the product. A product not registered for the office returns
                    // no rows, and the insert path is taken.
                    sbSQLWhere.AppendFormat(" AND d.ocode = {0}", _ocode);
                }
            }

            // tbl holds the pre-change quantity. It is later used both to compute the new total
            // and as the row passed to StockAlert.
            DataTable tbl = _db.GetDataTable(sbSQLWhere.ToString(), true);

            // 창고 재고 관련
            if (tbl == null)
            {
                // When the read gives no table, the method stops before any write. stock_current,
                // the integrations, the cache and the alert are all left untouched for this
                // change.
                return;
            }

            // With sharing on, tbl holds a sum across offices, so it cannot tell whether this
            // office's own row exists. That is why a direct row count decides between insert and
            // update.
            if (GVar.ConfigDB.OptUseStockShare) //재고통합이라면 stock_current로 조회 하고
            {
                // GetRowCount counts rows matching the condition text. Zero means this exact
                // office/warehouse row is missing and must be inserted, even when other offices
                // already hold stock of the product in the same warehouse.
                if (_db.GetRowCount("stock_current", string.Format("pcode = {0} AND ocode = {1} AND scode = {2}", _pcode, _ocode, _scode)) == 0)
                {
                    chkUpdate = false;   //insert 함
                }
                else
                {
                    chkUpdate = true;    //update 함
                }
            }
            else
            {
                // Without sharing, a null cur_qty means the LEFT JOIN found no stock_current row,
                // so a new row is inserted.
                if (tbl.Rows.Count > 0 && tbl.Rows[0]["cur_qty"] != DBNull.Value)
                {
                    chkUpdate = true;   //update 함
                }
                else
                {
                    // This also covers an empty tbl, which the alert-mode query gives when
                    // product_m/product_d have no row for this product and office. A first
                    // movement therefore still creates its stock row.
                    chkUpdate = false;   //insert 함
                }
            }

            if (chkUpdate)
            {
                // Clear empties the builder that still holds the pre-read SELECT. Without it the
                // read query would be appended after "SET" and the statement would not be a valid
                // UPDATE.
                sbSQLWhere.Clear();
                sSQL = string.Format("UPDATE {0} SET ", "stock_current");
                // The add is done in SQL and rounded to 5 decimals, so concurrent writers add to
                // the stored value and not to a stale read. _addQty is formatted with the current
                // culture's ToString().
                _db.UpdateAppendN(sbSQLWhere, "qty", "ROUND((qty + " + _addQty.ToString() + "), 5)");
                // All three keys are in the WHERE, so only this office/warehouse row changes. This
                // holds even in shared mode, where tbl summed every office.
                sbSQLWhere.AppendFormat(" WHERE pcode = {0} AND ocode = {1} AND scode = {2}", _pcode, _ocode, _scode);
                sSQL = sSQL + sbSQLWhere.ToString();
                // The affected-row count decides ret. An UPDATE that matches no row returns 0,
                // which ends the method after the write with no push, cache entry or alert.
                if (_db.ExecuteNonQuery(sSQL) > 0)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            else
            {
                sbSQLWhere.Clear();
                // A new row takes _addQty as its whole quantity because there is no stored value
                // to add to. Example: a first receipt of 5 inserts qty 5, and a first issue of 3
                // inserts qty -3.
                sSQL = string.Format("INSERT INTO {0}(pcode, ocode, scode, qty) VALUES (", "stock_current");
                _db.InsertAppendN(sbSQLWhere, _pcode);
                _db.InsertAppendN(sbSQLWhere, _ocode);
                _db.InsertAppendN(sbSQLWhere, _scode);
                _db.InsertAppendN(sbSQLWhere, _addQty);
                sbSQLWhere.Append(")");

                sSQL = sSQL + sbSQLWhere.ToString();
                // Same rule as the update branch: a row count of 0 leaves ret false, and
                // everything after the write is skipped.
                if (_db.ExecuteNonQuery(sSQL) > 0)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }

            // If no row was written, nothing downstream runs: no integration push, no cache entry,
            // no alert.
            if (ret == false)
                return;

            // 솔루션 연동 관련
            Double curQty = 0;
            // curGoodQty and curBadQty are filled only inside the AddonChltmdans block below. They
            // are read only by the shortage log, which sits under the same add-on condition.
            Double curGoodQty = 0;
            Double curBadQty = 0;
            // badQty stays 0 unless the config flag is 1, in which case it holds the open
            // sale_request total from GetTorrovikQty.
            Double badQty = 0;
            // The config value must parse as an int, or int.Parse throws here after the stock
            // write has already committed.
            int isJefupsuChk = int.Parse(GVar.ConfigDB.GetValue("최가유통_가용재고미만수집", "0").ToString());

            if (tbl.Rows.Count > 0)
            {
                // curQty = stored quantity before the change + _addQty, with a null read counted
                // as 0. Example: stored 8 and change -3 give 5. In shared mode the stored value is
                // the total over offices, so curQty is that total after the change.
                curQty = (tbl.Rows[0]["cur_qty"] == DBNull.Value ? 0 : (Double)tbl.Rows[0]["cur_qty"]) + _addQty;
            }
            else
            {
                // No pre-read row means nothing was stored before, so the new quantity is the
                // change itself. Example: change +2 gives curQty 2.
                curQty = _addQty;
            }

            // curGoodQty is the quantity before the change and curBadQty the quantity after it.
            // When the config flag is 1, both are reduced by the open sale_request quantity.
            // Example: stock 5, open requests 2, change -4 gives good 3 and bad -1.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // GetTorrovikQty runs only when the flag is 1, so the extra sale_request query is
                // skipped otherwise.
                if (isJefupsuChk == 1)
                {
                    badQty = GetTorrovikQty(_db, _pcode);
                }

                if (tbl.Rows.Count > 0)
                {
                    if (isJefupsuChk == 1)
                    {
                        // Assignment chain: curGoodQty = before - requests, then curBadQty =
                        // curGoodQty + _addQty.
                        curBadQty = (curGoodQty = (tbl.Rows[0]["cur_qty"] == DBNull.Value ? 0 : (Double)tbl.Rows[0]["cur_qty"]) - badQty) + _addQty;
                    }
                    else
                    {
                        // Without the flag no requests are deducted: good is the stored quantity
                        // before the change and bad is the quantity after it. Example: stored 1
                        // and change -1 give good 1 and bad 0, which logs a shortage below.
                        curGoodQty = tbl.Rows[0]["cur_qty"] == DBNull.Value ? 0 : (Double)tbl.Rows[0]["cur_qty"];
                        curBadQty = curQty;
                    }
                }
                else
                {
                    if (isJefupsuChk == 1)
                    {
                        // With no pre-read row, the "before" value is 0 minus open requests.
                        // Example: requests 2 and change +5 give good -2 and bad 3, so no shortage
                        // is logged.
                        curBadQty = (curGoodQty = 0 - badQty) + _addQty;
                    }
                    else
                    {
                        curGoodQty = 0;
                        curBadQty = curQty;
                    }
                }
            }

            // 고도몰
            string keepQty = string.Empty;
            // The Godo push runs before the Cafe24 push. In the Allalor new method, the quantity
            // it returns can then be handed to Cafe24 through keepQty.
            if (GVar.ConfigDB.AddonGodo5)
            {
                if (GVar.ConfigDB.AddonAllalor)
                {
                    // The Allalor "new method" returns the kept quantity it pushed to Godo. That
                    // value is then reused for Cafe24 so both shops get the same figure.
                    if (int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 0)
                    {
                        // The old method takes (office, product), while the Allalor variant below
                        // takes (product, office). Keep the argument order straight when editing
                        // either call.
                        UpdateGodoProdQty(_db, _ocode, _pcode, _bAfterYn);
                    }
                    else
                    {
                        // When _bAfterYn is true, this call only queues the product for a deferred
                        // push and returns an empty string. Cafe24 then computes its own figure.
                        keepQty = UpdateGodoProdQty_Allalor(_db, _pcode, _ocode, _bAfterYn);
                    }
                }
                else
                {
                    UpdateGodoProdQty(_db, _ocode, _pcode, _bAfterYn);
                }
            }

            // 카페24
            if (GVar.ConfigDB.AddonCafe24)
            {
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 0)
                    {
                        UpdateCafe24ProdQty(_db, _ocode, _pcode, _bAfterYn);
                    }
                    else
                    {
                        // An empty keepQty (Godo off, queued, or no Godo keys for this office)
                        // makes UpdateCafe24ProdQty_Allalor call GetAllalorKeepStock itself.
                        UpdateCafe24ProdQty_Allalor(_db, _pcode, _ocode, keepQty, _bAfterYn);
                    }
                }
                else
                {
                    // No _parentPcode is passed, so it defaults to -1. UpdateCafe24ProdQty then
                    // uses the product it finally picks (piece, boru or box) as its own parent for
                    // the set check.
                    UpdateCafe24ProdQty(_db, _ocode, _pcode, _bAfterYn);
                }
            }

            // 3자몰
            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                // The open-market push takes no _bAfterYn, so it always runs immediately. It reads
                // its own stock figures from stock_current.
                UpdateOpenMarketProdQty(_db, _ocode, _pcode);
            }

            // 플레이오토20 재고 연동
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                // PlayAuto receives the change amount and the parent product code. Its own config
                // checks decide whether anything is sent, and exceptions from the sync call are
                // swallowed there.
                UpdatePlayAuto20ProdQty(_db, _ocode, _pcode, _addQty, _parentPcode);
            }

            // 주주몰 - 솔루션 연동 관련
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // Logs a shortage only when this change takes available stock from non-negative to
                // zero or below.
                if (curGoodQty >= 0 && curBadQty <= 0)
                {
                    // Example: good 0 and bad -2 logs a shortage. Good -1 means stock was already
                    // short before this change, so nothing is logged again.
                    StockShorutageTable.InsertLog(_db, _pcode, _ocode, _scode);
                }
            }

            // 박스팩 솔루션 연동
            if (GVar.ConfigDB.AddonBoxpack01)
            {
                // The BoxPack push reads its own quantity from office 1, warehouses 1 and 2,
                // whatever office and warehouse this change was for.
                UpdateBoxPackShopProdQty(_db, _pcode);
            }

            // 같은 상품에 대한 증감 후에 재고조회가 바로 된다.
            string cacheKey = string.Format("StockCurrentTable.GetQtyInCache.{0}.{1}.{2}", _pcode, _ocode, _scode);
            // MemoryCache.Default is shared by the whole process. Any later GetQtyInCache call
            // with the same product, office and warehouse sees this value.
            var cache = MemoryCache.Default;
            CacheItemPolicy policy = new CacheItemPolicy();
            // This 30-second lifetime is longer than GetQtyInCache's 3 seconds. A read right after
            // a change therefore returns the figure computed here instead of querying again.
            policy.AbsoluteExpiration = System.DateTimeOffset.UtcNow.AddSeconds(30);
            // Set overwrites any existing entry for the key. Add is used in GetQtyInCache and does
            // not overwrite.
            cache.Set(cacheKey, curQty, policy);

            // 재고 알림
            if (_isStockAlertOff || GVar.ConfigDB.OptStockAlert == 0)
            {
                // Returning here also skips StockAlert. In this mode tbl came from the short query
                // and lacks the product columns that StockAlert_Base reads.
                return;
            }

            // The alert runs last, after all integration pushes, and it may block on a modal
            // window (see StockAlert_Base).
            StockAlert(_db, tbl, _scode, curQty);
        }

        /// <summary>
        /// Sums sale_request quantities in the four open states (init, confirm, pack start, pack
        /// done) for a product across all offices and warehouses. IFNULL returns 0 when there are
        /// no rows, so the double.Parse always gets a number.
        /// </summary>
        private static double GetTorrovikQty(Database _db, int _iPcode)
        {
            string sSQL = string.Empty;

            sSQL = "SELECT";
            sSQL += " IFNULL(";
            // Each CASE adds a row's qty only when its status matches, so the four SUMs together
            // equal one sum over the four open states. Example: rows of 2 (request) and 3 (pack
            // done) give 5.
            sSQL += string.Format(" SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END)", (Int32)SaleRequestTable.SlipStatus.SALE_REQUEST);
            sSQL += string.Format(" + SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END)", (Int32)SaleRequestTable.SlipStatus.SALE_CONFIRM);
            sSQL += string.Format(" + SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END)", (Int32)SaleRequestTable.SlipStatus.PACK_START);
            sSQL += string.Format(" + SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END)", (Int32)SaleRequestTable.SlipStatus.PACK_DONE);
            sSQL += ", 0) AS reqqty";
            sSQL += " FROM sale_request AS a";
            // There is no office or warehouse filter, so requests anywhere reduce this product's
            // available figure.
            sSQL = sSQL + " WHERE a.pcode = " + _iPcode.ToString();

            // The scalar text is parsed with the current culture. IFNULL makes sure a number comes
            // back even when no request row matches.
            return double.Parse(_db.ExecuteScalar(sSQL, true));
        }

        /// <summary>
        /// Rack-level twin of UpdateQty_Base. Every lookup and write is also keyed on rcode and
        /// rccode. The Torrovik, open-market and shortage-log steps are not included.
        /// </summary>
        private static void UpdateQty_Wms_Base(Database _db, int _pcode, Double _addQty, int _scode, int _ocode, bool _isStockAlertOff = false, bool _bAfterYn = false, int _rcode = -1, int _rccode = -1, int _parentPcode = -1)
        {
            // Both rack codes are required. A missing one silently skips the change, with no
            // fallback to the non-rack row.
            if (_rcode == -1)
            {
                // wms 옵션인데 rcode가 없으면...
                return;
            }

            // This method is reached through UpdateQty only when rcode is set. In practice, this
            // check is the one that catches a missing rccode.
            if (_rccode == -1)
            {
                // wms 옵션인데 rccode가 없으면...
                return;
            }

            // Same early exits as the plain path: a zero change and product code 1 write nothing
            // and trigger nothing.
            if (_addQty == 0)
            {
                return;
            }

            if (_pcode == 1)
            {
                return;
            }

            // The repair-list entry is queued for rack changes too, with the same arguments and
            // before the stock write, as in UpdateQty_Base.
            RepairListTable.InsertList(_db, 1, _pcode, "", false);

            bool ret = false;
            bool chkUpdate = true;
            string sSQL = string.Empty;

            System.Text.StringBuilder sbSQLWhere = new System.Text.StringBuilder();

            // The query choice mirrors UpdateQty_Base. Every stock filter here adds rcode and
            // rccode, so the read matches one rack location.
            if (_isStockAlertOff || GVar.ConfigDB.OptStockAlert == 0)
            {
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    sbSQLWhere.Append("SELECT SUM(qty) AS cur_qty");
                    sbSQLWhere.Append(" FROM stock_current AS sc");
                    // In shared mode the sum covers every office's row for this rack location in
                    // this warehouse.
                    sbSQLWhere.AppendFormat(" WHERE pcode = {0} AND scode = {1} AND rcode = {2} AND rccode = {3}", _pcode, _scode, _rcode, _rccode);
                    sbSQLWhere.Append(" GROUP BY sc.pcode");
                }
                else
                {
                    sbSQLWhere.Append("SELECT qty AS cur_qty");
                    sbSQLWhere.Append(" FROM stock_current");
                    sbSQLWhere.AppendFormat(" WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND rcode = {3} AND rccode = {4}", _pcode, _ocode, _scode, _rcode, _rccode);
                }
            }
            else
            {
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    // 재고공유일떄, 재고가 0건이어도 product_m 에 1건, product_d 에 1건. 둘을 inner join 하기 때문에 결과가 1건이내화.
                    // 따라서 stock_current 와 left join 을 건다.
                    sbSQLWhere.Append("SELECT SUM(s.qty) AS cur_qty");
                    sbSQLWhere.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                    sbSQLWhere.Append(", pl.min_optimum_qty, pl.max_optimum_qty");
                    sbSQLWhere.Append(" FROM product_m AS m");
                    sbSQLWhere.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                    // The rack codes are in the ON clause, so a product with no stock at this rack
                    // location still returns a row with a null quantity.
                    sbSQLWhere.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0} AND s.rcode = {1} AND s.rccode = {2})", _scode, _rcode, _rccode);
                    // Load-place limits stay per warehouse. No rack column is used for the minimum
                    // and maximum.
                    sbSQLWhere.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND pl.scode = {0})", _scode);
                    sbSQLWhere.AppendFormat(" WHERE m.code = {0} AND d.ocode = s.ocode", _pcode);
                    sbSQLWhere.Append(" GROUP BY m.name, m.stock_mng_yn, m.code1, m.code2, pl.min_optimum_qty, pl.max_optimum_qty");
                }
                else
                {
                    sbSQLWhere.Append("SELECT s.qty as cur_qty");
                    sbSQLWhere.Append(", m.name, m.stock_mng_yn, m.code1, m.code2");
                    sbSQLWhere.Append(", pl.min_optimum_qty, pl.max_optimum_qty");
                    sbSQLWhere.Append(" FROM product_m AS m");
                    sbSQLWhere.Append(" INNER JOIN product_d AS d ON m.code = d.pcode");
                    sbSQLWhere.AppendFormat(" LEFT JOIN stock_current AS s ON (d.pcode = s.pcode AND d.ocode = s.ocode AND s.scode = {0} AND s.rcode = {1} AND s.rccode = {2})", _scode, _rcode, _rccode);
                    sbSQLWhere.AppendFormat(" LEFT JOIN product_loadplace AS pl ON (d.pcode = pl.pcode AND d.ocode = pl.ocode AND pl.scode = {0})", _scode);
                    sbSQLWhere.AppendFormat(" WHERE m.code = {0}", _pcode);
                    sbSQLWhere.AppendFormat(" AND d.ocode = {0}", _ocode);
                }
            }

            // tbl keeps the rack location's pre-change quantity. It is used for curQty and passed
            // unchanged to the alert.
            DataTable tbl = _db.GetDataTable(sbSQLWhere.ToString(), true);

            // 창고 재고 관련
            if (tbl == null)
            {
                return;
            }

            if (GVar.ConfigDB.OptUseStockShare) //재고통합이라면 stock_current로 조회 하고
            {
                // Existence is checked on all five keys, so each rack location of a warehouse has
                // its own stock_current row.
                if (_db.GetRowCount("stock_current", string.Format("pcode = {0} AND ocode = {1} AND scode = {2} AND rcode = {3} AND rccode = {4}", _pcode, _ocode, _scode, _rcode, _rccode)) == 0)
                {
                    chkUpdate = false;   //insert 함
                }
                else
                {
                    chkUpdate = true;    //update 함
                }
            }
            else
            {
                if (tbl.Rows.Count > 0 && tbl.Rows[0]["cur_qty"] != DBNull.Value)
                {
                    chkUpdate = true;   //update 함
                }
                else
                {
                    chkUpdate = false;   //insert 함
                }
            }

            if (chkUpdate)
            {
                sbSQLWhere.Clear();
                sSQL = string.Format("UPDATE {0} SET ", "stock_current");
                // The same rounded in-SQL add as the plain path, narrowed by the WHERE below to
                // one rack location.
                _db.UpdateAppendN(sbSQLWhere, "qty", "ROUND((qty + " + _addQty.ToString() + "), 5)");
                sbSQLWhere.AppendFormat(" WHERE pcode = {0} AND ocode = {1} AND scode = {2} AND rcode = {3} AND rccode = {4}", _pcode, _ocode, _scode, _rcode, _rccode);
                sSQL = sSQL + sbSQLWhere.ToString();
                if (_db.ExecuteNonQuery(sSQL) > 0)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            else
            {
                sbSQLWhere.Clear();
                // The insert adds rcode and rccode to the key columns, which creates the rack
                // location row with _addQty as its quantity. Example: a first receipt of 4 into
                // rack 2, cell 5 inserts qty 4 there.
                sSQL = string.Format("INSERT INTO {0}(pcode, ocode, scode, rcode, rccode, qty) VALUES (", "stock_current");
                _db.InsertAppendN(sbSQLWhere, _pcode);
                _db.InsertAppendN(sbSQLWhere, _ocode);
                _db.InsertAppendN(sbSQLWhere, _scode);
                _db.InsertAppendN(sbSQLWhere, _rcode);
                _db.InsertAppendN(sbSQLWhere, _rccode);
                _db.InsertAppendN(sbSQLWhere, _addQty);
                sbSQLWhere.Append(")");

                sSQL = sSQL + sbSQLWhere.ToString();
                if (_db.ExecuteNonQuery(sSQL) > 0)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }

            if (ret == false)
                return;

            // 솔루션 연동 관련
            Double curQty = 0;

            if (tbl.Rows.Count > 0)
            {
                // curQty here is the rack location's quantity after the change (summed over
                // offices in shared mode), not the warehouse total.
                curQty = (tbl.Rows[0]["cur_qty"] == DBNull.Value ? 0 : (Double)tbl.Rows[0]["cur_qty"]) + _addQty;
            }
            else
            {
                curQty = _addQty;
            }

            // 고도몰
            string keepQty = string.Empty;
            // The shop pushes are the same calls as in UpdateQty_Base. They read their own stock
            // from stock_current rather than using curQty.
            if (GVar.ConfigDB.AddonGodo5)
            {
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 0)
                    {
                        UpdateGodoProdQty(_db, _ocode, _pcode, _bAfterYn);
                    }
                    else
                    {
                        keepQty = UpdateGodoProdQty_Allalor(_db, _pcode, _ocode, _bAfterYn);
                    }
                }
                else
                {
                    UpdateGodoProdQty(_db, _ocode, _pcode, _bAfterYn);
                }
            }

            // 카페24
            if (GVar.ConfigDB.AddonCafe24)
            {
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (int.Parse(GVar.ConfigDB.GetValue("무토재고연동신방식", "0")) == 0)
                    {
                        UpdateCafe24ProdQty(_db, _ocode, _pcode, _bAfterYn);
                    }
                    else
                    {
                        UpdateCafe24ProdQty_Allalor(_db, _pcode, _ocode, keepQty, _bAfterYn);
                    }
                }
                else
                {
                    UpdateCafe24ProdQty(_db, _ocode, _pcode, _bAfterYn);
                }
            }

            // 플레이오토20 재고 연동
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                UpdatePlayAuto20ProdQty(_db, _ocode, _pcode, _addQty, _parentPcode);
            }

            // 박스팩 솔루션 연동
            if (GVar.ConfigDB.AddonBoxpack01)
            {
                UpdateBoxPackShopProdQty(_db, _pcode);
            }

            // 같은 상품에 대한 증감 후에 재고조회가 바로 된다.
            string cacheKey = string.Format("StockCurrentTable.GetQtyInCache.{0}.{1}.{2}.{3}.{4}", _pcode, _ocode, _scode, _rcode, _rccode);
            // This key has five parts, while GetQtyInCache builds a three-part key. This entry is
            // therefore not returned by GetQtyInCache.
            MemoryCache cache = MemoryCache.Default;
            CacheItemPolicy policy = new CacheItemPolicy();
            policy.AbsoluteExpiration = System.DateTimeOffset.UtcNow.AddSeconds(30);
            cache.Set(cacheKey, curQty, policy);

            // 재고 알림
            if (_isStockAlertOff || GVar.ConfigDB.OptStockAlert == 0)
            {
                return;
            }

            // tbl comes from the rack query, but StockAlert_Base is called directly, so the alert
            // text shows warehouse-level wording only.
            StockAlert(_db, tbl, _scode, curQty);
        }

        /// <summary>
        /// Public alert entry point. It routes to the rack variant only when WMS is on and a rack
        /// code is given.
        /// </summary>
        public static void StockAlert(Database _db, DataTable tbl, int _scode, Double cur_qty, int _rcode=-1, int _rccode=-1)
        {
            // 창고 재고 요청건
            if (GVar.ConfigDB.AddonWms)
            {
                // wms 옵션이면
                if (_rcode == -1)
                {
                    // wms 옵션인데 rcode가 없으면...
                    StockAlert_Base(_db, tbl, _scode, cur_qty);
                }
                else
                {
                    // _rccode is passed through as given; the rack variant neither checks nor uses
                    // it.
                    StockAlert_Wms_Base(_db, tbl, _scode, cur_qty, _rcode, _rccode);
                }
            }
            else
            {
                // Without WMS, rack codes passed by the caller are dropped and the warehouse-level
                // alert runs.
                StockAlert_Base(_db, tbl, _scode, cur_qty);
            }
        }

        /// <summary>
        /// Shows at most one alert for the first row of tbl, and only for stock-managed products.
        /// OptStockAlert selects the mode: 1 = out of min/max range, 2 = negative stock, 3 = both.
        /// </summary>
        private static void StockAlert_Base(Database _db, DataTable tbl, int _scode, double cur_qty)
        {
            // An empty table shows no alert. The alert query gives one, for example, for a product
            // that is not in product_d for the office.
            if (tbl.Rows.Count == 0)
            {
                return;
            }

            // Only the first row is used. The shared query groups to one row per product, and the
            // non-shared query filters to one office.
            DataRow dr = tbl.Rows[0];

            string pName = dr["name"].ToString();
            string code1 = dr["code1"].ToString();
            string code2 = dr["code2"].ToString();
            // A direct cast. tbl must come from the alert-enabled query that selects stock_mng_yn;
            // the alert-off query has no such column and this line would throw.
            bool isStockMngYn = (bool)dr["stock_mng_yn"];
            // A null limit, meaning no product_loadplace row, becomes 0. A maximum of 0 switches
            // off the upper check, and both at 0 cancel range alerts further down.
            double minOptimumQty = dr["min_optimum_qty"] == DBNull.Value ? 0 : (double)dr["min_optimum_qty"];
            double maxOptimumQty = dr["max_optimum_qty"] == DBNull.Value ? 0 : (double)dr["max_optimum_qty"];
            double intervalMinOptimumQty = 0;
            double intervalMaxOptimumQty = 0;
            double differenceQty = 0;
            string storehouseName = string.Empty;

            // Products with stock_mng_yn false never alert, whatever the mode.
            if (isStockMngYn)
            {
                string msg = string.Empty;
                int type = 0;
                // A negative quantity under mode 2 or 3 gives the type-2 message. Under mode 1,
                // negative stock still goes through the min/max check.
                if (cur_qty < 0)
                {
                    // Modes 2 and 3 report negative stock with their own message and ignore the
                    // limits. Example: quantity -2 gives the type-2 message showing -2 and the
                    // warehouse name.
                    if (GVar.ConfigDB.OptStockAlert == 2 || GVar.ConfigDB.OptStockAlert == 3)
                    {
                        msg = string.Format(Properties.Resources.Str06747, pName, code1, code2, cur_qty, StoreHousesTable.GetName(_scode.ToString(), _db));
                        type = 2;
                    }
                    else if (GVar.ConfigDB.OptStockAlert == 1)
                    {
                        // Mode 1 with negative stock falls back to the range check. Example: min 2
                        // and quantity -3 give a difference of -5 and a type-1 alert.
                        if (cur_qty < minOptimumQty)
                        {
                            differenceQty = cur_qty - minOptimumQty;
                            type = 1;
                        }
                        else if (cur_qty > maxOptimumQty && maxOptimumQty != 0)
                        {
                            differenceQty = cur_qty - maxOptimumQty;
                            type = 1;
                        }
                    }
                }
                else
                {
                    // A non-negative quantity below the minimum is reported only in modes 1 and 3.
                    // Mode 2 reports negative stock only.
                    if (cur_qty < minOptimumQty)
                    {
                        if (GVar.ConfigDB.OptStockAlert == 1 || GVar.ConfigDB.OptStockAlert == 3)
                        {
                            differenceQty = cur_qty - minOptimumQty;
                            type = 1;
                        }
                    }
                    else if (cur_qty > maxOptimumQty && maxOptimumQty != 0)
                    {
                        if (GVar.ConfigDB.OptStockAlert == 1 || GVar.ConfigDB.OptStockAlert == 3)
                        {
                            // Example: max 50 and quantity 60 give a difference of 10 and a type-1
                            // alert, as long as the mode is 1 or 3.
                            differenceQty = cur_qty - maxOptimumQty;
                            type = 1;
                        }
                    }
                }

                if (type == 1)
                {
                    // When neither limit is set, no range alert is shown. The type 2
                    // negative-stock path is not affected by this.
                    if (minOptimumQty == 0 && maxOptimumQty == 0)
                    {
                        return;
                    }

                    // Both distances go into the message and are negative when the quantity is
                    // below that limit. Example: min 10, max 50 and quantity 7 give -3 and -43.
                    intervalMinOptimumQty = cur_qty - minOptimumQty;
                    intervalMaxOptimumQty = cur_qty - maxOptimumQty;

                    // differenceQty is 0 only when the quantity sits exactly on a limit, and then
                    // no message is built. Example: min 10, quantity 7 gives -3, and the message
                    // is shown.
                    if (differenceQty != 0)
                    {
                        // The warehouse name is looked up through GVar.Db here, while the type-2
                        // message above uses the _db passed in.
                        storehouseName = StoreHousesTable.GetName(_scode.ToString(), GVar.Db);
                        msg = string.Format(Properties.Resources.Str06755, pName, cur_qty, storehouseName, minOptimumQty, maxOptimumQty, intervalMinOptimumQty, intervalMaxOptimumQty);
                    }
                }

                if (msg != string.Empty)
                {
                    // 스레드이기 때문에 아래처럼 실행해줘야 UI 상호작용이 가능해진다.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {
                        StockAlertWindow w = new StockAlertWindow();
                        w.alertMsg = msg;
                        // type is 1 or 2 at this point and is cast directly to
                        // StockAlertWindow.AlertType.
                        w.alert = (StockAlertWindow.AlertType)type;
                        // ShowDialog blocks until the window closes, and Dispatcher.Invoke waits
                        // for the delegate to finish. The calling thread is held here until the
                        // user dismisses the alert.
                        w.ShowDialog();
                    }));
                }
            }
        }

        /// <summary>
        /// Same logic as StockAlert_Base. The rack codes are accepted but not used in the message
        /// or the checks.
        /// </summary>
        private static void StockAlert_Wms_Base(Database _db, DataTable tbl, int _scode, double cur_qty, int _rcode = -1, int _rccode = -1)
        {
            if (tbl.Rows.Count == 0)
            {
                return;
            }

            DataRow dr = tbl.Rows[0];

            string pName = dr["name"].ToString();
            string code1 = dr["code1"].ToString();
            string code2 = dr["code2"].ToString();
            // Same column reads as StockAlert_Base. tbl must come from the alert query so that
            // stock_mng_yn and the limit columns exist.
            bool isStockMngYn = (bool)dr["stock_mng_yn"];
            double minOptimumQty = dr["min_optimum_qty"] == DBNull.Value ? 0 : (double)dr["min_optimum_qty"];
            double maxOptimumQty = dr["max_optimum_qty"] == DBNull.Value ? 0 : (double)dr["max_optimum_qty"];
            double intervalMinOptimumQty = 0;
            double intervalMaxOptimumQty = 0;
            double differenceQty = 0;
            string storehouseName = string.Empty;

            if (isStockMngYn)
            {
                string msg = string.Empty;
                int type = 0;
                // Mode handling is the same as StockAlert_Base: negative stock gives type 2 in
                // modes 2 and 3, and the range checks give type 1.
                if (cur_qty < 0)
                {
                    if (GVar.ConfigDB.OptStockAlert == 2 || GVar.ConfigDB.OptStockAlert == 3)
                    {
                        msg = string.Format(Properties.Resources.Str06747, pName, code1, code2, cur_qty, StoreHousesTable.GetName(_scode.ToString(), _db));
                        type = 2;
                    }
                    else if (GVar.ConfigDB.OptStockAlert == 1)
                    {
                        if (cur_qty < minOptimumQty)
                        {
                            differenceQty = cur_qty - minOptimumQty;
                            type = 1;
                        }
                        else if (cur_qty > maxOptimumQty && maxOptimumQty != 0)
                        {
                            differenceQty = cur_qty - maxOptimumQty;
                            type = 1;
                        }
                    }
                }
                else
                {
                    if (cur_qty < minOptimumQty)
                    {
                        if (GVar.ConfigDB.OptStockAlert == 1 || GVar.ConfigDB.OptStockAlert == 3)
                        {
                            differenceQty = cur_qty - minOptimumQty;
                            type = 1;
                        }
                    }
                    else if (cur_qty > maxOptimumQty && maxOptimumQty != 0)
                    {
                        if (GVar.ConfigDB.OptStockAlert == 1 || GVar.ConfigDB.OptStockAlert == 3)
                        {
                            differenceQty = cur_qty - maxOptimumQty;
                            type = 1;
                        }
                    }
                }

                if (type == 1)
                {
                    // As in StockAlert_Base, having no limits set means no range alert.
                    if (minOptimumQty == 0 && maxOptimumQty == 0)
                    {
                        return;
                    }

                    intervalMinOptimumQty = cur_qty - minOptimumQty;
                    intervalMaxOptimumQty = cur_qty - maxOptimumQty;

                    if (differenceQty != 0)
                    {
                        storehouseName = StoreHousesTable.GetName(_scode.ToString(), GVar.Db);
                        msg = string.Format(Properties.Resources.Str06755, pName, cur_qty, storehouseName, minOptimumQty, maxOptimumQty, intervalMinOptimumQty, intervalMaxOptimumQty);
                    }
                }

                if (msg != string.Empty)
                {
                    // 스레드이기 때문에 아래처럼 실행해줘야 UI 상호작용이 가능해진다.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                    {
                        StockAlertWindow w = new StockAlertWindow();
                        w.alertMsg = msg;
                        w.alert = (StockAlertWindow.AlertType)type;
                        w.ShowDialog();
                    }));
                }
            }
        }

        /// <summary>
        /// Sums stock_current for a product. An ocode or scode of 0 or below drops that filter, so
        /// the sum runs across all offices or warehouses. With no rows, SUM gives null, and an
        /// empty scalar is treated as 0.
        /// </summary>
        public static double GetQty(Database _db, int _pcode, int _ocode, int _scode)
        {
            String sSQLCommand = string.Empty;

            sSQLCommand = " SELECT SUM(qty) FROM stock_current ";
            sSQLCommand = sSQLCommand + " WHERE pcode = " + _pcode.ToString();
            // Example: _ocode 0 and _scode 3 sum warehouse 3 over every office, and both 0 sum the
            // product everywhere.
            if (_ocode > 0)
            {
                sSQLCommand = sSQLCommand + " AND ocode = " + _ocode.ToString();
            }
            if (_scode > 0)
            {
                sSQLCommand = sSQLCommand + " AND scode = " + _scode.ToString();
            }

            string r = _db.ExecuteScalar(sSQLCommand);
            if (r != null && r.Length > 0)
            {
                // Double.Parse reads the scalar text in the current culture.
                return Double.Parse(r);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Cached read of GetQty for 3 seconds. UpdateQty_Base overwrites the same key with a
        /// 30-second entry after each change.
        /// </summary>
        public static double GetQtyInCache(Database _db, int _pcode, int _ocode, int _scode)
        {
            // Same key format as UpdateQty_Base, so a value stored there after a change is served
            // here for up to 30 seconds.
            string cacheKey = string.Format("StockCurrentTable.GetQtyInCache.{0}.{1}.{2}", _pcode, _ocode, _scode);
            System.Runtime.Caching.ObjectCache cache = MemoryCache.Default;
            // The indexer returns null for a missing or expired key, which triggers a fresh
            // GetQty.
            object obj = cache[cacheKey];

            double resultQty = 0.0;

            if (obj == null)
            {
                resultQty = GetQty(_db, _pcode, _ocode, _scode);

                System.Runtime.Caching.CacheItemPolicy policy = new System.Runtime.Caching.CacheItemPolicy();
                policy.AbsoluteExpiration = System.DateTimeOffset.UtcNow.AddSeconds(3);
                // Add does nothing if another caller stored the key between the read and this
                // line. The value returned is still the fresh DB read.
                cache.Add(cacheKey, resultQty, policy);
            }
            else
            {
                // Both writers store a boxed double under this key, so the unboxing cast matches.
                resultQty = (Double)obj;
            }

            return resultQty;
        }

        /// <summary>
        /// Builds the stock as of _BaseDate for one warehouse. It starts from the last carried-over
        /// month's opening balance (stock_begin), then adds every movement from that month's first
        /// day up to _BaseDate. The branches are combined with UNION ALL and summed per pcode.
        /// Purchases, edits and incoming moves are positive; sales, outgoing moves and production
        /// outputs or consumptions are negative.
        /// </summary>
        public static DataTable GetStock(Database _db, DateTime _BaseDate, int _OCode, int _SCode, int _PCode = -1, string _ProdCateCode2 = "", string _ProdSearchQuery = "", string _ProdSearchTable = "", string _AddWhere = "", string _multiPCode = "", int _RCode = -1, int _RCCode = -1)
        {
            DataTable tblStockCurrent = new DataTable();
            string stockCurrentSQL = string.Empty;
            string stockWhereSQL = string.Empty;
            string sBeginMonthDay = string.Empty;
            string sEndMonthDay = string.Empty;
            bool isEditQty = false;

            // A non-empty search query switches on the extra product_d join. The join is only
            // applied when the query text refers to the alias "pd.".
            if (_ProdSearchQuery != string.Empty)
            {
                isEditQty = true;
            }

            // GetLastBeginMonth gives a "yyyy-MM" month. Appending "-01" makes the first day of
            // that month, which is the start of the movement range.
            sBeginMonthDay = Options.GetLastBeginMonth(_db, _BaseDate) + "-01";

            // No carry-over month exists yet. The range then starts at 1900-01-01, and the opening
            // balance is read from yyyymm = 000000 further down.
            if (sBeginMonthDay == "0000-00-01")
            {
                sBeginMonthDay = "1900-01-01";
            }

            // _BaseDate is the inclusive end: BETWEEN includes movements dated on that day.
            sEndMonthDay = _BaseDate.ToString("yyyy-MM-dd");

            // In every FROM list that reuses this clause, p is product_m. This condition links it
            // to the line's product.
            stockWhereSQL += " WHERE d.pcode = p.code";
            // The format specifiers do not apply because the arguments are already strings. The
            // dates pass through exactly as built above.
            stockWhereSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginMonthDay, sEndMonthDay);
            // Hidden products are left out of every branch that uses this clause.
            stockWhereSQL += " AND p.hidden = 0";
            // With stock sharing on, the office filter is left out, so the result covers every
            // office for this warehouse.
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                stockWhereSQL = stockWhereSQL + " AND m.ocode = " + _OCode.ToString();
            }
            // The warehouse filter always applies; only the office filter depends on stock
            // sharing.
            stockWhereSQL = stockWhereSQL + " AND d.scode = " + _SCode.ToString();
            // Rack filters apply only when WMS is on and a rack code is given. Otherwise all racks
            // of the warehouse are summed together.
            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockWhereSQL = stockWhereSQL + " AND d.rcode = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockWhereSQL = stockWhereSQL + " AND d.rccode = " + _RCCode.ToString();
                }
            }

            // A _PCode of 0 or below means no single product: either _multiPCode's condition
            // applies, or every pcode above 0.
            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    // _multiPCode is inserted verbatim after the column name and must carry its
                    // own operator, for example "IN (3,4,5)".
                    stockWhereSQL += string.Format(" AND d.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockWhereSQL += " AND d.pcode > 0";
                }
            }
            else
            {
                stockWhereSQL = stockWhereSQL + " AND d.pcode = " + _PCode.ToString();
            }

            // Category filter by a code2 prefix. Branches that use it add product_category as pc
            // to their FROM lists.
            if (_ProdCateCode2 != string.Empty)
            {
                stockWhereSQL += " AND pc.code = p.prod_cate_code";
                // Quotes in _ProdCateCode2 are doubled so the value stays inside the LIKE literal.
                // Example: prefix A1 matches A1, A10 and A1B.
                stockWhereSQL = stockWhereSQL + " AND pc.code2 LIKE '" + (_ProdCateCode2 ?? string.Empty).Replace("'", "''") + "%'";
            }

            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                // _ProdSearchQuery is appended as raw SQL after the other conditions, so it must
                // begin with a connective such as AND.
                stockWhereSQL += _ProdSearchQuery;
                // Ties the pd alias to this product and the requested office. In this clause the
                // tie is added whatever the sharing setting.
                stockWhereSQL = stockWhereSQL + " AND p.code = pd.pcode AND pd.ocode = " + _OCode.ToString();
            }

            // A copy of the WHERE clause that also excludes Service-type sale lines. Only the sale
            // branches use it, so service sales do not reduce stock, while purchases keep using
            // the unfiltered clause.
            string stockWhereSQLwithOutSale = string.Empty;
            stockWhereSQLwithOutSale = stockWhereSQL;
            // This copy leaves out sale lines whose slip_type equals SaleType.Discard. The
            // purchase branch keeps the clause without that condition.
            stockWhereSQLwithOutSale = stockWhereSQLwithOutSale + " AND d.slip_type <> " + ((Int32)SaleType.Discard).ToString();

            // Each copy ends in GROUP BY d.pcode so it can be appended as the complete tail of a
            // branch.
            stockWhereSQL += " GROUP BY d.pcode";
            stockWhereSQLwithOutSale += " GROUP BY d.pcode";

            // Outer query: every branch below yields (pcode, cur_qty) rows, and the final GROUP BY
            // adds them into one figure per product.
            stockCurrentSQL += " SELECT pcode, SUM(table1.cur_qty) as cur_qty FROM (";
            stockCurrentSQL += " SELECT d.pcode, SUM(d.qty) AS cur_qty";
            stockCurrentSQL += " FROM stock_begin AS d";
            // 1900-01-01 is set above only when no carry-over month exists, so this test picks
            // which yyyymm to read.
            if (sBeginMonthDay == "1900-01-01")
            {
                stockCurrentSQL += " WHERE d.yyyymm = " + "000000";
            }
            else
            {
                // For "2024-03-01" this takes "202403" and gives yyyymm = 202403.
                stockCurrentSQL = stockCurrentSQL + " WHERE d.yyyymm = " + int.Parse(sBeginMonthDay.Replace("-", "").Substring(0, 6)).ToString();
            }
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                stockCurrentSQL = stockCurrentSQL + " AND d.ocode = " + _OCode.ToString();
            }
            stockCurrentSQL = stockCurrentSQL + " AND d.scode = " + _SCode.ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.rcode = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.rccode = " + _RCCode.ToString();
                }
            }
            // Opening balances use the same three product-filter cases as stockWhereSQL.
            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    stockCurrentSQL += string.Format(" AND d.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockCurrentSQL += " AND d.pcode > 0";
                }
            }
            else
            {
                stockCurrentSQL = stockCurrentSQL + " AND d.pcode = " + _PCode.ToString();
            }
            stockCurrentSQL += " GROUP BY d.pcode";
            stockCurrentSQL += " UNION ALL";
            // Purchase lines add stock as positive quantities.
            stockCurrentSQL += " SELECT d.pcode, SUM(d.qty) AS cur_qty";
            // The joins are parenthesized. Search and category tables are appended after the
            // closing parenthesis with commas and are tied to p by the WHERE.
            stockCurrentSQL += " FROM ((buy_m AS m";
            stockCurrentSQL += " INNER JOIN buy_d AS d ON (m.midx = d.midx)) ";
            stockCurrentSQL += " INNER JOIN  product_m AS p on (d.pcode = p.code))";
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += ", product_d as pd";
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            if (_ProdCateCode2 != string.Empty)
            {
                stockCurrentSQL += ", product_category as pc";
            }
            // The purchase branch reuses stockWhereSQL, which ends in GROUP BY d.pcode. The alias
            // p must be product_m and the alias d must be a buy_d line.
            stockCurrentSQL += stockWhereSQL;
            stockCurrentSQL += " UNION ALL";
            // Set-purchase branch: component rows in buy_d_set add stock under the component code
            // t.pcode.
            stockCurrentSQL += " SELECT t.pcode, SUM(t.qty) AS cur_qty";
            stockCurrentSQL += " FROM ((((buy_m AS m";
            stockCurrentSQL += " INNER JOIN buy_d AS d ON ( m.midx = d.midx))";
            stockCurrentSQL += " INNER JOIN buy_d_set AS t ON (d.midx = t.midx  AND d.seq = t.seq )) ";
            stockCurrentSQL += " INNER JOIN product_m AS p ON (p.code = t.pcode))";
            stockCurrentSQL += " INNER JOIN product_set AS ps ON (d.pcode = ps.parent_pcode))";
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += ", product_d as pd";
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            // Set-component purchases count under the component (t.pcode). Unlike the other
            // branches, the _PCode > 0 case adds no product filter here.
            stockCurrentSQL += " WHERE t.pcode = p.code";
            // This branch builds its own WHERE, repeating the date, hidden, office, warehouse and
            // rack rules of stockWhereSQL.
            stockCurrentSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginMonthDay, sEndMonthDay);
            stockCurrentSQL += " AND p.hidden = 0";
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                stockCurrentSQL = stockCurrentSQL + " AND m.ocode = " + _OCode.ToString();
            }
            // The warehouse and rack filters use the parent buy_d line d; component rows take the
            // parent line's warehouse.
            stockCurrentSQL = stockCurrentSQL + " AND d.scode = " + _SCode.ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.rcode = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.rccode = " + _RCCode.ToString();
                }
            }
            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    stockCurrentSQL += string.Format(" AND t.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockCurrentSQL += " AND t.pcode > 0";
                }
            }

            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += _ProdSearchQuery;
                stockCurrentSQL = stockCurrentSQL + " AND p.code = pd.pcode AND pd.ocode = " + _OCode.ToString();

                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }

            stockCurrentSQL += " GROUP BY t.pcode";

            // The manufacturing add-ons add makelist rows. With makemode 1, the detail lines are
            // added as stock; with makemode 0, the header's good quantity (qty - badqty) is added.
            // These branches always filter by office, even when stock is shared.
            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                stockCurrentSQL += " UNION ALL";
                // No SUM here: each makelist_d row adds its own quantity, and the outer query sums
                // them per product.
                stockCurrentSQL += " SELECT s.pcode, s.qty AS cur_qty ";
                stockCurrentSQL += " FROM makelist_m AS m ";
                stockCurrentSQL += " INNER JOIN makelist_d AS s ON(m.midx = s.midx) ";
                stockCurrentSQL += " INNER JOIN product_m AS p ON(s.pcode = p.code) ";
                stockCurrentSQL += " LEFT JOIN customers AS c ON(m.ccode = c.code) ";
                stockCurrentSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", sBeginMonthDay, sEndMonthDay);
                stockCurrentSQL += " AND m.makemode = 1 ";
                stockCurrentSQL = stockCurrentSQL + " AND s.ocode = " + _OCode.ToString();
                stockCurrentSQL = stockCurrentSQL + " AND s.scode = " + _SCode.ToString();

                if (_PCode <= 0)
                {
                    if (_multiPCode != string.Empty)
                    {
                        stockCurrentSQL += string.Format(" AND s.pcode  {0}", _multiPCode);
                    }
                    else
                    {
                        stockCurrentSQL += " AND s.pcode > 0";
                    }
                }
                else
                {
                    stockCurrentSQL = stockCurrentSQL + " AND s.pcode = " + _PCode.ToString();
                }

                // Detail rows with zero quantity add nothing and are dropped.
                stockCurrentSQL += " AND s.qty <> 0 ";

                stockCurrentSQL += " UNION ALL";
                // Good output = produced quantity minus bad quantity. Example: qty 100 and badqty
                // 4 add 96.
                stockCurrentSQL += " SELECT m.pcode, m.qty-m.badqty AS cur_qty ";
                stockCurrentSQL += " FROM makelist_m AS m ";
                stockCurrentSQL += " INNER JOIN product_m AS p ON(m.pcode = p.code) ";
                stockCurrentSQL += " LEFT JOIN customers AS c ON(m.ccode = c.code) ";
                stockCurrentSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", sBeginMonthDay, sEndMonthDay);
                stockCurrentSQL += " AND m.makemode = 0 ";
                stockCurrentSQL = stockCurrentSQL + " AND m.ocode = " + _OCode.ToString();
                stockCurrentSQL = stockCurrentSQL + " AND m.scode = " + _SCode.ToString();
                if (_PCode <= 0)
                {
                    if (_multiPCode != string.Empty)
                    {
                        stockCurrentSQL += string.Format(" AND m.pcode  {0}", _multiPCode);
                    }
                    else
                    {
                        stockCurrentSQL += " AND m.pcode > 0";
                    }
                }
                else
                {
                    stockCurrentSQL = stockCurrentSQL + " AND m.pcode = " + _PCode.ToString();
                }
                stockCurrentSQL += " AND m.qty <> 0 ";
            }

            // Sale branch: quantities are negated so sales reduce stock. Example: sales of 3 and 2
            // give -5.
            stockCurrentSQL += " UNION ALL";
            stockCurrentSQL += " SELECT d.pcode, SUM(d.qty)*-1 AS cur_qty";
            stockCurrentSQL += " FROM ((sale_m AS m";
            stockCurrentSQL += " INNER JOIN sale_d AS d ON(m.midx = d.midx)) INNER JOIN  product_m AS p on (d.pcode = p.code))";
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += ", product_d as pd";
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            if (_ProdCateCode2 != string.Empty)
            {
                stockCurrentSQL += ", product_category as pc";
            }
            if (_ProdSearchTable != string.Empty)
            {
                stockCurrentSQL += _ProdSearchTable;
            }
            // The sale branch uses the copy with the slip_type exclusion, which already ends in
            // its GROUP BY.
            stockCurrentSQL += stockWhereSQLwithOutSale;
            stockCurrentSQL += " UNION ALL";
            // Stock edits carry their own sign and are summed as stored: positive edits add and
            // negative edits remove.
            stockCurrentSQL += " SELECT e.pcode, SUM(e.qty) AS cur_qty";
            stockCurrentSQL += " FROM (stock_edit AS e INNER JOIN  product_m AS p on (e.pcode = p.code))";
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += ", product_d as pd";
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            if (_ProdCateCode2 != string.Empty)
            {
                // The category variant opens its own WHERE, so every condition after it starts
                // with AND.
                stockCurrentSQL += ", product_category as pc WHERE pc.code = p.prod_cate_code AND e.pcode = p.code";
            }
            else
            {
                stockCurrentSQL += " WHERE e.pcode = p.code";
            }
            stockCurrentSQL += string.Format(" AND e.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginMonthDay, sEndMonthDay);
            stockCurrentSQL += " AND p.hidden = 0";
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                stockCurrentSQL = stockCurrentSQL + " AND e.ocode = " + _OCode.ToString();
            }
            stockCurrentSQL = stockCurrentSQL + " AND e.scode = " + _SCode.ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND e.rcode = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND e.rccode = " + _RCCode.ToString();
                }
            }
            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    stockCurrentSQL += string.Format(" AND e.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockCurrentSQL += " AND e.pcode > 0";
                }
            }
            else
            {
                stockCurrentSQL = stockCurrentSQL + " AND e.pcode = " + _PCode.ToString();
            }

            if (_ProdCateCode2 != string.Empty)
            {
                // Category prefix filter for edits, quoted the same way as in stockWhereSQL.
                stockCurrentSQL = stockCurrentSQL + " AND pc.code2 LIKE '" + (_ProdCateCode2 ?? string.Empty).Replace("'", "''") + "%'";
            }
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += _ProdSearchQuery;
                stockCurrentSQL += " AND p.code = pd.pcode";
                if (GVar.ConfigDB.OptUseStockShare == false)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND pd.ocode = " + _OCode.ToString();
                }
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }

            stockCurrentSQL += " GROUP BY e.pcode";

            // SyvaTor also removes the quantities it added above (with the signs reversed), so on
            // that add-on those two makelist flows add up to zero.
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                stockCurrentSQL += " UNION ALL";
                // On BritetiaCST the good quantity of makemode 1 headers is subtracted. Example:
                // qty 50 and badqty 2 remove 48.
                stockCurrentSQL += " SELECT m.pcode, -(m.qty-m.badqty) AS cur_qty ";
                stockCurrentSQL += " FROM makelist_m AS m ";
                stockCurrentSQL += " INNER JOIN product_m AS p ON(m.pcode = p.code) ";
                stockCurrentSQL += " LEFT JOIN customers AS c ON(m.ccode = c.code) ";
                stockCurrentSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", sBeginMonthDay, sEndMonthDay);
                stockCurrentSQL += " AND m.makemode = 1 ";
                stockCurrentSQL = stockCurrentSQL + " AND m.ocode = " + _OCode.ToString();
                stockCurrentSQL = stockCurrentSQL + " AND m.scode = " + _SCode.ToString();
                if (_PCode <= 0)
                {
                    if (_multiPCode != string.Empty)
                    {
                        stockCurrentSQL += string.Format(" AND m.pcode  {0}", _multiPCode);
                    }
                    else
                    {
                        stockCurrentSQL += " AND m.pcode > 0";
                    }
                }
                else
                {
                    stockCurrentSQL = stockCurrentSQL + " AND m.pcode = " + _PCode.ToString();
                }
                stockCurrentSQL += " AND m.qty <> 0 ";

                stockCurrentSQL += " UNION ALL";
                // Subtracts makemode 0 detail quantities and counts them under the header product
                // m.pcode. The joins and filters below use the detail product s.pcode.
                stockCurrentSQL += " SELECT m.pcode, -s.qty AS cur_qty ";
                stockCurrentSQL += " FROM makelist_m AS m ";
                stockCurrentSQL += " INNER JOIN makelist_d AS s ON(m.midx = s.midx) ";
                stockCurrentSQL += " INNER JOIN product_m AS p ON(s.pcode = p.code) ";
                stockCurrentSQL += " LEFT JOIN customers AS c ON(m.ccode = c.code) ";
                stockCurrentSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", sBeginMonthDay, sEndMonthDay);
                stockCurrentSQL += " AND m.makemode = 0 ";
                stockCurrentSQL = stockCurrentSQL + " AND s.ocode = " + _OCode.ToString();
                stockCurrentSQL = stockCurrentSQL + " AND s.scode = " + _SCode.ToString();
                if (_PCode <= 0)
                {
                    if (_multiPCode != string.Empty)
                    {
                        stockCurrentSQL += string.Format(" AND s.pcode  {0}", _multiPCode);
                    }
                    else
                    {
                        stockCurrentSQL += " AND s.pcode > 0";
                    }
                }
                else
                {
                    stockCurrentSQL = stockCurrentSQL + " AND s.pcode = " + _PCode.ToString();
                }
                stockCurrentSQL += " AND s.qty <> 0 ";
            }

            // JejoPro subtracts raw materials consumed by makemode 0 and the header quantity for
            // makemode 1.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                stockCurrentSQL += " UNION ALL ";
                // JejoPro: raw materials listed on makemode 0 details are consumed, so their
                // quantities are negated per detail product.
                stockCurrentSQL += " SELECT d.pcode, SUM(d.qty) * -1 AS cur_qty ";
                stockCurrentSQL += " FROM makelist_m AS m ";
                stockCurrentSQL += " INNER JOIN makelist_d AS d ON m.midx = d.midx ";
                stockCurrentSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", sBeginMonthDay, sEndMonthDay);
                stockCurrentSQL += " AND m.makemode = 0 ";
                stockCurrentSQL = stockCurrentSQL + " AND m.ocode = " + _OCode.ToString();
                // The office filter is on the header, and the warehouse filter is on the detail
                // line.
                stockCurrentSQL = stockCurrentSQL + " AND d.scode = " + _SCode.ToString();

                if (_PCode <= 0)
                {
                    if (_multiPCode != string.Empty)
                    {
                        stockCurrentSQL += string.Format(" AND d.pcode  {0}", _multiPCode);
                    }
                    else
                    {
                        stockCurrentSQL += " AND d.pcode > 0";
                    }
                }
                else
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.pcode = " + _PCode.ToString();
                }

                // 원재료 출고 금액
                stockCurrentSQL += " GROUP BY d.pcode ";

                stockCurrentSQL += " UNION ALL ";
                // makemode 1 headers subtract their full quantity, with no badqty deduction.
                stockCurrentSQL += " SELECT m.pcode, SUM(m.qty) * -1 AS cur_qty ";
                stockCurrentSQL += " FROM makelist_m AS m ";
                stockCurrentSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", sBeginMonthDay, sEndMonthDay);
                stockCurrentSQL += " AND m.makemode = 1 ";
                stockCurrentSQL = stockCurrentSQL + " AND m.ocode = " + _OCode.ToString();
                stockCurrentSQL = stockCurrentSQL + " AND m.scode = " + _SCode.ToString();
                if (_PCode <= 0)
                {
                    if (_multiPCode != string.Empty)
                    {
                        stockCurrentSQL += string.Format(" AND m.pcode  {0}", _multiPCode);
                    }
                    else
                    {
                        stockCurrentSQL += " AND m.pcode > 0";
                    }
                }
                else
                {
                    stockCurrentSQL = stockCurrentSQL + " AND m.pcode = " + _PCode.ToString();
                }
                // 반제품(완제품) 생산 금액
                stockCurrentSQL += " GROUP BY m.pcode ";
            }

            if (GVar.ConfigDB.AddonBelnenor)
            {
                stockCurrentSQL += " UNION ALL ";
                // Belnenor: quantities on makeord_belnenor_w rows of sales orders in the range are
                // subtracted per product, filtered on the row's own office and warehouse.
                stockCurrentSQL += " SELECT d.pcode, SUM(d.qty) * -1 AS cur_qty ";
                stockCurrentSQL += " FROM sale_ord_m AS m ";
                stockCurrentSQL += " INNER JOIN makeord_belnenor_w AS d ON m.midx = d.midx ";
                stockCurrentSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}' ", sBeginMonthDay, sEndMonthDay);
                stockCurrentSQL = stockCurrentSQL + " AND d.ocode = " + _OCode.ToString();
                stockCurrentSQL = stockCurrentSQL + " AND d.scode = " + _SCode.ToString();

                if (_PCode <= 0)
                {
                    if (_multiPCode != string.Empty)
                    {
                        stockCurrentSQL += string.Format(" AND d.pcode  {0}", _multiPCode);
                    }
                    else
                    {
                        stockCurrentSQL += " AND d.pcode > 0";
                    }
                }
                else
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.pcode = " + _PCode.ToString();
                }

                // 원재료 출고 금액
                stockCurrentSQL += " GROUP BY d.pcode ";
            }


            // Stock moves appear twice: added at the receiving side (_i columns) and subtracted at
            // the sending side (_o columns). A move inside the same warehouse therefore adds up to
            // zero.
            stockCurrentSQL += " UNION ALL";
            // Receiving side: a move counts here when its _i office and warehouse match.
            stockCurrentSQL += " SELECT e.pcode, SUM(e.qty) AS cur_qty";
            stockCurrentSQL += " FROM (stock_move AS e INNER JOIN  product_m AS p on (e.pcode = p.code))";
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += ", product_d as pd";
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            if (_ProdCateCode2 != string.Empty)
            {
                stockCurrentSQL += ", product_category as pc WHERE pc.code = p.prod_cate_code AND e.pcode = p.code";
            }
            else
            {
                stockCurrentSQL += " WHERE e.pcode = p.code";
            }
            stockCurrentSQL += string.Format(" AND e.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginMonthDay, sEndMonthDay);
            stockCurrentSQL += " AND p.hidden = 0";
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                // With sharing on, the receiving-office filter is dropped, so moves into this
                // warehouse from any office count.
                stockCurrentSQL = stockCurrentSQL + " AND e.ocode_i = " + _OCode.ToString();
            }
            stockCurrentSQL = stockCurrentSQL + " AND e.scode_i = " + _SCode.ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND e.rcode_i = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND e.rccode_i = " + _RCCode.ToString();
                }
            }
            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    stockCurrentSQL += string.Format(" AND e.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockCurrentSQL += " AND e.pcode > 0";
                }
            }
            else
            {
                stockCurrentSQL = stockCurrentSQL + " AND e.pcode = " + _PCode.ToString();
            }
            if (_ProdCateCode2 != string.Empty)
            {
                stockCurrentSQL = stockCurrentSQL + " AND pc.code2 LIKE '" + (_ProdCateCode2 ?? string.Empty).Replace("'", "''") + "%'";
            }
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += _ProdSearchQuery;
                stockCurrentSQL += " AND p.code = pd.pcode";
                if (GVar.ConfigDB.OptUseStockShare == false)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND pd.ocode = " + _OCode.ToString();
                }
            }
            stockCurrentSQL += " GROUP BY e.pcode";
            stockCurrentSQL += " UNION ALL";
            // Sending side: the same move is negated when its _o office and warehouse match.
            // Example: 10 moved from warehouse 2 to 3 give -10 for 2 and +10 for 3.
            stockCurrentSQL += " SELECT e.pcode, SUM(e.qty)*-1 AS cur_qty";
            stockCurrentSQL += " FROM (stock_move AS e INNER JOIN  product_m AS p on (e.pcode = p.code))";
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += ", product_d as pd";
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            if (_ProdCateCode2 != string.Empty)
            {
                stockCurrentSQL += ", product_category as pc WHERE pc.code = p.prod_cate_code AND e.pcode = p.code";
            }
            else
            {
                stockCurrentSQL += " WHERE e.pcode = p.code";
            }
            stockCurrentSQL += string.Format(" AND e.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginMonthDay, sEndMonthDay);
            stockCurrentSQL += " AND p.hidden = 0";
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                stockCurrentSQL = stockCurrentSQL + " AND e.ocode_o = " + _OCode.ToString();
            }
            stockCurrentSQL = stockCurrentSQL + " AND e.scode_o = " + _SCode.ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND e.rcode_o = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND e.rccode_o = " + _RCCode.ToString();
                }
            }
            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    stockCurrentSQL += string.Format(" AND e.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockCurrentSQL += " AND e.pcode > 0";
                }
            }
            else
            {
                stockCurrentSQL = stockCurrentSQL + " AND e.pcode = " + _PCode.ToString();
            }
            if (_ProdCateCode2 != string.Empty)
            {
                stockCurrentSQL = stockCurrentSQL + " AND pc.code2 LIKE '" + (_ProdCateCode2 ?? string.Empty).Replace("'", "''") + "%'";
            }
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += _ProdSearchQuery;
                stockCurrentSQL += " AND p.code = pd.pcode";
                if (GVar.ConfigDB.OptUseStockShare == false)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND pd.ocode = " + _OCode.ToString();
                }
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            stockCurrentSQL += " GROUP BY e.pcode";
            stockCurrentSQL += " UNION ALL";
            // Components of set sales are deducted under the component code. Service-type lines
            // are excluded here too.
            stockCurrentSQL += " SELECT t.pcode, SUM(t.qty)*-1 AS cur_qty";
            stockCurrentSQL += " FROM (((sale_m AS m";
            stockCurrentSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
            stockCurrentSQL += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
            stockCurrentSQL += " INNER JOIN product_m AS p ON (p.code = t.pcode))";
            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += ", product_d as pd";
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }
            stockCurrentSQL += " WHERE t.pcode = p.code";
            stockCurrentSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sBeginMonthDay, sEndMonthDay);
            stockCurrentSQL += " AND p.hidden = 0";
            if (GVar.ConfigDB.OptUseStockShare == false)
            {
                stockCurrentSQL = stockCurrentSQL + " AND m.ocode = " + _OCode.ToString();
            }
            // The warehouse and rack filters come from the parent sale line d.
            stockCurrentSQL = stockCurrentSQL + " AND d.scode = " + _SCode.ToString();
            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.rcode = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND d.rccode = " + _RCCode.ToString();
                }
            }
            // Set components follow the same slip_type exclusion as plain sale lines.
            stockCurrentSQL = stockCurrentSQL + " AND d.slip_type <> " + ((Int32)SaleType.Discard).ToString();
            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    stockCurrentSQL += string.Format(" AND t.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockCurrentSQL += " AND t.pcode > 0";
                }
            }

            if (isEditQty == true && _ProdSearchQuery.Contains("pd."))
            {
                stockCurrentSQL += _ProdSearchQuery;
                stockCurrentSQL += " AND p.code = pd.pcode";
                if (GVar.ConfigDB.OptUseStockShare == false)
                {
                    stockCurrentSQL = stockCurrentSQL + " AND pd.ocode = " + _OCode.ToString();
                }
                if (_ProdSearchTable != string.Empty)
                {
                    stockCurrentSQL += _ProdSearchTable;
                }
            }

            stockCurrentSQL += " GROUP BY t.pcode";
            // The outer GROUP BY adds up all the branches into one cur_qty per product.
            stockCurrentSQL += " ) AS table1 GROUP BY pcode";

            try
            {
                tblStockCurrent = _db.GetDataTable(stockCurrentSQL,false);
            }
            catch (Exception ex)
            {
                // On a query failure the error is reported and an empty DataTable with no columns
                // is returned, not null.
                GMod.ExceptionCommon(ex);
            }
            return tblStockCurrent;
        }

        /// <summary>
        /// Values all stock on _date for an office. For each product/warehouse with positive
        /// quantity, the quantity is priced by walking cost layers from newest to oldest
        /// (NewGetCost). Non-positive quantities use the product's buy price. Every line is
        /// appended to a log file named by today's date in the application folder.
        /// </summary>
        public static double GetStockAmount(Database _db, string _date, int _OCode)
        {
            // Quantities per product and warehouse on _date, already limited to non-zero rows and
            // sorted for the log.
            DataTable tblStockPrice = GetNewStockAmount_DataTable(_db, _date, _OCode);

            // Null means no stock-managed product has a non-zero quantity. The value is then 0 and
            // no log file is written.
            if (tblStockPrice == null)
            {
                return 0;
            }

            double fCost = 0;
            double fFPrice = 0;
            double fStockAmount = 0;
            string _sPriceDesc = string.Empty;

            // Log files go to the startup folder, one file per calendar day. Each run appends a
            // header, one line per product/warehouse and a summary.
            string path = System.Windows.Forms.Application.StartupPath;
            String msg = string.Empty;
            msg = "---------------------------------------------------------------------------" + Environment.NewLine;
            msg += "------------" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "------------";
            System.IO.File.AppendAllText(path + @"\GetStockAmount_" + DateTime.Now.ToString("yyyy_MM_dd") + ".txt", msg + Environment.NewLine);

            // 로그 찍기용
            int cnt = 0;

            // The same VAT setting decides which cost column is used when building the layer table
            // and when pricing.
            bool isNoBuyVat = bool.Parse(GMod.GetUserConfig("StockDailyReportUC", 1).GetValue("일별재고현황_매입전표자료부가세제외", false.ToString()));

            // The layer table for the whole office is loaded once. Each product then filters it in
            // memory instead of running its own query.
            DataTable tbl = GetStockCostTable(_OCode, _date, isNoBuyVat);

            foreach (DataRow dr in tblStockPrice.Rows)
            {
                cnt++;
                msg = string.Empty;
                // The quantity is rounded to 5 decimals before pricing.
                Double curQty = Math.Round(GMod.ConvertToDouble(dr["cur_qty"].ToString()), 5);

                if (curQty > 0)
                {
                    // Only layers for this product and warehouse are passed on. Example: pcode 12
                    // and scode 3 select product 12's layers in warehouse 3.
                    DataRow[] searchRows = tbl.Select(string.Format("pcode = {0} and scode = {1}", dr["pcode"].ToString(), dr["scode"].ToString()));

                    // NewGetCost returns the total cost of curQty units, not a unit price; the
                    // division below turns it into one.
                    double fPriceAll = NewGetCost(GMod.ConvertToInt(dr["pcode"].ToString()), GMod.ConvertToInt(dr["scode"].ToString()), _OCode, curQty, GMod.ConvertToDouble(dr["buyprice"].ToString()), ref _sPriceDesc, _date, searchRows, isNoBuyVat);

                    // -1 is treated as "no cost". fCost is then not reassigned, so it keeps the
                    // value from the previous loop pass.
                    if (fPriceAll == -1)
                    {
                        fPriceAll = 0;
                    }
                    else
                    {
                        // Average unit cost of the layers used. Example: 10 units priced at 12,000
                        // gives 1,200.
                        fCost = Math.Round((fPriceAll / curQty), 5);
                    }
                }
                else
                {
                    // Zero or negative stock is priced at product_d.buyprice, which the quantity
                    // query also selects as price.
                    fCost = Math.Round(GMod.ConvertToDouble(dr["price"].ToString()), 5);
                }

                // fFPrice = quantity × unit cost, rounded to the configured number of amount
                // decimals.
                fFPrice = Math.Round((curQty * fCost), GVar.ConfigDB.OptAmtDecNum);

                // 로그 찍기용
                msg = cnt.ToString() + ". pname:" + dr["pname"].ToString() + " / pcode:" + dr["pcode"].ToString() + " / scode:" + dr["scode"].ToString() + " / price:" + dr["price"].ToString() + " / fPrice:" + fCost.ToString() + " / curQty:" + curQty.ToString() + " / stockamount: " + string.Format("{0:#,##0.#####}", fFPrice);
                System.IO.File.AppendAllText(path + @"\GetStockAmount_" + DateTime.Now.ToString("yyyy_MM_dd") + ".txt", msg + Environment.NewLine);

                // Negative lines reduce the total. Example: -2 units at 100 reduce it by 200.
                fStockAmount += fFPrice;
            }

            // 로그 찍기용
            msg = "---------------------------------------------------------------------------" + Environment.NewLine;
            msg += " - AllCount =" + cnt.ToString() + Environment.NewLine;
            msg += " - StockAmount:" + string.Format("{0:#,##0.#####}", fStockAmount) + Environment.NewLine;
            msg += "---------------------------------------------------------------------------" + Environment.NewLine;
            System.IO.File.AppendAllText(path + @"\GetStockAmount_" + DateTime.Now.ToString("yyyy_MM_dd") + ".txt", msg + Environment.NewLine);

            return fStockAmount;
        }

        /// <summary>
        /// Builds every cost layer for an office up to sDate. The part column marks the source: 0
        /// opening balance, 1 purchase, 6 set-component purchase, 2 incoming move, 3 positive edit,
        /// 5 sale return, 7 set-component sale return. Rows are ordered newest date first, so
        /// pricing starts with the most recent layers.
        /// </summary>
        private static DataTable GetStockCostTable(int _OCode, string sDate, bool chkNoBuyVat)
        {
            string sLastBeginMonth = string.Empty;
            string _sYYYYMM = string.Empty;

            // GVar.Db is used for this read and for the layer query; no connection is passed in.
            sLastBeginMonth = Options.GetLastBeginMonth(GVar.Db, DateTime.Parse(sDate));

            if (sLastBeginMonth != "0000-00")
            {
                // Example: a "yyyy-MM" month becomes "yyyyMM", which is compared as a number with
                // stock_begin.yyyymm.
                _sYYYYMM = sLastBeginMonth.Replace("-", "");
            }
            else
            {
                // With no carry-over month, opening balances are read from yyyymm = 0.
                _sYYYYMM = "0";
            }

            string sSQLCommand = string.Empty;

            sSQLCommand = "";

            sSQLCommand += " SELECT ";
            sSQLCommand += " 0 as part, ";
            // Opening balances get a fixed early date, so in the date-descending order they always
            // come last.
            sSQLCommand += " date_format('1000-01-01','%Y-%m-%d') as dealdate,";
            sSQLCommand += "s.nidx as midx, 0 AS seq, s.qty, s.price, '' AS ccode";
            sSQLCommand += ", p.code AS pcode";
            sSQLCommand += ", s.scode";
            sSQLCommand += ", 0 AS price2";
            sSQLCommand += " from stock_begin as s";
            // Set products (set_yn not 0) are left out of the opening balances.
            sSQLCommand += " inner join product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            sSQLCommand += " where";
            sSQLCommand = sSQLCommand + " s.yyyymm = " + _sYYYYMM;
            sSQLCommand = sSQLCommand + " and s.ocode = " + _OCode.ToString();
            sSQLCommand += " and s.pcode <> 1";

            sSQLCommand += " union all";

            // Purchase layers: one row per buy_d line dated up to sDate.
            sSQLCommand += " SELECT 1 AS part, m.dealdate, m.midx, s.seq AS seq, s.qty, ";

            if (chkNoBuyVat)
            {
                // Unit cost = line total (optionally minus VAT) / quantity. Example: total 11,000,
                // VAT 1,000, quantity 10 gives 1,000 without VAT, or 1,100 with VAT.
                sSQLCommand += "((s.tot_amt - s.vat)/s.qty) "
                        + " AS price "
                        + ", '' AS ccode "
                        ;
            }
            else
            {
                sSQLCommand += " (s.tot_amt/s.qty) AS price "
                        + ", '' AS ccode "
                        ;
            }

            sSQLCommand += ", p.code AS pcode";
            sSQLCommand += ", s.scode";
            sSQLCommand += ", 0 AS price2";
            sSQLCommand += " FROM (buy_m AS m ";
            sSQLCommand += " INNER JOIN buy_d AS s ON (m.midx = s.midx)) ";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            // Only positive purchase lines become layers; negative ones do not.
            sSQLCommand += " AND s.qty > 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            sSQLCommand += " UNION ALL ";

            // Component layers of set purchases. The quantity is the component's own qty in
            // buy_d_set.
            sSQLCommand += " SELECT 6 AS part, m.dealdate, m.midx, s.seq AS seq, ds.qty, ";

            if (chkNoBuyVat)
            {
                // Set purchases spread the whole parent line amount over each component's own
                // quantity.
                sSQLCommand += "((s.tot_amt - s.vat)/ds.qty) "
                        + " AS price "
                        + ", '' AS ccode "
                        ;
            }
            else
            {
                sSQLCommand += " (s.tot_amt/ds.qty) AS price "
                        + ", '' AS ccode "
                        ;
            }

            sSQLCommand += ", ps.child_pcode AS pcode"; // 세트원재료 매입이므로 하위으로 보내준다.
            sSQLCommand += ", s.scode";
            sSQLCommand += ", 0 AS price2";
            sSQLCommand += " FROM ((((buy_m AS m";
            sSQLCommand += " INNER JOIN buy_d AS s on (m.midx = s.midx))";
            sSQLCommand += " INNER JOIN buy_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            sSQLCommand += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            sSQLCommand += " INNER JOIN product_set AS ps ON (s.pcode = ps.parent_pcode))";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            // This branch has no stock_mng_yn filter, unlike the plain purchase branch.
            sSQLCommand += " AND ds.qty > 0 ";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();

            sSQLCommand += " UNION ALL ";

            // Incoming moves become layers in the receiving warehouse. Column names come from the
            // first SELECT, so the literal 2 lands in part.
            sSQLCommand += " SELECT 2, s.dealdate, s.nidx, 0 AS seq, s.qty";

            // When real-time cost display is on, the move price comes from a stored cost column.
            // The ProductIOReportUC settings choose between FIFO and average and between with or
            // without VAT.
            if (GVar.ConfigPC.GetValue("실시간원가표시", false.ToString()) == true.ToString())
            {
                if (GMod.GetUserConfig("ProductIOReportUC", 1).GetValue("rdoFiFo", true.ToString()) == true.ToString())
                {
                    if (GMod.GetUserConfig("ProductIOReportUC", 1).GetValue("chkAddVat", true.ToString()) == true.ToString())
                    {
                        sSQLCommand += ", s.price_backf AS price";
                    }
                    else
                    {
                        sSQLCommand += ", s.price_backf_novat AS price";
                    }
                }
                else
                {
                    if (GMod.GetUserConfig("ProductIOReportUC", 1).GetValue("chkAddVat", true.ToString()) == true.ToString())
                    {
                        sSQLCommand += ", s.price_backa AS price";
                    }
                    else
                    {
                        sSQLCommand += ", s.price_backa_novat AS price";
                    }
                }
            }
            else
            {
                // Without real-time cost display, the price stored on the move row is used.
                sSQLCommand += ", s.price";
            }

            sSQLCommand += ", '' AS ccode "
                ;
            sSQLCommand += ", p.code AS pcode";
            sSQLCommand += ", s.scode_i AS scode"; // 이동이므로 더 사용가능하게 이렇게
            sSQLCommand += ", 0 AS price2";
            sSQLCommand += " FROM stock_move AS s";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code) ";
            sSQLCommand += string.Format(" WHERE s.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND s.qty > 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            // A move belongs to the office through ocode_i, the receiving office.
            sSQLCommand = sSQLCommand + " AND s.ocode_i = " + _OCode.ToString();
            sSQLCommand += " UNION ALL ";

            // Positive stock edits become layers priced at the edit row's price.
            sSQLCommand += " SELECT 3, s.dealdate, s.nidx, 0 AS seq, s.qty, s.price, '' AS ccode "
                    ;
            sSQLCommand += ", p.code AS pcode";
            sSQLCommand += ", s.scode";
            sSQLCommand += ", 0 AS price2";
            sSQLCommand += " FROM stock_edit AS s";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand += string.Format(" WHERE s.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND s.qty > 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            sSQLCommand = sSQLCommand + " AND s.ocode = " + _OCode.ToString();
            sSQLCommand += " UNION ALL ";

            // Returns are sale lines with negative quantity, turned positive here. Their cost is
            // carried in price2 (a cost amount) and divided by quantity during pricing.
            sSQLCommand += " SELECT  5, m.dealdate, m.midx, s.seq AS seq, s.qty*-1 AS qty, 0 AS price, m.ccode ";
            sSQLCommand += ", p.code AS pcode";
            sSQLCommand += ", s.scode";
            if (GVar.ConfigPC.GetValue("실시간원가표시", false.ToString()) == true.ToString())
            {
                if (GMod.GetUserConfig("ProductIOReportUC", 1).GetValue("rdoFiFo", true.ToString()) == true.ToString())
                {
                    // This checks "rdoAddVat", while the move branch above checks "chkAddVat", so
                    // the two branches can follow different VAT settings.
                    if (GMod.GetUserConfig("ProductIOReportUC", 1).GetValue("rdoAddVat", true.ToString()) == true.ToString())
                    {
                        sSQLCommand += ", s.cost_amt_backf AS price2";
                    }
                    else
                    {
                        sSQLCommand += ", s.cost_amt_backf_novat AS price2";
                    }
                }
                else
                {
                    if (GMod.GetUserConfig("ProductIOReportUC", 1).GetValue("rdoAddVat", true.ToString()) == true.ToString())
                    {
                        sSQLCommand += ", s.cost_amt_backa AS price2";
                    }
                    else
                    {
                        sSQLCommand += ", s.cost_amt_backa_novat AS price2";
                    }
                }
            }
            else
            {
                // Without real-time cost display, the plain cost_amt column is used.
                sSQLCommand += ", s.cost_amt as price2";
            }

            sSQLCommand += " FROM (sale_m AS m ";
            sSQLCommand += " INNER JOIN sale_d AS s ON (m.midx = s.midx)) ";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code) ";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            // Only negative sale lines become layers.
            sSQLCommand += " AND s.qty < 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();

            sSQLCommand += " UNION ALL ";

            // Set-component return rows carry price 0 and price2 0. NewGetCost reads price2 only
            // for part 5, so these layers are priced at 0.
            sSQLCommand += " SELECT 7, m.dealdate, m.midx, s.seq AS seq, ds.qty*-1 AS qty, 0 AS price, m.ccode ";
            sSQLCommand += ", p.code AS pcode";
            sSQLCommand += ", s.scode";
            sSQLCommand += ", 0 AS price2";
            sSQLCommand += " FROM (((sale_m AS m";
            sSQLCommand += " INNER JOIN sale_d AS s on (m.midx = s.midx))";
            sSQLCommand += " INNER JOIN sale_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            sSQLCommand += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND ds.qty < 0 ";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            // Ordinal sort: dealdate descending, then part, then midx, then seq, so the newest
            // layers are used first.
            sSQLCommand += " ORDER BY 2 DESC, 1 DESC, 3 DESC, 4 DESC ";

            DataTable tblSlip = GVar.Db.GetDataTable(sSQLCommand);

            return tblSlip;
        }

        /// <summary>
        /// Prices _fTotQnt units by taking quantities from the given layers in order until the
        /// quantity is used up. Example: 15 units over layers (10 at 100) and (8 at 90) gives
        /// 10×100 + 5×90 = 1,450. When no layers are given, it falls back to positive
        /// opening-balance rows for the last carry-over month. If the layers run out, the result
        /// covers only the units that were found.
        /// </summary>
        public static double NewGetCost(int _pcode, int _scode, int _ocode, double _fTotQnt, double _fBuyPrice, ref string _sPriceDesc, string sDate, DataRow[] rows, bool chkNoBuyVat)
        {
            double fTotQnt = 0;

            fTotQnt = _fTotQnt; // 재고의 잔량, 잔량을 각종원가로 계산하여 재고금액을 가져옴

            double fConvQty = 0; //임실행으로 계산된 수량
            double fCost = 0;
            double fTotCost = 0;
            string sSlipName = string.Empty;

            // Called for its side effect on the static sCostAmtColumnName. Its return value is
            // ignored.
            CostColumn();

            string sSQLCommand = string.Empty;

            if (rows.Length == 0)
            {
                sSQLCommand = "";

                // This query has no ORDER BY, so opening rows are taken in the order the database
                // returns them.
                sSQLCommand += " SELECT s.data_created AS dealdate,  s.nidx, s.qty, s.price ";
                sSQLCommand += " FROM stock_begin AS s ";
                // Substring(0, 6) expects a "yyyy-MM" carry-over month. With "0000-00" this gives
                // yyyymm = 0.
                sSQLCommand = sSQLCommand + " WHERE s.yyyymm = " + int.Parse(Options.GetLastBeginMonth(GVar.Db, DateTime.Parse(sDate)).Replace("-", "").Substring(0, 6)).ToString();
                sSQLCommand += " AND s.qty > 0 ";
                sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();
                sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
                sSQLCommand = sSQLCommand + " AND s.ocode = " + _ocode.ToString();

                DataTable tblSlip2 = GVar.Db.GetDataTable(sSQLCommand, true);

                if (tblSlip2.Rows.Count > 0)
                {
                    foreach (DataRow r in tblSlip2.Rows)
                    {
                        // Takes the whole row or only what is still needed, whichever is smaller.
                        // Example: needing 4 from a row of 10 takes 4.
                        if (fTotQnt <= Double.Parse(r["qty"].ToString()))
                        {
                            fConvQty = fTotQnt;
                        }
                        else
                        {
                            fConvQty = Double.Parse(r["qty"].ToString());
                        }
                        fCost = Double.Parse(r["price"].ToString());
                        fTotCost += fConvQty * fCost;
                        fTotQnt = fTotQnt - fConvQty;

                        // Each opening layer adds one line to the description: its unit price
                        // times the units used.
                        _sPriceDesc = _sPriceDesc + Properties.Resources.Str01342
                            + string.Format(" {0:#,##0.#####}",
                            Double.Parse(r["price"].ToString()))
                            + " * " + fConvQty.ToString() + Environment.NewLine;

                        if (fTotQnt <= 0)
                        {
                            return fTotCost;
                        }
                    }
                }

                return fTotCost;
            }

            foreach (DataRow r in rows)
            {
                // Example: needing 15 from a first row of 10 takes all 10 and leaves 5 for the
                // next row.
                if (fTotQnt <= Double.Parse(r["qty"].ToString()))
                {
                    fConvQty = fTotQnt;
                }
                else
                {
                    fConvQty = Double.Parse(r["qty"].ToString());
                }
                // r[0] is the part column, the first column GetStockCostTable selects.
                if (int.Parse(r[0].ToString()) == 5)
                {
                    // Return layers store a total cost amount. Unit cost = |cost amount| /
                    // quantity of that row.
                    fCost = Math.Abs(Double.Parse(r["price2"].ToString())) / Double.Parse(r["qty"].ToString());
                    fTotCost += fConvQty * fCost;
                }
                else
                {
                    fCost = Double.Parse(r["price"].ToString());
                    fTotCost += fConvQty * fCost;
                }
                fTotQnt = fTotQnt - fConvQty;
                // The part number chooses the slip label for the description. Unknown numbers show
                // as " [n]".
                switch (int.Parse(r[0].ToString()))
                {
                    case 0: sSlipName = Properties.Resources.Str01342; break;
                    case 1: sSlipName = Properties.Resources.Str01035; break;
                    case 2: sSlipName = Properties.Resources.Str03931; break;
                    case 3: sSlipName = Properties.Resources.Str03932; break;
                    case 4: sSlipName = Properties.Resources.Str03934; break;
                    case 5: sSlipName = Properties.Resources.Str03930; break;
                    case 6: sSlipName = Properties.Resources.Str03933; break;
                    case 10: sSlipName = "생산입고"; break;
                    default: sSlipName = " [" + r[0].ToString() + "]"; break;

                }

                // Returns show the computed unit cost because their price column is 0.
                if (int.Parse(r[0].ToString()) == 5)
                {
                    _sPriceDesc = _sPriceDesc + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                        + " " + sSlipName + " "
                        + string.Format("{0:#,##0.#####}",fCost)
                        + " * " + fConvQty.ToString() + " ";
                }
                else
                {
                    _sPriceDesc = _sPriceDesc + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                        + " " + sSlipName + " "
                        + string.Format("{0:#,##0.#####}",
                        Double.Parse(r["price"].ToString()))
                        + " * " + fConvQty.ToString() + " ";
                }

                // Stops as soon as the quantity is used up, so older layers are never read.
                if (fTotQnt <= 0)
                {
                    return fTotCost;
                }
            }

            return fTotCost;
        }

        /// <summary>
        /// Single-product version of the layer walk. It runs its own query, prices returns through
        /// ReturnPrice, and reads opening balances for the logged-in user's office rather than
        /// _ocode.
        /// </summary>
        public static double GetCost(int _pcode, int _scode, int _ocode, double _fTotQnt, double _fBuyPrice, ref string _sPriceDesc, string sDate, int _rcode = 0, int _rccode = 0)
        {
            double fTotQnt = 0;

            fTotQnt = _fTotQnt;

            double fConvQty = 0; //임실행으로 계산된 수량
            double fCost = 0;
            double fTotCost = 0;
            string sSlipName = string.Empty;

            // The same VAT setting as GetStockAmount, read again on every call.
            bool isNoBuyVat = bool.Parse(GMod.GetUserConfig("StockDailyReportUC", 1).GetValue("일별재고현황_매입전표자료부가세제외", false.ToString()));
            // Sets sCostAmtColumnName before the ReturnPrice calls in the loop read it.
            CostColumn();

            // 현재월 이월이 월단위로 진행되기 때문에 0 과 0000-00 자체가 필요 없어질 가능성이 높음
            string sSQLCommand = string.Empty;
            string sLastBeginMonth = string.Empty;
            string _sYYYYMM = string.Empty;

            sLastBeginMonth = Options.GetLastBeginMonth(GVar.Db, DateTime.Parse(sDate));

            if (sLastBeginMonth != "0000-00")
            {
                _sYYYYMM = sLastBeginMonth.Replace("-", "");
            }
            else
            {
                _sYYYYMM = "0";
            }

            sSQLCommand = "";

            sSQLCommand += " SELECT ";
            sSQLCommand += " 0 as part, ";
            sSQLCommand += " date_format('1000-01-01','%Y-%m-%d') as dealdate,";
            sSQLCommand += "s.nidx as midx, 0 AS seq, s.qty, s.price, '' AS ccode";
            sSQLCommand += " from stock_begin as s";
            sSQLCommand += " inner join product_m as p on (s.pcode = p.code and p.set_yn = 0) ";
            sSQLCommand += " where";
            sSQLCommand = sSQLCommand + " s.yyyymm = " + _sYYYYMM;
            sSQLCommand = sSQLCommand + " and s.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSQLCommand += " and s.pcode <> 1";
            sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
            // Unlike GetStockCostTable, every branch here is narrowed to one product and one
            // warehouse.
            sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();

            sSQLCommand += " union all";

            sSQLCommand += " SELECT 1 AS part, m.dealdate, m.midx, s.seq AS seq, s.qty, ";

            if (isNoBuyVat)
            {
                sSQLCommand += "((s.tot_amt - s.vat)/s.qty) "
                        + " AS price "
                        + ", '' AS ccode "
                        ;
            }
            else
            {
                sSQLCommand += " (s.tot_amt/s.qty) AS price "
                        + ", '' AS ccode "
                        ;
            }

            sSQLCommand += " FROM (buy_m AS m ";
            sSQLCommand += " INNER JOIN buy_d AS s ON (m.midx = s.midx)) ";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND s.qty > 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();
            sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _ocode.ToString();

            sSQLCommand += " UNION ALL ";

            sSQLCommand += " SELECT 6 AS part, m.dealdate, m.midx, s.seq AS seq, ds.qty, ";

            if (isNoBuyVat)
            {
                sSQLCommand += "((s.tot_amt - s.vat)/ds.qty) "
                        + " AS price "
                        + ", '' AS ccode "
                        ;
            }
            else
            {
                sSQLCommand += " (s.tot_amt/ds.qty) AS price "
                        + ", '' AS ccode "
                        ;
            }

            sSQLCommand += " FROM ((((buy_m AS m";
            sSQLCommand += " INNER JOIN buy_d AS s on (m.midx = s.midx))";
            sSQLCommand += " INNER JOIN buy_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            sSQLCommand += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            sSQLCommand += " INNER JOIN product_set AS ps ON (s.pcode = ps.parent_pcode))";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND ds.qty > 0 ";
            sSQLCommand = sSQLCommand + " AND ds.pcode = " + _pcode.ToString();
            sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _ocode.ToString();

            sSQLCommand += " UNION ALL ";

            // Move layers here always use s.price, without the real-time cost columns.
            sSQLCommand += " SELECT 2, s.dealdate, s.nidx, 0 AS seq, s.qty, s.price, '' AS ccode ";
            sSQLCommand += " FROM stock_move AS s";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code) ";
            sSQLCommand += string.Format(" WHERE s.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND s.qty > 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            sSQLCommand = sSQLCommand + " AND s.ocode_i = " + _ocode.ToString();
            sSQLCommand = sSQLCommand + " AND s.scode_i = " + _scode.ToString();
            sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();

            sSQLCommand += " UNION ALL ";

            sSQLCommand += " SELECT 3, s.dealdate, s.nidx, 0 AS seq, s.qty, s.price, '' AS ccode ";
            sSQLCommand += " FROM stock_edit AS s";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand += string.Format(" WHERE s.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND s.qty > 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
            sSQLCommand = sSQLCommand + " AND s.ocode = " + _ocode.ToString();
            sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();

            sSQLCommand += " UNION ALL ";

            // Return rows carry the customer code, which ReturnPrice needs.
            sSQLCommand += " SELECT  5, m.dealdate, m.midx, s.seq AS seq, s.qty*-1 AS qty, 0 AS price, m.ccode ";
            sSQLCommand += " FROM (sale_m AS m ";
            sSQLCommand += " INNER JOIN sale_d AS s ON (m.midx = s.midx)) ";
            sSQLCommand += " INNER JOIN product_m AS p ON (s.pcode = p.code) ";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND s.qty < 0 ";
            sSQLCommand += " AND p.stock_mng_yn = true";
            sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();
            sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();

            sSQLCommand = sSQLCommand + " AND m.ocode = " + _ocode.ToString();

            sSQLCommand += " UNION ALL ";

            sSQLCommand += " SELECT 7, m.dealdate, m.midx, s.seq AS seq, ds.qty*-1 AS qty, 0 AS price, m.ccode ";
            sSQLCommand += " FROM (((sale_m AS m";
            sSQLCommand += " INNER JOIN sale_d AS s on (m.midx = s.midx))";
            sSQLCommand += " INNER JOIN sale_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            sSQLCommand += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            sSQLCommand += string.Format(" WHERE m.dealdate <= '{0:yyyy-MM-dd}'", sDate);
            sSQLCommand += " AND ds.qty < 0 ";
            sSQLCommand = sSQLCommand + " AND ds.pcode = " + _pcode.ToString();
            sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _ocode.ToString();

            // Newest layers first, as in GetStockCostTable.
            sSQLCommand += " ORDER BY 2 DESC, 1 DESC, 3 DESC, 4 DESC ";

            DataTable tblSlip = GVar.Db.GetDataTable(sSQLCommand, true);

            // Any layer row skips the fallback below, even when the layers do not cover the whole
            // quantity.
            if (tblSlip.Rows.Count > 0)
            {
                foreach (DataRow r in tblSlip.Rows)
                {
                    if (fTotQnt <= Double.Parse(r["qty"].ToString()))
                    {
                        fConvQty = fTotQnt;
                    }
                    else
                    {
                        fConvQty = Double.Parse(r["qty"].ToString());
                    }
                    if (int.Parse(r[0].ToString()) == 5)
                    {
                        // The return cost is the customer's last positive sale cost before that
                        // date, or the product buy price if there is none.
                        fCost = ReturnPrice(_pcode, _scode, _ocode, GMod.ConvertToInt(r["ccode"].ToString()), r["dealdate"].ToString());
                        fTotCost += fConvQty * fCost;
                    }
                    else
                    {
                        fCost = Double.Parse(r["price"].ToString());
                        fTotCost += fConvQty * fCost;
                    }
                    fTotQnt = fTotQnt - fConvQty;
                    switch (int.Parse(r[0].ToString()))
                    {
                        case 0: sSlipName = Properties.Resources.Str01342; break;
                        case 1: sSlipName = Properties.Resources.Str01035; break;
                        case 2: sSlipName = Properties.Resources.Str03931; break;
                        case 3: sSlipName = Properties.Resources.Str03932; break;
                        case 4: sSlipName = Properties.Resources.Str03934; break;
                        case 5: sSlipName = Properties.Resources.Str03930; break;
                        case 6: sSlipName = Properties.Resources.Str03933; break;
                        default: sSlipName = " [" + r[0].ToString() + "]"; break;

                    }

                    if (int.Parse(r[0].ToString()) == 5)
                    {
                        _sPriceDesc = _sPriceDesc + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                            + " " + sSlipName + " "
                            + string.Format("{0:#,##0.#####}", fCost)
                            + " * " + fConvQty.ToString() + " ";
                    }
                    else
                    {
                        _sPriceDesc = _sPriceDesc + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                            + " " + sSlipName + " "
                            + string.Format("{0:#,##0.#####}",
                            Double.Parse(r["price"].ToString()))
                            + " * " + fConvQty.ToString() + " ";
                    }

                    if (fTotQnt <= 0)
                    {
                        return fTotCost;
                    }

                }

                return fTotCost;
            }

            // Reached only when no layer rows exist at all. Opening balances for the carry-over
            // month are used as the only source.
            sSQLCommand = "";

            sSQLCommand += " SELECT s.data_created AS dealdate,  s.nidx, s.qty, s.price ";
            sSQLCommand += " FROM stock_begin AS s ";
            sSQLCommand = sSQLCommand + " WHERE s.yyyymm = " + int.Parse(Options.GetLastBeginMonth(GVar.Db, DateTime.Parse(sDate)).Replace("-", "").Substring(0, 6)).ToString();
            sSQLCommand += " AND s.qty > 0 ";
            sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();
            sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
            sSQLCommand = sSQLCommand + " AND s.ocode = " + _ocode.ToString();

            DataTable tblSlip2 = GVar.Db.GetDataTable(sSQLCommand, true);

            if (tblSlip2.Rows.Count > 0)
            {
                foreach (DataRow r in tblSlip2.Rows)
                {
                    if (fTotQnt <= Double.Parse(r["qty"].ToString()))
                    {
                        fConvQty = fTotQnt;
                    }
                    else
                    {
                        fConvQty = Double.Parse(r["qty"].ToString());
                    }
                    fCost = Double.Parse(r["price"].ToString());
                    fTotCost += fConvQty * fCost;
                    fTotQnt = fTotQnt - fConvQty;

                    _sPriceDesc = _sPriceDesc + Properties.Resources.Str01342
                        + string.Format(" {0:#,##0.#####}",
                        Double.Parse(r["price"].ToString()))
                        + " * " + fConvQty.ToString() + Environment.NewLine;

                    if (fTotQnt <= 0)
                    {
                        return fTotCost;
                    }
                }
            }

            return fTotCost;
        }

        /// <summary>
        /// Chooses the sale cost column from the real-time cost setting and the ProfitReportUC
        /// settings (FIFO or average, with or without VAT). The choice is stored in
        /// sCostAmtColumnName for ReturnPrice, so CostColumn must run before ReturnPrice.
        /// </summary>
        public static string CostColumn()
        {
            string _sCostAmtColumnName = string.Empty;

            // Compares against true.ToString(), the text "True", so only that exact stored text
            // turns real-time cost on.
            if (GVar.ConfigPC.GetValue("실시간원가표시", false.ToString()) == true.ToString())
            {
                // The ProfitReportUC defaults are false, so unset settings give
                // cost_amt_backa_novat.
                if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("rdoFiFo", false.ToString()) == true.ToString())  // 선입출
                {
                    if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())  // 부가세포함
                    {
                        _sCostAmtColumnName = "cost_amt_backf";
                    }
                    else
                    {
                        _sCostAmtColumnName = "cost_amt_backf_novat";
                    }
                }
                else
                {
                    if (GMod.GetUserConfig("ProfitReportUC", 1).GetValue("chkAddVat", false.ToString()) == true.ToString())  // 부가세포함
                    {
                        _sCostAmtColumnName = "cost_amt_backa";
                    }
                    else
                    {
                        _sCostAmtColumnName = "cost_amt_backa_novat";
                    }
                }
            }
            else
            {
                _sCostAmtColumnName = "cost_amt";
            }

            // The static field is shared by every caller; the last CostColumn call decides what
            // ReturnPrice reads.
            sCostAmtColumnName = _sCostAmtColumnName;

            return _sCostAmtColumnName;
        }

        /// <summary>
        /// Unit cost for a returned item: the cost amount divided by quantity from this customer's
        /// latest positive sale of the product in this warehouse before sDate. It falls back to
        /// product_d.buyprice.
        /// </summary>
        private static double ReturnPrice(int iPcode, int iScode, int iOcode, int iCcode, string sDate)
        {
            string sSQLCommand = string.Empty;
            string sCode = string.Empty;
            bool chkPrice = false;
            double fQty = 0;
            double fPrice = 0;

            // The highest midx among the matching slips is taken as the latest sale.
            sSQLCommand = " SELECT MAX(b.midx) AS code FROM sale_m AS a";
            sSQLCommand += " INNER JOIN sale_d AS b";
            sSQLCommand += " ON a.midx = b.midx";
            sSQLCommand = sSQLCommand + " WHERE a.ocode = " + iOcode.ToString();
            sSQLCommand = sSQLCommand + " AND b.scode = " + iScode.ToString();
            sSQLCommand = sSQLCommand + " AND b.pcode = " + iPcode.ToString();
            sSQLCommand = sSQLCommand + " AND a.ccode = " + iCcode.ToString();
            // Strictly before sDate, so a sale on the return's own date is not used.
            sSQLCommand += string.Format(" AND a.dealdate < '{0:yyyy-MM-dd}' ", sDate);
            sSQLCommand += " AND b.qty > 0 ";

            sCode = GVar.Db.ExecuteScalar(sSQLCommand);
            // MAX over no rows gives NULL. This relies on ExecuteScalar returning an empty string
            // in that case.
            if (sCode != "")
            {
                // The column name comes from sCostAmtColumnName, set by the last CostColumn call.
                sSQLCommand = " SELECT " + sCostAmtColumnName + ", qty FROM sale_d ";
                // If that slip has several lines of the product in this warehouse, the first row
                // returned is used.
                sSQLCommand = sSQLCommand + " WHERE midx = " + sCode;
                sSQLCommand = sSQLCommand + " AND pcode = " + iPcode.ToString();
                sSQLCommand = sSQLCommand + " AND scode = " + iScode.ToString();

                DataTable tblSlip = GVar.Db.GetDataTable(sSQLCommand);

                if (tblSlip.Rows.Count > 0)
                {
                    chkPrice = true;
                    // Example: a cost amount of 3,000 on qty 3 gives 1,000.
                    fQty = GMod.ConvertToDouble(tblSlip.Rows[0]["qty"].ToString());
                    // The result is rounded to the quantity decimal setting, not the amount
                    // decimal setting.
                    fPrice = Math.Round(GMod.ConvertToDouble(tblSlip.Rows[0][sCostAmtColumnName].ToString()) / fQty, GVar.ConfigDB.OptQtyDecNum);
                }
            }

            if (!chkPrice)
            {
                sSQLCommand = " SELECT a.buyprice FROM product_d AS a WHERE";
                sSQLCommand = sSQLCommand + " a.ocode = " + iOcode.ToString();
                sSQLCommand = sSQLCommand + " AND a.pcode = " + iPcode.ToString();

                // Fallback: the product's buy price for this office, also rounded with the
                // quantity decimal setting.
                fPrice = Math.Round(GMod.ConvertToDouble(GVar.Db.ExecuteScalar(sSQLCommand)), GVar.ConfigDB.OptQtyDecNum);
            }

            return fPrice;
        }

        /// <summary>
        /// Pushes this office's first-warehouse stock (lowest scode) to each Godo shop key that has
        /// the product mapped. When _bAfterYn is true, the product is queued for a later push
        /// instead.
        /// </summary>
        public static void UpdateGodoProdQty(Database _db, int _OCode,  int _iPcode, bool _bAfterYn = false)
        {
            if (_bAfterYn == false)
            {
                string sSQLCommand = string.Empty;
                string sPartnerkey = string.Empty;
                string sApikey = string.Empty;
                string sGodokey = string.Empty;
                double fQty = 0;

                DataTable tblGodo = null;
                DataTable tblProdqty = null;

                sSQLCommand = "SELECT a.code, a.name, a.partner_key, a.api_key FROM godo5_key AS a";
                sSQLCommand += " WHERE";
                sSQLCommand = sSQLCommand + " a.ocode = " + _OCode.ToString();

                tblGodo = _db.GetDataTable(sSQLCommand, true, true);

                // A null key table ends the push. With Melsavia on, a log row is attempted first.
                if (tblGodo == null)
                {
                    // With the Melsavia add-on on, each key gets a collection request queued, or a
                    // log row explaining why it was skipped. This happens before the direct push.
                    if (GVar.ConfigDB.AddonMelsavia)
                    {
                        InsertStockLog(sGodokey, _iPcode, (int)MOpCode_StockMode.AllProd_Collect, "고도몰 [제휴사고유키] 또는 [API키] 정보가 없습니다.");
                    }
                    return;
                }

                // No key rows means this office has no Godo shop, so nothing is sent or queued.
                if (tblGodo.Rows.Count > 0)
                {
                    if (GVar.ConfigDB.AddonMelsavia)
                    {
                        for (int i = 0; i < tblGodo.Rows.Count; i++)
                        {
                            DataRow r = tblGodo.Rows[i];

                            sPartnerkey = r["partner_key"].ToString();
                            sApikey = r["api_key"].ToString();
                            sGodokey = r["code"].ToString();

                            // Each key is checked in order: missing credentials, then a missing
                            // product mapping, and otherwise a collection request is queued.
                            if (sPartnerkey == "" || sApikey == "")
                            {
                                InsertStockLog(sGodokey, _iPcode, (int)MOpCode_StockMode.AllProd_Collect, "고도몰 [제휴사고유키] 또는 [API키] 정보가 없습니다.");
                            }
                            else if (_db.GetRowCount("godo5_prod", "g5_kcode = " + sGodokey + " AND pcode = " + _iPcode.ToString(), true) == 0)
                            {
                                InsertStockLog(sGodokey, _iPcode, (int)MOpCode_StockMode.AllProd_Collect, "고도몰 상품과 매핑되지않았습니다.");
                            }
                            else
                            {
                                // 상품 - godo5_prod 가 없으면 insert 시키지 마라.
                                sSQLCommand = "";
                                // trans_state 0 marks the queued request. The insert is silent,
                                // and its row count decides whether a failure log is written.
                                sSQLCommand = string.Format("INSERT INTO {0}(g5_kcode, pcode, trans_state, data_created) VALUES ", "melsavia_collect_stock");
                                sSQLCommand = sSQLCommand + "(" + sGodokey;
                                sSQLCommand = sSQLCommand + ", " + _iPcode.ToString();
                                sSQLCommand += ", 0";
                                sSQLCommand += ", NOW()";
                                sSQLCommand += ")";

                                if (_db.ExecuteNonQuerySilent(sSQLCommand) <= 0)
                                {
                                    InsertStockLog(sGodokey, _iPcode, (int)MOpCode_StockMode.AllProd_Collect, "재고정보 수집 실패");
                                }
                            }

                        }
                        // The config value "False" stops here. Collection has been queued, but no
                        // direct quantity push is made.
                        if (GVar.ConfigDB.GetValue("고도몰상품재고연동", true.ToString()) == false.ToString())
                        {
                            return;
                        }
                    }

                    // The direct push reads this office's rows, ordered by warehouse code.
                    sSQLCommand = "SELECT a.qty FROM stock_current AS a";
                    sSQLCommand += " WHERE";
                    sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
                    sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
                    sSQLCommand += " ORDER BY a.scode";

                    tblProdqty = _db.GetDataTable(sSQLCommand, true, true);
                    
                    if (tblProdqty == null)
                    {
                        return;
                    }

                    if (tblProdqty.Rows.Count == 0)
                    {
                        return;
                    }
                    // Only the first row by scode is sent, not the office total.
                    fQty = (Double)tblProdqty.Rows[0]["qty"];

                    for (int i = 0; i < tblGodo.Rows.Count; i++)
                    {
                        DataRow r = tblGodo.Rows[i];

                        sPartnerkey = r["partner_key"].ToString();
                        sApikey = r["api_key"].ToString();
                        sGodokey = r["code"].ToString();

                        // Keys without credentials or without a mapping are skipped silently here;
                        // the Melsavia loop above already logged them when that add-on is on.
                        if (sPartnerkey == "" || sApikey == "")
                        {
                            continue;
                        }

                        if (_db.GetRowCount("godo5_prod", "g5_kcode = " + sGodokey + " AND pcode = " + _iPcode.ToString(), true) == 0)
                        {
                            continue;
                        }

                        // Every mapped key receives the same quantity fQty.
                        ModGodo5.GodoProdUpdate(_db, sGodokey, sPartnerkey, sApikey, _iPcode.ToString(), fQty);
                    }
                }
            }
            else
            {
                UpdateGodoProdList_Allalor(_db, _iPcode, _OCode);
            }
        }
        /// <summary>
        /// Available quantity for the Allalor flow = stock in "keep" warehouses − open order
        /// quantity. Example: 20 kept and 7 pending gives 13. Returns null for product codes of 1
        /// or below.
        /// </summary>
        public static double? GetAllalorKeepStock(int _iPcode, int _OCode)
        {
            double fQty = 0;

            if (_iPcode <= 1)
            {
                return null;
            }

            // GetRowStock_Allalor returns null only for product codes of 1 or below, which the
            // check above already handles.
            double? fRowQty = GetRowStock_Allalor(_iPcode, _OCode);

            if (fRowQty == null)
            {
                return null;
            }
            // The open order quantity has no office filter.
            double fOrderQty = GetOrderQty_Allalor(_iPcode, _OCode);

            fQty = (double)fRowQty - fOrderQty;

            return fQty;
        }
        /// <summary>
        /// Sums stock in warehouses flagged keep = 1, in one office when _OCode is above 0,
        /// otherwise in all offices. An empty sum gives 0; null is returned only for product codes
        /// of 1 or below.
        /// </summary>
        public static double? GetRowStock_Allalor(int _iPcode, int _OCode)
        {
            double fQty = 0;

            if (_iPcode <= 1)
            {
                return null;
            }

            string sSQLCommand = string.Empty;

            sSQLCommand = "SELECT SUM(qty) FROM stock_current AS a";
            sSQLCommand += " INNER JOIN storehouses AS b ON a.scode = b.code";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.pcode  = " + _iPcode.ToString();
            sSQLCommand += " AND b.keep = 1";

            if (_OCode > 0)
            {
                sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
            }
            string r = GVar.Db.ExecuteScalar(sSQLCommand);
            if (r != null && r.Length > 0)
            {
                fQty = Double.Parse(r);
            }
            else
            {
                fQty = 0;
            }
            return fQty;
        }

        /// <summary>
        /// Pending quantity summed from three sources: unshipped sales order lines (qty −
        /// out_tot_qty) for customers outside category 2, dis_qty for category-2 customers, and
        /// shipped quantities on purchase orders linked to open sales orders. _OCode is not used.
        /// </summary>
        public static double GetOrderQty_Allalor(int _iPcode, int _OCode = 0)
        {
            double fQty = 0;

            string sSQLCommand = string.Empty;

            // The outer SUM adds the three branch totals. A branch with no rows yields null, which
            // SUM skips, and an all-null result becomes 0 below.
            sSQLCommand = "SELECT SUM(a.non_qty) AS non_qty";
            sSQLCommand += " FROM(";
            sSQLCommand += " SELECT SUM(b.qty - b.out_tot_qty) AS non_qty";
            sSQLCommand += " FROM sale_ord_m AS a";
            sSQLCommand += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sSQLCommand += " INNER JOIN customers AS c ON a.ccode = c.code";
            sSQLCommand += " WHERE";
            // Only this branch requires ordstate above 0; the dis_qty and purchase-order branches
            // have no state filter.
            sSQLCommand += " a.ordstate > 0";
            // An order line counts while its shipped quantity is below the ordered quantity, or
            // when the ordered quantity is 0.
            sSQLCommand += " AND (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            sSQLCommand += " AND c.cust_cate_code <> 2";
            sSQLCommand = sSQLCommand + " AND b.pcode  = " + _iPcode.ToString();
            
            sSQLCommand += " UNION ALL";

            // Category-2 customers count their dis_qty instead of the unshipped remainder.
            sSQLCommand += " SELECT SUM(b.dis_qty) AS non_qty";
            sSQLCommand += " FROM sale_ord_m AS a";
            sSQLCommand += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sSQLCommand += " INNER JOIN customers AS c ON a.ccode = c.code";
            sSQLCommand += " WHERE";
            sSQLCommand += " (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            sSQLCommand += " AND b.dis_qty > 0";
            sSQLCommand += " AND c.cust_cate_code = 2";
            sSQLCommand = sSQLCommand + " AND b.pcode = " + _iPcode.ToString();
            
            sSQLCommand += " UNION ALL";

            // Purchase order lines linked to an open sales order line through midx_cnt/seq_cnt add
            // their shipped quantity.
            sSQLCommand += " SELECT SUM(a.out_tot_qty) AS non_qty";
            sSQLCommand += " FROM buy_ord_d AS a";
            sSQLCommand += " INNER JOIN";
            sSQLCommand += " (SELECT b.midx_cnt, b.seq_cnt";
            sSQLCommand += " FROM sale_ord_m AS a";
            sSQLCommand += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " b.pcode = " + _iPcode.ToString();
            sSQLCommand += " AND (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
            sSQLCommand += " AND b.midx_cnt != 0) AS b ON a.midx = b.midx_cnt AND a.seq = b.seq_cnt";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
            sSQLCommand += " AND a.out_tot_qty > 0";
            sSQLCommand += " AND a.midx_cnt != 0";
            
            sSQLCommand += " ) AS a";

            string r = GVar.Db.ExecuteScalar(sSQLCommand);
            if (r != null && r.Length > 0)
            {
                fQty = Double.Parse(r);
            }
            else
            {
                fQty = 0;
            }
            return fQty;
        }

        /// <summary>
        /// Stock in warehouse 1 minus open sale_request quantities from the last GetKeepQtyBaseDays
        /// days. Requests for a set count against each component as the set quantity × child_qty.
        /// </summary>
        public static double? GetTorrovikKeepStock(int _iPcode, int _OCode)
        {
            double fQty = 0;

            if (_iPcode <= 1)
            {
                return null;
            }

            string sSQLCommand = string.Empty;

            // 1. 해당 창고의 재고 (0인값 포함해서)
            sSQLCommand = "SELECT SUM(a.qty) FROM stock_current AS a";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
            // Only warehouse 1 counts as kept stock.
            sSQLCommand += " AND a.scode = 1";

            if (_OCode > 0)
            {
                sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
            }
            string r = GVar.Db.ExecuteScalar(sSQLCommand);
            fQty = r != null && r.Length > 0 ? Double.Parse(r) : 0;

            // 2. 주문/추가 건수 ( 진행 후 정상일때만 건수 포함 // 세트원재료인 경우 세트 기준 수량으로 환산
            string _sState = string.Format("{0}, {1}, {2}, {3}", (Int32)SaleRequestTable.SlipStatus.SALE_REQUEST, (Int32)SaleRequestTable.SlipStatus.SALE_CONFIRM, (Int32)SaleRequestTable.SlipStatus.PACK_START, (Int32)SaleRequestTable.SlipStatus.PACK_DONE);
            
            sSQLCommand = "SELECT SUM(qty) FROM (";
            sSQLCommand += " SELECT a.qty FROM sale_request AS a";
            sSQLCommand = sSQLCommand + " WHERE a.pcode = " + _iPcode.ToString();
            sSQLCommand = sSQLCommand + " AND a.status IN (" + _sState + ")";
            // Only requests dated within GetKeepQtyBaseDays days of today count.
            sSQLCommand = sSQLCommand + " AND a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY";

            sSQLCommand += " UNION ALL";

            // Example: a set that needs 3 of this component, with 2 set requests, adds 6.
            sSQLCommand += " SELECT a.qty * ps.child_qty AS qty FROM sale_request AS a";
            sSQLCommand += " INNER JOIN product_set AS ps ON a.pcode = ps.parent_pcode";
            sSQLCommand = sSQLCommand + " WHERE ps.child_pcode = " + _iPcode.ToString();
            sSQLCommand = sSQLCommand + " AND a.status IN (" + _sState + ")";
            sSQLCommand = sSQLCommand + " AND a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY";

            sSQLCommand += ") AS combined";

            string r2 = GVar.Db.ExecuteScalar(sSQLCommand);
            double _dRequestQty = r2 != null && r2.Length > 0 ? Double.Parse(r2) : 0;

            // Example: stock 10 and requests 6 give 4. The result can be negative.
            return fQty - _dRequestQty;
        }
        /// <summary>
        /// Pushes the Allalor available quantity to Godo and returns it as text, so the Cafe24 push
        /// can reuse it. It returns an empty string when nothing was computed, and the caller then
        /// computes the quantity itself.
        /// </summary>
        public static string UpdateGodoProdQty_Allalor(Database _db, int _iPcode, int _OCode = 0, bool _bAfterYn = false)
        {
            // Stays empty on the queue path and when the office has no Godo keys.
            string fQty_keep = string.Empty;

            if (_bAfterYn == false)
            {
                string sSQLCommand = string.Empty;
                string sPartnerkey = string.Empty;
                string sApikey = string.Empty;
                string sGodokey = string.Empty;
                double fQty = 0;

                sSQLCommand = "SELECT a.code, a.name, a.partner_key, a.api_key FROM godo5_key AS a";
                sSQLCommand += " WHERE";
                sSQLCommand = sSQLCommand + " a.ocode = " + _OCode.ToString();

                DataTable tblGodo = _db.GetDataTable(sSQLCommand, true, true);

                // GetDataTable is not null-checked here, unlike UpdateGodoProdQty.
                if (tblGodo.Rows.Count > 0)
                {
                    double? fQty_Keep = GetAllalorKeepStock(_iPcode, _OCode);

                    // A null available quantity (product code of 1 or below) is sent as 0.
                    if (fQty_Keep != null)
                    {
                        fQty = double.Parse(fQty_Keep.ToString());
                    }

                    // The text form is returned even if every key is skipped below.
                    fQty_keep = fQty.ToString();

                    for (int i = 0; i < tblGodo.Rows.Count; i++)
                    {
                        DataRow r = tblGodo.Rows[i];

                        sPartnerkey = r["partner_key"].ToString();
                        sApikey = r["api_key"].ToString();
                        sGodokey = r["code"].ToString();

                        if (sPartnerkey == "" || sApikey == "")
                        {
                            continue;
                        }

                        if (_db.GetRowCount("godo5_prod", "g5_kcode = " + sGodokey + " AND pcode = " + _iPcode.ToString(), true) == 0)
                        {
                            continue;
                        }

                        ModGodo5.GodoProdUpdate(_db, sGodokey, sPartnerkey, sApikey, _iPcode.ToString(), fQty);
                    }
                }
            }
            else
            {
                UpdateGodoProdList_Allalor(_db, _iPcode, _OCode);
            }
            return fQty_keep;
        }
        /// <summary>
        /// Queues the product for a deferred Godo push. It adds at most one pending row (godo_state
        /// = 0) per product and office.
        /// </summary>
        private static void UpdateGodoProdList_Allalor(Database _db, int _iPcode, int _OCode = 0)
        {
            string sSQLCommand = string.Empty;
            DataTable tblProd = null;
            bool chkData = true;

            sSQLCommand = "";
            // Looks for a pending row (godo_state 0) for this product and office.
            sSQLCommand = "SELECT a.code";
            sSQLCommand += " FROM allalor_godoup_list AS a WHERE";
            sSQLCommand += " a.godo_state = 0";
            sSQLCommand = sSQLCommand + " AND a.pcode = " + _iPcode.ToString();
            sSQLCommand = sSQLCommand + " AND a.ocode  = " + _OCode.ToString();

            tblProd = _db.GetDataTable(sSQLCommand);

            if (tblProd != null)
            {
                if (tblProd.Rows.Count > 0)
                {
                    chkData = false;
                }
            }

            // Inserts only when no pending row exists. A null read result also allows the insert.
            if (chkData)
            {
                System.Text.StringBuilder sbSQLWhere = new System.Text.StringBuilder();
                sbSQLWhere = new System.Text.StringBuilder();
                sSQLCommand = string.Format("INSERT INTO {0}(pcode, ocode, data_created) VALUES (", "allalor_godoup_list");
                _db.InsertAppendN(sbSQLWhere, _iPcode);
                _db.InsertAppendN(sbSQLWhere, _OCode);
                _db.InsertAppendN(sbSQLWhere, "NOW()");
                sbSQLWhere.Append(")");
                sSQLCommand = sSQLCommand + sbSQLWhere.ToString();

                // The silent execute does not report a failed insert.
                _db.ExecuteNonQuerySilent(sSQLCommand);
            }
        }
        /// <summary>
        /// Pushes the available quantity to Cafe24 shops that have the product mapped. A negative
        /// quantity is sent as 0.
        /// </summary>
        public static void UpdateCafe24ProdQty_Allalor(Database _db, int _iPcode, int _OCode = 0, string _sKeepQty = "",  bool _bAfterYn = false)
        {
            if (_bAfterYn == false)
            {
                string sSQLCommand = string.Empty;
                string sGodokey = string.Empty;
                double fQty = 0;

                DataTable tblGodo = null;

                sSQLCommand = "SELECT a.code, a.shop_no, a.name FROM cafe24_key AS a";
                sSQLCommand += " WHERE";
                sSQLCommand = sSQLCommand + " a.ocode = " + _OCode.ToString();

                tblGodo = _db.GetDataTable(sSQLCommand, true, true);

                if (tblGodo.Rows.Count > 0)
                {
                    if (_sKeepQty == "")
                    {
                        double? fQty_Keep = GetAllalorKeepStock(_iPcode, _OCode);

                        if (fQty_Keep != null)
                        {
                            fQty = double.Parse(fQty_Keep.ToString());
                        }
                    }
                    else
                    {
                        // The quantity already computed for the Godo push is reused, so both shops
                        // receive the same value.
                        fQty = double.Parse(_sKeepQty);
                    }

                    for (int i = 0; i < tblGodo.Rows.Count; i++)
                    {
                        sGodokey = tblGodo.Rows[i]["code"].ToString();

                        if (_db.GetRowCount("cafe24_prod", "c24_kcode = " + sGodokey + " AND pcode = " + _iPcode.ToString(), true) == 0)
                        {
                            continue;
                        }

                        // Negative quantities are clamped before each push. Example: -3 is sent as
                        // 0.
                        if (fQty < 0)
                        {
                            fQty = 0;
                        }

                        ModCafe24.Instance.Cafe24ProdUpdate(_db, sGodokey, _iPcode.ToString(), fQty);
                    }
                }
            }
            else
            {
                UpdateCafe24ProdList_Allalor(_db, _iPcode, _OCode);
            }
        }
        /// <summary>
        /// Queues a deferred Cafe24 push. It adds at most one pending row per product and office.
        /// </summary>
        private static void UpdateCafe24ProdList_Allalor(Database _db, int _iPcode, int _OCode = 0)
        {
            string sSQLCommand = string.Empty;
            DataTable tblProd = null;
            bool chkData = true;

            sSQLCommand = "";
            sSQLCommand = "SELECT a.code";
            sSQLCommand += " FROM allalor_cafe24up_list AS a WHERE";
            // This queue table also uses a godo_state column for pending rows.
            sSQLCommand += " a.godo_state = 0";
            sSQLCommand = sSQLCommand + " AND a.pcode = " + _iPcode.ToString();
            sSQLCommand = sSQLCommand + " AND a.ocode  = " + _OCode.ToString();

            tblProd = _db.GetDataTable(sSQLCommand);

            if (tblProd != null)
            {
                if (tblProd.Rows.Count > 0)
                {
                    chkData = false;
                }
            }

            if (chkData)
            {
                System.Text.StringBuilder sbSQLWhere = new System.Text.StringBuilder();
                sbSQLWhere = new System.Text.StringBuilder();
                sSQLCommand = string.Format("INSERT INTO {0}(pcode, ocode, data_created) VALUES (", "allalor_cafe24up_list");
                _db.InsertAppendN(sbSQLWhere, _iPcode);
                _db.InsertAppendN(sbSQLWhere, _OCode);
                _db.InsertAppendN(sbSQLWhere, "NOW()");
                sbSQLWhere.Append(")");
                sSQLCommand = sSQLCommand + sbSQLWhere.ToString();

                _db.ExecuteNonQuerySilent(sSQLCommand);
            }
        }
        /// <summary>
        /// Projected quantity = current stock + open purchase order quantity − open sales order
        /// quantity. Example: 10 + 5 − 8 gives 7. Returns 0 for product codes of 1 or below.
        /// </summary>
        public static double GetCp2201BLQty(int _iPcode, int _OCode)
        {
            double fQty = 0;

            if (_iPcode <= 1)
            {
                return 0;
            }

            double? fRowQty = GetRowStock_Jalvinix(_iPcode, _OCode);

            if (fRowQty == null)
            {
                return 0;
            }
            // An _iType of 0 reads purchase orders, and 1 reads sales orders.
            double fOrderQty_Buy = GetOrderQty_Jalvinix(0, _iPcode, _OCode);
            double fOrderQty_Sale = GetOrderQty_Jalvinix(1, _iPcode, _OCode);

            fQty = (double)fRowQty + fOrderQty_Buy - fOrderQty_Sale;

            return fQty;
        }
        /// <summary>
        /// Total stock for the product across warehouses, in one office, or in all offices when
        /// sharing is on or _OCode is 0. IFNULL turns an empty set into 0.
        /// </summary>
        public static double? GetRowStock_Jalvinix(int _iPcode, int _OCode)
        {
            double fQty = 0;

            if (_iPcode <= 1)
            {
                return null;
            }
            if (GVar.ConfigDB.OptUseStockShare)
            {
                _OCode = 0; // 재고 공유!
            }

            string sSQLCommand = string.Empty;

            sSQLCommand = "SELECT IFNULL(SUM(qty),0) as qty FROM stock_current AS a";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.pcode  = " + _iPcode.ToString();

            if (_OCode > 0)
            {
                sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
            }

            string r = GVar.Db.ExecuteScalar(sSQLCommand);
            if (r != null && r.Length > 0)
            {
                fQty = Double.Parse(r);
            }
            else
            {
                fQty = 0;
            }
            return fQty;
        }

        /// <summary>
        /// Sums unshipped quantity (qty − out_tot_qty) on purchase orders (_iType 0) or sales
        /// orders (other values). With stock sharing on, all offices are counted.
        /// </summary>
        public static double GetOrderQty_Jalvinix(int _iType, int _iPcode, int _OCode = 0)
        {
            double fQty = 0;

            string sSQLCommand = string.Empty;
            string sTableM = string.Empty, sTableD = string.Empty;

            if (_iType == 0)
            {
                sTableM = "buy_ord_m";
                sTableD = "buy_ord_d";
            }
            else
            {
                sTableM = "sale_ord_m";
                sTableD = "sale_ord_d";
            }

            if (GVar.ConfigDB.OptUseStockShare)
            {
                _OCode = 0; // 재고 공유!
            }

            // No state filter: each order line counts qty minus out_tot_qty, so fully shipped
            // lines add 0. Example: ordered 10 and shipped 4 add 6.
            sSQLCommand = "SELECT SUM(d.qty -d.out_tot_qty) AS sumqty";
            sSQLCommand += " FROM " + sTableM + " AS m";
            sSQLCommand += " INNER JOIN " + sTableD + " AS d ON m.midx = d.midx";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " d.pcode  = " + _iPcode.ToString();

            if (_OCode > 0)
            {
                sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            }
            string r = GVar.Db.ExecuteScalar(sSQLCommand);
            if (r != null && r.Length > 0)
            {
                fQty = Double.Parse(r);
            }
            else
            {
                fQty = 0;
            }
            return fQty;
        }
        /// <summary>
        /// Pushes this office's stock to Cafe24 shops. With the BoxManage2 add-on, the pushed
        /// product becomes the highest mapped level (box, then boru, then the piece itself). For a
        /// real set, the quantity is the number of whole sets the first component's stock can make.
        /// </summary>
        public static void UpdateCafe24ProdQty(Database _db, int _OCode,  int _iPcode, bool _bAfterYn = false, int _parentPcode = -1)
        {
            if (_bAfterYn == false)
            {
                string sSQLCommand = string.Empty;
                string sGodokey = string.Empty;
                double fQty = 0;

                DataTable tblGodo = null;
                DataTable tblProdqty = null;

                sSQLCommand = "SELECT a.code, a.shop_no, a.name FROM cafe24_key AS a";
                sSQLCommand += " WHERE";
                sSQLCommand = sSQLCommand + " a.ocode = " + _OCode.ToString();

                tblGodo = _db.GetDataTable(sSQLCommand, true, true);

                if (tblGodo == null)
                {
                    return;
                }

                if (tblGodo.Rows.Count > 0)
                {
                    // Candidates to push: the product itself and, with BoxManage2, its boru and
                    // box codes. Each is included only if it has a cafe24_prod mapping.
                    string productStructureQuery = " SELECT 'pce' AS type, a.code as pcode";
                    productStructureQuery += " FROM product_m AS a";
                    productStructureQuery = productStructureQuery + " WHERE a.CODE =" + _iPcode.ToString();
                    productStructureQuery += " AND exists (select 1 from cafe24_prod where pcode=a.code)";

                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        productStructureQuery += " UNION ALL";
                        productStructureQuery += " SELECT 'boru' AS type, a.boru_code AS pcode";
                        productStructureQuery += " FROM product_m AS a";
                        productStructureQuery = productStructureQuery + " WHERE a.CODE =" + _iPcode.ToString();
                        productStructureQuery += " AND exists (select 1 from cafe24_prod where pcode=a.boru_code)";
                        
                        productStructureQuery += " UNION ALL";
                        productStructureQuery += " SELECT 'box' AS type, a.box_code AS pcode";
                        productStructureQuery += " FROM product_m AS a";
                        productStructureQuery = productStructureQuery + " WHERE a.CODE =" + _iPcode.ToString();
                        productStructureQuery += " AND exists (select 1 from cafe24_prod where pcode=a.box_code)";
                    }

                    DataTable tblProdStructure = _db.GetDataTable(productStructureQuery);
                    if (tblProdStructure != null && tblProdStructure.Rows.Count > 0)
                    {
                        // 설정 최상위 pcode
                        foreach (string typeCode in new string[] { "box", "boru", "pce" })
                        {
                            // Checked in the order box, boru, pce, and the first one found
                            // replaces _iPcode. Example: with mappings for both the piece and its
                            // box, the box code is pushed.
                            DataRow r = tblProdStructure.Select(string.Format("type='{0}'", typeCode)).FirstOrDefault();
                            if (r != null)
                            {
                                _iPcode = GMod.ConvertToInt(r["pcode"]);
                                break;
                            }
                        }
                    }

                    // 세트 상품 여부 확인
                    if (_parentPcode == -1)
                    {
                        // With no parent given, the chosen product is its own parent.
                        _parentPcode = _iPcode;
                    }

                    bool chkSetReal = false;
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        chkSetReal = ProductTable.GetSetYn(_parentPcode, _db) == 2; // set_yn 2: the box product, stocked as a set of its own (box management)
                    }

                    // _iPcode로 set 아래 품번들의 가능 수량 중 가장 작은 품번을 확인하여 "구성수량 대비 가능수량"으로 계산.
                    if (chkSetReal)
                    {
                        sSQLCommand = "SELECT a.child_pcode, a.child_qty ";
                        sSQLCommand += " FROM product_set AS a ";
                        sSQLCommand += " INNER JOIN product_m AS p ON a.parent_pcode = p.code AND p.set_yn = 2";
                        sSQLCommand = sSQLCommand + " WHERE a.parent_pcode = " + _iPcode.ToString();

                        DataTable tblProdStructure2 = _db.GetDataTable(sSQLCommand, true, true);
                        if (tblProdStructure2 == null || tblProdStructure2.Rows.Count == 0)
                        {
                            return;
                        }
                        // Only the first component row is considered. A child_qty of 0 or less
                        // makes the set quantity undefined, so nothing is pushed.
                        double dChildQty = GMod.ConvertToDouble(tblProdStructure2.Rows[0]["child_qty"]);
                        if (dChildQty <= 0)
                        {
                            return;
                        }

                        // With AddonChltmdans, the component's stock is reduced by its open
                        // sale_request quantities within the keep-days window.
                        if (GVar.ConfigDB.AddonChltmdans)
                        {
                            // 1. 해당 창고의 재고 (0인값 포함해서)
                            sSQLCommand = "SELECT a.qty - (ifnull(b.request_qty, 0) + ifnull(b.confirm_qty, 0) + ifnull(b.packstart_qty, 0) + ifnull(b.packdone_qty, 0)) AS qty";
                            sSQLCommand += " FROM stock_current AS a";
                            sSQLCommand += " LEFT JOIN (";
                            sSQLCommand += " SELECT a.pcode";
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS request_qty", (Int32)SaleRequestTable.SlipStatus.SALE_REQUEST);
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS confirm_qty", (Int32)SaleRequestTable.SlipStatus.SALE_CONFIRM);
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packstart_qty", (Int32)SaleRequestTable.SlipStatus.PACK_START);
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packdone_qty", (Int32)SaleRequestTable.SlipStatus.PACK_DONE);
                            sSQLCommand += " FROM sale_request AS a";
                            sSQLCommand += " INNER JOIN product_m AS p ON a.pcode=p.code";
                            sSQLCommand = sSQLCommand + " WHERE a.pcode = " + GMod.ConvertToInt(tblProdStructure2.Rows[0]["child_pcode"]).ToString();
                            sSQLCommand = sSQLCommand + "   AND a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY";
                            sSQLCommand += " GROUP BY a.pcode";
                            sSQLCommand += " ) AS b ON a.pcode = b.pcode";
                        }
                        else
                        {
                            sSQLCommand = "SELECT a.qty FROM stock_current AS a";
                        }
                        sSQLCommand += " WHERE";
                        // One row per warehouse, ordered by scode; only the first row is used
                        // below.
                        sSQLCommand = sSQLCommand + " a.pcode = " + GMod.ConvertToInt(tblProdStructure2.Rows[0]["child_pcode"]).ToString();
                        sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
                        sSQLCommand += " ORDER BY a.scode";
                        tblProdqty = _db.GetDataTable(sSQLCommand, true, true);

                        if (tblProdqty == null || tblProdqty.Rows.Count == 0)
                        {
                            return;
                        }
                        double dFreeQty = GMod.ConvertToDouble(tblProdqty.Rows[0]["qty"]);
                        if (dFreeQty < 0)
                        {
                            dFreeQty = 0;
                        }
                        // Whole sets only. Example: 7 free units at 3 per set gives 2.
                        fQty = Math.Floor(dFreeQty / dChildQty);
                    }
                    else
                    {
                        // 기존 1건 상품에 대한 가능 수량 계산

                        if (GVar.ConfigDB.AddonChltmdans)
                        {
                            // 1. 해당 창고의 재고 (0인값 포함해서)
                            sSQLCommand = "SELECT a.qty - (ifnull(b.request_qty, 0) + ifnull(b.confirm_qty, 0) + ifnull(b.packstart_qty, 0) + ifnull(b.packdone_qty, 0)) AS qty";
                            // Same request deduction as in the set branch, applied to the product
                            // itself.
                            sSQLCommand += " FROM stock_current AS a";
                            sSQLCommand += " LEFT JOIN (";
                            sSQLCommand += " SELECT a.pcode";
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS request_qty", (Int32)SaleRequestTable.SlipStatus.SALE_REQUEST);
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS confirm_qty", (Int32)SaleRequestTable.SlipStatus.SALE_CONFIRM);
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packstart_qty", (Int32)SaleRequestTable.SlipStatus.PACK_START);
                            sSQLCommand += string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packdone_qty", (Int32)SaleRequestTable.SlipStatus.PACK_DONE);
                            sSQLCommand += " FROM sale_request AS a";
                            sSQLCommand += " INNER JOIN product_m AS p ON a.pcode=p.code";
                            sSQLCommand = sSQLCommand + " WHERE a.pcode = " + _iPcode.ToString();
                            sSQLCommand = sSQLCommand + "   AND a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY";
                            sSQLCommand += " GROUP BY a.pcode";
                            sSQLCommand += " ) AS b ON a.pcode = b.pcode";
                        }
                        else
                        {
                            sSQLCommand = "SELECT a.qty FROM stock_current AS a";
                        }

                        sSQLCommand += " WHERE";
                        sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
                        sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
                        sSQLCommand += " ORDER BY a.scode";
                        tblProdqty = _db.GetDataTable(sSQLCommand, true, true);

                        if (tblProdqty == null)
                        {
                            return;
                        }

                        if (tblProdqty.Rows.Count == 0)
                        {
                            return;
                        }

                        // Only the first warehouse row is used. Example: rows of 5 (scode 1) and 9
                        // (scode 2) push 5.
                        fQty = GMod.ConvertToDouble(tblProdqty.Rows[0]["qty"]);
                        if (fQty < 0)
                        {
                            fQty = 0;
                        }
                    }

                    for (int i = 0; i < tblGodo.Rows.Count; i++)
                    {
                        DataRow r = tblGodo.Rows[i];

                        sGodokey = r["code"].ToString();

                        if (chkSetReal)
                        {
                            // Set products skip the mapping check and pass the parent code to the
                            // push.
                            ModCafe24.Instance.Cafe24ProdUpdate(_db, sGodokey, _iPcode.ToString(), fQty, false, null, _parentPcode);
                        }
                        else if (_db.GetRowCount("cafe24_prod", "c24_kcode = " + sGodokey + " AND pcode = " + _iPcode.ToString(), true) != 0)
                        {
                            ModCafe24.Instance.Cafe24ProdUpdate(_db, sGodokey, _iPcode.ToString(), fQty);
                        }
                    }
                    return;
                }
            }
            else
            {
                UpdateCafe24ProdList_Allalor(_db, _iPcode, _OCode);
            }

        }

        /// <summary>
        /// Stock per product and warehouse for an office on _date: balance before the day +
        /// receipts on the day − issues on the day. Returns null when no rows have a non-zero
        /// quantity.
        /// </summary>
        private static DataTable GetNewStockAmount_DataTable(Database _db, string _date, int _OCode)
        {
            string sSQLCommand = string.Empty;
            string sWHERE = string.Empty;
            string sPcode = string.Empty;

            DataTable tblStockPrice = null;

            // sWHERE holds only a GROUP BY; branches append it after their own filters.
            sWHERE += " GROUP BY s.pcode, s.scode";

            sSQLCommand += "SELECT p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, p.norm, sh.code AS scode, pc.name as category_name, sh.name as storehouse";
            // cur_qty and stockprice start at 0 and are filled per row below.
            sSQLCommand += " , 0.0 as cur_qty, 0.0 as stockprice , d.buyprice, d.buyprice AS price, p.stock_mng_yn";
            sSQLCommand += " FROM product_m AS p";
            sSQLCommand += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code) ";

            sSQLCommand += " INNER JOIN product_d AS d ON (p.code = d.pcode ";
            sSQLCommand = sSQLCommand + " AND d.ocode = " + _OCode.ToString();
            sSQLCommand += ") ";

            // The CROSS JOIN has an ON clause. MySQL treats this as an inner join, so each product
            // is paired with every warehouse linked to the office.
            sSQLCommand = sSQLCommand + " CROSS JOIN office_x_storehouse os ON ( d.ocode = os.ocode AND os.ocode = " + _OCode.ToString();
            sSQLCommand += ") ";
            // Hidden and non-stock-managed products are filtered inside this join condition.
            sSQLCommand += " INNER JOIN storehouses sh ON (os.scode = sh.code AND p.hidden = 0 AND p.stock_mng_yn = TRUE)";

            tblStockPrice = _db.GetDataTable(sSQLCommand);

            // sPcode is empty here, so no single-product filter is added to either query.
            sSQLCommand = GetNewPreQtySQL(sWHERE, _date, _OCode, sPcode);

            DataTable tblPreQty = _db.GetDataTable(sSQLCommand);

            // Primary keys on pcode and scode allow the Rows.Find lookups below. A duplicate
            // pcode/scode pair in the result would break this.
            GVar.Db.CreateTablePrimaryKey(tblPreQty, new string[] { "pcode", "scode" });

            sSQLCommand = GetNewInOutQtySQL(sWHERE, _date, _OCode, sPcode);

            DataTable tblInOutQty = _db.GetDataTable(sSQLCommand);
            GVar.Db.CreateTablePrimaryKey(tblInOutQty, new string[] { "pcode", "scode" });

            // This check runs only after both quantity queries have already run.
            if (tblStockPrice.Rows.Count <= 0)
            {
                return null;
            }
            else
            {
                foreach (DataRow r in tblStockPrice.Rows)
                {
                    // Find uses the primary keys set above. It returns null when the pair has no
                    // balance or no movement.
                    DataRow drPreQty = tblPreQty.Rows.Find(new object[] { r["pcode"], r["scode"] });
                    DataRow drInOutQty = tblInOutQty.Rows.Find(new object[] { r["pcode"], r["scode"] });

                    // Rows with neither keep cur_qty 0 and are dropped by the Select below.
                    if (drPreQty != null || drInOutQty != null)
                    {
                        double preQty = 0, inQty = 0, outQty = 0;

                        if (drPreQty != null)
                        {
                            preQty = (double)drPreQty["pre_qty"];
                        }

                        if (drInOutQty != null)
                        {
                            inQty = (double)drInOutQty["in_qty"];
                            outQty = (double)drInOutQty["out_qty"];
                        }

                        // Example: 12 before the day, 5 in, 3 out gives 14.
                        r["cur_qty"] = Math.Round((preQty + inQty - outQty), GVar.ConfigDB.OptQtyDecNum);
                        // stockprice = quantity × buy price, rounded with the quantity decimal
                        // setting. Example: 14 × 500 gives 7,000.
                        r["stockprice"] = Math.Round(((preQty + inQty - outQty) * (double)r["buyprice"]), GVar.ConfigDB.OptQtyDecNum);
                    }
                }

                string sProdQty = string.Empty;

                if (sPcode != string.Empty)
                {
                    sProdQty = " AND pcode = " + sPcode;
                }

                // Product code 1 and zero-quantity rows are dropped; negative quantities stay.
                DataRow[] drQty = tblStockPrice.Select("pcode <> 1" + " AND cur_qty <> 0" + sProdQty);

                if (drQty.Length == 0)
                {
                    return null;
                }

                DataTable tblStockResult = drQty.CopyToDataTable();

                // tblStockResult is never null here, because CopyToDataTable was called on a
                // non-empty array.
                if (tblStockResult.Rows.Count == 0 || tblStockResult == null)
                {
                    return null;
                }

                // Sorted by category, name, spec, code and warehouse, which is the order the
                // valuation log follows.
                tblStockResult = (tblStockResult.Select("", "category_name, pname, norm, pcode, storehouse, scode")).CopyToDataTable();

                return tblStockResult;
            }
        }

        /// <summary>
        /// Balance before sDate per product and warehouse. It starts from stock_begin yyyymm = 0
        /// and adds every movement dated before sDate, with no later carry-over month used. sWHERE
        /// supplies the GROUP BY for branches that do not build their own.
        /// </summary>
        private static string GetNewPreQtySQL(string sWHERE, string sDate, int _OCode, string sPcode)
        {
            string sSQLCommand = string.Empty;

            // Quotes are doubled because sDate goes straight into SQL string literals.
            sDate = (sDate ?? string.Empty).Replace("'", "''");

            // Each branch yields (pcode, scode, pre_qty); the outer query sums them and rounds to
            // 6 decimals.
            sSQLCommand += " SELECT a.pcode, a.scode,  ROUND(SUM(a.pre_qty),6) AS pre_qty FROM ( ";

            sSQLCommand += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM stock_begin AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0 ) ";
            sSQLCommand += " WHERE s.yyyymm = 0";
            sSQLCommand = sSQLCommand + " AND s.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += sWHERE;


            sSQLCommand += " UNION ALL";

            sSQLCommand += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            // Edits dated before sDate are summed with their own sign.
            sSQLCommand = sSQLCommand + " WHERE s.dealdate < '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND s.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += sWHERE;

            sSQLCommand += " UNION ALL";

            sSQLCommand += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM buy_m AS m ";
            sSQLCommand += " INNER JOIN buy_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            // Strictly before sDate; movements on the day itself come from GetNewInOutQtySQL.
            sSQLCommand = sSQLCommand + " WHERE m.dealdate <'" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += sWHERE;

            sSQLCommand += " UNION ALL";
            sSQLCommand += " SELECT ds.pcode, s.scode, SUM(ds.qty) AS pre_qty ";
            sSQLCommand += " FROM ((((buy_m AS m";
            sSQLCommand += " INNER JOIN buy_d AS s on (m.midx = s.midx))";
            sSQLCommand += " INNER JOIN buy_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            sSQLCommand += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            // customers is inner-joined, so set purchases without a matching customer are left
            // out.
            sSQLCommand += " INNER JOIN customers as c on (m.ccode = c.code))";
            sSQLCommand = sSQLCommand + " WHERE m.dealdate <'" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand = sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += sWHERE;

            sSQLCommand += " UNION ALL";

            // Incoming moves count under the receiving warehouse scode_i.
            sSQLCommand += " SELECT s.pcode, s.scode_i AS scode, SUM(s.qty) AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand = sSQLCommand + " WHERE s.dealdate < '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND s.ocode_i = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand = sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += " GROUP BY s.pcode, s.scode_i ";

            sSQLCommand += " UNION ALL";

            sSQLCommand += " SELECT s.pcode, s.scode, SUM(s.qty)*-1 AS pre_qty FROM sale_m AS m ";
            sSQLCommand += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand = sSQLCommand + " WHERE m.dealdate < '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand = sSQLCommand + " AND s.slip_type <> " + ((Int32)SaleType.Discard).ToString();
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += " GROUP BY s.pcode , s.scode ";

            sSQLCommand += " UNION ALL";

            // Outgoing moves are negated under the sending warehouse scode_o.
            sSQLCommand += " SELECT s.pcode, s.scode_o AS scode, SUM(s.qty)*-1 AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND  p.set_yn = 0) ";
            sSQLCommand = sSQLCommand + " WHERE s.dealdate  < '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND s.ocode_o = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";

            sSQLCommand += " GROUP BY s.pcode, s.scode_o ";

            sSQLCommand += " UNION ALL";

            // Set-sale components are negated under the component code, in the sale line's
            // warehouse.
            sSQLCommand += " SELECT dset.pcode, s.scode AS scode, SUM(dset.qty)*-1 AS pre_qty";
            sSQLCommand += " FROM ((sale_m AS m ";
            sSQLCommand += " INNER JOIN sale_d AS s ON (m.midx = s.midx))";
            sSQLCommand += " INNER JOIN sale_d_set AS dset ON (s.midx = dset.midx AND s.seq = dset.seq))";
            sSQLCommand += " INNER JOIN product_m AS p ON (p.code = dset.pcode)";

            sSQLCommand = sSQLCommand + " WHERE m.dealdate  < '" + sDate + "' AND s.slip_type <> " + ((Int32)SaleType.Discard).ToString();
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " GROUP BY dset.pcode, s.scode ";

            sSQLCommand += " ) As a GROUP BY a.pcode, a.scode";

            return sSQLCommand;
        }

        /// <summary>
        /// Receipts and issues on sDate alone, per product and warehouse. Negative edits count as
        /// issues and are made positive with *-1.
        /// </summary>
        private static string GetNewInOutQtySQL(string sWHERE, string sDate, int _OCode, string sPcode)
        {
            string sSQLCommand = string.Empty;

            sDate = (sDate ?? string.Empty).Replace("'", "''");

            sSQLCommand += " SELECT b.pcode, b.scode, ROUND(SUM(b.in_qty),6) As in_qty, ROUND(SUM(b.out_qty),6) AS out_qty FROM ( ";

            // Purchases dated on the day count as receipts.
            sSQLCommand += " SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty FROM buy_m AS m ";
            sSQLCommand += " INNER JOIN buy_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand = sSQLCommand + " WHERE m.dealdate = '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += sWHERE;
            sSQLCommand += " UNION ALL";


            sSQLCommand += " SELECT ds.pcode, s.scode, SUM(ds.qty) AS in_qty, 0.0 AS out_qty ";
            sSQLCommand += " FROM (((buy_m AS m";
            sSQLCommand += " INNER JOIN buy_d AS s on (m.midx = s.midx))";
            sSQLCommand += " INNER JOIN buy_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            sSQLCommand += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            sSQLCommand += " INNER JOIN customers as c on (m.ccode = c.code)";
            sSQLCommand = sSQLCommand + " WHERE m.dealdate = '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " GROUP BY ds.pcode, s.scode ";
            sSQLCommand += " UNION ALL";

            sSQLCommand += " SELECT s.pcode, s.scode_i AS scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            sSQLCommand = sSQLCommand + " WHERE s.dealdate = '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND s.ocode_i = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += " GROUP BY s.pcode, s.scode_i ";

            sSQLCommand += " UNION ALL";

            // Positive edits on the day are receipts; the test on s.qty splits edits between in
            // and out.
            sSQLCommand += " SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0 ) ";
            sSQLCommand = sSQLCommand + " WHERE s.dealdate = '" + sDate + "'";
            sSQLCommand += " AND s.qty > 0 ";
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand = sSQLCommand + " AND s.ocode = " + _OCode.ToString();
            sSQLCommand += " AND p.stock_mng_yn = TRUE";

            sSQLCommand += sWHERE;

            sSQLCommand += " UNION ALL";

            sSQLCommand += " SELECT s.pcode, s.scode, 0.0 AS in_qty, SUM(s.qty) AS out_qty FROM sale_m AS m ";
            sSQLCommand += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0  ) ";
            sSQLCommand = sSQLCommand + " WHERE m.dealdate  = '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand = sSQLCommand + " AND s.slip_type <> " + ((Int32)SaleType.Discard).ToString();
            sSQLCommand += " AND p.stock_mng_yn = TRUE";
            sSQLCommand += sWHERE;

            sSQLCommand += " UNION ALL";

            // Outgoing moves on the day are issues, counted under the sending warehouse.
            sSQLCommand += " SELECT s.pcode, s.scode_o AS scode, 0.0 AS in_qty, SUM(s.qty) AS out_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0 ) ";
            sSQLCommand = sSQLCommand + " WHERE s.dealdate = '" + sDate + "'";
            sSQLCommand = sSQLCommand + " AND s.ocode_o = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand += " AND p.stock_mng_yn = TRUE";

            sSQLCommand += " GROUP BY s.pcode, s.scode_o ";


            sSQLCommand += " UNION ALL";

            // Negative edits are negated so out_qty is positive. Example: an edit of -4 gives
            // out_qty 4.
            sSQLCommand += " SELECT s.pcode, s.scode, 0.0 AS in_qty, SUM(s.qty)*-1 AS out_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0  ) ";
            sSQLCommand = sSQLCommand + " WHERE s.dealdate = '" + sDate + "'";
            sSQLCommand += " AND s.qty < 0 ";
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }
            sSQLCommand = sSQLCommand + " AND s.ocode = " + _OCode.ToString();
            sSQLCommand += " AND p.stock_mng_yn = TRUE";

            sSQLCommand += sWHERE;

            sSQLCommand += " UNION ALL";

            sSQLCommand += " SELECT t.pcode, d.scode AS scode, 0.0 AS in_qty, SUM(t.qty) AS out_qty ";
            sSQLCommand += " FROM ((sale_m AS m";
            sSQLCommand += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
            sSQLCommand += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
            sSQLCommand += " INNER JOIN product_m AS p ON ( t.pcode = p.code) ";
            sSQLCommand = sSQLCommand + " WHERE m.dealdate = '" + sDate + "' AND d.slip_type <> " + ((Int32)SaleType.Discard).ToString();
            sSQLCommand = sSQLCommand + " AND m.ocode = " + _OCode.ToString();
            if (sPcode != string.Empty)
            {
                sSQLCommand =
                     sSQLCommand + " AND p.code =" + sPcode;
            }

            sSQLCommand += " GROUP BY t.pcode, d.scode ";
            sSQLCommand += " ) As b GROUP BY b.pcode, b.scode";

            return sSQLCommand;
        }

        /// <summary>
        /// Returns false when the stored stock for the warehouse is negative, and sets _dQty_Diff
        /// to its size. Products that are not stock-managed, and products not found, return true.
        /// Because _dQty is added and then subtracted again, it does not change the result.
        /// </summary>
        public static bool GetStockYn_Brameza(int _iPcode, int _iOcode, int _iScode, out double _dQty_Diff, double _dQty = 0)
        {
            _dQty_Diff = 0;
            string sSQLCommand = string.Empty;
            DataTable tblProduct = null;
            double fQty = 0;

            // LEFT JOIN plus IFNULL gives qty 0 when the warehouse has no row.
            sSQLCommand = "SELECT a.stock_mng_yn, IFNULL(b.qty, 0) AS qty FROM product_m AS a";
            sSQLCommand += " LEFT JOIN stock_current AS b ON";
            sSQLCommand += " (";
            sSQLCommand += " a.code = b.pcode";
            sSQLCommand = sSQLCommand + " AND b.ocode = " + _iOcode.ToString();
            sSQLCommand = sSQLCommand + " AND b.scode = " + _iScode.ToString();
            sSQLCommand += " )";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.code = " + _iPcode.ToString();

            tblProduct = GVar.Db.GetDataTable(sSQLCommand);

            if (tblProduct == null)
            {
                return true;
            }

            if (tblProduct.Rows.Count > 0)
            {
                DataRow r = tblProduct.Rows[0];

                if ((bool)r["stock_mng_yn"] == false)
                {
                    return true;
                }

                fQty = Double.Parse(r["qty"].ToString());
                fQty = fQty + _dQty;
                // Example: a stored -3 sets _dQty_Diff to 3 and returns false, while a stored 0
                // returns true.
                if (fQty - _dQty < 0)
                {
                    _dQty_Diff = Math.Abs(fQty - _dQty);
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Returns true if the product has stock in some other office/warehouse, or if similar
        /// products are recorded for it. Only the first matching row for the given office/warehouse
        /// is removed before the check.
        /// </summary>
        public static bool StockPeferenceYn(int _iPcode, int _iOcode, int _iScode)
        {
            string sSQLCommand = string.Empty;
            int iCnt = 0;
            DataTable tblProduct = null;

            // Counts the similar products recorded for this product.
            sSQLCommand = "SELECT COUNT(*) AS cnt FROM brameza_prod_similar AS a WHERE a.pcode_a = " + _iPcode.ToString();
            iCnt = int.Parse(GVar.Db.ExecuteScalar(sSQLCommand));

            sSQLCommand = "SELECT b.comp_name AS oname, c.name AS sname, a.qty, a.ocode, a.scode FROM stock_current AS a";
            sSQLCommand += " INNER JOIN offices AS b ON a.ocode = b.code";
            sSQLCommand += " INNER JOIN storehouses AS c ON a.scode = c.code";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
            // Only rows with positive stock count as stock elsewhere.
            sSQLCommand += " AND a.qty > 0";
            sSQLCommand += " ORDER BY a.ocode, a.scode";

            tblProduct = GVar.Db.GetDataTable(sSQLCommand);

            if (tblProduct == null)
            {
                if (iCnt > 0)
                {
                    return true;
                }
                return false;
            }

            if (tblProduct.Rows.Count == 0)
            {
                if (iCnt > 0)
                {
                    return true;
                }
                return false;
            }

            // Finds the caller's own office/warehouse row, if any, among the positive rows.
            DataRow[] dr = tblProduct.Select(" ocode = " + _iOcode.ToString() + " AND scode = " + _iScode.ToString());

            if (dr.Length != 0)
            {
                tblProduct.Rows.Remove(dr[0]);
            }

            if (tblProduct.Rows.Count == 0)
            {
                if (iCnt > 0)
                {
                    return true;
                }
                return false;
            }

            // At least one other office/warehouse holds positive stock.
            return true;
        }

        /// <summary>
        /// Returns true only if the warehouse is linked to the office.
        /// </summary>
        public static bool Office_x_StorehouseYn(int _iOcode, int _iScode)
        {
            string sSQLCommand = string.Empty;

            sSQLCommand = " ocode = " + _iOcode.ToString();
            sSQLCommand = sSQLCommand + " AND scode = " + _iScode.ToString();

            if (GVar.Db.GetRowCount("office_x_storehouse", sSQLCommand) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when the office's stock, in one warehouse or summed over all when _iScode
        /// is -1, covers _dQty. Missing rows count as 0.
        /// </summary>
        public static bool StockOpenMarketYn(int _iPcode, int _iOcode, double _dQty, int _iScode = -1)
        {
            string sSQLCommand = string.Empty;
            double fQty = 0;
            DataTable tblProduct = null;

            sSQLCommand = "SELECT IFNULL(SUM(a.qty),0) AS qty FROM stock_current AS a";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
            sSQLCommand = sSQLCommand + " AND a.ocode = " + _iOcode.ToString();

            if (_iScode != -1)
            {
                sSQLCommand = sSQLCommand + " AND a.scode = " + _iScode.ToString();
            }
            
            tblProduct = GVar.Db.GetDataTable(sSQLCommand);

            if (tblProduct == null)
            {
                return false;
            }

            if (tblProduct.Rows.Count == 0)
            {
                return false;
            }

            fQty = double.Parse(tblProduct.Rows[0]["qty"].ToString());

            // Example: stock 5 passes for _dQty 5 and fails for _dQty 6.
            if (_dQty > fQty)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pushes stock to each open-market key mapped to the product. With BoxManage2, this
        /// includes parent products that contain it as a component. A negative quantity is sent as
        /// 0.
        /// </summary>
        public static void UpdateOpenMarketProdQty(Database _db, int _OCode, int _iPcode)
        {
            string sSQLCommand = string.Empty;
            string sOmcode = string.Empty;
            int iOmkey = -1;
            double fQty = 0;
            DataTable tblOpenMarket = null;
            DataTable tblProdqty = null;

            sSQLCommand = "SELECT a.code, a.omcode FROM om_sitekey AS a";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.ocode = " + _OCode.ToString();

            tblOpenMarket = _db.GetDataTable(sSQLCommand, true, true);
            if (tblOpenMarket == null || tblOpenMarket.Rows.Count == 0)
            {
                return;
            }

            // Candidates: the product itself if it is synced and, with BoxManage2, the synced
            // parents that list it as a component.
            sSQLCommand = "SELECT z.pcode";
            sSQLCommand += " FROM (";

            sSQLCommand += " SELECT a.code as pcode";
            sSQLCommand += " FROM product_m AS a";
            sSQLCommand += " INNER JOIN om_prod_sync AS om ON a.code = om.pcode";
            sSQLCommand = sSQLCommand + " WHERE a.CODE =" + _iPcode.ToString();

            if (GVar.ConfigDB.AddonBoxManage2)
            {
                sSQLCommand += " UNION ALL";
                sSQLCommand += " SELECT boru.pcode";
                sSQLCommand += " FROM product_m AS a";
                sSQLCommand += " INNER JOIN product_set AS s ON a.code = s.child_pcode";
                sSQLCommand += " INNER JOIN om_prod_sync AS boru ON s.parent_pcode = boru.pcode";
                sSQLCommand = sSQLCommand + " WHERE a.CODE =" + _iPcode.ToString();

                sSQLCommand += " UNION ALL";
                sSQLCommand += " SELECT box.pcode";
                sSQLCommand += " FROM product_m AS a";
                sSQLCommand += " INNER JOIN product_set AS s ON a.code = s.child_pcode";
                sSQLCommand += " INNER JOIN om_prod_sync AS box ON s.parent_pcode = box.pcode";
                sSQLCommand = sSQLCommand + " WHERE a.CODE =" + _iPcode.ToString();
            }

            sSQLCommand += " ) AS z";
            // GROUP BY keeps each candidate pcode once.
            sSQLCommand += " GROUP BY z.pcode";

            DataTable tblPcode = _db.GetDataTable(sSQLCommand, true, true);
            if (tblPcode == null || tblPcode.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow r in tblPcode.Rows)
            {
                bool chkSetReal = false; // 세트 상품 true/false
                int iPcode = GMod.ConvertToInt(r["pcode"]);
                // fQty is reset for each candidate.
                fQty = 0;

                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    chkSetReal = ProductTable.GetSetYn(iPcode, _db) == 2; // set_yn 2: the box product, stocked as a set of its own (box management)
                }

                if (chkSetReal)
                {
                    sSQLCommand = "SELECT a.child_pcode, a.child_qty ";
                    sSQLCommand += " FROM product_set AS a ";
                    sSQLCommand += " INNER JOIN product_m AS p ON a.parent_pcode = p.code AND p.set_yn = 2";
                    sSQLCommand = sSQLCommand + " WHERE a.parent_pcode = " + iPcode.ToString();

                    DataTable tblChild = _db.GetDataTable(sSQLCommand, true, true);
                    if (tblChild == null || tblChild.Rows.Count == 0)
                    {
                        continue;
                    }
                    double dChildQty = GMod.ConvertToDouble(tblChild.Rows[0]["child_qty"]);
                    if (dChildQty <= 0)
                    {
                        continue;
                    }

                    // A set's quantity is the number of whole sets its first component can make
                    // from the first-warehouse stock. Example: 10 units at 4 per set gives 2.
                    sSQLCommand = "SELECT a.qty FROM stock_current AS a";
                    sSQLCommand += " WHERE";
                    sSQLCommand = sSQLCommand + " a.pcode = " + GMod.ConvertToInt(tblChild.Rows[0]["child_pcode"]).ToString();
                    sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
                    sSQLCommand += " ORDER BY a.scode";
                    tblProdqty = _db.GetDataTable(sSQLCommand, true, true);

                    if (tblProdqty == null || tblProdqty.Rows.Count == 0)
                    {
                        continue;
                    }

                    double dFreeQty = GMod.ConvertToDouble(tblProdqty.Rows[0]["qty"]);

                    if (dFreeQty < 0)
                    {
                        dFreeQty = 0;
                    }

                    fQty = Math.Floor(dFreeQty / dChildQty);
                }
                else
                {
                    if (GVar.ConfigDB.AddonChltmdans)
                    {
                        // Torrovik adds product_m.user_define9 to the stock. This is read for
                        // _iPcode, not for the loop's iPcode.
                        sSQLCommand = "SELECT (a.qty + IFNULL(p.user_define9, 0)) as qty ";
                        sSQLCommand += " FROM stock_current AS a";
                        sSQLCommand += " INNER JOIN product_m AS p";
                        sSQLCommand += " ON a.pcode = p.code ";
                        sSQLCommand += " WHERE";
                        sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
                        sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
                        sSQLCommand += " ORDER BY a.scode";
                    }
                    else
                    {
                        sSQLCommand = "SELECT a.qty FROM stock_current AS a";
                        sSQLCommand += " WHERE";
                        sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
                        sSQLCommand = sSQLCommand + " AND a.ocode = " + _OCode.ToString();
                        sSQLCommand += " ORDER BY a.scode";
                    }

                    tblProdqty = _db.GetDataTable(sSQLCommand, true, true);

                    if (tblProdqty == null || tblProdqty.Rows.Count == 0)
                    {
                        continue;
                    }
                    fQty = (Double)tblProdqty.Rows[0]["qty"];
                }

                if (fQty < 0)
                {
                    fQty = 0;
                }

                for (int i = 0; i < tblOpenMarket.Rows.Count; i++)
                {
                    DataRow omRow = tblOpenMarket.Rows[i];
                    sOmcode = omRow["omcode"].ToString();
                    iOmkey = GMod.ConvertToInt(omRow["code"]);

                    // Key 0 means ConvertToInt could not read a key, so that row is skipped.
                    if (iOmkey == 0)
                    {
                        continue;
                    }

                    // Each market key must have its own om_prod_sync mapping for this candidate.
                    if (_db.GetRowCount("om_prod_sync", "om_key = " + iOmkey.ToString() + " AND pcode = " + iPcode.ToString(), true) == 0)
                    {
                        continue;
                    }

                    if (sOmcode != null)
                    {
                        // omcode chooses the market API; unknown codes are skipped.
                        switch (sOmcode)
                        {
                            case MCode_OpenMarket.StoreCode:
                                ModNaverMarketApi.Instance.NaverProdUpdate(_db, iOmkey, iPcode.ToString(), fQty);
                                break;
                            case MCode_OpenMarket.ElevenCode:
                                Mod11STMarketApi.Instance.UpdateProdQty(_db, iOmkey, iPcode.ToString(), fQty);
                                break;
                            case MCode_OpenMarket.CoupangWINGCode:
                                double fQty2 = fQty;

                                if (fQty2 < 0)
                                {
                                    fQty2 = 0;
                                }

                                ModCoupangWingMarketApi.Instance.UpdateProdQty(_db, true, iOmkey, iPcode.ToString(), fQty2 );
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Office 1's total stock for the product. Any failure returns 0.
        /// </summary>
        public static double GetBrinelixProdQty(int _iPcode)
        {
            string sSQLCommand = string.Empty;

            double fQty = 0;

            try
            {
                sSQLCommand = "SELECT IFNULL(SUM(a.qty),0) AS qty";
                sSQLCommand += " FROM stock_current AS a";
                sSQLCommand += " WHERE";
                sSQLCommand = sSQLCommand + " a.pcode = " + _iPcode.ToString();
                sSQLCommand += " AND a.ocode = 1";

                fQty = double.Parse(GVar.Db.ExecuteScalar(sSQLCommand, true));
            }
            catch
            {
                return fQty;
            }

            return fQty;
        }

        /// <summary>
        /// Same layer walk as NewGetCost. It also builds two more descriptions: _sPriceDesc_m1
        /// lists only purchase layers (part 1), and _sPriceDesc_m2 lists all other layers, with won
        /// and unit suffixes.
        /// </summary>
        public static double NewGetCost_Allalor(int _pcode, int _scode, int _ocode, double _fTotQnt, double _fBuyPrice, ref string _sPriceDesc, ref string _sPriceDesc_m1, ref string _sPriceDesc_m2, string sDate, DataRow[] rows, bool chkNoBuyVat)
        {
            double fTotQnt = 0;

            fTotQnt = _fTotQnt; // 재고의 잔량, 잔량을 각종원가로 계산하여 재고금액을 가져옴

            double fConvQty = 0; //임실행으로 계산된 수량
            double fCost = 0;
            double fTotCost = 0;
            string sSlipName = string.Empty;

            CostColumn();

            string sSQLCommand = string.Empty;

            if (rows.Length == 0)
            {
                sSQLCommand = "";

                sSQLCommand += " SELECT s.data_created AS dealdate,  s.nidx, s.qty, s.price ";
                sSQLCommand += " FROM stock_begin AS s ";
                sSQLCommand = sSQLCommand + " WHERE s.yyyymm = " + int.Parse(Options.GetLastBeginMonth(GVar.Db, DateTime.Parse(sDate)).Replace("-", "").Substring(0, 6)).ToString();
                sSQLCommand += " AND s.qty > 0 ";
                sSQLCommand = sSQLCommand + " AND s.pcode = " + _pcode.ToString();
                sSQLCommand = sSQLCommand + " AND s.scode = " + _scode.ToString();
                sSQLCommand = sSQLCommand + " AND s.ocode = " + _ocode.ToString();

                DataTable tblSlip2 = GVar.Db.GetDataTable(sSQLCommand, true);

                if (tblSlip2.Rows.Count > 0)
                {
                    foreach (DataRow r in tblSlip2.Rows)
                    {
                        if (fTotQnt <= Double.Parse(r["qty"].ToString()))
                        {
                            fConvQty = fTotQnt;
                        }
                        else
                        {
                            fConvQty = Double.Parse(r["qty"].ToString());
                        }
                        fCost = Double.Parse(r["price"].ToString());
                        fTotCost += fConvQty * fCost;
                        fTotQnt = fTotQnt - fConvQty;

                        _sPriceDesc = _sPriceDesc + Properties.Resources.Str01342
                            + string.Format(" {0:#,##0.#####}",
                            Double.Parse(r["price"].ToString()))
                            + " * " + fConvQty.ToString() + Environment.NewLine;

                        // Opening-balance fallback rows go to _sPriceDesc_m2, with price and count
                        // units.
                        _sPriceDesc_m2 = _sPriceDesc_m2 + Properties.Resources.Str01342
                            + string.Format(" {0:#,##0.#####}",
                            Double.Parse(r["price"].ToString()))
                            + "(원) * " + fConvQty.ToString() + "(개)" + Environment.NewLine;

                        if (fTotQnt <= 0)
                        {
                            return fTotCost;
                        }
                    }
                }

                return fTotCost;
            }

            foreach (DataRow r in rows)
            {
                if (fTotQnt <= Double.Parse(r["qty"].ToString()))
                {
                    fConvQty = fTotQnt;
                }
                else
                {
                    fConvQty = Double.Parse(r["qty"].ToString());
                }
                if (int.Parse(r[0].ToString()) == 5)
                {
                    fCost = Math.Abs(Double.Parse(r["price2"].ToString())) / Double.Parse(r["qty"].ToString());
                    fTotCost += fConvQty * fCost;
                }
                else
                {
                    fCost = Double.Parse(r["price"].ToString());
                    fTotCost += fConvQty * fCost;
                }
                fTotQnt = fTotQnt - fConvQty;
                switch (int.Parse(r[0].ToString()))
                {
                    case 0: sSlipName = Properties.Resources.Str01342; break;
                    case 1: sSlipName = Properties.Resources.Str01035; break;
                    case 2: sSlipName = Properties.Resources.Str03931; break;
                    case 3: sSlipName = Properties.Resources.Str03932; break;
                    case 4: sSlipName = Properties.Resources.Str03934; break;
                    case 5: sSlipName = Properties.Resources.Str03930; break;
                    case 6: sSlipName = Properties.Resources.Str03933; break;
                    default: sSlipName = " [" + r[0].ToString() + "]"; break;

                }

                if (int.Parse(r[0].ToString()) == 5)
                {
                    _sPriceDesc = _sPriceDesc + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                        + " " + sSlipName + " "
                        + string.Format("{0:#,##0.#####}", fCost)
                        + " * " + fConvQty.ToString() + " ";
                }
                else
                {
                    _sPriceDesc = _sPriceDesc + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                        + " " + sSlipName + " "
                        + string.Format("{0:#,##0.#####}",
                        Double.Parse(r["price"].ToString()))
                        + " * " + fConvQty.ToString() + " ";
                }

                // Purchase layers go to _sPriceDesc_m1; returns and all other parts go to
                // _sPriceDesc_m2.
                if (int.Parse(r[0].ToString()) == 1)
                {
                    _sPriceDesc_m1 = _sPriceDesc_m1 + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                        + " " + sSlipName + " "
                        + string.Format("{0:#,##0.#####}",
                        Double.Parse(r["price"].ToString()))
                        + "(원) * " + fConvQty.ToString() + "(개) ";
                }
                else if (int.Parse(r[0].ToString()) == 5)
                {
                    _sPriceDesc_m2 = _sPriceDesc_m2 + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                        + " " + sSlipName + " "
                        + string.Format("{0:#,##0.#####}", fCost)
                        + "(원) * " + fConvQty.ToString() + "(개) ";
                }
                else
                {
                    _sPriceDesc_m2 = _sPriceDesc_m2 + DateTime.Parse(r["dealdate"].ToString()).ToString("yyyy-MM-dd")
                        + " " + sSlipName + " "
                        + string.Format("{0:#,##0.#####}",
                        Double.Parse(r["price"].ToString()))
                        + "(원) * " + fConvQty.ToString() + "(개) ";
                }

                if (fTotQnt <= 0)
                {
                    return fTotCost;
                }

            }

            return fTotCost;
        }
        /// <summary>
        /// Sends a PlayAuto 2.0 stock sync. It runs only when no other PlayAuto solution is
        /// configured and stock sync is switched on. Every failure from the sync call is swallowed.
        /// </summary>
        public static void UpdatePlayAuto20ProdQty(Database _db, int _OCode, int _iPcode, double _dQty, int _parentPcode = -1)
        {
            if (GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") != "0")
            {
                return;
            }

            // The sync switch defaults to off.
            if (GVar.ConfigDB.GetValue("플레이오토20_재고연동", false.ToString()) == false.ToString())
            {
                return;
            }

            string sSQLCommand = string.Empty;
            int iPtKey = -1;

            DataTable tblPa20 = null;

            sSQLCommand = "SELECT a.code FROM playauto20_key AS a";
            sSQLCommand += " WHERE";
            sSQLCommand = sSQLCommand + " a.ocode = " + _OCode.ToString();

            tblPa20 = _db.GetDataTable(sSQLCommand, true, true);

            if (tblPa20 == null)
            {
                return;
            }

            if (tblPa20.Rows.Count > 0)
            {
                sSQLCommand = "SELECT z.pcode";
                sSQLCommand += " FROM (";
                sSQLCommand += " SELECT a.code as pcode";
                sSQLCommand += " FROM product_m AS a";
                // The base branch has no mapping check, so the product's own code is returned
                // whenever it exists in product_m.
                sSQLCommand = sSQLCommand + " WHERE a.CODE =" + _iPcode.ToString();

                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    sSQLCommand += " UNION ALL";
                    sSQLCommand += " SELECT boru.pcode";
                    sSQLCommand += " FROM product_m AS a";
                    // boru and box codes count only when they are mapped in playauto20_prod.
                    sSQLCommand += " INNER JOIN playauto20_prod AS boru ON a.boru_code = boru.pcode";
                    sSQLCommand = sSQLCommand + " WHERE a.CODE =" + _iPcode.ToString();

                    sSQLCommand += " UNION ALL";
                    sSQLCommand += " SELECT box.pcode";
                    sSQLCommand += " FROM product_m AS a";
                    sSQLCommand += " INNER JOIN playauto20_prod AS box ON a.box_code = box.pcode";
                    sSQLCommand = sSQLCommand + " WHERE a.CODE =" + _iPcode.ToString();
                }

                sSQLCommand += " ) AS z";
                sSQLCommand += " GROUP BY z.pcode";

                // The UNION returns one row per distinct pcode, but ExecuteScalar takes only the
                // first. The base product's own row comes first, so box or boru codes are not used
                // here when the base product is found.
                _iPcode = GMod.ConvertToInt(_db.ExecuteScalar(sSQLCommand));

                if (_parentPcode == -1)
                {
                    _parentPcode = _iPcode;
                }

                bool chkSetReal = false; // 세트 상품 true/false
                // Only the first key's code is used, even inside the per-row loop below.
                iPtKey = GMod.ConvertToInt(tblPa20.Rows[0]["code"]);

                if (GVar.ConfigDB.AddonBoxManage2)
                {
                    chkSetReal = ProductTable.GetSetYn(_parentPcode, _db) == 2; // set_yn 2: the box product, stocked as a set of its own (box management)
                }

                if (chkSetReal)
                {
                    try
                    {
                        // Real sets are synced once with the parent code, without the mapping
                        // check.
                        ModPlayAuto20.Instance.PlayAutoStockSync(_db, iPtKey.ToString(), _iPcode.ToString(), _parentPcode);
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    for (int i = 0; i < tblPa20.Rows.Count; i++)
                    {
                        DataRow r = tblPa20.Rows[i];

                        if (_db.GetRowCount("playauto20_prod", "pt_kcode = " + iPtKey.ToString() + " AND pcode = " + _iPcode.ToString(), true) == 0)
                        {
                            continue;
                        }

                        try
                        {
                            // This sync passes GVar.Db rather than _db.
                            ModPlayAuto20.Instance.PlayAutoStockSync(GVar.Db, iPtKey.ToString(), _iPcode.ToString());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Current stock summed per product and office from stock_current. Without _SCode, all
        /// warehouses are summed.
        /// </summary>
        public static DataTable GetCurrentStock(Database _db, int _OCode, int _SCode = -1, int _PCode = -1, string _multiPCode = "", int _RCode = -1, int _RCCode = -1)
        {
            DataTable tblStockCurrent = new DataTable();
            string stockCurrentSQL = string.Empty;
            string stockWhereSQL = string.Empty;

            // "1 = 1" lets every later condition start with AND.
            stockWhereSQL = " WHERE 1 = 1";
            // The office filter always applies; stock sharing is not considered here.
            stockWhereSQL = stockWhereSQL + " AND m.ocode = " + _OCode.ToString();

            if (_SCode != -1)
            {
                stockWhereSQL = stockWhereSQL + " AND m.scode = " + _SCode.ToString();
            }

            if (GVar.ConfigDB.AddonWms)
            {
                if (_RCode != -1)
                {
                    stockWhereSQL = stockWhereSQL + " AND m.rcode = " + _RCode.ToString();
                }
                if (_RCCode != -1)
                {
                    stockWhereSQL = stockWhereSQL + " AND m.rccode = " + _RCCode.ToString();
                }
            }

            if (_PCode <= 0)
            {
                if (_multiPCode != string.Empty)
                {
                    stockWhereSQL += string.Format(" AND m.pcode  {0}", _multiPCode);
                }
                else
                {
                    stockWhereSQL += " AND m.pcode > 0";
                }
            }
            else
            {
                stockWhereSQL = stockWhereSQL + " AND m.pcode = " + _PCode.ToString();
            }

            stockCurrentSQL = "SELECT m.pcode, m.ocode, SUM(m.qty) AS qty FROM stock_current AS m";
            stockCurrentSQL += stockWhereSQL;
            // One row per product and office.
            stockCurrentSQL += " GROUP BY m.pcode, m.ocode";
            stockCurrentSQL += " ORDER BY m.pcode";

            try
            {
                tblStockCurrent = _db.GetDataTable(stockCurrentSQL, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }

            return tblStockCurrent;
        }

        /// <summary>
        /// Writes a Melsavia stock log row for today. _godoKey is inserted unquoted and must be
        /// numeric. An empty key gives invalid SQL, and the silent execute then records nothing.
        /// </summary>
        private static void InsertStockLog(string _godoKey, int _pcode, int _inputtype, string _msg)
        {
            string sSQLCommand = "";

            sSQLCommand = "INSERT INTO melsavia_stock_log (g5_kcode, dealdate, pcode, inputtype, remarks, prog_type)";
            sSQLCommand += " VALUES (";
            sSQLCommand = sSQLCommand + " " + _godoKey;
            // dealdate is today's date, formatted by the database.
            sSQLCommand += ", DATE_FORMAT(NOW(), '%Y-%m-%d')";
            sSQLCommand = sSQLCommand + ", " + _pcode.ToString();
            sSQLCommand = sSQLCommand + ", " + _inputtype.ToString();
            sSQLCommand = sSQLCommand + ", '" + _msg + "'";
            // prog_type is always 1 for these rows.
            sSQLCommand += ", 1";
            sSQLCommand += " )";

            GVar.Db.ExecuteNonQuerySilent(sSQLCommand);
        }

        /// <summary>
        /// 박스팩 수량정보 전송
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="_iPcode"></param>
        /// <returns></returns>
        public static bool UpdateBoxPackShopProdQty(Database _db, int _iPcode)
        {
            // Product code 1 is never sent.
            if (_iPcode == 1)
            {
                return false;
            }

            DataTable dtResult = null;
            string sSQLCommand = string.Empty;
            sSQLCommand = "SELECT";
            sSQLCommand += " p.code1, b.qty";
            sSQLCommand += " FROM product_m AS p";
            sSQLCommand += " INNER JOIN(";
            sSQLCommand += " SELECT a.pcode, SUM(a.qty) AS qty";
            sSQLCommand += " FROM stock_current AS a";
            sSQLCommand += " WHERE";
            // Only office 1, warehouses 1 and 2, are summed and sent under the product's code1.
            sSQLCommand += " a.ocode = 1";
            sSQLCommand += " AND a.scode IN (1, 2)";
            sSQLCommand = sSQLCommand + " AND a.pcode = " + _iPcode.ToString();
            // The inner join returns no row when those warehouses hold no stock rows, and then
            // nothing is sent.
            sSQLCommand += " GROUP BY a.pcode) AS b ON p.code = b.pcode";

            dtResult = _db.GetDataTable(sSQLCommand, true, true);

            if (dtResult == null)
            {
                return false;
            }
            if (dtResult.Rows.Count == 0)
            {
                return false;
            }
            
            // The shop call's result becomes this method's result.
            return CallaVel.BaseClasses.ModBoxPack.UpdateShopJego(dtResult.Rows[0]["code1"].ToString(), double.Parse(dtResult.Rows[0]["qty"].ToString()));
        }

        /// <summary>
        /// Set by CostColumn and read by ReturnPrice.
        /// </summary>
        private static string sCostAmtColumnName = string.Empty;
    }
}
