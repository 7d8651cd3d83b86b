/*
 * Stores order rows in the sale_mk table, keyed by midx and seq, by building INSERT text and
 * sending it through m_db.ExecuteNonQuery. InsertTable validates every row of a DataTable before
 * any SQL is built, then sends all rows in one multi-row INSERT. So either one statement carries
 * every row, or nothing is sent when a row fails validation. InsertRow writes a single row with
 * its own shorter column list and reformats three time columns first. IsValidInput runs the base
 * checks plus a maximum-length check for each text column. IsValidInput_Marsa runs that same
 * sequence as a separate public method.
 */
using System;
using System.Data;
using System.Windows;
using MjLib.DB;

namespace J3Main.DbObject
{
    class SaleOpenMarketTable : TableBase
    {
        /// <summary>
        /// The first entry of this array feeds both the base constructor and TABLE_NAME.
        /// </summary>
        private static string[] TABLE_NAMES = new string[] { "sale_mk" };
        private readonly string TABLE_NAME = "sale_mk";
        private const string MAST_CODE = "midx";
        private const string DET_SEQ = "seq";

        /// <summary>
        /// Passes sale_mk, midx and seq to TableBase, then sets TABLE_NAME from the same array
        /// entry so the two names always match.
        /// </summary>
        public SaleOpenMarketTable(Database _db, BizMode _bizMode)
            : base(_db, SaleOpenMarketTable.TABLE_NAMES[0], MAST_CODE, true, DET_SEQ, true)
        {

            TABLE_NAME = SaleOpenMarketTable.TABLE_NAMES[0];
        }
        #region 테이블 조작
        /// <summary>
        /// Every row is validated before anything is built or sent. One invalid row returns false
        /// with nothing written to the table.
        /// </summary>
        public override bool InsertTable(DataTable _dt, object _parm, bool _isCheckedValidity = false)
        {
            
            foreach (DataRow dt in _dt.Rows)
            {
                if (!_isCheckedValidity)
                {
                    if (!IsValidInput(SaveMode.ADDNEW, dt))
                    {
                        return false;
                    }
                }
            }

            System.Text.StringBuilder _sb;
            string _sConstn;
            string _sCmd;

            
            _sb = new System.Text.StringBuilder();

            _sConstn = string.Empty;
            // The column list is fixed at 40 columns, from midx through data_updater. Each row's
            // values below must be appended in exactly this order.
            _sCmd = string.Format("INSERT INTO {0} (midx, seq, mk_site, mk_pname, mk_opname, mk_ordtime, mk_paytime, mk_coltime, mk_qnt, mk_total, mk_buyid, mk_buyname, mk_buytelno, mk_buyhpno, mk_receivname, mk_receivtelno, mk_receivhpno, mk_deltype, mk_delprice, mk_delzip,mk_deladdr, mk_delmsg, mk_delname, mk_invoice, mk_caution, mk_ordno, mk_pcode, mk_sitecode, mk_siteordno, mk_sitepcode,mk_add, mk_opprice, mk_addprice, mk_price, mk_amount, mk_fixdate, mk_realprodnm, data_created, data_creator, data_updater", TABLE_NAME);
            _sCmd += ") VALUES ";            
            int _iRowCnt;

            // _iRowCnt is only used to decide whether a comma is needed before the next value
            // group.
            _iRowCnt = 0;
            foreach (DataRow _nRow in _dt.Rows)//DataTable.Rows List로 반복
            {
                // Each row receives the current client time in data_created and data_updated and
                // is accepted here, before the statement runs. A later failed statement therefore
                // does not bring back the rows' earlier state. The data_created value actually
                // sent is NOW(), not this client time.
                DateTime _nowTime = DateTime.Now;
                _nRow["data_created"] = _nowTime;
                _nRow["data_updated"] = _nowTime;
                _nRow.AcceptChanges();
                // For three rows, _sConstn grows from (a) to (a),(b) to (a),(b),(c), giving one
                // VALUES list.
                if (_iRowCnt > 0)
                {
                    _sConstn += ",";
                }
                _sConstn += "(";
                // Clearing the builder for each row means only this row's values sit between the
                // parentheses added around it.
                _sb.Clear();

                m_db.InsertAppendN(_sb, _nRow[MAST_CODE]);
                m_db.InsertAppendN(_sb, _nRow[DET_SEQ]);
                m_db.InsertAppendA(_sb, _nRow["mk_site"]);
                m_db.InsertAppendA(_sb, _nRow["mk_pname"]);
                m_db.InsertAppendA(_sb, _nRow["mk_opname"]);
                m_db.InsertAppendA(_sb, _nRow["mk_ordtime"]);
                m_db.InsertAppendA(_sb, _nRow["mk_paytime"]);
                m_db.InsertAppendA(_sb, _nRow["mk_coltime"]);
                m_db.InsertAppendN(_sb, _nRow["mk_qnt"]);
                m_db.InsertAppendN(_sb, _nRow["mk_total"]);
                m_db.InsertAppendA(_sb, _nRow["mk_buyid"]);
                m_db.InsertAppendA(_sb, _nRow["mk_buyname"]);
                m_db.InsertAppendA(_sb, _nRow["mk_buytelno"]);
                m_db.InsertAppendA(_sb, _nRow["mk_buyhpno"]);
                m_db.InsertAppendA(_sb, _nRow["mk_receivname"]);
                m_db.InsertAppendA(_sb, _nRow["mk_receivtelno"]);
                m_db.InsertAppendA(_sb, _nRow["mk_receivhpno"]);
                m_db.InsertAppendA(_sb, _nRow["mk_deltype"]);
                m_db.InsertAppendN(_sb, _nRow["mk_delprice"]);
                m_db.InsertAppendA(_sb, _nRow["mk_delzip"]);
                m_db.InsertAppendA(_sb, _nRow["mk_deladdr"]);
                m_db.InsertAppendA(_sb, _nRow["mk_delmsg"]);
                m_db.InsertAppendA(_sb, _nRow["mk_delname"]);
                m_db.InsertAppendA(_sb, _nRow["mk_invoice"]);
                m_db.InsertAppendA(_sb, _nRow["mk_caution"]);
                m_db.InsertAppendA(_sb, _nRow["mk_ordno"]);
                m_db.InsertAppendA(_sb, _nRow["mk_pcode"]);
                m_db.InsertAppendA(_sb, _nRow["mk_sitecode"]);
                m_db.InsertAppendA(_sb, _nRow["mk_siteordno"]);
                m_db.InsertAppendA(_sb, _nRow["mk_sitepcode"]);
                m_db.InsertAppendA(_sb, _nRow["mk_add"]);
                m_db.InsertAppendN(_sb, _nRow["mk_opprice"]);
                m_db.InsertAppendN(_sb, _nRow["mk_addprice"]);
                m_db.InsertAppendN(_sb, _nRow["mk_price"]);
                m_db.InsertAppendN(_sb, _nRow["mk_amount"]);
                // mk_fixdate goes through InsertAppendN, while the three time columns above use
                // InsertAppendA.
                m_db.InsertAppendN(_sb, _nRow["mk_fixdate"]);
                m_db.InsertAppendA(_sb, _nRow["mk_realprodnm"]);
                // The data_created value is the text NOW(), not the client time just stored on the
                // row.
                m_db.InsertAppendN(_sb, "NOW()");
                m_db.InsertAppendN(_sb, _nRow["data_creator"]);
                m_db.InsertAppendN(_sb, _nRow["data_updater"]);
                
                _sConstn += _sb.ToString();
                _sConstn += ")";
                _iRowCnt++;

            }        
            // An empty DataTable leaves nothing after VALUES in the statement.
            _sCmd = _sCmd + _sConstn;
            // The whole batch succeeds or fails as one statement; a result of zero or below
            // returns false.
            if (m_db.ExecuteNonQuery(_sCmd) <= 0)
            { return false; }

            return true;
        }
        /// <summary>
        /// Single-row variant that differs from InsertTable in three ways. Its column list leaves
        /// out mk_fixdate and mk_realprodnm, so those columns are never written here. midx and seq
        /// go through InsertAppendA rather than InsertAppendN. The DataRow itself is neither
        /// modified nor accepted.
        /// </summary>
        public override bool InsertRow(DataRow _dtRow, object _parm, bool _isCheckedValidity = false, bool _isCreatedTime = false)
        {
            if (!_isCheckedValidity)
            {
                if (!IsValidInput(SaveMode.ADDNEW, _dtRow))
                {
                    return false;
                }
            }

            System.Text.StringBuilder _sb;
            _sb = new System.Text.StringBuilder();
            string _sCmd;
            _sb.Clear();
            _sCmd = string.Format("INSERT INTO {0} ", TABLE_NAME);
            _sCmd += "(";
            // This statement names 38 columns, and the appends below must add exactly 38 values in
            // this order.
            _sCmd = string.Format("INSERT INTO {0} (midx, seq, mk_site, mk_pname, mk_opname, mk_ordtime, mk_paytime, mk_coltime, mk_qnt, mk_total, mk_buyid, mk_buyname, mk_buytelno, mk_buyhpno, mk_receivname, mk_receivtelno, mk_receivhpno, mk_deltype, mk_delprice, mk_delzip,mk_deladdr, mk_delmsg, mk_delname, mk_invoice, mk_caution, mk_ordno, mk_pcode, mk_sitecode, mk_siteordno, mk_sitepcode,mk_add, mk_opprice, mk_addprice, mk_price, mk_amount, data_created, data_creator, data_updater", TABLE_NAME);

            _sCmd += ") VALUES (";

            m_db.InsertAppendA(_sb, _dtRow[MAST_CODE]);
            m_db.InsertAppendA(_sb, _dtRow[DET_SEQ]);
            m_db.InsertAppendA(_sb, _dtRow["mk_site"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_pname"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_opname"]);

            // An empty text value is passed through unchanged. Anything else is parsed with
            // Convert.ToDateTime and rewritten in yyyy-MM-dd HH:mm:ss form, so a value that cannot
            // be parsed throws instead of returning false. A DBNull value takes the empty branch,
            // because DBNull.ToString returns an empty string.
            if (_dtRow["mk_ordtime"].ToString() == "")
            {
                m_db.InsertAppendA(_sb, _dtRow["mk_ordtime"]);
            }
            else
            {
                m_db.InsertAppendA(_sb, Convert.ToDateTime(_dtRow["mk_ordtime"]).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            // mk_paytime follows the same empty-or-reformat rule as mk_ordtime.
            if (_dtRow["mk_paytime"].ToString() == "")
            {
                m_db.InsertAppendA(_sb, _dtRow["mk_paytime"]);
            }
            else
            {
                m_db.InsertAppendA(_sb, Convert.ToDateTime(_dtRow["mk_paytime"]).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            // mk_coltime follows the same empty-or-reformat rule as mk_ordtime.
            if (_dtRow["mk_coltime"].ToString() == "")
            {
                m_db.InsertAppendA(_sb, _dtRow["mk_coltime"]);
            }
            else
            {
                m_db.InsertAppendA(_sb, Convert.ToDateTime(_dtRow["mk_coltime"]).ToString("yyyy-MM-dd HH:mm:ss"));
            }

            m_db.InsertAppendN(_sb, _dtRow["mk_qnt"]);
            m_db.InsertAppendN(_sb, _dtRow["mk_total"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_buyid"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_buyname"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_buytelno"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_buyhpno"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_receivname"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_receivtelno"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_receivhpno"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_deltype"]);
            m_db.InsertAppendN(_sb, _dtRow["mk_delprice"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_delzip"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_deladdr"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_delmsg"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_delname"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_invoice"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_caution"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_ordno"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_pcode"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_sitecode"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_siteordno"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_sitepcode"]);
            m_db.InsertAppendA(_sb, _dtRow["mk_add"]);
            m_db.InsertAppendN(_sb, _dtRow["mk_opprice"]);
            m_db.InsertAppendN(_sb, _dtRow["mk_addprice"]);
            m_db.InsertAppendN(_sb, _dtRow["mk_price"]);
            m_db.InsertAppendN(_sb, _dtRow["mk_amount"]);
            // data_created again receives the text NOW() instead of a value from the row.
            m_db.InsertAppendN(_sb, "NOW()");
            m_db.InsertAppendN(_sb, _dtRow["data_creator"]);
            m_db.InsertAppendN(_sb, _dtRow["data_updater"]);
            // This closing parenthesis ends the VALUES list opened in _sCmd.
            _sb.Append(")");

            _sCmd = _sCmd + _sb.ToString();
            // A result of zero or below means the row was not inserted, and false is returned.
            if (m_db.ExecuteNonQuery(_sCmd) <= 0)
            { return false; }

            return true;
        }
        #endregion
        #region 유효성 체크
        /// <summary>
        /// Runs the base checks first, then a length limit for each text column in the order shown.
        /// The first column over its limit stops the checks and returns false. Most limits are 100,
        /// while mk_deladdr, mk_delmsg and mk_caution allow 200. Key, numeric and time columns get
        /// no length check here.
        /// </summary>
        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트명", "mk_site", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("상품명", "mk_pname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("주문선택사항", "mk_opname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자ID", "mk_buyid", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자명", "mk_buyname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자전화번호", "mk_buytelno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자휴대폰번호", "mk_buyhpno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("수령자명", "mk_receivname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("수령자전화번호", "mk_receivtelno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("수령자휴대폰번호", "mk_receivhpno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송방법", "mk_deltype", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송지우편번호", "mk_delzip", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송지주소", "mk_deladdr", _dtRow, 200))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송메세지", "mk_delmsg", _dtRow, 200))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송사명", "mk_delname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("송장번호", "mk_invoice", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("주의메세지", "mk_caution", _dtRow, 200))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("주문고유번호", "mk_ordno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("마스터상품코드", "mk_pcode", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트코드", "mk_sitecode", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트 주문번호", "mk_siteordno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트 상품코드", "mk_sitepcode", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트 추가구매옵션", "mk_add", _dtRow, 100))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs the same base checks and the same column limits, in the same order, as
        /// IsValidInput. It is not an override, and neither InsertTable nor InsertRow calls it, so
        /// it only runs when a caller names it directly.
        /// </summary>
        public bool IsValidInput_Marsa(SaveMode _saveMode, DataRow _dtRow)
        {
            if (!base.IsValidInput(_saveMode, _dtRow))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트명", "mk_site", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("상품명", "mk_pname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("주문선택사항", "mk_opname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자ID", "mk_buyid", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자명", "mk_buyname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자전화번호", "mk_buytelno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("구매자휴대폰번호", "mk_buyhpno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("수령자명", "mk_receivname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("수령자전화번호", "mk_receivtelno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("수령자휴대폰번호", "mk_receivhpno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송방법", "mk_deltype", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송지우편번호", "mk_delzip", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송지주소", "mk_deladdr", _dtRow, 200))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송메세지", "mk_delmsg", _dtRow, 200))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("배송사명", "mk_delname", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("송장번호", "mk_invoice", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("주의메세지", "mk_caution", _dtRow, 200))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("주문고유번호", "mk_ordno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("마스터상품코드", "mk_pcode", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트코드", "mk_sitecode", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트 주문번호", "mk_siteordno", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트 상품코드", "mk_sitepcode", _dtRow, 100))
            {
                return false;
            }
            if (!IsValidCaseMaxLength("판매사이트 추가구매옵션", "mk_add", _dtRow, 100))
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
