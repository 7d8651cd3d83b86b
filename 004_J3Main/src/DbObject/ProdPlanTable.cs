using MjLib.DB;
using System;
using System.Data;

namespace J3Main.DbObject
{
    /// <summary>
    /// prodplan_mmdd: production plans (생산계획). midx is numbered by the database; code1 is the
    /// product, equip_code the machine, day_qty the quantity (schema: AddonRegisterWindow.8's
    /// CREATE TABLE). The work orders of a plan are prod_order rows (plan_midx = midx).
    /// </summary>
    internal class ProdPlanTable : TableBase
    {
        public const string TABLE_NAME = "prodplan_mmdd";
        public const string CODE_FIELD = "midx";

        /// <summary>Without a database (a field initializer; the screen sets the real one later).</summary>
        public ProdPlanTable()
        {
            TableName = TABLE_NAME;
            KeyField = CODE_FIELD;
            m_isKeyAutoInc = true;
        }

        public ProdPlanTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Inserts the plan; data_created (NOT NULL, no default) is stamped now when empty. The new
        /// midx is written back to the row.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_dtRow.Table.Columns.Contains("data_created") && _dtRow["data_created"] == DBNull.Value)
                _dtRow["data_created"] = DateTime.Now;
            if (_dtRow.Table.Columns.Contains("data_updated") && _dtRow["data_updated"] == DBNull.Value)
                _dtRow["data_updated"] = DateTime.Now;
            return base.InsertRow(_dtRow, _isCheckedValidity);
        }

        /// <summary>
        /// A plan needs its product, machine and quantity (the NOT NULL columns the plan window fills
        /// from its controls; captions as the schema comments name them).
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow)) return false;
            if (_dtRow.Table.Columns.Contains("code1") && !IsValidCaseRequired("품목코드", "code1", _dtRow)) return false;
            if (_dtRow.Table.Columns.Contains("equip_code") && !IsValidCaseRequired("설비코드", "equip_code", _dtRow)) return false;
            if (_dtRow.Table.Columns.Contains("day_qty") && !IsValidCaseRequired("수량", "day_qty", _dtRow)) return false;
            if (_dtRow.Table.Columns.Contains("remark") && !IsValidCaseMaxLength("비고", "remark", _dtRow, 100)) return false;
            return true;
        }

        /// <summary>
        /// Splits a work order by the product's division quantity (product_m.cst_division_qty).
        /// _orderRow is the plan's first prod_order row as read before the split, with
        /// cst_division_qty joined: its order_qty is the whole quantity. The caller has already set
        /// the first order's quantity to the division quantity; this adds orders of the same
        /// order_no (next orderseq each, see ProdOrderTable.InsertRow) for the rest, each of the
        /// division quantity and the last of what remains.
        /// </summary>
        /// <returns>true when at least one more order was added; false when nothing remains to split or an insert failed</returns>
        public bool DivisionProdOrder(DataRow _orderRow)
        {
            double total = Convert.ToDouble(_orderRow["order_qty"]);
            double division = Convert.ToDouble(_orderRow["cst_division_qty"]);
            if (division <= 0) return false;

            double remaining = total - division;
            if (remaining <= 0) return false;

            CallaVel.DbObject.ProdOrderTable dbOrder = new CallaVel.DbObject.ProdOrderTable(m_db);
            DataTable dtNew = new DataTable();
            foreach (DataColumn col in _orderRow.Table.Columns)
                dtNew.Columns.Add(col.ColumnName, typeof(object));

            while (remaining > 0)
            {
                double qty = Math.Min(division, remaining);
                DataRow row = dtNew.NewRow();
                foreach (DataColumn col in _orderRow.Table.Columns)
                    row[col.ColumnName] = _orderRow[col.ColumnName];
                row["midx"] = DBNull.Value;
                row["order_qty"] = qty;
                if (_orderRow["order_dt"] is DateTime)
                    row["order_dt"] = ((DateTime)_orderRow["order_dt"]).ToString("yyyy-MM-dd");
                dtNew.Rows.Add(row);

                if (!dbOrder.InsertRow(row, true)) return false;
                remaining -= qty;
            }
            return true;
        }
    }
}
