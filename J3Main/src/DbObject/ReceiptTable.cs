/*
 * Handles receipt forms kept as a master table receipt_m and a detail table receipt_d keyed by
 * nidx and seq. The inherited InsertRow, UpdateRow and DeleteRow return true without touching the
 * database. Instead, InsertRow_Mast writes a master row and puts the generated nidx back into the
 * DataRow, and InsertRow_Det writes a detail row using the nidx and seq already in it. The static
 * methods supply combo-box data listing receipt names, and two of them add a fixed entry with nidx
 * 0.
 */
using System.Data;
using System.Text;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using J3Main.BaseClasses;
using System.Runtime.Caching;

namespace J3Main.DbObject
{
    class ReceiptTable : TableBase
    {
        private const string MAST_TABLE_NAME = "receipt_m";
        private const string MAST_TABLE_PK = "nidx";

        private const string DET_TABLE_NAME = "receipt_d";
        private const string DET_TABLE_PK1 = "nidx";
        private const string DET_TABLE_PK2 = "seq";

        public ReceiptTable(Database _db)
            : base(_db, MAST_TABLE_NAME, MAST_TABLE_PK, true)
        {
        }

        /// <summary>
        /// Writes nothing and reports success; receipt rows are stored through InsertRow_Mast and
        /// InsertRow_Det instead.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }

        public bool InsertRow_Mast(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            }

            string sql = string.Empty;
            StringBuilder sb = new StringBuilder();

            ///// 마스터 테이블 입력 /////
            sql = string.Format("INSERT INTO {0} ( name, r_type, data_created, data_creator, data_updater ) VALUES (", MAST_TABLE_NAME);
            // Only name and r_type come from the row, and nidx is left for the database to
            // generate.
            m_db.InsertAppendA(sb, _dtRow["name"]);
            m_db.InsertAppendN(sb, _dtRow["r_type"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            sql += sb.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            // The generated key is written back into the DataRow, so the caller holds the new
            // receipt's nidx.
            int nidx = m_db.GetLastInsertID();
            _dtRow[MAST_TABLE_PK] = nidx;

            return true;
        }

        public bool InsertRow_Det(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity)
            {
                // Uses only the base checks. This skips the override's name-length and
                // key-uniqueness rules, which concern receipt_m columns.
                if (!base.IsValidInput(SaveMode.ADDNEW, _dtRow))
                    return false;
            }

            string sql = string.Empty;
            StringBuilder sb = new StringBuilder();

            ///// 디테일 테이블 입력 /////
            sql = string.Format("INSERT INTO {0} ( {1}, {2}, rcode, prod_length, qty_length, price_lenght, vat_lenght, total_lenght, `memo`, data_created, data_creator,data_updater) VALUES (", DET_TABLE_NAME, DET_TABLE_PK1, DET_TABLE_PK2);
            // The detail key is taken from the row exactly as given, so nidx and seq must be set
            // before this call.
            m_db.InsertAppendN(sb, _dtRow["nidx"]);
            m_db.InsertAppendN(sb, _dtRow[DET_TABLE_PK2]);
            m_db.InsertAppendN(sb, _dtRow["rcode"]);
            m_db.InsertAppendN(sb, _dtRow["prod_length"]);
            m_db.InsertAppendN(sb, _dtRow["qty_length"]);
            m_db.InsertAppendN(sb, _dtRow["price_lenght"]);
            m_db.InsertAppendN(sb, _dtRow["vat_lenght"]);
            m_db.InsertAppendN(sb, _dtRow["total_lenght"]);
            m_db.InsertAppendA(sb, _dtRow["memo"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            sql += sb.ToString();

            if (m_db.ExecuteNonQuery(sql) <= 0)
                return false;

            int nidx = m_db.GetLastInsertID();
            _dtRow[DET_TABLE_PK1] = nidx;

            return true;
        }

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
                return false;

            // Field Max Length
            if (!IsValidFieldMaxLength(_dtRow))
                return false;

            // Only ADDNEW
            if (_saveMode == SaveMode.ADDNEW)
            {
                // InsertRow_Mast never sends nidx, so a new row without one skips the uniqueness
                // query.
                if (_dtRow[KeyField] != System.DBNull.Value && ! IsValidCaseUniq(Properties.Resources.Str00270, KeyField, _dtRow, false, false, _saveMode, "", false, false))
                    return false;
            }
            else
            {
            }

            return true;
        }

        /// <summary>
        /// Called from IsValidInput for both add and edit modes, so the length limit applies to
        /// every save that goes through validation.
        /// </summary>
        private bool IsValidFieldMaxLength(DataRow _dtRow)
        {
            // 논리명 최대 30문자
            if (!IsValidCaseMaxLength(Properties.Resources.Str03922, "name", _dtRow, 30))
                return false;

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData()
        {
            // Lists every receipt_m row with nidx as the value and name as the text, sorted by
            // nidx.
            return new FillComboBoxUtil.FillComboBoxData()
            {
                TableName = MAST_TABLE_NAME,
                ValueField = MAST_TABLE_PK,
                DisplayField = "name",
                SqlOrderBy = MAST_TABLE_PK,
            };
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData2()
        {
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData()
            {
                ValueField = MAST_TABLE_PK,
                DisplayField = "name",
            };

            // FullSql replaces the table-based query. The stored receipts are followed by a fixed
            // row with nidx 0, selected from dual so it appears even when receipt_m is empty. No
            // ORDER BY is given.
            string sql = "select nidx, name from receipt_m";
            sql += " union all ";
            sql += " select 0 as nidx, '거래명세표' as name from dual ";

            data.FullSql = sql;

            return data;
        }

        public static FillComboBoxUtil.FillComboBoxData GetFillComboBoxData3()
        {
            FillComboBoxUtil.FillComboBoxData data = new FillComboBoxUtil.FillComboBoxData()
            {
                ValueField = MAST_TABLE_PK,
                DisplayField = "name",
            };

            // Same shape as GetFillComboBoxData2; only the label of the nidx 0 entry differs.
            string sql = "select nidx, name from receipt_m";
            sql += " union all ";
            sql += " select 0 as nidx, '약식영수증' as name from dual ";

            data.FullSql = sql;

            return data;
        }
    }
}
