/*
 * Stores production work orders in the prod_order table. InsertRow validates the row and hands it
 * to InsertProdPlan, which first numbers it. A blank order_no gets a fresh order number from
 * AssignOrderNum; a filled one only gets the next orderseq from AssignOrderLotSeq. InsertProdPlan
 * then derives order_no_group from the shift, the date and the equipment's equip_code2, inserts
 * the row and writes the generated key back into it. UpdateRow rewrites most columns by key and
 * DeleteRow removes a row by midx. The validation and new-row overrides add nothing to TableBase.
 */
using CallaVel.BaseClasses;
using CallaVel.Properties;
using MjLib;
using MjLib.DB;
using System.Data;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace CallaVel.DbObject
{
    /// <summary>
    /// Rows are keyed by midx, and every statement runs through the m_db connection inherited from
    /// TableBase.
    /// </summary>
    class ProdOrderTable : TableBase
    {
        const string TABLE_NAME = "prod_order";
        const string CODE_FIELD = "midx";
        
        public ProdOrderTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Validation is skipped when the caller says the row was already checked. On success the
        /// caller's row has been filled in with order_no, order_num, orderseq, order_no_group and
        /// the new midx.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {           
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            if (!InsertProdPlan(_dtRow))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mutates the DataRow before building the INSERT, because every inserted value is read
        /// back from the row, including the numbers just assigned.
        /// </summary>
        private bool InsertProdPlan(DataRow _dtRow)
        {
            string sqlCmd                               = string.Empty;            
            StringBuilder sb                            = new StringBuilder();

            // An empty order_no starts a new order. A filled one adds another lot to that order,
            // so order_no and order_num are kept and only orderseq advances.
            if (_dtRow["order_no"].ToString() == string.Empty)
            {
                // 신규일 경우
                AssignOrderNum(_dtRow);
            }
            else
            {
                AssignOrderLotSeq(_dtRow);
            }

            string order_no_group = string.Empty;
            string nightyn = string.Empty;
            string order_dt = _dtRow["order_dt"].ToString();
            string equip_code2 = string.Empty;

            // The shift letter is A only when nightyn converts to 0; any other value gives B.
            // AssignOrderNum applies the same rule, so both derived strings agree.
            if (GMod.ConvertToInt(_dtRow["nightyn"].ToString()) == 0)
            {
                nightyn = "A";
            }
            else
            {
                nightyn = "B";
            }

            // 20161108 : 설비별 구분
            string whereD = "SELECT a.equip_code2 FROM equip AS a WHERE a.equip_code = " + _dtRow["equip_code"].ToString();
            // The equipment code is spliced unquoted into the lookup, so it must be numeric. If no
            // equip row matches, whatever ExecuteScalar returns is used as the suffix.
            equip_code2 = m_db.ExecuteScalar(whereD, false);
            // The group needs at least 8 characters in order_dt, otherwise Substring throws.
            // Example: shift A, order_dt "1234567890" and equip_code2 "M1" give "A234567M1".
            order_no_group = nightyn + order_dt.Substring(2, 6) + equip_code2;
            // The value is written back into the row because the INSERT below reads every value
            // from the row.
            _dtRow["order_no_group"] = order_no_group;

            sqlCmd = "INSERT INTO prod_order (order_no, order_no_group, order_num, orderseq, rout_code, equip_code, nightyn, code, order_dt, order_qty, order_state,";
            sqlCmd += " confirm_yn, last_yn, remark, plan_midx, plan_hour_s, plan_hour_e, plan_minute_s, plan_minute_e, ";
            sqlCmd += " data_created, data_creator, data_updater) VALUES (";

            // Appends must follow the column list above one-for-one, 22 values for 22 columns;
            // adding or moving a column means changing both in step.
            m_db.InsertAppendA(sb, _dtRow["order_no"]);
            m_db.InsertAppendA(sb, _dtRow["order_no_group"]);
            m_db.InsertAppendN(sb, _dtRow["order_num"]);
            m_db.InsertAppendN(sb, _dtRow["orderseq"]);
            m_db.InsertAppendN(sb, _dtRow["rout_code"]);
            m_db.InsertAppendN(sb, _dtRow["equip_code"]);
            m_db.InsertAppendN(sb, _dtRow["nightyn"]);
            m_db.InsertAppendN(sb, _dtRow["code"]);
            m_db.InsertAppendA(sb, _dtRow["order_dt"]);
            m_db.InsertAppendN(sb, _dtRow["order_qty"]);
            m_db.InsertAppendN(sb, _dtRow["order_state"]);
            m_db.InsertAppendA(sb, _dtRow["confirm_yn"]);
            m_db.InsertAppendA(sb, _dtRow["last_yn"]);
            m_db.InsertAppendA(sb, _dtRow["remark"]);
            m_db.InsertAppendN(sb, _dtRow["plan_midx"]);
            m_db.InsertAppendA(sb, _dtRow["plan_hour_s"]);
            m_db.InsertAppendA(sb, _dtRow["plan_hour_e"]);
            m_db.InsertAppendA(sb, _dtRow["plan_minute_s"]);
            m_db.InsertAppendA(sb, _dtRow["plan_minute_e"]);
            // NOW() goes through the numeric appender, so the creation time comes from the
            // database server's clock.
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);

            sb.Append(")");
            sqlCmd += sb.ToString();

            // Zero affected rows counts as failure. In that case no key is written back, although
            // the numbering fields have already been changed on the row.
            if (m_db.ExecuteNonQuery(sqlCmd) <= 0)
            {
                return false;
            }

            // The generated midx is stored in the key column so the caller can later update or
            // delete this row.
            int nLastIdx = m_db.GetLastInsertID();
            _dtRow[KeyField] = nLastIdx;
            return true;
        }

        /// <summary>
        /// Assigns order_num as the next value that GetNextSeq returns among orders with the same
        /// order_dt, equipment and nightyn. It then builds order_no from that value.
        /// </summary>
        private void AssignOrderNum(DataRow _dtRow)
        {
            int preNum = 0;
            string lot_num = string.Empty;
            string nightyn = string.Empty;

            string order_dt = _dtRow["order_dt"].ToString();
            // The direct cast needs equip_code to hold a boxed int. int.Parse throws when nightyn
            // is blank or not numeric.
            int nEquip = (int)_dtRow["equip_code"];
            int nNight = int.Parse(_dtRow["nightyn"].ToString());
            if (nNight == 0)
            {
                nightyn = "A";
            }
            else
            {
                nightyn = "B";
            }

            // order_dt is quoted in the filter, while equip_code and nightyn are compared as
            // numbers.
            string whereA = string.Format("order_dt = '{0}'", order_dt);
            whereA += string.Format(" AND equip_code = {0}", nEquip);
            whereA += string.Format(" AND nightyn = {0}", nNight);

            preNum = m_db.GetNextSeq(TABLE_NAME, "order_num", whereA);
            _dtRow["order_num"] = preNum;
            
            // 생산지시번호
            // 20161108 : 설비코드별 구분값으로 변경
            string equip_code2 = string.Empty;  
            string whereD = "SELECT a.equip_code2 FROM equip AS a WHERE a.equip_code = " + _dtRow["equip_code"].ToString();
            equip_code2 = m_db.ExecuteScalar(whereD, false);

            // Needs at least 10 characters in order_dt. Example: shift B, order_dt "1234567890",
            // equip_code2 "M1" and preNum 7 give "B23456789M1-007". D3 pads to three digits, and
            // values above 999 simply grow longer.
            lot_num = nightyn + order_dt.Substring(2, 8) + equip_code2 + "-" + preNum.ToString("D3");
            _dtRow["order_no"] = lot_num;
         
            // 작업오더의 로트번호 항상 1
            _dtRow["orderseq"] = 1;
        }

        /// <summary>
        /// Used for an existing order: orderseq becomes the next value GetNextSeq returns among
        /// rows sharing this order_no. Nothing else on the row changes.
        /// </summary>
        private void AssignOrderLotSeq(DataRow _dtRow)
        {
            int preNum = 0;
            string lot_num = string.Empty;

            lot_num = _dtRow["order_no"].ToString();
            string whereA = string.Format("order_no = '{0}'", lot_num);
            preNum = m_db.GetNextSeq(TABLE_NAME, "orderseq", whereA);

            _dtRow["orderseq"] = preNum;
        }

        /// <summary>
        /// Rewrites the listed columns for the row's midx. orderseq, plan_minute_s/e and the
        /// creation columns are left as stored.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sqlCmd                               = string.Empty;
            StringBuilder sb                            = new StringBuilder();

            sqlCmd = "UPDATE prod_order SET ";
            // The key column is included in SET and assigned its own current value.
            m_db.UpdateAppendN(sb, _dtRow, CODE_FIELD);
            m_db.UpdateAppendA(sb, _dtRow, "order_no");
            m_db.UpdateAppendA(sb, _dtRow, "order_no_group");
            m_db.UpdateAppendN(sb, _dtRow, "order_num");
            m_db.UpdateAppendN(sb, _dtRow, "rout_code");
            m_db.UpdateAppendN(sb, _dtRow, "equip_code");
            m_db.UpdateAppendN(sb, _dtRow, "nightyn");
            m_db.UpdateAppendN(sb, _dtRow, "code");
            m_db.UpdateAppendA(sb, _dtRow, "order_dt");
            m_db.UpdateAppendN(sb, _dtRow, "order_qty");
            m_db.UpdateAppendN(sb, _dtRow, "order_state");
            m_db.UpdateAppendA(sb, _dtRow, "confirm_yn");
            m_db.UpdateAppendA(sb, _dtRow, "last_yn");
            m_db.UpdateAppendA(sb, _dtRow, "remark");
            m_db.UpdateAppendN(sb, _dtRow, "plan_midx");
            m_db.UpdateAppendA(sb, _dtRow, "plan_hour_s");
            m_db.UpdateAppendA(sb, _dtRow, "plan_hour_e");
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");

            // Targets exactly the row whose midx the DataRow carries.
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sqlCmd += sb.ToString();

            if (m_db.ExecuteNonQuery(sqlCmd) <= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Validation runs first unless the caller already did it. A delete that affects no rows
        /// shows the failure message and returns false.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, CODE_FIELD, _code) <= 0)
            {
                MessageBox.Show(Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds no rules of its own beyond those in TableBase.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (!base.IsValidDelete(_code))
            {
                return false;
            }

            return true;
        }

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dataRow = base.GetNewRow(_dtTable);
            return dataRow;
        }
                
    }
}
