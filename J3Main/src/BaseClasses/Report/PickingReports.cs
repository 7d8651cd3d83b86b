// 피킹리스트 인쇄. Written from their callers, which hand them the slip keys (and the office, storehouse, load-place range,
// search terms): the lines are read from the slips as the callers' screens list them.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// Builds the data behind the picking-list reports. Each report constructor writes or picks a
    /// SQL query, binds its values as parameters, and hands the resulting table, a title and a
    /// subtitle to ReportLayout.Build, which lays out one bound cell per column. PickingQuery holds
    /// the shared pieces. InList turns the caller's comma-separated slip keys into numbered
    /// parameters. Get runs a query and never hands back null. SaleLines adds the joins and the
    /// optional load-place range that the two sale-based reports share; those reports differ only
    /// in their select list and their GROUP BY/ORDER BY tail. The order-based reports query
    /// sale_ord_m and sale_ord_d directly, by picking number or by order key.
    /// </summary>
    internal static class PickingQuery
    {
        /// <summary>쉼표로 구분된 번호 목록을 IN (@k0, @k1, ...)과 그 파라미터로</summary>
        public static string InList(string _keys, List<DbParameter> _params)
        {
            // The list both names the placeholders and counts them, so each kept key takes the
            // next index: keys "12, ,30" give @k0 and @k1, and two parameters are added to
            // _params.
            List<string> names = new List<string>();
            foreach (string key in (_keys ?? string.Empty).Split(','))
            {
                // Blank entries are skipped without using up an index. They come from null or
                // empty input, doubled commas or a trailing comma.
                if (key.Trim() == string.Empty) continue;
                names.Add("@k" + names.Count);
                _params.Add(GVar.Db.CreateDbParameter(names[names.Count - 1], GMod.ConvertToInt(key.Trim())));
            }
            // With no usable key the clause becomes IN (NULL). That matches no row, so the report
            // comes out empty while the statement stays well formed.
            return names.Count == 0 ? "(NULL)" : "(" + string.Join(", ", names) + ")";
        }

        public static DataTable Get(string _sql, List<DbParameter> _params)
        {
            // A null result is replaced by an empty table, so ReportLayout.Build can read Columns
            // without a null check; it then finds no columns at all.
            return GVar.Db.GetDataTable(_sql, _params.ToArray()) ?? new DataTable();
        }

        /// <summary>매출 전표(sale_m.midx 목록)의 품목, 사업장의 적재위치가 _sLoadS~_sLoadE 안인 것 (범위가 비면 모두)</summary>
        public static DataTable SaleLines(string _sIdxs, string _sLoadS, string _sLoadE, string _sOcode, string _select, string _groupOrder)
        {
            List<DbParameter> prms = new List<DbParameter>();
            // _select and _groupOrder are pasted in as SQL text, while the keys, office and range
            // go in as parameters. The subquery keeps one load place per product (the smallest)
            // for the office, so each sale line joins at most one row and its quantity is not
            // counted twice.
            string sql = "SELECT " + _select + " FROM sale_m AS s INNER JOIN sale_d AS d ON s.midx = d.midx"
                + " INNER JOIN customers AS c ON c.code = s.ccode LEFT JOIN employees AS e ON c.charge_code = e.code"
                + " INNER JOIN product_m AS p ON d.pcode = p.code"
                + " LEFT JOIN (SELECT pcode, MIN(loadplace) AS loadplace FROM product_loadplace WHERE ocode = @ocode GROUP BY pcode) AS pl ON pl.pcode = d.pcode"
                + " WHERE s.midx IN " + InList(_sIdxs, prms);
            prms.Add(GVar.Db.CreateDbParameter("@ocode", GMod.ConvertToInt(_sOcode)));
            if (!string.IsNullOrEmpty(_sLoadS) || !string.IsNullOrEmpty(_sLoadE))
            {
                // Through IFNULL, a product with no load place in this office is compared as an
                // empty string instead of being dropped by a NULL comparison.
                sql += " AND IFNULL(pl.loadplace, '') BETWEEN @loads AND @loade";
                prms.Add(GVar.Db.CreateDbParameter("@loads", _sLoadS ?? string.Empty));
                prms.Add(GVar.Db.CreateDbParameter("@loade", _sLoadE ?? string.Empty));
            }
            // _groupOrder goes after the WHERE clause, so it must start with GROUP BY or ORDER BY,
            // as both callers do.
            return Get(sql + " " + _groupOrder, prms);
        }
    }

    /// <summary>담당자별 피킹리스트 (GarmelinSalePinkingManageUC): 담당자, 거래처, 적재위치 순의 품목 수량</summary>
    public class GarmelinSaleEmpReport : XtraReport
    {
        /// <summary>
        /// Groups by person in charge, customer, load place and product. One customer's quantity of
        /// a product spread over several slips therefore prints as one summed line.
        /// </summary>
        public GarmelinSaleEmpReport(string _sIdxs, string _sLoadS, string _sLoadE, string _sOcode, string _sTerm)
        {
            ReportLayout.Build(this, "피킹리스트", _sTerm, PickingQuery.SaleLines(_sIdxs, _sLoadS, _sLoadE, _sOcode,
                "e.name AS charge_name, c.comp_name, pl.loadplace, p.name AS pname, p.norm AS pnorm, SUM(d.qty) AS qty",
                "GROUP BY e.name, c.comp_name, pl.loadplace, d.pcode ORDER BY e.name, c.comp_name, pl.loadplace, p.name"));
        }
    }

    /// <summary>상품별 피킹리스트 (GarmelinSalePinkingManageUC): 적재위치 순의 품목 합계 수량</summary>
    public class GarmelinSaleProdReport : XtraReport
    {
        /// <summary>
        /// Leaves person and customer out of the grouping, so each product's quantity is summed
        /// over all the given slips for each load place.
        /// </summary>
        public GarmelinSaleProdReport(string _sIdxs, string _sLoadS, string _sLoadE, string _sOcode, string _sTerm)
        {
            ReportLayout.Build(this, "피킹리스트", _sTerm, PickingQuery.SaleLines(_sIdxs, _sLoadS, _sLoadE, _sOcode,
                "pl.loadplace, p.name AS pname, p.norm AS pnorm, SUM(d.qty) AS qty",
                "GROUP BY pl.loadplace, d.pcode ORDER BY pl.loadplace, p.name"));
        }
    }

    /// <summary>
    /// 피킹리스트 (AllalorOrderPinkingManageUC): 한 피킹번호(sale_ord_d.picking_num)의 주문 품목과 바코드;
    /// _bKeepQty면 그 창고의 현재고도 찍는다.
    /// </summary>
    public class AllalorOrderPinkingBacode_Kr : XtraReport
    {
        public AllalorOrderPinkingBacode_Kr(string _sPickingNum, int _iOcode, int _iScode, bool _bKeepQty)
        {
            string sql = "SELECT c.comp_name, p.code1 AS pcode1, p.pce_bcode1, p.name AS pname, p.norm AS pnorm, d.qty"
                + (_bKeepQty ? ", IFNULL(sc.qty, 0) AS jqty" : string.Empty)
                + " FROM sale_ord_m AS m INNER JOIN sale_ord_d AS d ON m.midx = d.midx INNER JOIN customers AS c ON m.ccode = c.code"
                + " INNER JOIN product_m AS p ON d.pcode = p.code"
                + " LEFT JOIN (SELECT pcode, SUM(qty) AS qty FROM stock_current WHERE ocode = @ocode AND scode = @scode GROUP BY pcode) AS sc ON sc.pcode = p.code"
                + " WHERE d.picking_num = @picking_num ORDER BY d.midx, d.seq";
            List<DbParameter> prms = new List<DbParameter> { GVar.Db.CreateDbParameter("@ocode", _iOcode), GVar.Db.CreateDbParameter("@scode", _iScode), GVar.Db.CreateDbParameter("@picking_num", _sPickingNum) };
            // The picking number doubles as the subtitle, and the query returns every order line
            // carrying it across all orders, in order and line sequence.
            ReportLayout.Build(this, "피킹리스트", _sPickingNum, PickingQuery.Get(sql, prms));
        }
    }

    /// <summary>피킹리스트 (AllalorOrderPickingConFirmManageUC): 한 주문(sale_ord_m.midx)의 품목</summary>
    public class AllalorOrderPackingPrint_Kr : XtraReport
    {
        public AllalorOrderPackingPrint_Kr(string _sMidx)
        {
            string sql = "SELECT c.comp_name, p.code1 AS pcode1, p.pce_bcode1, p.name AS pname, p.norm AS pnorm, d.qty"
                + " FROM sale_ord_m AS m INNER JOIN sale_ord_d AS d ON m.midx = d.midx INNER JOIN customers AS c ON m.ccode = c.code"
                + " INNER JOIN product_m AS p ON d.pcode = p.code WHERE m.midx = @midx ORDER BY d.seq";
            // _sMidx is converted to an integer for the parameter but printed as given in the
            // subtitle.
            ReportLayout.Build(this, "피킹리스트", _sMidx, PickingQuery.Get(sql, new List<DbParameter> { GVar.Db.CreateDbParameter("@midx", GMod.ConvertToInt(_sMidx)) }));
        }
    }
}
