using MjLib.DB;
using System;
using System.Data;
using System.Data.Common;

namespace J3Main.DbObject
{
    /// <summary>
    /// prodplan_mmdd: production plans (생산계획). midx is numbered by the database; code1 is the
    /// product, equip_code the machine, day_qty the quantity (schema: AddonRegisterWindow.ProductionPlan's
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
        /// midx is written back to the row. The plan is its own complex (complex_midx = midx, on the
        /// row too: the plan window prints the new plan's work order by it, and the plan screen checks
        /// the work orders through it), and gets its work order: one prod_order row of the plan
        /// (plan_midx) through ProdOrderTable, which numbers it, with the plan's product, machine (and
        /// the machine's process), shift, quantity and hours, order_dt the start as yyyyMMddHH (as the
        /// order grid and ProdOrderTable read it), 준비 (order_state 0) and not printed (confirm_yn N).
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_dtRow.Table.Columns.Contains("data_created") && _dtRow["data_created"] == DBNull.Value)
                _dtRow["data_created"] = DateTime.Now;
            if (_dtRow.Table.Columns.Contains("data_updated") && _dtRow["data_updated"] == DBNull.Value)
                _dtRow["data_updated"] = DateTime.Now;
            if (!base.InsertRow(_dtRow, _isCheckedValidity)) return false;

            _dtRow["complex_midx"] = _dtRow["midx"];
            if (m_db.ExecuteNonQuery("UPDATE prodplan_mmdd SET complex_midx = @midx WHERE midx = @midx",
                new DbParameter[] { m_db.CreateDbParameter("@midx", _dtRow["midx"]) }) < 0) return false;

            CallaVel.DbObject.ProdOrderTable dbOrder = new CallaVel.DbObject.ProdOrderTable(m_db);
            DataRow order = dbOrder.GetNewRow(m_db.GetEmptyDataTable(dbOrder.TableName));
            order["rout_code"] = m_db.ExecuteScalarObject("SELECT a.rout_code FROM equip AS a WHERE a.equip_code = @equip",
                new DbParameter[] { m_db.CreateDbParameter("@equip", _dtRow["equip_code"]) });
            order["equip_code"] = _dtRow["equip_code"];
            order["nightyn"] = _dtRow["nightyn"];
            order["code"] = _dtRow["code1"];
            order["order_dt"] = Convert.ToDateTime(_dtRow["plandate"]).ToString("yyyyMMdd") + _dtRow["plan_hour"];
            order["order_qty"] = _dtRow["day_qty"];
            order["confirm_yn"] = "N";
            order["plan_midx"] = _dtRow["midx"];
            order["plan_hour_s"] = _dtRow["plan_hour"];
            order["plan_hour_e"] = _dtRow["plan_hour_end"];
            order["plan_minute_s"] = _dtRow["plan_minute"];
            order["plan_minute_e"] = _dtRow["plan_minute_end"];
            order["data_creator"] = _dtRow["data_creator"];
            order["data_updater"] = _dtRow["data_updater"];
            return dbOrder.InsertRow(order, true);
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
