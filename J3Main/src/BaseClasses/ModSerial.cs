/*
 * Creates, checks, deletes and updates serial-number records tied to a slip line (slip_midx,
 * slip_seq), with one master row in serial_m_new and one or more detail rows in serial_d_new per
 * serial. SerialCreate inserts one master and one linked detail row per unit of quantity; for
 * MAKEIN the number comes from a sequence with an "MK" prefix. GetChkSql builds the shared query
 * for all serials linked to a slip, and ChkDel_Validation, SerialAllDel_Mast and UpdateSerialDet
 * each run it and act on the rows. UpdateSerial dispatches on a numeric return type to add, delete
 * or re-stamp serials from makelist_m or makelist_d.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Data.SqlTypes;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;

using MjLib;
using MjLib.DB;
using MjWpfForms;

using J3Main.DbObject;
using Newtonsoft.Json;

namespace J3Main.BaseClasses
{
    public static class ModSerial
    {
        /// <summary>
        /// Used only for the sequence lookup in AutoMakeSerialNum; the other SQL in this class
        /// writes the table names out directly.
        /// </summary>
        private static string TABLE_NAME = "serial_m_new";
        /// <summary>
        /// Runs the loop body once per started unit: _Qty 2.5 passes i = 0, 1, 2 and makes three
        /// serials, while a negative quantity makes none. On a failed insert it shows a message and
        /// returns, and rows inserted in earlier passes stay in the database.
        /// </summary>
        public static void SerialCreate(Database _db, int _pcode, int _ocode, int _scode, double _Qty, SerialType _SerialType, string _SerialNum = "", int _iSlipMidx = 0, int _iSlipSeq = 0)
        {
            int i = 0;
            int m_iMidx = -1;
            if(_Qty == 0)
                return;

            for (i = 0; i < _Qty; i++)
            {
               
                m_iMidx = -1;

                //시리얼 마스터 생성
                SerialMstTable clsSerialMstDb = new SerialMstTable(_db);
                DataTable dtSerialMstDb = GVar.Db.GetEmptyDataTable(clsSerialMstDb.TableName);
                DataRow drSerialMstRow = clsSerialMstDb.GetNewRow(dtSerialMstDb);

                // Every pass uses the same _SerialNum unless the MAKEIN branch below overwrites
                // it.
                drSerialMstRow["serialno"] = _SerialNum;
                drSerialMstRow["pcode"] = _pcode;
                drSerialMstRow["ocode"] = _ocode;
                drSerialMstRow["scode"] = _scode;
                drSerialMstRow["out_yn"] = 0;//가출고 여부 초기 : 0
                // For MAKEIN, AutoMakeSerialNum replaces serialno and also fills serialseq.
                if(_SerialType == SerialType.MAKEIN)
                    AutoMakeSerialNum(_db, drSerialMstRow);

                if (clsSerialMstDb.InsertRow(drSerialMstRow, true) == false)
                {
                    MessageBox.Show("시리얼 생성시 오류발행", "확인");
                    return;
                }
                // Reads the master key back from the row after InsertRow, so the detail row below
                // can point to the new master.
                m_iMidx = (int)drSerialMstRow["midx"];

                //시리얼 디테일 생성
                SerialDetTable clsSerialDetDb = new SerialDetTable(_db);
                DataTable dtSerialDetDb = GVar.Db.GetEmptyDataTable(clsSerialDetDb.TableName);
                DataRow drSerialDetRow = clsSerialDetDb.GetNewRow(dtSerialDetDb);

                drSerialDetRow["midx"] = m_iMidx;
                drSerialDetRow["seq"] = 0; //히스토리 순이므로...우선 0 입력
                drSerialDetRow["ocode"] = _ocode;
                drSerialDetRow["scode"] = _scode;
                // The slip type is written as MAKEIN whatever _SerialType is, and GetChkSql and
                // IsSerialYn filter on slip_type, so these rows are found only when they are
                // queried as MAKEIN.
                drSerialDetRow["slip_type"] = SerialType.MAKEIN;//전표 타입은 입고로..
                drSerialDetRow["slip_midx"] = _iSlipMidx;
                drSerialDetRow["slip_seq"] = _iSlipSeq;
                drSerialDetRow["data_creator"] = GVar.LoginUser.UserCode;
                if (clsSerialDetDb.InsertRow(drSerialDetRow, true) == false)
                {
                    MessageBox.Show("시리얼 생성시 오류발행", "확인");
                    return;
                }
            }
        }

        /// <summary>
        /// Takes the next serialseq among rows whose serialno starts with "MK" and formats it to
        /// ten digits, e.g. 42 becomes "MK0000000042". The sequence is read here and stored only
        /// when the caller inserts the row.
        /// </summary>
        private static void AutoMakeSerialNum(Database _db, DataRow _dtRow)
        {
            //자동일 경우임.
            int iSerialSeq = 0;
            string strTmpSerial = string.Empty;
            iSerialSeq = _db.GetNextSeq(TABLE_NAME, "serialseq", "serialno LIKE 'MK%'", -1);
            _dtRow["serialseq"] = iSerialSeq;
            strTmpSerial = "MK" + iSerialSeq.ToString("D10");
            _dtRow["serialno"] = strTmpSerial;
        }

        /// <summary>
        /// Returns false when any serial linked to the slip has out_yn = 1 on its master. It
        /// returns true when the query gives null or no rows.
        /// </summary>
        public static bool ChkDel_Validation(SerialType serialType, int _iSlipMidx = 0, int _ISlipSeq = 0)
        {
            string strSql = string.Empty;
            DataTable dtTemp = null;
            
            strSql = GetChkSql(serialType,_iSlipMidx, _ISlipSeq);
            dtTemp = GVar.Db.GetDataTable(strSql, true, false);

            if (dtTemp == null)
            {
                return true;
            }
            
            // The join gives one row per detail, so a master can appear several times; out_yn
            // comes from the master, so repeats do not change the answer.
            if (dtTemp.Rows.Count > 0 && dtTemp.Select("out_yn = 1").Count() > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the masters of every serial linked to the slip. Only MAKEIN is handled, because
        /// GetChkSql builds SQL for that type alone.
        /// </summary>
        public static void SerialAllDel_Mast(SerialType serialType, int _iSlipMidx = 0, int _ISlipSeq = 0)
        {
            string strSql = string.Empty;
            DataTable dtTemp = null;

            strSql = GetChkSql(serialType, _iSlipMidx, _ISlipSeq);
            dtTemp = GVar.Db.GetDataTable(strSql, true, false);

            if (dtTemp == null)
            {
                return;
            }

            if (dtTemp.Rows.Count > 0 && serialType == SerialType.MAKEIN)
            {
                SerialAllDel_Makein(dtTemp);
            }
        }

        /// <summary>
        /// The table holds one row per detail, so a master with several detail rows has DeleteRow
        /// called once for each of them.
        /// </summary>
        private static void SerialAllDel_Makein(DataTable _dtTable)
        {
            SerialMstTable sTable = new SerialMstTable(GVar.Db);
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];
                sTable.DeleteRow(dr["midx"].ToString(),true);
            }
        }

        private static string GetChkSql(SerialType serialType, int _iSlipMidx = 0, int _ISlipSeq = 0)
        {
            string strSql = string.Empty;

            if (serialType == SerialType.MAKEIN)
            {
                strSql = "SELECT";
                strSql += " m.midx, m.serialno, m.out_yn, m.pcode, d.seq, d.ocode, d.scode, d.slip_type, d.slip_midx, d.slip_seq";
                strSql += " FROM serial_m_new AS m";
                strSql += " INNER JOIN serial_d_new AS d ON m.midx = d.midx";
                strSql += " WHERE";
                strSql += " m.midx IN(";
                strSql += " SELECT";
                strSql += " m.midx";
                strSql += " FROM serial_m_new AS m";
                strSql += " INNER JOIN serial_d_new AS d ON m.midx = d.midx";
                strSql += " WHERE";
                strSql += " d.slip_midx = " + _iSlipMidx.ToString();
                if (_ISlipSeq != 0)
                {
                    strSql += " AND d.slip_seq = " + _ISlipSeq.ToString();
                }
                strSql += " AND d.slip_type = " + ((int)serialType).ToString();
                strSql += " GROUP BY m.midx)";
                strSql += " ORDER BY m.midx, d.seq";
            }

            return strSql;
        }

        /// <summary>
        /// Unlike GetChkSql, this always filters on slip_seq, so a seq of 0 matches only details
        /// saved with slip_seq 0. The count is of joined rows, not of distinct serials.
        /// </summary>
        public static bool IsSerialYn(SerialType serialType, int _iSlipMidx = 0, int _ISlipSeq = 0)
        {
            string strSql = string.Empty;

            strSql = "SELECT COUNT(*) AS cnt";
            strSql += " FROM serial_m_new AS m";
            strSql += " INNER JOIN serial_d_new AS d ON m.midx = d.midx";
            strSql += " WHERE";
            strSql += " d.slip_midx = " + _iSlipMidx.ToString();
            strSql += " AND d.slip_seq = " + _ISlipSeq.ToString();
            strSql += " AND d.slip_type = " + ((int)serialType).ToString();

            if(GMod.ConvertToInt(GVar.Db.ExecuteScalar(strSql, true)) > 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// _iReturnType picks the action: 1 adds serials, 2 deletes masters by key, 3 copies ocode
        /// and scode, 4 copies scode and 5 copies pcode from the makelist row onto linked serials.
        /// Any other value does nothing. A _ISlipSeq of 0 reads makelist_m by midx; otherwise it
        /// reads the makelist_d line.
        /// </summary>
        public static void UpdateSerial(SerialType serialType,int _iReturnType, string _sDelKeys, double _dPlusReturnQty, int _iSlipMidx = 0, int _ISlipSeq = 0)
        {
            string strSql = string.Empty;
            string strMakeinScode = string.Empty;
            DataTable dtTemp = null;

            switch (_iReturnType)
            {
                case 1:
                    // Only a positive added quantity creates serials; the new ones are linked to
                    // the same slip and line.
                    if (_dPlusReturnQty > 0)
                    {
                        if (serialType == SerialType.MAKEIN)
                        {
                            strSql = string.Empty;
                            if (_ISlipSeq == 0)
                            {
                                strSql = "SELECT a.pcode, a.ocode, a.scode";
                                strSql += " FROM makelist_m AS a";
                                strSql += " WHERE";
                                strSql += " a.midx = " + _iSlipMidx.ToString();
                            }
                            else
                            {
                                strSql = "SELECT a.pcode, a.ocode, a.scode";
                                strSql += " FROM makelist_d AS a";
                                strSql += " WHERE";
                                strSql += " a.midx = " + _iSlipMidx.ToString();
                                strSql += " AND a.seq = " + _ISlipSeq.ToString();
                            }

                            dtTemp = GVar.Db.GetDataTable(strSql, true, false);

                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                DataRow drTemp = dtTemp.Rows[0];

                                // The casts need the makelist columns to come back as int values
                                // that are not null.
                                SerialCreate(GVar.Db, (int)drTemp["pcode"], (int)drTemp["ocode"], (int)drTemp["scode"], _dPlusReturnQty, serialType, "", _iSlipMidx, _ISlipSeq);
                            }
                        }
                    }
                    break;

                case 2:
                    // A null _sDelKeys passes this test, and the ?? below turns it into an empty
                    // list.
                    if (_sDelKeys != string.Empty)
                    {
                        // Keeps only tokens that parse as integers, so the keys can be put into
                        // the SQL as they are: " 12, x,7" becomes "12,7".
                        string strKeys = string.Join(",", (_sDelKeys ?? string.Empty).Split(',')
                            .Select(k => k.Trim())
                            .Where(k => { int n; return int.TryParse(k, out n); }));
                        // If no valid key is left, no DELETE is run.
                        if (strKeys == string.Empty)
                            break;

                        strSql = string.Empty;
                        // Only master rows are deleted here; this code does not touch
                        // serial_d_new.
                        strSql = "DELETE FROM serial_m_new";
                        strSql += " WHERE";
                        strSql += " midx IN (" + strKeys + ")";

                        GVar.Db.ExecuteNonQuerySilent(strSql);
                    }
                    break;

                case 3:
                    if (serialType == SerialType.MAKEIN)
                    {
                        strSql = string.Empty;
                        if (_ISlipSeq == 0)
                        {
                            strSql = "SELECT a.ocode, a.scode";
                            strSql += " FROM makelist_m AS a";
                            strSql += " WHERE";
                            strSql += " a.midx = " + _iSlipMidx.ToString();
                        }
                        else
                        {
                            strSql = "SELECT a.ocode, a.scode";
                            strSql += " FROM makelist_d AS a";
                            strSql += " WHERE";
                            strSql += " a.midx = " + _iSlipMidx.ToString();
                            strSql += " AND a.seq = " + _ISlipSeq.ToString();
                        }

                        dtTemp = GVar.Db.GetDataTable(strSql, true, false);

                        // The ocode update also carries the makelist scode, which
                        // UpdateSerialDet_MakeIn writes along with it.
                        if (dtTemp != null && dtTemp.Rows.Count > 0)
                            UpdateSerialDet(serialType, "ocode", dtTemp.Rows[0]["ocode"].ToString(), _iSlipMidx, _ISlipSeq, dtTemp.Rows[0]["scode"].ToString());
                    }
                    break;
                case 4:
                    if (serialType == SerialType.MAKEIN)
                    {
                        strSql = string.Empty;
                        if (_ISlipSeq == 0)
                        {
                            strSql = "SELECT a.scode";
                            strSql += " FROM makelist_m AS a";
                            strSql += " WHERE";
                            strSql += " a.midx = " + _iSlipMidx.ToString();
                        }
                        else
                        {
                            strSql = "SELECT a.scode";
                            strSql += " FROM makelist_d AS a";
                            strSql += " WHERE";
                            strSql += " a.midx = " + _iSlipMidx.ToString();
                            strSql += " AND a.seq = " + _ISlipSeq.ToString();
                        }

                        // An empty result means no makelist row was found, and then no serial is
                        // changed.
                        strMakeinScode = GVar.Db.ExecuteScalar(strSql, true);

                        if (strMakeinScode != "")
                            UpdateSerialDet(serialType, "scode", strMakeinScode, _iSlipMidx, _ISlipSeq);
                    }
                    break;
                case 5:
                    if (serialType == SerialType.MAKEIN)
                    {
                        strSql = string.Empty;
                        if (_ISlipSeq == 0)
                        {
                            strSql = "SELECT a.pcode";
                            strSql += " FROM makelist_m AS a";
                            strSql += " WHERE";
                            strSql += " a.midx = " + _iSlipMidx.ToString();
                        }
                        else
                        {
                            strSql = "SELECT a.pcode";
                            strSql += " FROM makelist_d AS a";
                            strSql += " WHERE";
                            strSql += " a.midx = " + _iSlipMidx.ToString();
                            strSql += " AND a.seq = " + _ISlipSeq.ToString();
                        }

                        // The variable named for scode is reused here to hold the pcode value.
                        strMakeinScode = GVar.Db.ExecuteScalar(strSql, true);

                        if (strMakeinScode != "")
                            UpdateSerialDet(serialType, "pcode", strMakeinScode, _iSlipMidx, _ISlipSeq);
                    }
                    break;
            }
        }

        /// <summary>
        /// Looks up the serials linked to the slip before changing anything, so the slip link is
        /// what picks the rows. _sScode is only used when _sField is "ocode".
        /// </summary>
        private static void UpdateSerialDet(SerialType serialType, string _sField, string _sFieldValue, int _iSlipMidx = 0, int _ISlipSeq = 0, string _sScode="0")
        {
            string strSql = string.Empty;
            DataTable dtTemp = null;

            strSql = GetChkSql(serialType, _iSlipMidx, _ISlipSeq);
            dtTemp = GVar.Db.GetDataTable(strSql, true, false);

            if (dtTemp == null)
            {
                return;
            }

            if (dtTemp.Rows.Count > 0 && serialType == SerialType.MAKEIN)
            {
                UpdateSerialDet_MakeIn(dtTemp, _sField, _sFieldValue, _sScode);
            }
        }

        private static void UpdateSerialDet_MakeIn(DataTable _dtTable, string _sField, string _sFieldValue, string _sScode="0")
        {
            string strSql = string.Empty;

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow dr = _dtTable.Rows[i];

                strSql = "UPDATE serial_m_new SET";
                // Field and value go into the SQL without quotes, so the value must be numeric
                // text, as the makelist codes read by UpdateSerial are.
                strSql += " " + _sField + " = " + _sFieldValue;
                if (_sField == "ocode")
                {
                    strSql += ", scode = " + _sScode;
                }
                strSql += " WHERE";
                // Repeats for each detail row of the same master, so the same UPDATE may run
                // several times; each run writes the same values.
                strSql += " midx = " + ((int)dr["midx"]).ToString();

                GVar.Db.ExecuteNonQuerySilent(strSql);

                // pcode is set only on the master; ocode and scode are also written to every
                // detail row of that master, including earlier history rows.
                if (_sField != "pcode")
                {
                    strSql = "UPDATE serial_d_new SET";
                    strSql += " " + _sField + " = " + _sFieldValue;
                    if (_sField == "ocode")
                    {
                        strSql += ", scode = " + _sScode;
                    }
                    strSql += " WHERE";
                    strSql += " midx = " + ((int)dr["midx"]).ToString();

                    GVar.Db.ExecuteNonQuerySilent(strSql);
                }
            }
        }
    }
}
