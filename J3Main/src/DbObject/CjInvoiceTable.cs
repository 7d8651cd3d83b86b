/*
 * Reads and writes rows of the cj_invoice table, where each row is identified by the pair cust_id
 * and invc_no. InsertRow and UpdateRow validate unless told validation already ran, then build one
 * SQL statement from the DataRow. The insert writes all 37 columns; the update rewrites the 35
 * non-key ones. DeleteRow never touches the database. The static BackInvoice clears the use flag
 * of an invoice number in ilogen_invoice through GVar.Db. EscapeSqlValue prepares text values that
 * are then placed between quotes by hand.
 */
using System;
using System.Linq;
using System.Text;
using MjLib;
using MjLib.DB;
using System.Windows;
using System.Data;
using static J3Main.Modules.FillComboBoxUtil;
using J3Main.Modules;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;

namespace J3Main.DbObject
{
    internal class CjInvoiceTable : TableBase
    {
        const string TABLE_NAME = "cj_invoice";

        const string CODE_FIELD1 = "cust_id"; //고객ID
        const string CODE_FIELD2 = "invc_no"; //송장번호

        /// <summary>
        /// Registers cust_id and invc_no with the base as a two-column key. No database-generated
        /// code is involved, so both values must already be in the row.
        /// </summary>
        public CjInvoiceTable(Database _db) : base(_db, TABLE_NAME, CODE_FIELD1, false, CODE_FIELD2, false) { }
        #region 입력/수정/조회

        public override bool InsertRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.ADDNEW, _dtRow) == false) { return false; }
            //데이터 저장 쿼리
            if (InsertInvoice(_dtRow) == false) { return false; }
            return true;
        }

        /// <summary>
        /// Both key values come from the row, so nothing is read back after the insert.
        /// </summary>
        private bool InsertInvoice(DataRow _dtRow)
        {
            string strQry;                      // 실행용 쿼리

            // The column list is positional: its 37 names match the 37 appends below one for one.
            // A column added or moved here must be added or moved there at the same place.
            strQry = "INSERT INTO cj_invoice (cust_id, invc_no, p_clsfcd, p_subclsfcd, p_clsfaddr, p_clldlcbranshortnm, p_clldlvempnm, p_clldlvempnicknm, p_rspsdiv, p_p2pcd,";
            strQry += " goodsNm, takeDt, goodscnt, shipcharge, freightcode,boxtypecd, boxqty, ";
            strQry += " remarks, sndCustNm, sndTelNo, sndHandNo, sndZipCd, sndZipSeq, sndCustAddr1,";
            strQry += " sndCustAddr2, rcvCustNm, rcvTelNo, rcvHandNo, rcvZipCd,";
            strQry += " rcvZipSeq, rcvCustAddr1, rcvCustAddr2, rcvCustNm_Real,";
            strQry += " rcvTelNo_Real, rcvHandNo_Real, state, custuseno";
            strQry += ") VALUES (";

            StringBuilder strV = new StringBuilder();               // 입력 데이터 (Data값을 모아두기 위한 것)

            // The two key values go first, matching cust_id and invc_no at the head of the column
            // list.
            m_db.InsertAppendA(strV, _dtRow[CODE_FIELD1]);//고객ID
            m_db.InsertAppendA(strV, _dtRow[CODE_FIELD2]);//송장번호
            m_db.InsertAppendA(strV, _dtRow["p_clsfcd"]);
            m_db.InsertAppendA(strV, _dtRow["p_subclsfcd"]);
            m_db.InsertAppendA(strV, _dtRow["p_clsfaddr"]);
            m_db.InsertAppendA(strV, _dtRow["p_clldlcbranshortnm"]);
            m_db.InsertAppendA(strV, _dtRow["p_clldlvempnm"]);
            m_db.InsertAppendA(strV, _dtRow["p_clldlvempnicknm"]);
            m_db.InsertAppendA(strV, _dtRow["p_rspsdiv"]);
            m_db.InsertAppendA(strV, _dtRow["p_p2pcd"]);
            m_db.InsertAppendA(strV, _dtRow["goodsNm"]);
            m_db.InsertAppendA(strV, _dtRow["takeDt"]);
            m_db.InsertAppendA(strV, _dtRow["goodscnt"]);
            // shipcharge, boxqty and state use the N variant, here and in UpdateRow; every other
            // column uses the A variant.
            m_db.InsertAppendN(strV, _dtRow["shipcharge"]);
            m_db.InsertAppendA(strV, _dtRow["freightcode"]);
            m_db.InsertAppendA(strV, _dtRow["boxtypecd"]);
            m_db.InsertAppendN(strV, _dtRow["boxqty"]);
            m_db.InsertAppendA(strV, _dtRow["remarks"]);
            m_db.InsertAppendA(strV, _dtRow["sndCustNm"]);
            m_db.InsertAppendA(strV, _dtRow["sndTelNo"]);
            m_db.InsertAppendA(strV, _dtRow["sndHandNo"]);
            m_db.InsertAppendA(strV, _dtRow["sndZipCd"]);
            m_db.InsertAppendA(strV, _dtRow["sndZipSeq"]);
            m_db.InsertAppendA(strV, _dtRow["sndCustAddr1"]);
            m_db.InsertAppendA(strV, _dtRow["sndCustAddr2"]);
            m_db.InsertAppendA(strV, _dtRow["rcvCustNm"]);
            m_db.InsertAppendA(strV, _dtRow["rcvTelNo"]);
            m_db.InsertAppendA(strV, _dtRow["rcvHandNo"]);
            m_db.InsertAppendA(strV, _dtRow["rcvZipCd"]);
            m_db.InsertAppendA(strV, _dtRow["rcvZipSeq"]);
            m_db.InsertAppendA(strV, _dtRow["rcvCustAddr1"]);
            m_db.InsertAppendA(strV, _dtRow["rcvCustAddr2"]);
            m_db.InsertAppendA(strV, _dtRow["rcvCustNm_Real"]);
            m_db.InsertAppendA(strV, _dtRow["rcvTelNo_Real"]);
            m_db.InsertAppendA(strV, _dtRow["rcvHandNo_Real"]);
            m_db.InsertAppendN(strV, _dtRow["state"]);
            m_db.InsertAppendA(strV, _dtRow["custuseno"]);
            strV.Append(")");

            strQry += strV.ToString();

            // Zero affected rows returns false.
            if (m_db.ExecuteNonQuery(strQry) <= 0) { return false; }

            return true;
        }


        /// <summary>
        /// The SET list leaves out cust_id and invc_no, so an update never changes a row's key.
        /// </summary>
        public override bool UpdateRow(DataRow _dtRow, bool _isCheckedValidity = false)
        {
            if (_isCheckedValidity == false && IsValidInput(SaveMode.EDIT, _dtRow) == false) { return false; }

            string strQry;                      // 실행용 쿼리
            StringBuilder strF = new StringBuilder();               // 입력 필드 (Field명을 모아두기 위한 것)
            strQry = "UPDATE cj_invoice SET ";

            m_db.UpdateAppendA(strF, _dtRow, "p_clsfcd");
            m_db.UpdateAppendA(strF, _dtRow, "p_subclsfcd");
            m_db.UpdateAppendA(strF, _dtRow, "p_clsfaddr");
            m_db.UpdateAppendA(strF, _dtRow, "p_clldlcbranshortnm");
            m_db.UpdateAppendA(strF, _dtRow, "p_clldlvempnm");
            m_db.UpdateAppendA(strF, _dtRow, "p_clldlvempnicknm");
            m_db.UpdateAppendA(strF, _dtRow, "p_rspsdiv");
            m_db.UpdateAppendA(strF, _dtRow, "p_p2pcd");
            m_db.UpdateAppendA(strF, _dtRow, "goodsNm");
            m_db.UpdateAppendA(strF, _dtRow, "takeDt");
            m_db.UpdateAppendA(strF, _dtRow, "goodscnt");
            m_db.UpdateAppendN(strF, _dtRow, "shipcharge");
            m_db.UpdateAppendA(strF, _dtRow, "freightcode");
            m_db.UpdateAppendA(strF, _dtRow, "boxtypecd");
            m_db.UpdateAppendN(strF, _dtRow, "boxqty");
            m_db.UpdateAppendA(strF, _dtRow, "remarks");
            m_db.UpdateAppendA(strF, _dtRow, "sndCustNm");
            m_db.UpdateAppendA(strF, _dtRow, "sndTelNo");
            m_db.UpdateAppendA(strF, _dtRow, "sndHandNo");
            m_db.UpdateAppendA(strF, _dtRow, "sndZipCd");
            m_db.UpdateAppendA(strF, _dtRow, "sndZipSeq");
            m_db.UpdateAppendA(strF, _dtRow, "sndCustAddr1");
            m_db.UpdateAppendA(strF, _dtRow, "sndCustAddr2");
            m_db.UpdateAppendA(strF, _dtRow, "rcvCustNm");
            m_db.UpdateAppendA(strF, _dtRow, "rcvTelNo");
            m_db.UpdateAppendA(strF, _dtRow, "rcvHandNo");
            m_db.UpdateAppendA(strF, _dtRow, "rcvZipCd");
            m_db.UpdateAppendA(strF, _dtRow, "rcvZipSeq");
            m_db.UpdateAppendA(strF, _dtRow, "rcvCustAddr1");
            m_db.UpdateAppendA(strF, _dtRow, "rcvCustAddr2");
            m_db.UpdateAppendA(strF, _dtRow, "rcvCustNm_Real");
            m_db.UpdateAppendA(strF, _dtRow, "rcvTelNo_Real");
            m_db.UpdateAppendA(strF, _dtRow, "rcvHandNo_Real");
            m_db.UpdateAppendN(strF, _dtRow, "state");
            m_db.UpdateAppendA(strF, _dtRow, "custuseno");
            // Both key values are escaped and quoted, so a key of 12'3 is written as '12''3'. The
            // values are read from the row as it currently stands.
            strF.AppendFormat(" WHERE {0} = '{1}' AND {2} = '{3}'", KeyField, EscapeSqlValue(_dtRow[CODE_FIELD1]), KeyField2, EscapeSqlValue(_dtRow[CODE_FIELD2]));
            strQry += strF.ToString();

            // Returns false when no row matched the pair of keys.
            if (m_db.ExecuteNonQuery(strQry) <= 0)  { return false; }

            return true;
        }


        /// <summary>
        /// Returns true without validating or running any query. Deleting an invoice through this
        /// class therefore always reports success and leaves cj_invoice as it was.
        /// </summary>
        public override bool DeleteRow(string _code, bool _isCheckedValidity = false)
        {
            return true;
        }
        #endregion

        #region 검증

        public override bool IsValidInput(SaveMode _saveMode, DataRow _dtRow)
        {
            // Only the base rules apply; no field lengths are checked for this table.
            if (base.IsValidInput(_saveMode, _dtRow) == false) { return false; }

            return true;
        }

        public override bool IsValidDelete(string _code)
        {
            if (base.IsValidDelete(_code) == false) { return false; }

            return true;
        }
        #endregion

        #region 조회

        public override DataRow GetNewRow(DataTable _dtTable)
        {
            return base.GetNewRow(_dtTable);
        }
        #endregion

        //송장 사용 해제
        public static void BackInvoice(string _sInvoice)
        {
            // Only the exact empty string skips the update.
            if( _sInvoice == "" )
            {
                return;
            }

            // Works on ilogen_invoice, not cj_invoice. It runs on GVar.Db because a static method
            // has no m_db.
            string strQry = "UPDATE ilogen_invoice SET";
            strQry += " useyn = 0";
            strQry += " WHERE";
            strQry += " invoice = '" + EscapeSqlValue(_sInvoice) + "'";
            // Matching only useyn = 1 means a repeat call for the same number finds no row and
            // changes nothing.
            strQry += " AND useyn = 1";

            // The affected-row count is ignored, so callers cannot tell whether any invoice was
            // released.
            GVar.Db.ExecuteNonQuery(strQry);
        }

        //쿼리 문자열 값 이스케이프
        private static string EscapeSqlValue(object _value)
        {
            // Backslashes are doubled first, then single quotes, so a'b\c becomes a''b\\c.
            // Convert.ToString turns null into an empty string, and DBNull.Value also formats as
            // empty.
            return Convert.ToString(_value).Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
