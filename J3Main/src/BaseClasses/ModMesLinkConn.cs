/*
 * Reads the MES connection settings from GVar.ConfigDB and opens a MySQL connection held in one
 * static Database object. It then runs a lot master/detail join with a filter supplied by the
 * caller and closes the connection again. MainRefreshSheet drives the whole open, query and close
 * sequence itself, so callers need not open anything first.
 */
using System;
using System.Data;
using System.Windows;

using MjWpfForms;
using MjLib;
using MjLib.DB;
using MjWpfControls;

namespace J3Main.BaseClasses
{
    public static class ModMesLinkConn
    {
        /// <summary>
        /// The single connection object shared by all calls here; MainRefreshSheet opens it before
        /// each query and closes it after.
        /// </summary>
        private static Database DB_OPENDBT = new DbMySQL();


        public static bool OpenDb_OPENDBT()
        {
            string sIp = string.Empty;
            string sDbUser = string.Empty;
            string sDbName = string.Empty;
            string sDbPassword = string.Empty;
            string sPort = string.Empty;

			// MES DB 접속
			sIp = GVar.ConfigDB.GetValue("타사MES_IP", "");
            sDbUser = GVar.ConfigDB.GetValue("타사MES_ID", "");
            sDbName = GVar.ConfigDB.GetValue("타사MES_DB명", "");
			sDbPassword = GVar.ConfigDB.GetValue("타사MES_PASS", "");
			sPort = GVar.ConfigDB.GetValue("타사MES_PORT", "");

            // All five values are required. If any one is empty, a message is shown and false is
            // returned before any connection attempt.
            if (sIp == "" || sDbUser == "" || sDbName == "" || sDbPassword == "" || sPort == "")
            {
                MessageBox.Show("MES DB접속정보를 가져오지 못하였습니다.", "확인");
                return false;
            }

			if (!DB_OPENDBT.OpenDB(sIp, sDbName, sDbUser, sDbPassword, false, "", false, sPort))
            {
                MessageBox.Show("MES DB접속에 실패하였습니다.", "확인");
                return false;
            }

            return true;
        }

        public static void CloseDb_OPENDBT()
        {
            try
            {
                // Exceptions raised while closing are discarded and never reach the caller.
                DB_OPENDBT.CloseDB(true);
            }
            catch (Exception ex)
            {
            }
        }
        
        public static void MainRefreshSheet(string _sWhere, out DataTable _dtOutTable)
        {
            // Null tells the caller the connection could not be opened, so the table must be
            // checked before use.
            _dtOutTable = null;

            if (!OpenDb_OPENDBT())
            {
                return;
            }

            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.lidx,";
            sSql += " b.ldidx,";
            sSql += " a.seq, a.dealdate, a.mft_name,";
            sSql += " a.ccode, a.ccode_name,";
            sSql += " a.ord_no, a.line_name, a.dlvdate,";
            sSql += " a.remarks,";
            sSql += " b.lot_code, b.pcode, b.pname, b.bomtype_seq,";
            sSql += " b.make_dt_s, b.make_dt_e, b.real_make_qty";
            sSql += " FROM make_lot_m AS a";
            sSql += " INNER JOIN make_lot_d AS b ON a.lidx = b.lidx";
            // The filter is appended verbatim between the join and ORDER BY, so it must begin with
            // a space and its own WHERE, e.g. " WHERE b.pcode = 'X'". An empty string returns
            // every joined row.
            sSql += _sWhere;
            sSql += " ORDER BY a.lidx, b.ldidx";
            _dtOutTable = DB_OPENDBT.GetDataTable(sSql, true, false);

            CloseDb_OPENDBT();
        }
    }
}
