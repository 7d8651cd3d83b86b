/*
 * Records production results in prod_result against an order. InsertRow validates the row,
 * reformats its start and end timestamps into the instance fields, gives it the next orderseq
 * within its order_midx, inserts it and writes back the new midx. UpdateRow does nothing; edits go
 * through UpdateField, which writes one edited field plus data_updater. When a result has no
 * start_dt yet, UpdateField also stamps the start time and sets work_state to 1. The four public
 * string fields are scratch values shared by these methods and overwritten on each call.
 */
using CallaVel.BaseClasses;
using CallaVel.Properties;
using MjLib;
using MjLib.DB;
using System;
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
    class ProdResultTable : TableBase
    {
        const string TABLE_NAME = "prod_result";
        const string CODE_FIELD = "midx";

        /// <summary>
        /// These fields hold a timestamp formatted as "yyyy-MM-dd HH:mm:ss" and its first 10
        /// characters, the date part.
        /// </summary>
        public string sStart_dt                             = string.Empty;
        public string sStart_dtm                            = string.Empty;
        public string sEnd_dt                               = string.Empty;
        public string sEnd_dtm                              = string.Empty;

        public ProdResultTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        /// <summary>
        /// Validation is skipped when the caller already checked the row. On success the row
        /// carries its new orderseq and midx.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            if (!InsertProdResult(_dtRow))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills orderseq on the row, inserts 25 columns in the order of the column list and stores
        /// the generated key in the row.
        /// </summary>
        private bool InsertProdResult(DataRow _dtRow)
        {
            string sqlCmd                                   = string.Empty;
            StringBuilder sb                                = new StringBuilder();

            sStart_dtm = string.Empty;
            sEnd_dtm = string.Empty;
            sEnd_dt = string.Empty;

            if (_dtRow["start_dtm"].ToString() != "")
            {
                // DateTime.Parse uses the current culture and throws on text it cannot read. The
                // reformatted value is 19 characters, and its first 10 are the date.
                sStart_dtm = DateTime.Parse(_dtRow["start_dtm"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                sStart_dt = sStart_dtm.Substring(0, 10);
            }
            if (_dtRow["end_dtm"].ToString() != "")
            {
                sEnd_dtm = DateTime.Parse(_dtRow["end_dtm"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                sEnd_dt = sEnd_dtm.Substring(0, 10);
            }

            // Overwrites any orderseq the row already has, before the INSERT reads it.
            AssignResultSeq(_dtRow);

            sqlCmd = "INSERT INTO prod_result ( order_no, orderseq, rout_code, equip_code, out_ccode, code, night_yn, lot_no, ";
            sqlCmd += " prod_cnt, order_qty, prod_qty, bad_qty, out_qty, los_weight,  box_qty, start_dt, start_dtm, end_dt, end_dtm, work_state, remark, order_midx,";
            sqlCmd += " data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendA(sb, _dtRow["order_no"]);
            m_db.InsertAppendN(sb, _dtRow["orderseq"]);
            m_db.InsertAppendN(sb, _dtRow["rout_code"]);
            m_db.InsertAppendN(sb, _dtRow["equip_code"]);

            // DBNull, an empty string and "0" all become null, so no outer code is stored unless
            // one was really chosen. GetNewRow starts the column as DBNull.
            if (_dtRow["out_ccode"] != DBNull.Value)
            {
                if (_dtRow["out_ccode"].ToString() != "" && _dtRow["out_ccode"].ToString() != "0")
                {
                    m_db.InsertAppendN(sb, _dtRow["out_ccode"]);
                }
                else
                {
                    m_db.InsertAppendN(sb, null);
                }
            }
            else
            {
                m_db.InsertAppendN(sb, null);
            }

            m_db.InsertAppendN(sb, _dtRow["code"]);
            m_db.InsertAppendA(sb, _dtRow["night_yn"]);
            m_db.InsertAppendA(sb, _dtRow["lot_no"]);
            m_db.InsertAppendN(sb, _dtRow["prod_cnt"]);
            m_db.InsertAppendN(sb, _dtRow["order_qty"]);
            m_db.InsertAppendN(sb, _dtRow["prod_qty"]);
            m_db.InsertAppendN(sb, _dtRow["bad_qty"]);
            m_db.InsertAppendN(sb, _dtRow["out_qty"]);
            m_db.InsertAppendN(sb, _dtRow["los_weight"]);
            m_db.InsertAppendN(sb, _dtRow["box_qty"]);
            m_db.InsertAppendA(sb, _dtRow["start_dt"]);

            // The reformatted start time is used only when start_dt is filled. Otherwise the raw
            // start_dtm value is passed through unchanged. The end time follows the same rule
            // below.
            if (_dtRow["start_dt"].ToString() != "")
            {
                m_db.InsertAppendA(sb, sStart_dtm);
            }
            else
            {
                m_db.InsertAppendN(sb, _dtRow["start_dtm"]);
            }

            m_db.InsertAppendA(sb, _dtRow["end_dt"]);

            if (_dtRow["end_dt"].ToString() != "")
            {
                m_db.InsertAppendA(sb, sEnd_dtm);
            }
            else
            {
                m_db.InsertAppendN(sb, _dtRow["end_dtm"]);
            }

            m_db.InsertAppendN(sb, _dtRow["work_state"]);
            m_db.InsertAppendA(sb, _dtRow["remark"]);
            m_db.InsertAppendN(sb, _dtRow["order_midx"]);
            m_db.InsertAppendN(sb, "NOW()");
            m_db.InsertAppendN(sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(sb, _dtRow["data_updater"]);
            sb.Append(")");
            sqlCmd += sb.ToString();

            // Zero affected rows means failure, and no key is written back.
            if (m_db.ExecuteNonQuery(sqlCmd) <= 0)
            {
                return false;
            }

            int nLastIdx = m_db.GetLastInsertID();
            _dtRow[KeyField] = nLastIdx;
            return true;
        }

        /// <summary>
        /// Sets orderseq to the next value GetNextSeq returns among results for the same
        /// order_midx. The value is spliced unquoted, so order_midx must be numeric.
        /// </summary>
        private void AssignResultSeq(DataRow _dtRow)
        {
            int preNum = 0;
            string order_midx = string.Empty;

            order_midx = _dtRow["order_midx"].ToString();
            string whereA = string.Format("order_midx = {0}", order_midx);
            preNum = m_db.GetNextSeq(TABLE_NAME, "orderseq", whereA);

            _dtRow["orderseq"] = preNum;
        }

        /// <summary>
        /// Always reports success without writing anything. Result edits are saved field by field
        /// through UpdateField.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }

        /// <summary>
        /// Writes the column behind one edited grid field. plan_hour_s must have at least 10
        /// characters, because it is cut before anything else runs and Substring throws on shorter
        /// text.
        /// </summary>
        public bool UpdateField(DataRow _dtRow, string fieldName)
        {
            string sqlCmd                                   = string.Empty;
            StringBuilder sb                                = new StringBuilder();
            bool isStartDt                                  = false;

            sStart_dt = _dtRow["plan_hour_s"].ToString().Substring(0, 10);
            sStart_dtm = string.Empty;
            sEnd_dtm = string.Empty;
            sEnd_dt = string.Empty;

            if (_dtRow["start_dtm"].ToString() != "")
            {
                sStart_dtm = DateTime.Parse(_dtRow["start_dtm"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                sStart_dt = sStart_dtm.Substring(0, 10);
            }
            if (_dtRow["end_dtm"].ToString() != "")
            {
                sEnd_dtm = DateTime.Parse(_dtRow["end_dtm"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                sEnd_dt = sEnd_dtm.Substring(0, 10);
            }

            // 시작 날짜, 시간 조사. A start time being entered is kept; otherwise the planned start is used.
            if (_dtRow["start_dt"].ToString() == "")
            {
                // When the edit is not to start_dtm, or start_dtm is blank, the planned start
                // becomes the actual start. Example: the first prod_qty edit on an unstarted row
                // stamps plan_hour_s as the start and sets work_state 1.
                if (fieldName != "start_dtm" || sStart_dtm == "")
                {
                    sStart_dt = _dtRow["plan_hour_s"].ToString().Substring(0, 10);
                    sStart_dtm = _dtRow["plan_hour_s"].ToString();
                }

                m_db.UpdateAppendA(sb, "start_dt", sStart_dt);
                m_db.UpdateAppendA(sb, "start_dtm", sStart_dtm);
                m_db.UpdateAppendN(sb, "work_state", 1);

                isStartDt = true;
            }

            // sb already holds any start columns. It is joined to this prefix only at the end, so
            // the SET list keeps them in front.
            sqlCmd = string.Format("UPDATE {0} SET ", TABLE_NAME);
            // An unknown fieldName writes only data_updater, plus the start stamp if one applied.
            switch (fieldName)
            {
                case "remark":
                    m_db.UpdateAppendA(sb, _dtRow, "remark");
                    break;

                case "prod_qty":
                    m_db.UpdateAppendN(sb, _dtRow, "prod_qty");
                    break;

                case "bad_qty":
                    m_db.UpdateAppendN(sb, _dtRow, "bad_qty");
                    break;

                case "out_qty":
                    m_db.UpdateAppendN(sb, _dtRow, "out_qty");
                    break;

                case "los_weight":
                    m_db.UpdateAppendN(sb, _dtRow, "los_weight");
                    break;

                // The out_cname case writes out_ccode from the row, and DBNull becomes null.
                case "out_cname":
                    if (_dtRow["out_ccode"] != DBNull.Value)
                    {
                        m_db.UpdateAppendN(sb, _dtRow, "out_ccode");
                    }
                    else
                    {
                        m_db.UpdateAppendN(sb, "out_ccode", null);
                    }
                    break;

                // succ writes stay_qty, end_dt and work_state from the row and end_dtm from the
                // reformatted end time. That end time is empty when the row's end_dtm is blank.
                case "succ":
                    m_db.UpdateAppendN(sb, _dtRow, "stay_qty");
                    m_db.UpdateAppendA(sb, _dtRow, "end_dt");
                    m_db.UpdateAppendA(sb, "end_dtm", sEnd_dtm);
                    m_db.UpdateAppendN(sb, _dtRow, "work_state");
                    break;
                case "start_dtm":
                    m_db.UpdateAppendA(sb, "start_dt", sStart_dt);
                    m_db.UpdateAppendA(sb, "start_dtm", sStart_dtm);
                    break;
                case "end_dtm":
                    m_db.UpdateAppendA(sb, "end_dt", sEnd_dt);
                    m_db.UpdateAppendA(sb, "end_dtm", sEnd_dtm);
                    break;
            }
            m_db.UpdateAppendN(sb, _dtRow, "data_updater");
            // KeyField and CODE_FIELD are both midx here, so the row's own midx picks the record.
            sb.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[CODE_FIELD].ToString());
            sqlCmd += sb.ToString();

            if (m_db.ExecuteNonQuery(sqlCmd) <= 0)
            {
                return false;
            }

            // The row's data_updated is set from the client clock rather than read back from the
            // database.
            _dtRow["data_updated"] = DateTime.Now;

            // Mirrors the stamped start into the row so later edits see start_dt filled and do not
            // stamp it again.
            if (isStartDt)
            {
                _dtRow["start_dt"] = sStart_dt;
                _dtRow["start_dtm"] = sStart_dtm;
                _dtRow["work_state"] = 1;
            }

            return true;
        }

        private void UpdateAfter(DataRow _dataRow)
        {
        }

        /// <summary>
        /// The message box reports a delete that affects no rows.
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
        /// Adds a 100-character limit on remark to the base checks.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            if (!IsValidCaseMaxLength("메모", "remark", _dtRow, 100)) { return false; }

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

        /// <summary>
        /// out_ccode starts as DBNull, which InsertProdResult writes as null unless a code is
        /// chosen.
        /// </summary>
        public override DataRow GetNewRow(DataTable _dtTable)
        {
            DataRow dataRow = base.GetNewRow(_dtTable);
            dataRow["out_ccode"] = DBNull.Value;

            return dataRow;
        }
    }
}
