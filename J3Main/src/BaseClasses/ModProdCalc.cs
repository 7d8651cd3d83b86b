using System;
using System.Data;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 선입선출 재고 계층 조회. Written from its callers (make/move slips' buy price, the year-end opening stock
    /// carry-over): the receipt layers of a product still in stock before a date, after first-in-first-out
    /// against the earlier issues — the same pass ModProdCalcMutilThread makes for the opening stock.
    /// </summary>
    public static class ModProdCalc
    {
        /// <summary>
        /// _dtDate 전날까지의 남은 입고 계층 (pcode, ocode, scode, qty, price, dealdate, part, midx, seq; 선입선출 순서).
        /// _iNidx: 부르는 전표 번호 (호출부가 넘김). _bDealdateYn: 입고를 출고처럼 기준일 전날까지로 자른다 (ModProdCalcMutilThread의 같은 이름 설정).
        /// </summary>
        public static DataTable GetProdCalc_FiFo(DateTime _dtDate, int _iOcode, string _sPcode, int _iNidx = 0, bool _bDealdateYn = false)
        {
            ModProdCalcMutilThread calc = new ModProdCalcMutilThread(_sPcode, _dtDate, _dtDate.AddDays(-1), false, 3, null, "", false, _bDealdateYn);
            return calc.GetFiFoLayers(_iOcode);
        }
    }

    public partial class ModProdCalcMutilThread
    {
        /// <summary>
        /// 한 사업장의 시작일 전날까지 남은 입고 계층 (Transfer_Stock_Det와 같은 계산); 계산하지 못하면 빈 표.
        /// </summary>
        internal DataTable GetFiFoLayers(int _iOcode)
        {
            DataTable result = new DataTable();
            string _sCodes;
            if (TryNormalizeCodeList(m_sPcode, out _sCodes) == false)
                return result;
            m_sPcode = _sCodes;
            // 부르는 화면의 연결: 이월의 한 줄씩 경로(Transfer_Stock_Each)는 <등록ID>_cal 계정이 열리지 않을 때 쓰이므로,
            // 계산 스레드의 연결(DB_Open, 같은 계정)은 그때 열리지 않는다.
            m_db = GVar.Db;
            string _sDateBefore = GMod.AddDay(m_dtStartDate, -1, "yyyy-MM-dd");
            string _sLastMon = CallaVel.DbObject.Options.GetLastBeginMonth(m_db, m_dtStartDate);
            string _sYyyymm = _sLastMon != "0000-00" ? _sLastMon.Replace("-", "") : "0";
            _sLastMon = _sLastMon != "0000-00" ? _sLastMon + "-01" : "0000-00-00";

            DataTable _dtInTable = GetInDataTable(_sLastMon, _sDateBefore, _sYyyymm, _iOcode);
            if (_dtInTable == null)
                return result;
            DataTable _dtOutBeforeTable = GetOutBeforeDataTable(_sLastMon, _sDateBefore, _sYyyymm, _iOcode);
            if (_dtOutBeforeTable != null)
            {
                foreach (DataRow dRow_Assigned in _dtOutBeforeTable.Rows)
                {
                    double _dMisuQty = double.Parse(dRow_Assigned["sumqnt"].ToString());
                    DataRow[] NRow3 = _dtInTable.Select("pcode = " + dRow_Assigned["pcode"] + " and scode = " + dRow_Assigned["scode"] + " and qty > 0", "pcode, scode, dealdate, part, midx, seq");
                    for (int j = 0; j < NRow3.Length && _dMisuQty > 0; j++)
                    {
                        double _dInQty = Math.Min(double.Parse(NRow3[j]["qty"].ToString()), _dMisuQty);
                        NRow3[j]["qty"] = (double)NRow3[j]["qty"] - _dInQty;
                        _dMisuQty -= _dInQty;
                    }
                }
            }

            result = _dtInTable.Clone();
            result.Columns.Add("ocode", typeof(int));
            foreach (DataRow row in _dtInTable.Select("qty > 0", "pcode, scode, dealdate, part, midx, seq"))
            {
                result.ImportRow(row);
                result.Rows[result.Rows.Count - 1]["ocode"] = _iOcode == -1 ? GVar.LoginUser.OfficeCode : _iOcode;
            }
            result.AcceptChanges();
            return result;
        }
    }
}
