/*
 * Reads and writes multi_price_name rows, which give a display name to each price tier identified
 * by biztype and seq. InsertRow and UpdateRow check the pricename length through IsValidInput_new
 * unless the caller passes true, then build their SQL with the inherited m_db helpers. DeleteRow
 * issues no SQL. The static helpers either resolve one tier name or build a code/name DataTable
 * for grid combo boxes. That table is cached in static fields shared by every caller and rebuilt
 * when the cache is empty, its change flag is set, or the biztype differs from the cached one.
 */
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Controls;

using MjLib.DB;

namespace J3Main.DbObject
{
    /// <summary>
    /// table : multi_price_name
    /// </summary>
    class MultiPriceNameTable : TableBase
    {
        #region 상수
        const string MAST_TABLE_NAME = "multi_price_name";
        const string MAST_TABLE_PK1 = "biztype";
        const string MAST_TABLE_PK2 = "seq";
        #endregion
        #region 멤버변수

        /// <summary>
        /// Cached across all instances and calls, together with the biztype argument used to
        /// build it.
        /// </summary>
        private static DataTable m_dtGridComboBoxItems;
        private static bool m_bComboItemsChanged;
        private static int m_nComboItemsBiztype;
        #endregion
        /// <summary>
        /// The base class receives only biztype as its key field, while UpdateRow below matches
        /// rows on both biztype and seq.
        /// </summary>
        public MultiPriceNameTable(Database _db)
            : base(_db, MAST_TABLE_NAME, MAST_TABLE_PK1, true)
        { }
        #region Table Method
        /// <summary>
        /// row삽입.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            // A caller that has already run IsValidInput_new passes true to skip the second check.
            if (!_isCheckedValidity)
                if (!this.IsValidInput_new(_dtRow))
                    return false;

            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();

            sSql = "INSERT INTO "
                + MultiPriceNameTable.MAST_TABLE_NAME
                + " ("
                + MultiPriceNameTable.MAST_TABLE_PK1 + ", "
                + MultiPriceNameTable.MAST_TABLE_PK2 + ", "
                + "pricename, "
                + "data_created, data_creator, data_updater, viewyn, hidden"
                + ") VALUES (";
            // Values are appended in the same order as the column list above; pricename uses the A
            // variant, and every other value, including the NOW() literal, uses the N variant.
            this.m_db.InsertAppendN(oSb, _dtRow[MultiPriceNameTable.MAST_TABLE_PK1]);
            this.m_db.InsertAppendN(oSb, _dtRow[MultiPriceNameTable.MAST_TABLE_PK2]);
            this.m_db.InsertAppendA(oSb, _dtRow["pricename"]);
            this.m_db.InsertAppendN(oSb, "NOW()");
            this.m_db.InsertAppendN(oSb, _dtRow["data_creator"]);
            this.m_db.InsertAppendN(oSb, _dtRow["data_updater"]);
            this.m_db.InsertAppendN(oSb, _dtRow["viewyn"]);
            this.m_db.InsertAppendN(oSb, _dtRow["hidden"]);
            oSb.Append(")");
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// row변경.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
                if (!this.IsValidInput_new(_dtRow))
                    return false;

            string sSql;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();

            // Only pricename, data_updater, viewyn and hidden are rewritten; biztype and seq
            // appear only in the WHERE clause, so an update never moves a name to another tier.
            sSql = "UPDATE " + MultiPriceNameTable.MAST_TABLE_NAME + " SET ";
            this.m_db.UpdateAppendA(oSb, _dtRow, "pricename");
            this.m_db.UpdateAppendN(oSb, _dtRow, "data_updater");
            this.m_db.UpdateAppendN(oSb, _dtRow, "viewyn");
            this.m_db.UpdateAppendN(oSb, _dtRow, "hidden");

            oSb.AppendFormat(" WHERE {0} = {1} and {2} = {3}"
                , MultiPriceNameTable.MAST_TABLE_PK1, _dtRow[MultiPriceNameTable.MAST_TABLE_PK1]
                , MultiPriceNameTable.MAST_TABLE_PK2, _dtRow[MultiPriceNameTable.MAST_TABLE_PK2]);
            sSql += oSb.ToString();

            // 저장할 테이터가 없는 경우만 false를 반환하며, 자료가 없는 경우는 0을 반환함.
            if (this.m_db.ExecuteNonQuery(sSql) <= 0)
                return false;

            return true;
        }
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            // Reports success without issuing any SQL, so the row stays in the table.
            return true;// 삭제없음
        }

        public bool IsValidInput_new(DataRow _dtRow)
        {
            // The only validity rule is that pricename is at most 50 characters long.
            if (!this.IsValidCaseMaxLength(Properties.Resources.Str01873, "pricename", _dtRow, 50))
                return false;

            return true;
        }
        #endregion
        #region static
        public static string GetMultiPriceName(Database _db, BizMode _bizMode, int priceSeq)
        {
            // A seq of 0 or below maps straight to the base-price name without a query.
            string priceName = string.Empty;
            if (priceSeq <= 0)
                priceName = Properties.Resources.Str00388;// 기본단가
            else
            {
                string sSql = "select pricename from multi_price_name where biztype = " + ((int)_bizMode).ToString()
                    + " and seq = " + priceSeq.ToString();
                priceName = _db.ExecuteScalar(sSql, false);
            }
            // An empty lookup result falls back to the number plus Str03900; for example, seq 3
            // with no stored name becomes "3" followed by that resource text.
            if (priceName == string.Empty)
                priceName = priceSeq.ToString() + Properties.Resources.Str03900;

            return priceName;
        }

        /// <summary>
        /// GridComboBox의 ItemsData에 사용할 Table반환
        /// </summary>
        /// <param name="_db"></param>
        /// <returns></returns>
        public static DataTable GetGridComboBoxItemsName(Database _db, int _biztype)
        {
            // The table is rebuilt when nothing is cached, the changed flag is set, or the
            // biztype differs from the one the cached table was built for.
            if (m_dtGridComboBoxItems == null || m_bComboItemsChanged || m_nComboItemsBiztype != _biztype)
            {
                // Only a rebuild forced by the change flag disposes the old table and clears the
                // flag; a rebuild caused only by a different biztype just replaces the reference.
                if (m_bComboItemsChanged)
                {//변경이 생길때만.
                    if (m_dtGridComboBoxItems != null)
                        m_dtGridComboBoxItems.Dispose();
                    m_bComboItemsChanged = false;
                }

                string sSql = string.Empty;
                // Tiers whose pricename is empty get a name built in SQL from seq plus a fixed
                // literal suffix, so seq 2 shows as "2" followed by that suffix.
                sSql = ""
                    + "SELECT seq AS code"
                    + ", CASE pricename WHEN '' THEN CONCAT(CAST(seq AS CHAR),'번 단가') ELSE pricename END AS name"
                    + " FROM multi_price_name  "
                    + " WHERE "
                    + " biztype = " + _biztype.ToString()
                    + " ORDER BY seq asc ";

                // This query runs on GVar.Db, not on the _db argument.
                DataTable dt = GVar.Db.GetDataTable(sSql);
                // The code-0 base-price row is added after the seq-ordered query rows, so it is
                // the last row of the table.
                DataRow drAdd = dt.NewRow();
                drAdd["code"] = 0;
                drAdd["name"] = Properties.Resources.Str00388;// 기본단가
                dt.Rows.Add(drAdd);
                m_dtGridComboBoxItems = dt;
                // The biztype is stored next to the table, so the next call with a different
                // biztype triggers a rebuild.
                m_nComboItemsBiztype = _biztype;
            }
            // Every caller receives this same DataTable instance, so any change one caller makes
            // to it is seen by the others until the next rebuild.
            return m_dtGridComboBoxItems;
        }

        #endregion
    }
}
