/*
 * Stores which products belong to a discount event and at what price, one row per nidx and pcode
 * pair. InsertRow writes the pair, the price and the audit columns, then stamps data_created and
 * data_updated on the DataRow from the client clock and accepts its changes. Edits bypass the
 * inherited UpdateRow and go through UpdateRow_New, which needs the pcode from before the edit to
 * find the line. DeleteRow removes one pair, and the event master's DeleteRow also clears this
 * table by nidx.
 */
using System;
using System.Data;
using System.Text;

using MjLib.DB;
using MjLib;

namespace J3Main.DbObject
{
    /// <summary>
    /// Assigns products, each with an event price, to a discount event. The key is nidx and pcode.
    /// </summary>
    class HanEvent_X_ProductTable : TableBase
    {
        private const string TABLE_NAME = "han_event_x_product";
        private const string CODE_FIELD1 = "nidx";
        private const string CODE_FIELD2 = "pcode";


        public HanEvent_X_ProductTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, true, CODE_FIELD2, true)
        {
        }


        #region Overrides Functions

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            StringBuilder strParams = new StringBuilder();

            // Unlike the store assignment table, there is no duplicate-pair check here, so a
            // repeated pair relies on the database key to fail.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false)
            {
                return false;
            }

            // The column list and the InsertAppend calls must stay in the same order: nidx, pcode,
            // price, then the audit columns.
            string strSql = "INSERT INTO " + TABLE_NAME + " (" + CODE_FIELD1 + ", " + CODE_FIELD2;

            strSql = strSql + ", price";
            strSql = strSql + " , data_created, data_creator, data_updater) VALUES (";

            m_db.InsertAppendN(strParams, _dtRow[CODE_FIELD1]);
            m_db.InsertAppendN(strParams, _dtRow[CODE_FIELD2]);

            m_db.InsertAppendN(strParams, _dtRow["price"]);
            m_db.InsertAppendN(strParams, "NOW()");
            m_db.InsertAppendN(strParams, _dtRow["data_creator"]);
            m_db.InsertAppendN(strParams, _dtRow["data_updater"]);
            strParams.Append(")");

            strSql += strParams.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }

            // The stamps are set only after a successful INSERT. AcceptChanges then marks the row
            // unchanged, so a failed insert leaves the row in its added state for a retry.
            DateTime modifyTime = DateTime.Now;
            _dtRow["data_created"] = modifyTime;
            _dtRow["data_updated"] = modifyTime;
            _dtRow.AcceptChanges();

            return true;
        }


        /// <summary>
        /// Returns true without writing. Price or product changes must use UpdateRow_New with the
        /// original pcode.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            return true;
        }


        /// <summary>
        /// _iPcode is the pcode before the edit. Both pcode and price can change in the same
        /// statement.
        /// </summary>
        public bool UpdateRow_New(DataRow _dtRow, int _iPcode, bool _isCheckedValidity = false)
        {
            // Validation in EDIT mode only requires a pcode. The price is not checked here.
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                return false;
            }

            StringBuilder strParams = new StringBuilder();
            string strSql = "UPDATE " + TABLE_NAME + " SET ";

            m_db.UpdateAppendN(strParams, _dtRow, CODE_FIELD2);
            m_db.UpdateAppendN(strParams, _dtRow, "price");
            m_db.UpdateAppendN(strParams, _dtRow, "data_updater");
            long lNidx;
            // The SET part is assembled before nidx is parsed, but nothing runs if the parse
            // fails.
            if (long.TryParse(_dtRow[CODE_FIELD1].ToString(), out lNidx) == false)
            {
                return false;
            }
            // Matching on both keys limits the update to one event-product line.
            strParams.AppendFormat(" WHERE {0}={1} and {2}={3}", CODE_FIELD1, lNidx, CODE_FIELD2, _iPcode);

            // Example: nidx 12 with old pcode 3001 gives WHERE nidx=12 and pcode=3001, while SET
            // carries the row's new pcode, price and data_updater.
            strSql += strParams.ToString();

            if (m_db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            else
            {
                // data_created is not touched on edit. Only data_updated is refreshed, again from
                // the client clock.
                _dtRow["data_updated"] = DateTime.Now;
                _dtRow.AcceptChanges();
            }

            return true;
        }


        public override bool DeleteRow(string _nidx, string _pcode, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidDelete(_nidx, _pcode) == false)
            {
                return false;
            }

            // Both keys are passed on as the caller's strings. Zero deleted rows shows the
            // delete-failure message and returns false.
            if (m_db.ExecuteDeleteN(this.TableName, this.KeyField, _nidx, this.KeyField2, _pcode) <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_FAIL);
                return false;
            }

            return true;
        }


        #endregion // Overrides Functions


        #region Validity Check Functions

        /// <summary>
        /// Shared by insert and UpdateRow_New. After the base checks it only enforces a required
        /// pcode.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (base.IsValidInput(_saveMode, _dtRow) == false)
            {
                return false;
            }

            //* 상품코드 : 필수입력 체크
            if (base.IsValidCaseRequired(Properties.Resources.Str00081, CODE_FIELD2, _dtRow) == false) return false;

            return true;
        }


        public override bool IsValidDelete(string _nidx, string _pcode)
        {
            if (base.IsValidDelete(_nidx, _pcode) == false)
            {
                return false;
            }

            return true;
        }


        #endregion // Validity Check Functions


        #region etc

        /// <summary>
        /// Returns the base class's new row unchanged.
        /// </summary>
        public override System.Data.DataRow GetNewRow(System.Data.DataTable _dtTable)
        {
            System.Data.DataRow dtNewRow = base.GetNewRow(_dtTable);
            return dtNewRow;
        }


        #endregion // etc

    }
}
