/*
 * Persists estimate header records in estimate_m, keyed by a midx the database generates on
 * insert. InsertRow validates the row, writes all header columns, then reads the new key back with
 * GetLastInsertID into the DataRow. UpdateRow rewrites every editable column, while UpdateField
 * saves one named column plus the columns tied to it. Each successful write stamps a local
 * timestamp on the row and calls AcceptChanges. DeleteEmptyMaster removes a header only when no
 * estimate_d line still references its midx, and works on the database alone, without a DataRow.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib.DB;
using MjLib;
using MjWpfControls;



namespace J3Main.DbObject
{
    /// <summary>
    /// Header-table gateway; its midx is the value that detail rows in estimate_d carry in their
    /// own midx column.
    /// </summary>
    class EstimateMstTable : TableBase
    {
        #region CONST
        private const string TABLE_NAME = "estimate_m";
        /// <summary>
        /// Used only by DeleteEmptyMaster to look for remaining detail lines.
        /// </summary>
        private const string TABLE_DET_NAME = "estimate_d";

        private const string CODE_FIELD = "midx";

        #endregion CONST

        #region CONSTRUCTOR

        /// <summary>
        /// Registers midx as the single key column, unlike the detail table's two keys.
        /// </summary>
        public EstimateMstTable(Database _db)
            : base(_db, TABLE_NAME, CODE_FIELD, true)
        {
        }

        #endregion CONSTRUCTOR

        #region INTERFACE_FUNCTION

        /// <summary>
        /// midx is absent from the column list because the database generates it. If validation
        /// fails or the INSERT affects no rows, the DataRow is left as is and false is returned.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.ADDNEW, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder insertQry = new StringBuilder();

            // The column list and the appended values must match one to one in order; extending
            // one without the other breaks the INSERT.
            sQry = string.Format("INSERT INTO {0} (estidate, deliverydate, ccode, comp_name, telno, faxno, email, ocode, charge_code, refer, title, amount, validate, paytype, vattype, input_type, gcode, remarks, extra1, extra2, data_created, data_creator, data_updater) VALUES (", TABLE_NAME);
            // Both date columns go through the D appender on insert.
            m_db.InsertAppendD(insertQry, _dtRow["estidate"]);
            m_db.InsertAppendD(insertQry, _dtRow["deliverydate"]);
            m_db.InsertAppendN(insertQry, _dtRow["ccode"]);
            m_db.InsertAppendA(insertQry, _dtRow["comp_name"]);
            m_db.InsertAppendA(insertQry, _dtRow["telno"]);
            m_db.InsertAppendA(insertQry, _dtRow["faxno"]);
            m_db.InsertAppendA(insertQry, _dtRow["email"]);
            m_db.InsertAppendN(insertQry, _dtRow["ocode"]);
            m_db.InsertAppendN(insertQry, _dtRow["charge_code"]);
            m_db.InsertAppendA(insertQry, _dtRow["refer"]);
            m_db.InsertAppendA(insertQry, _dtRow["title"]);
            m_db.InsertAppendN(insertQry, _dtRow["amount"]);
            m_db.InsertAppendA(insertQry, _dtRow["validate"]);
            m_db.InsertAppendA(insertQry, _dtRow["paytype"]);
            m_db.InsertAppendN(insertQry, _dtRow["vattype"]);
            m_db.InsertAppendN(insertQry, _dtRow["input_type"]);
            m_db.InsertAppendN(insertQry, _dtRow["gcode"]);
            m_db.InsertAppendA(insertQry, _dtRow["remarks"]);
            m_db.InsertAppendA(insertQry, _dtRow["extra1"]);
            m_db.InsertAppendA(insertQry, _dtRow["extra2"]);
            // data_created comes from the database clock via NOW().
            m_db.InsertAppendN(insertQry, "NOW()");
            m_db.InsertAppendN(insertQry, _dtRow["data_creator"]);
            m_db.InsertAppendN(insertQry, _dtRow["data_updater"]);
            insertQry.Append(")");
            sQry += insertQry.ToString();

            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // Read right after the INSERT on the same m_db to obtain the generated midx. For
            // example, if the database assigned 57, the row's key becomes 57, and detail lines
            // then store 57 in their midx.
            int iNewCode = m_db.GetLastInsertID();
            _dtRow[KeyField] = iNewCode;

            DateTime dtNow = DateTime.Now;
            _dtRow["data_created"] = dtNow;
            _dtRow["data_updated"] = dtNow;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Rewrites every header column except input_type and data_created, selecting by midx; the
        /// row is validated as an edit first unless the caller says it already was.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder updateQry = new StringBuilder();

            sQry = "UPDATE estimate_m SET ";
            m_db.UpdateAppendA(updateQry, _dtRow, "estidate");
            m_db.UpdateAppendA(updateQry, _dtRow, "deliverydate");
            m_db.UpdateAppendN(updateQry, _dtRow, "ccode");
            m_db.UpdateAppendA(updateQry, _dtRow, "comp_name");
            m_db.UpdateAppendA(updateQry, _dtRow, "telno");
            m_db.UpdateAppendA(updateQry, _dtRow, "faxno");
            m_db.UpdateAppendA(updateQry, _dtRow, "email");
            m_db.UpdateAppendN(updateQry, _dtRow, "ocode");
            m_db.UpdateAppendN(updateQry, _dtRow, "charge_code");
            m_db.UpdateAppendA(updateQry, _dtRow, "refer");
            m_db.UpdateAppendA(updateQry, _dtRow, "title");
            m_db.UpdateAppendN(updateQry, _dtRow, "amount");
            m_db.UpdateAppendA(updateQry, _dtRow, "validate");
            m_db.UpdateAppendA(updateQry, _dtRow, "paytype");
            m_db.UpdateAppendN(updateQry, _dtRow, "vattype");
            m_db.UpdateAppendN(updateQry, _dtRow, "gcode");
            m_db.UpdateAppendA(updateQry, _dtRow, "remarks");
            m_db.UpdateAppendA(updateQry, _dtRow, "extra1");
            m_db.UpdateAppendA(updateQry, _dtRow, "extra2");
            m_db.UpdateAppendN(updateQry, _dtRow, "data_updater");
            // Exactly one header is addressed, by its midx.
            updateQry.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);

            sQry += updateQry.ToString();

            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // In-memory timestamp only; data_updated is not in the SET list.
            _dtRow["data_updated"] = DateTime.Now;
            _dtRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Saves a single column chosen by name, though the whole row is still validated first;
        /// data_updater is always written alongside.
        /// </summary>
        public bool UpdateField(DataRow _dtRow, string _fieldName, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidInput(SaveMode.EDIT, _dtRow))
            {
                return false;
            }

            string sQry;
            StringBuilder updateQry = new StringBuilder();

            sQry = string.Format("UPDATE {0} SET ", TABLE_NAME);

            // The appender is chosen by column kind: D for the two dates, N for the listed numeric
            // columns, and A for any other name, which is treated as text.
            switch (_fieldName)
            {
                case "estidate":
                case "deliverydate":
                    m_db.UpdateAppendD(updateQry, _dtRow, _fieldName);
                    break;
                case "ccode":
                case "charge_code":
                case "amount":
                case "vattype":
                case "deal_state":
                case "gcode":
                    m_db.UpdateAppendN(updateQry, _dtRow, _fieldName);
                    break;
                // This column is set to the database's NOW() rather than to a value from the row.
                case "data_updated":
                    m_db.UpdateAppendN(updateQry, "data_updated", "NOW()");
                    break;
                default:
                    m_db.UpdateAppendA(updateQry, _dtRow, _fieldName);
                    break;
            }

            // Changing ccode also rewrites the copied contact fields and gcode, and changing
            // comp_name rewrites ccode and gcode, so the header's customer data is saved together
            // in one UPDATE.
            if (_fieldName == "ccode")
            {
                m_db.UpdateAppendA(updateQry, _dtRow, "comp_name");
                m_db.UpdateAppendA(updateQry, _dtRow, "telno");
                m_db.UpdateAppendA(updateQry, _dtRow, "faxno");
                m_db.UpdateAppendA(updateQry, _dtRow, "email");
                m_db.UpdateAppendN(updateQry, _dtRow, "gcode");
            }
            else if (_fieldName == "comp_name")
            {
                m_db.UpdateAppendN(updateQry, _dtRow, "ccode");
                m_db.UpdateAppendN(updateQry, _dtRow, "gcode");
            }

            m_db.UpdateAppendN(updateQry, _dtRow, "data_updater");
            updateQry.AppendFormat(" WHERE {0}={1}", KeyField, _dtRow[KeyField]);
            sQry += updateQry.ToString();

            if (m_db.ExecuteNonQuery(sQry) <= 0)
            {
                return false;
            }

            // When data_updated itself was just saved from NOW(), the local value is not replaced
            // with the client clock.
            if (_fieldName != "data_updated")
            {
                _dtRow["data_updated"] = DateTime.Now;
            }
            _dtRow.AcceptChanges();

            return true;
        }
                
        /// <summary>
        /// Deletes one header by key; a zero-row delete shows MSG_DEL_FAIL and returns false.
        /// Detail rows are not touched here.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            if (!_isCheckedValidity && !IsValidDelete(_code))
            {
                return false;
            }

            if (m_db.ExecuteDeleteN(TableName, KeyField, _code) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the two dates are required; the remaining checks limit lengths, and the email is
        /// also checked for format.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }

            // 견적일자.
            if (!IsValidCaseRequired(Properties.Resources.Str00172, "estidate", _dtRow))
            {
                return false;
            }

            // 납품예정일자
            if (!IsValidCaseRequired(Properties.Resources.Str03693, "deliverydate", _dtRow))
            {
                return false;
            }

            // 회사명.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00288, "comp_name", _dtRow, 70))
            {
                return false;
            }

            // 담당자
            if (!IsValidCaseMaxLength(Properties.Resources.Str00182, "refer", _dtRow, 50))
            {
                return false;
            }

            // 견적설명
            if (!IsValidCaseMaxLength(Properties.Resources.Str03694, "title", _dtRow, 50))
            {
                return false;
            }

            // 유효기간
            if (!IsValidCaseMaxLength(Properties.Resources.Str00190, "validate", _dtRow, 50))
            {
                return false;
            }
            // 납품조건
            if (!IsValidCaseMaxLength(Properties.Resources.Str03695, "paytype", _dtRow, 100))
            {
                return false;
            }
            // 비고 정보.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00177, "remarks", _dtRow, 1000))
            {
                return false;
            }

            // 기타정보1.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00181, "extra1", _dtRow, 100))
            {
                return false;
            }

            // 기타정보2.
            if (!IsValidCaseMaxLength(Properties.Resources.Str00187, "extra2", _dtRow, 100))
            {
                return false;
            }

            // 거래처 전화번호.
            if (!IsValidCaseMaxLength(Properties.Resources.Str03696, "telno", _dtRow, 20))
            {
                return false;
            }

            // 거래처 팩스번호.
            if (!IsValidCaseMaxLength(Properties.Resources.Str03697, "faxno", _dtRow, 20))
            {
                return false;
            }

            // 거래처 이메일.
            if (!IsValidCaseMaxLength(Properties.Resources.Str03698, "email", _dtRow, 50))
            {
                return false;
            }
            // Runs after the 50-character check, so an over-long address fails with the length
            // message first.
            if (!IsValidFormat(MjLib.DataVerify.IsValidEmail, Properties.Resources.Str03698, "email", _dtRow, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds no conditions beyond the base check.
        /// </summary>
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
            return base.GetNewRow(_dtTable);
        }

        /// <summary>
        /// Removes the header with the given midx only when estimate_d has no line with that midx.
        /// For example, midx 42 with no lines is deleted, while midx 42 with one line is kept. The
        /// affected-row count is not inspected, so the caller gets no signal either way.
        /// </summary>
        public void DeleteEmptyMaster(int _midx)
        {
            string sQry = String.Format("DELETE a FROM {0} AS a WHERE a.midx = {1} AND NOT EXISTS (SELECT 1 FROM {2} AS b WHERE a.midx = b.midx)", TABLE_NAME, _midx, TABLE_DET_NAME);
            m_db.ExecuteNonQuery(sQry);
        }

        #endregion INTERFACE_FUNCTION
    }
}
