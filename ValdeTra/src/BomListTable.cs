/*
 * Maps each BomMode to its own bill-of-materials table and rolls up cost through that structure.
 * The constructor picks "bomlist" or "bomlist_yeo" by the mode's integer value and keys rows on
 * bomtype, pcode and pscode. The cost methods start from a parent pcode and find its child rows
 * (pscode, qty) for one bomtype and seq. They recurse into each child and price any item with no
 * children at its buyprice for ocode 1 through ProductTable.GetPrice. GetCost queries the bomlist
 * table for every level, while GetCost_NEW searches a DataTable the caller has already loaded.
 */
using System;
using System.Data;
using MjLib;
using MjLib.DB;
using System.Windows.Forms;

namespace ValdeTra
{
    class BomListTable : TableBase
    {
        private readonly string TABLE_NAME;
        private const string CODE_FIELD1 = "bomtype";
        private const string CODE_FIELD2 = "pcode";
        private const string CODE_FIELD3 = "pscode";
        /// <summary>
        /// Indexed by the BomMode cast to int, so only modes whose value is 0 or 1 can be used; any
        /// other value throws IndexOutOfRangeException in the constructor.
        /// </summary>
        private static string[] TABLE_NAMES = { "bomlist", "bomlist_yeo" };

        private BomMode m_BomMode; // BOM 모드
        
        #region Constructor
        public BomListTable(Database _db, BomMode _BomMode)
            : base(_db, TABLE_NAMES[(int)_BomMode], CODE_FIELD1, true, CODE_FIELD2, true, CODE_FIELD3, true)
        {
            m_BomMode = _BomMode;
            TABLE_NAME = TABLE_NAMES[(int)m_BomMode];
        }
        #endregion

        /// <summary>
        /// These three overrides return true without running any SQL, so saving through this class
        /// reports success but leaves the BOM table unchanged.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        { return true; }
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        { return true; }
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        { return true; }

        #region 하위레벨 전체원가 반환(미사용) - 전 int end key type
        /// <summary>
        /// Recursive roll-up: a parent's cost is the sum of each child's cost times that child's
        /// qty, and only leaf items contribute a price. Example: A holds B with qty 2 and C with
        /// qty 3, B and C have no children, and their buyprices are 10 and 5, so the result is 2*10
        /// + 3*5 = 35. A's own price is never added. A null result from GetDataTable yields 0.
        /// </summary>
        public static Double GetCost(string _sPcode, Int32 _iType, Int32 _iThisLevel = 1, Int32 _iSeq = 0)
        {
            Double lastLevelCost = 0;

            string query = string.Empty;
            DataTable Tmp_dt = null;

            query = "SELECT a.pscode, a.qty FROM bomlist AS a";
            query += " WHERE";
            query = query + " a.bomtype = " + _iType.ToString();
            query = query + " AND a.pcode = " + _sPcode;
            query = query + " AND a.seq = " + _iSeq.ToString();
            Tmp_dt = GVar.Db.GetDataTable(query, true, true);

            if (Tmp_dt == null)
                return lastLevelCost; // 오류
            else
            {
                // No child rows means this pcode is a leaf; int.Parse throws if the pcode text is
                // not a whole number.
                if (Tmp_dt.Rows.Count == 0)// 자료가 없는 최하위 레벨
                    lastLevelCost = ProductTable.GetPrice(GVar.Db, int.Parse(_sPcode), 1, 0/*buyprice*/);
                else
                {
                    Double rtnCost = 0;
                    for (int i = 0; i < Tmp_dt.Rows.Count; i++)
                    {
                        DataRow dr = Tmp_dt.Rows[i];
                        rtnCost = GetCost(dr[CODE_FIELD3].ToString(), _iType, _iThisLevel + 1, _iSeq) * double.Parse(dr["qty"].ToString());
                        lastLevelCost += rtnCost;
                    }
                }
            }

            return lastLevelCost; // BOM 최하위 아이템은 수량을 곱하지 마세요 
        }
        #endregion

        #region 하위레벨 전체원가 반환 - 새로운 DataTable 사용, 성능향상  - 전 int end key type
        /// <summary>
        /// Applies the same roll-up as GetCost but filters _dtBom in memory, so each level costs a
        /// DataTable.Select instead of a database round trip; only the leaf prices still come from
        /// the database. _dtBom must contain bomtype, pcode, seq, pscode and qty columns.
        /// </summary>
        public static Double GetCost_NEW(System.Data.DataTable _dtBom, string _sPcode, Int32 _iType, Int32 _iThisLevel = 1, Int32 _iSeq = 0)
        {
            Double lastLevelCost = 0;

            DataRow[] dr = _dtBom.Select(" bomtype = " + _iType.ToString() + " AND pcode = " + _sPcode + " AND seq = " + _iSeq.ToString(), CODE_FIELD1 + ", " + CODE_FIELD2 + ", " + "seq ");

            if (dr.Length == 0)// 자료가 없는 최하위 레벨
                lastLevelCost = ProductTable.GetPrice(GVar.Db, int.Parse(_sPcode), 1, 0/*buyprice*/);
            else
            {
                Double rtnCost = 0;
                for (int i = 0; i < dr.Length; i++)
                {
                    DataRow drs = dr[i];
                    rtnCost = GetCost_NEW(_dtBom, drs[CODE_FIELD3].ToString(), _iType, _iThisLevel + 1, _iSeq) * double.Parse(drs["qty"].ToString());
                    lastLevelCost += rtnCost;
                }
            }

            return lastLevelCost; // BOM 최하위 아이템은 수량을 곱하지 마세요 
        }
        #endregion
        
    }
}
