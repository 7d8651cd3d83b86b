/*
 * Connects to a remote MySQL database whose settings are kept in GVar.ConfigDB and moves order
 * data between it and the local database reached through GVar.Db. PeldeZoOrderCollect opens the
 * remote connection and reads orders for a date range. For each row it either inserts into or
 * updates the local peldezo_order table, then closes the connection. PeldeZoShipProc and
 * PeldeZoCancleProc write shipment and apply-state changes back to the remote tables but never
 * open or close the shared static connection. A caller must therefore call OpenDb_OPENDBT first
 * and CloseDb_OPENDBT afterwards. All SQL is built as text, with quoted values escaped by SqlText.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;

using MjLib;
using MjLib.DB;
using MjWpfForms;

namespace J3Main.BaseClasses
{
    public static class ModTrieBankConn
    {
        /// <summary>
        /// The single remote connection shared by every method here; only OpenDb_OPENDBT opens it.
        /// </summary>
        private static Database DB_OPENDBT = new DbMySQL();


		public static bool OpenDb_OPENDBT()
        {
			string sIp = string.Empty;
			string sDbUser = string.Empty;
			string sDbName = string.Empty;
			string sDbPassword = string.Empty;

			// 타이어뱅크 DB 접속
			sIp = GVar.ConfigDB.GetValue("타이어뱅크IP", "");
			sDbUser = GVar.ConfigDB.GetValue("타이어뱅크ID", "");
			sDbName = GVar.ConfigDB.GetValue("타이어뱅크DB명", "");
			sDbPassword = GVar.ConfigDB.GetValue("타이어뱅크PASS", "");

			// All four values are required. The password is stored encrypted and is decrypted only
			// after this check passes.
			if (sIp == "" || sDbUser == "" || sDbName == "" || sDbPassword == "")
			{
				MessageBox.Show("타이어뱅크 DB접속정보를 가져오지 못하였습니다.", "확인");
				return false;
			}

			// Decrypted with AES-128 using GVar.CRYPT_KEY, so the stored value must be cipher text
			// produced with that same key.
			sDbPassword = Crypto.DecryptAES128(sDbPassword, GVar.CRYPT_KEY);

			if (!DB_OPENDBT.OpenDB(sIp, sDbName, sDbUser, sDbPassword))
			{
				MessageBox.Show("타이어뱅크 DB접속에 실패하였습니다.", "확인");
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

        private static string SqlText(object _oVal)
        {
            // Doubles single quotes so a value can sit inside a '...' literal; for example, O'Neil
            // becomes O''Neil. Convert.ToString turns null and DBNull into an empty string, so a
            // missing value is compared as ''.
            return Convert.ToString(_oVal).Replace("'", "''");
        }

        public static bool PeldeZoOrderCollect(Window _owner, string _sStartDate, string _sEndDate, out int _iSuccCnt)
        {
            string sSql = string.Empty;

            DataTable dtTable = null;

            // Counts only the rows whose local insert or update reported success; rows that fail
            // are skipped, not retried.
            _iSuccCnt = 0;

            // DB 타이어뱅크 접근을 위해.
            if (!OpenDb_OPENDBT())
            {
                return false;
            }

			sSql = "SELECT";
			sSql += " a.HD_SHOP_CD, a.ORA_SLIP_NO, a.OUT_EX_DATE, a.PROD_CD, a.SHOP_CD,";
			sSql += " a.ORD_QTY, a.ORA_INS_DT, a.INS_ID, a.INS_DT, a.UPD_ID, a.UPD_DT,";
			// APPLY_YN comes back as 0 for 'N' and 1 for anything else, NULL included, so it can
			// be stored as a number.
			sSql += " a.RM, CASE WHEN a.APPLY_YN = 'N' THEN 0 ELSE 1 END AS APPLY_YN,";
			sSql += " p.FILTER_CD, c.SHOP_NM, s.SLIP_NO FROM t_inf_order AS a";
			// The inner join drops orders whose product has no t_inf_prod row. The left joins keep
			// orders without a shop or shipment and leave SHOP_NM or SLIP_NO null.
			sSql += " INNER JOIN t_inf_prod AS p ON a.PROD_CD = p.PROD_CD";
			sSql += " LEFT JOIN t_inf_shop AS c ON a.SHOP_CD = c.SHOP_CD";
			sSql += " LEFT JOIN t_inf_ship AS s ON(a.HD_SHOP_CD = s.HD_SHOP_CD";
			sSql += " AND a.ORA_SLIP_NO = s.ORA_SLIP_NO";
			sSql += " AND a.SHOP_CD = s.SHOP_CD";
			sSql += " AND a.PROD_CD = s.PROD_CD)";
			sSql += " WHERE";
			// Both bounds are compared as text literals, so they must match the column's stored
			// format; BETWEEN includes both ends.
			sSql += " a.OUT_EX_DATE BETWEEN '" + SqlText(_sStartDate) + "' AND '" + SqlText(_sEndDate) + "'";
			sSql += " ORDER BY a.ORA_SLIP_NO";
            dtTable = DB_OPENDBT.GetDataTable(sSql, true, false);

            // Null means the query failed, so the connection is closed and false returned. An
            // empty result still returns true, with a count of 0.
            if (dtTable == null)
            {
                CloseDb_OPENDBT();
                return false;
            }
            if (dtTable.Rows.Count > 0)
            {
                ProgressDialog pd = new ProgressDialog();
				// The progress maximum equals the row count, and each row advances it by one.
				pd.Show(_owner, "주문자료 수집중..", (double)dtTable.Rows.Count);

				foreach (DataRow nRow in dtTable.Rows)
				{
					if (PeldeZoOrderCollect_Det(nRow) == true)
                        _iSuccCnt++;

					pd.Increase();
                }

                pd.Close();
            }

            // Reached for both empty and non-empty results, so the connection is closed on this
            // path whenever the query returned a table.
            CloseDb_OPENDBT();

            return true;
        }

        private static bool PeldeZoOrderCollect_Det(DataRow _nRow)
        {
            bool bResult = false;
            int iMidx = 0;

            // This lookup runs against the local database, not the remote connection.
            iMidx = InsertPossYn(_nRow);

            // A value of -1 means no local row matches the five key columns, so the order is
            // treated as new.
            if (iMidx == -1)
            {
                bResult = InsertOrder(_nRow);
            }
            else
            {
                bResult = UpdateOrder(iMidx, _nRow);
            }

			return bResult;
        }

        /// <summary>
        /// peldezo_order Table에서 기 등록여부 확인
        /// return -1:없음, 0이상:midx
        /// </summary>
        private static int InsertPossYn(DataRow _nRow)
        {
            int iResult = -1;
            string sVal = string.Empty;
            string sSql = string.Empty;

            sSql = "SELECT a.midx ";
            sSql += " FROM peldezo_order AS a";
            sSql += " WHERE";
            sSql += " a.HD_SHOP_CD = '" + SqlText(_nRow["HD_SHOP_CD"]) + "'";
            sSql += " AND a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
            sSql += " AND a.OUT_EX_DATE = '" + SqlText(_nRow["OUT_EX_DATE"]) + "'";
            sSql += " AND a.PROD_CD = '" + SqlText(_nRow["PROD_CD"]) + "'";
            sSql += " AND a.SHOP_CD = '" + SqlText(_nRow["SHOP_CD"]) + "'";
            // ExecuteScalar's result is compared with an empty string to mean no match. Any other
            // value is parsed as the midx, and int.Parse throws FormatException on non-numeric
            // text.
            sVal = GVar.Db.ExecuteScalar(sSql, true);

            if (sVal != "")
                iResult = int.Parse(sVal);

            return iResult;
        }

        private static bool InsertOrder(DataRow _nRow)
        {
            string sSql = string.Empty;
            StringBuilder sssql = new StringBuilder();

			// 주문별 즉시 DB 저장
			sSql = "INSERT INTO peldezo_order (HD_SHOP_CD, ORA_SLIP_NO, OUT_EX_DATE, PROD_CD, SHOP_CD, FILTER_CD, SHOP_NM, ORD_QTY, APPLY_QTY, ORA_INS_DT, INS_ID, INS_DT, UPD_ID, UPD_DT, RM, APPLY_YN, SLIP_NO, data_created, data_creator, data_updater) VALUES (";
			GVar.Db.InsertAppendA(sssql, _nRow["HD_SHOP_CD"]);
			GVar.Db.InsertAppendA(sssql, _nRow["ORA_SLIP_NO"]);
			GVar.Db.InsertAppendA(sssql, _nRow["OUT_EX_DATE"]);
			GVar.Db.InsertAppendA(sssql, _nRow["PROD_CD"]);
			GVar.Db.InsertAppendA(sssql, _nRow["SHOP_CD"]);
			GVar.Db.InsertAppendA(sssql, _nRow["FILTER_CD"]);
			GVar.Db.InsertAppendA(sssql, _nRow["SHOP_NM"]);
			GVar.Db.InsertAppendN(sssql, _nRow["ORD_QTY"]);
			// ORD_QTY is written twice, so APPLY_QTY starts out equal to the ordered quantity.
			GVar.Db.InsertAppendN(sssql, _nRow["ORD_QTY"]);
			GVar.Db.InsertAppendA(sssql, _nRow["ORA_INS_DT"]);
			GVar.Db.InsertAppendA(sssql, _nRow["INS_ID"]);
			// The cast requires INS_DT, and UPD_DT below, to hold a DateTime; a DBNull value
			// throws InvalidCastException. The format uses a 24-hour clock, so 2:05 PM is written
			// as "... 14:05:00".
			DateTime dSchdFrDT = (DateTime)_nRow["INS_DT"];
			string sCvtVal = dSchdFrDT.ToString("yyyy-MM-dd HH:mm:ss");
			GVar.Db.InsertAppendA(sssql, sCvtVal);
			GVar.Db.InsertAppendA(sssql, _nRow["UPD_ID"]);
			DateTime dSchdToDT = (DateTime)_nRow["UPD_DT"];
			string sCvtVal2 = dSchdToDT.ToString("yyyy-MM-dd HH:mm:ss");
			GVar.Db.InsertAppendA(sssql, sCvtVal2);
			GVar.Db.InsertAppendA(sssql, _nRow["RM"]);
			GVar.Db.InsertAppendN(sssql, _nRow["APPLY_YN"]);
			GVar.Db.InsertAppendA(sssql, _nRow["SLIP_NO"]);
			GVar.Db.InsertAppendN(sssql, "NOW()");								// data_created = NOW()
			GVar.Db.InsertAppendN(sssql, GVar.LoginUser.UserCode); // data_creator = GVar.LoginUser.UserCode
			GVar.Db.InsertAppendN(sssql, GVar.LoginUser.UserCode); // data_updater = GVar.LoginUser.UserCode
			sssql.Append(")");
			sSql += sssql.ToString();

            // A result of zero or less is reported as failure, and that row is left out of the
            // success count.
            if (GVar.Db.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            return true;
        }

        private static bool UpdateOrder(int _iMidx, DataRow _nRow)
        {
            bool bResult = false;
            string sSql = string.Empty;
            string sSlipNo = string.Empty;

            sSlipNo = _nRow["SLIP_NO"].ToString();

            // SLIP_NO comes from a left join, and DBNull.ToString() is empty. An order without a
            // shipment is therefore left untouched, returns false and is not counted as a success.
            if (sSlipNo != "")
            {
                sSql = "UPDATE peldezo_order AS a SET";
                sSql += " a.SLIP_NO = '" + SqlText(sSlipNo) + "'";
                // data_updated is assigned its own current value, so this statement leaves it as
                // it was and only SLIP_NO changes.
                sSql += " , a.data_updated = a.data_updated";
                sSql += " WHERE";
                sSql += " a.midx = " + _iMidx.ToString();

                if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
                    bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// The row must carry APPLY_QTY, RM_APPLY and OUT_EX_DATE_REAL as well as the key columns.
        /// None of these three is produced by the query in PeldeZoOrderCollect.
        /// </summary>
        public static bool PeldeZoShipProc(DataRow _nRow, DateTime _dVinDate)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT a.SLIP_NO FROM t_inf_ship AS a";
            sSql += " WHERE";
            sSql += " a.HD_SHOP_CD = '" + SqlText(_nRow["HD_SHOP_CD"]) + "'";
            sSql += " AND a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
            sSql += " AND a.SHOP_CD = '" + SqlText(_nRow["SHOP_CD"]) + "'";
            sSql += " AND a.PROD_CD = '" + SqlText(_nRow["PROD_CD"]) + "'";
            dtTable = DB_OPENDBT.GetDataTable(sSql, true, false);

            if (dtTable == null)
            {
                return false;
            }
            // An existing shipment is not inserted again. Its SLIP_NO is copied into the caller's
            // row, and the order's APPLY_YN is left unchanged.
            if (dtTable.Rows.Count > 0)
            {
                _nRow["SLIP_NO"] = dtTable.Rows[0]["SLIP_NO"].ToString();
                return true;
            }

            StringBuilder sssql = new StringBuilder();
            sSql = "INSERT INTO `t_inf_ship` (`HD_SHOP_CD`, `ORA_SLIP_NO`, `SHOP_CD`, `PROD_CD`, `VIN_QTY`, `RM`, `VIN_DATE`, `INS_ID`, `INS_DT`, `UPD_ID`) VALUES (";
            DB_OPENDBT.InsertAppendA(sssql, _nRow["HD_SHOP_CD"]);
            DB_OPENDBT.InsertAppendA(sssql, _nRow["ORA_SLIP_NO"]);
            DB_OPENDBT.InsertAppendA(sssql, _nRow["SHOP_CD"]);
            DB_OPENDBT.InsertAppendA(sssql, _nRow["PROD_CD"]);
            DB_OPENDBT.InsertAppendN(sssql, _nRow["APPLY_QTY"]);
            DB_OPENDBT.InsertAppendA(sssql, _nRow["RM_APPLY"]);
            // VIN_DATE is written as eight digits with no separators: year, then month, then day.
            string sCvtVal = _dVinDate.ToString("yyyyMMdd");
            DB_OPENDBT.InsertAppendA(sssql, sCvtVal);
            // INS_ID and UPD_ID are both set to the fixed text FILTER.
            DB_OPENDBT.InsertAppendA(sssql, "FILTER");
			DB_OPENDBT.InsertAppendN(sssql, "NOW()");

			DB_OPENDBT.InsertAppendA(sssql, "FILTER");
			sssql.Append(")");
			sSql += sssql.ToString();

            // Only a failed insert returns false; the result of the order update below is not
            // checked.
            if (DB_OPENDBT.ExecuteNonQuerySilent(sSql) <= 0)
            {
                return false;
            }

            sSql = "UPDATE t_inf_order AS a SET";
            sSql += " a.UPD_ID = 'FILTER'";
            sSql += " , a.APPLY_YN = 'Y'";
            sSql += " WHERE";
            sSql += " a.HD_SHOP_CD = '" + SqlText(_nRow["HD_SHOP_CD"]) + "'";
            sSql += " AND a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
            // The order is matched on OUT_EX_DATE_REAL from the row, not OUT_EX_DATE. That column
            // must hold the stored t_inf_order.OUT_EX_DATE value, or no order is marked.
            sSql += " AND a.OUT_EX_DATE = '" + SqlText(_nRow["OUT_EX_DATE_REAL"]) + "'";
            sSql += " AND a.PROD_CD = '" + SqlText(_nRow["PROD_CD"]) + "'";
            sSql += " AND a.SHOP_CD = '" + SqlText(_nRow["SHOP_CD"]) + "'";
            DB_OPENDBT.ExecuteNonQuerySilent(sSql);

            return true;
        }

        /// <summary>
        /// Zeroes VIN_QTY on an existing shipment row instead of deleting it, then sets the order's
        /// APPLY_YN back to 'N'.
        /// </summary>
        public static bool PeldeZoCancleProc(DataRow _nRow)
        {
            string sSql = string.Empty;
            DataTable dtTable = null;

            sSql = "SELECT a.SLIP_NO FROM t_inf_ship AS a";
            sSql += " WHERE";
            sSql += " a.HD_SHOP_CD = '" + SqlText(_nRow["HD_SHOP_CD"]) + "'";
            sSql += " AND a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
            sSql += " AND a.SHOP_CD = '" + SqlText(_nRow["SHOP_CD"]) + "'";
            sSql += " AND a.PROD_CD = '" + SqlText(_nRow["PROD_CD"]) + "'";
            dtTable = DB_OPENDBT.GetDataTable(sSql, true, false);

            // A null lookup result skips the shipment update, but the order is still reset below.
            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    sSql = "UPDATE t_inf_ship AS a SET";
                    sSql += " a.VIN_QTY = 0";
                    sSql += " WHERE";
                    sSql += " a.HD_SHOP_CD = '" + SqlText(_nRow["HD_SHOP_CD"]) + "'";
                    sSql += " AND a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
                    sSql += " AND a.SHOP_CD = '" + SqlText(_nRow["SHOP_CD"]) + "'";
                    sSql += " AND a.PROD_CD = '" + SqlText(_nRow["PROD_CD"]) + "'";
                    DB_OPENDBT.ExecuteNonQuerySilent(sSql);
                }
            }

            sSql = "UPDATE t_inf_order AS a SET";
            sSql += " a.APPLY_YN = 'N'";
            sSql += " WHERE";
            sSql += " a.HD_SHOP_CD = '" + SqlText(_nRow["HD_SHOP_CD"]) + "'";
            sSql += " AND a.ORA_SLIP_NO = '" + SqlText(_nRow["ORA_SLIP_NO"]) + "'";
            sSql += " AND a.OUT_EX_DATE = '" + SqlText(_nRow["OUT_EX_DATE_REAL"]) + "'";
            sSql += " AND a.PROD_CD = '" + SqlText(_nRow["PROD_CD"]) + "'";
            sSql += " AND a.SHOP_CD = '" + SqlText(_nRow["SHOP_CD"]) + "'";
            // Affected-row counts are ignored, so this method returns true even when nothing
            // matched.
            DB_OPENDBT.ExecuteNonQuerySilent(sSql);

            return true;
        }
    }
}
