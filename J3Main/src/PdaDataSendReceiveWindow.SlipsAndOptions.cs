/*
 * Imports records collected on a PDA from a SQL CE database into the main database, and handles
 * the window's option and category controls. Each Import_* method runs in two modes: iMode 0 only
 * validates customer codes, product codes and locked months, returning -1 when a check fails. Any
 * other iMode reads the PDA rows, reshapes them to the main table's columns, inserts them through
 * the DbObject table classes, records a "table;key=value" line with WriteRollBackScript and flags
 * the source row through UpdateTransYN. RollBackMain later reads such a file from the end to
 * delete what was imported. Shared fields such as the table-name fields, m_SaleMstRow and
 * MasterIndex pass state between an import method and its helpers, and the option handlers save
 * their settings through m_helper or the config stores.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using MjLib;
    using MjLib.DB;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.IO.Compression;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Threading;

    /// <summary>
    /// PDA자료송수신.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PdaDataSendReceiveWindow : Window
    {
        /// <summary>
        /// Returns the number of slip masters imported, -1 when a mode-0 check fails, and 0 in mode
        /// 0 when every check passes. A master whose insert fails is skipped without its details,
        /// rollback line, transfer flag or count.
        /// </summary>
        private int Import_SaleBuy(DbSqlCe dbCE, BizMode eBusiMode, int iMode)
        {
            int nImportSize = 0;


            StringBuilder sbSql = new StringBuilder();
            string sInsertScript = string.Empty;
            string sDetScript = string.Empty;

            // The table names go into shared fields so that this method and InsertMaster_Sale work
            // on the same buy or sale pair of tables.
            if (eBusiMode == BizMode.BUY)
            {
                MST_TABLE_NAME_Sale = "buy_m";
                DET_TABLE_NAME_Sale = "buy_d";
            }
            else
            {
                MST_TABLE_NAME_Sale = "sale_m";
                DET_TABLE_NAME_Sale = "sale_d";
            }

            // New table objects are built on every call, so one call's mode does not carry over to
            // the next.
            m_SaleMstDt = new DbObject.SaleMstTable(GVar.Db, eBusiMode);
            m_SaleDetDt = new DbObject.SaleDetTable(GVar.Db, eBusiMode);

            m_SaleMstTable = GVar.Db.GetEmptyDataTable(MST_TABLE_NAME_Sale);
            m_SaleDetTable = GVar.Db.GetEmptyDataTable(DET_TABLE_NAME_Sale);

            // Validation pass only: a true result from any check below aborts with -1 before
            // anything is written.
            if (iMode == 0)
            {
                DataTable dtTemp = null;

                //거래처 체크 프로세스
                sbSql.Remove(0, sbSql.Length);
                sbSql.AppendLine(" SELECT distinct ccode FROM " + MST_TABLE_NAME_Sale);
                dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);
                if (Valide_ExistCCode(dtTemp))
                    return -1;

                //상품코드 체크 프로세스
                sbSql.Remove(0, sbSql.Length);
                sbSql.AppendLine(" SELECT distinct pcode FROM " + DET_TABLE_NAME_Sale);
                // Blank product codes are left out of the check.
                sbSql.AppendLine(" WHERE pcode <> ''");
                dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);
                if (Valide_ExistPCode(dtTemp))
                    return -1;

                if (Valide_ExistLockedMonth(dbCE, MST_TABLE_NAME_Sale, "dealdate"))
                    return -1;
            }
            else
            {
                sbSql.Remove(0, sbSql.Length);
                sbSql.AppendLine(" SELECT midx, dealdate, dealseq, dealnum, ccode, ocode,\tinput_type, receipt_yn,\treceipt_date AS receipt_date, remarks, ");
                sbSql.AppendLine(" data_created, data_creator, data_updated,data_updater, 20 AS input_type ");
                sbSql.AppendLine(" FROM " + MST_TABLE_NAME_Sale);

                DataTable dtMst = dbCE.GetDataTable(sbSql.ToString(), true, false);

                // No row has midx -1, so this returns only the main database's column layout,
                // which UpdateTable uses as the target shape.
                DataTable dtPcEmptyMstTable = GVar.Db.GetDataTable("SELECT * FROM " + MST_TABLE_NAME_Sale + " WHERE midx = -1 ", true, false);

                // With no PDA masters nothing is inserted and the count stays 0.
                if (dtMst.Rows.Count > 0)
                {
                    //마스터 칼럼 동기화
                    dtMst = UpdateTable(dtMst, dtPcEmptyMstTable);
                    // m_SaleMstTable now refers to the reshaped table, and the loop walks its
                    // rows.
                    m_SaleMstTable = dtMst;
                    int nOriginMidx = 0;
                    string sOriginCcode = string.Empty;

                    for (int i = 0; i < dtMst.Rows.Count; i++)
                    {
                        m_SaleMstRow = dtMst.Rows[i];
                        // The PDA midx is captured first because the details and the transfer flag
                        // are keyed by it, while MasterIndex holds the value read back from the
                        // row after the insert.
                        nOriginMidx = int.Parse(dtMst.Rows[i]["midx"].ToString());
                        m_SaleMstRow["input_type"] = input_type;

                        // An empty customer code becomes 0. The value is only used as the customer
                        // for special prices.
                        int ccode = 0;
                        if (m_SaleMstRow["ccode"].ToString().Length > 0)
                            ccode = int.Parse(m_SaleMstRow["ccode"].ToString());

                        if (InsertMaster_Sale())
                        {
                            // Rollback line format that RollBackMain parses, for example
                            // "sale_m;midx=1203", giving table sale_m and key 1203.
                            sInsertScript = MST_TABLE_NAME_Sale + ";";
                            sInsertScript += "midx=" + MasterIndex.ToString();
                            WriteRollBackScript(sInsertScript);

                            sbSql.Remove(0, sbSql.Length);
                            // Constant columns are added so that they exist before UpdateTable
                            // reshapes the details.
                            sbSql.AppendLine(" SELECT * , 0 AS origin_midx, 0 AS origin_seq, 20 AS input_type, 0 AS savepoint, 0 AS slip_type, 0 AS pricetype");
                            // bowl_qty is supplied as 0 only for older PDA versions: below 6 for
                            // purchases and below 4 for sales. For example, version "5" adds the
                            // column for a purchase but reads the PDA column for a sale.
                            if (eBusiMode == BizMode.BUY)
                            {
                                if (GMod.ConvertToInt(m_sPDA_Ver) < 6) //PDA ver 6버전부터는 bowl_qty가 존재함.
                                    sbSql.AppendLine(", 0 AS bowl_qty");
                            }
                            else
                            {
                                if (GMod.ConvertToInt(m_sPDA_Ver) < 4) //PDA ver 4버전부터는 bowl_qty가 존재함.
                                    sbSql.AppendLine(", 0 AS bowl_qty");
                            }
                            sbSql.AppendLine(" FROM " + DET_TABLE_NAME_Sale);
                            // The details are selected by the PDA master key, not by the new
                            // MasterIndex.
                            sbSql.AppendFormat(" WHERE midx={0}", nOriginMidx);

                            m_SaleDetTable = dbCE.GetDataTable(sbSql.ToString(), true, false);

                            DataTable dtPcEmptyDetTable = GVar.Db.GetDataTable("SELECT * FROM " + DET_TABLE_NAME_Sale + " WHERE midx = -1 ", true, false);

                            //디테일 칼럼 동기화
                            m_SaleDetTable = UpdateTable(m_SaleDetTable, dtPcEmptyDetTable);

                            if (m_SaleDetTable.Rows.Count > 0)
                            {
                                for (int j = 0; j < m_SaleDetTable.Rows.Count; j++)
                                {
                                    DataRow dr = m_SaleDetTable.Rows[j];
                                    // Each detail is re-pointed to the new master key before it is
                                    // inserted.
                                    dr["midx"] = MasterIndex;

                                    if (eBusiMode == BizMode.SALE)
                                    {
                                        // A sale line with negative qty is moved to the configured
                                        // return storehouse when that option is on. qty is unboxed
                                        // directly, so it must hold a double at this point.
                                        if ((double)dr["qty"] < 0 && GVar.ConfigDB.OptReturnStoreHouseUse)
                                        {
                                            dr["scode"] = GVar.ConfigDB.OptReturnStoreHouseCode;
                                        }
                                    }

                                    if (m_SaleDetDt.InsertRow(dr, m_SaleMstRow, true, false))
                                    {
                                        double price = 0;
                                        int pcode = 0;

                                        if (dr["price"].ToString().Length > 0)
                                            price = double.Parse(dr["price"].ToString());
                                        if (dr["pcode"].ToString().Length > 0)
                                            pcode = int.Parse(dr["pcode"].ToString());

                                        // Special prices are written only when the feature-limit
                                        // setting is "0" or the login ID is "admin" in any case,
                                        // and only when the special-price box is checked. With
                                        // AddonMarsaYn a zero price is skipped; otherwise any
                                        // price, including 0, is saved.
                                        if (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                                        {
                                            if (chkProcessSpecial.IsChecked == true && !dr["slip_type"].ToString().Equals("20")) // 원가반품인 경우에는 특별단가에 넣지 않도록
                                            {
                                                if (GVar.ConfigDB.AddonMarsaYn)
                                                {
                                                    if (price != 0)
                                                    {
                                                        DbObject.SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, pcode, ccode, eBusiMode);
                                                    }
                                                }
                                                else
                                                {
                                                    DbObject.SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, pcode, ccode, eBusiMode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                            continue;

                        // The source master is flagged once its own insert succeeded, whatever the
                        // outcome of its individual detail inserts.
                        UpdateTransYN(MST_TABLE_NAME_Sale, "midx = " + nOriginMidx.ToString());

                        nImportSize++;
                    }
                }
            }

            return nImportSize;
        }

        /// <summary>
        /// Appends every PDA row to pcDt and returns that same table. Columns that exist only on
        /// the PDA are dropped. A main-table column missing from the PDA gets 0 if its type is in
        /// the list, an empty string if it is a string, and otherwise keeps the column default. For
        /// example, a PDA row without remarks or qty receives "" and 0.
        /// </summary>
        private DataTable UpdateTable(DataTable pdaDt, DataTable pcDt)
        {
            // Boolean and Double are included here so that missing flags and amounts also receive
            // 0.
            Type[] oIntTypeArray = {typeof(Int64)  // Large Integer
                                   ,typeof(Int32)      // Integer
                                  ,typeof(Int16)      // Small Integer
                                  ,typeof(SByte)      // TinyInt
                                  ,typeof(Boolean)    // YesNo
                                  ,typeof(Double)     // Money
                                  ,typeof(Byte)};     // Byte

            Type oStringType = typeof(string);

            foreach (System.Data.DataRow dr in pdaDt.Rows)
            {
                System.Data.DataRow newRow = pcDt.NewRow();
                foreach (System.Data.DataColumn DataColumn in pcDt.Columns)
                {
                    if (pdaDt.Columns.Contains(DataColumn.ColumnName))
                    {
                        newRow[DataColumn.ColumnName] = dr[DataColumn.ColumnName];
                    }
                    else
                    {
                        if (oIntTypeArray.Contains(DataColumn.DataType))
                        {
                            newRow[DataColumn.ColumnName] = 0;
                        }
                        else if (DataColumn.DataType == oStringType)
                        {
                            newRow[DataColumn.ColumnName] = string.Empty;
                        }
                    }
                }
                pcDt.Rows.Add(newRow);
            }

            return pcDt;
        }

        /// <summary>
        /// Validates m_SaleMstRow for a new record and shows the table's own error message, or a
        /// generic one when that message is empty. On a successful insert it stores the row's midx
        /// in MasterIndex, which the detail loop and the rollback line use. The cast requires midx
        /// to hold an Int32.
        /// </summary>
        private bool InsertMaster_Sale()
        {
            if (!m_SaleMstDt.IsValidInput(SaveMode.ADDNEW, m_SaleMstRow))
            {
                if (m_SaleMstDt.LastInvalidErrMessage != string.Empty)
                    System.Windows.Forms.MessageBox.Show(m_SaleMstDt.LastInvalidErrMessage);
                else
                    System.Windows.Forms.MessageBox.Show(J3Main.Properties.Resources.Str03985);
                return false;
            }

            if (!m_SaleMstDt.InsertRow(m_SaleMstRow, true))
                return false;

            MasterIndex = (int)m_SaleMstRow["midx"];
            return true;
        }

        /// <summary>
        /// Test handler: opens the PDA_WORK SQL CE file under the startup folder, empties its
        /// receive table and inserts one fixed receipt. It then runs Import_Pay in import mode for
        /// sales and shows the returned count.
        /// </summary>
        private void EJ_TEST_BUTTON_Click(object sender, RoutedEventArgs e)
        {
            string ce_path = System.Windows.Forms.Application.StartupPath + "\\PDA_WORK\\dbMain.sdf";
            DbSqlCe dbCE = new DbSqlCe();
            dbCE.OpenDB(ce_path, "", "", "", "");

            StringBuilder sbSql = new StringBuilder();

            dbCE.ExecuteNonQuery(" delete from receive ");

            sbSql.AppendLine("INSERT INTO receive ");
            sbSql.AppendLine(" (ocode, dealdate, ccode, dealtype, amount, dc, total, fee, savepoint, usepoint, subcode, submemo, card_code, bankbook_code, expiredate, charge_code, remarks, input_type, data_created, ");
            sbSql.AppendLine("  data_creator, data_updater)");
            sbSql.AppendLine(" VALUES  (1, '2016-05-13', 5, 0, 5000, 0, 5000, 0, 0, 0, '', '', '', '', '', 0, '', 1, GETDATE(), 1, 1)");
            dbCE.ExecuteNonQuery(sbSql.ToString());

            MsgBox.ShowExclamation(Import_Pay(dbCE, BizMode.SALE, 1).ToString(), "");

            dbCE.CloseDB(true);

        }

        /// <summary>
        /// Imports receipts (sales) or payments (purchases) using the same two modes as
        /// Import_SaleBuy. Returns the count imported, or -1 on a failed check, a failed validation
        /// or a failed insert. Rows already inserted before a later failure stay in the main
        /// database.
        /// </summary>
        private int Import_Pay(DbSqlCe dbCE, BizMode _bizMode, int iMode)
        {
            int nImportSize = 0;
            m_RecvPayDt = new DbObject.RecvPayTable(GVar.Db);
            string sTableName = string.Empty;
            string sInsertScript = string.Empty;

            if (_bizMode == BizMode.BUY)
            {
                sTableName = "payment";
            }
            else
            {
                sTableName = "receive";
            }

            StringBuilder sbSql = new StringBuilder();

            if (iMode == 0)
            {
                sbSql.Remove(0, sbSql.Length);
                DataTable dtTemp = null;

                //거래처 체크 프로세스
                sbSql.Remove(0, sbSql.Length);
                sbSql.AppendLine(" SELECT distinct ccode FROM " + sTableName);
                dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);
                if (Valide_ExistCCode(dtTemp))
                    return -1;

                if (Valide_ExistLockedMonth(dbCE, sTableName, "dealdate"))
                    return -1;
            }
            else
            {
                sbSql.Remove(0, sbSql.Length);

                // Constant columns supply the fields the main table needs but the PDA lacks.
                sbSql.AppendLine(" SELECT m.nidx, m.ocode, m.dealdate, m.ccode, m.dealtype, m.amount, m.dc, m.total, m.fee, m.savepoint, m.usepoint, m.subcode, m.submemo, ");
                sbSql.AppendLine(" m.card_code, m.bankbook_code, m.expiredate, m.charge_code, m.remarks, 20 AS input_type, ");
                sbSql.AppendLine(" m.data_created, m.data_creator, m.data_updated, m.data_updater,  m.billnote_code, 0 AS dealidx, 0 AS gcode,  ");
                // Both balance columns start as the net difference between the two PDA balances.
                // The loop then overwrites one of them with the main database balance, depending
                // on the business mode.
                sbSql.AppendLine(" c.cur_arrear - c.cur_recvbl as cur_arrear, c.cur_recvbl - c.cur_arrear  as cur_recvbl, 0 AS ret_pair_nidx, 0 AS approvaltype, 0 AS pos_close_key, 0 AS changemoney");

                // userstype exists on the PDA only from version 5; earlier versions get an empty
                // string.
                if (GMod.ConvertToInt(m_sPDA_Ver) < 5) //PDA ver 5버전부터는 receive_buy/receive에 userstype이 존재함.
                    sbSql.AppendLine(", '' AS userstype ");
                else
                    sbSql.AppendLine(", userstype   ");

                sbSql.AppendLine(" FROM  " + sTableName + " m ");
                // The inner join drops any PDA row whose customer code has no customers row in the
                // PDA database.
                sbSql.AppendLine(" inner join customers c on m.ccode = c.code ");

                DataTable dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);

                if (dtTemp.Rows.Count > 0)
                {
                    m_RecvPayTable = dtTemp;
                    string sOriginCcode = string.Empty;
                    DateTime dtBalDate;
                    double amt, dc, total = 0;
                    int dealtype = 0;

                    for (int i = 0; i < dtTemp.Rows.Count; i++)
                    {
                        dtBalDate = DateTime.Parse(dtTemp.Rows[i]["dealdate"].ToString());
                        amt = GMod.ConvertToDouble(dtTemp.Rows[i]["amount"].ToString());
                        dc = GMod.ConvertToDouble(dtTemp.Rows[i]["dc"].ToString());
                        total = GMod.ConvertToDouble(dtTemp.Rows[i]["total"].ToString());
                        dealtype = GMod.ConvertToInt(dtTemp.Rows[i]["dealtype"].ToString());
                        // The first invalid row stops the whole import; rows handled before it are
                        // already inserted and flagged.
                        if (!IsValid(dtBalDate, amt, dc))
                            return -1;
                        dtTemp.Rows[i]["input_type"] = input_type;

                        int ccode = GMod.ConvertToInt(dtTemp.Rows[i]["ccode"].ToString());
                        string sOriginNidx = dtTemp.Rows[i]["nidx"].ToString();



                        // The new balance comes from the main database. For a purchase the arrear
                        // grows by total; for a sale the receivable shrinks, for example
                        // cur_recvbl 30000 with total 5000 gives 25000.
                        if (_bizMode == BizMode.BUY)
                        {
                            double preArrear = GMod.ConvertToDouble(GVar.Db.ExecuteScalar("SELECT cur_arrear FROM customers WHERE code =" + ccode.ToString(), false));
                            dtTemp.Rows[i]["cur_arrear"] = preArrear + total;
                        }
                        else if (_bizMode == BizMode.SALE)
                        {
                            double preRecvbl = GMod.ConvertToDouble(GVar.Db.ExecuteScalar("SELECT cur_recvbl FROM customers WHERE code =" + ccode.ToString(), false));
                            dtTemp.Rows[i]["cur_recvbl"] = preRecvbl - total;
                        }

                        if (!m_RecvPayDt.InsertRow_Biz(dtTemp.Rows[i], true, _bizMode, false))
                            return -1;

                        sInsertScript = sTableName + ";";
                        // nidx is read after InsertRow_Biz, while sOriginNidx keeps the PDA key
                        // used for the transfer flag.
                        sInsertScript += "nidx=" + dtTemp.Rows[i]["nidx"].ToString();
                        WriteRollBackScript(sInsertScript);

                        UpdateTransYN(sTableName, "nidx = " + sOriginNidx);

                        nImportSize++;
                    }
                }
            }

            return nImportSize;
        }

        /// <summary>
        /// Rejects a deal date on or before the last closing date, with a message. A date equal to
        /// the closing date fails because Compare returns 0. It also rejects future dates and rows
        /// where amount and dc are both 0, both without a message.
        /// </summary>
        private bool IsValid(DateTime dealdate, double amount, double dc)
        {
            if (DateTime.Compare(dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate), J3Main.Properties.Resources.Str01055);
                return false;
            }

            if (dealdate > DateTime.Today)
            {
                return false;
            }

            if (amount == 0 && dc == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Imports stock transfers. Mode 0 checks product codes and locked months. Otherwise each
        /// row goes through RecSave, and only a positive key produces a rollback line and a
        /// transfer flag. The count includes every row read, whether or not RecSave succeeded.
        /// </summary>
        private int Import_StockMove(DbSqlCe dbCE, int iMode)
        {
            m_StockMoveDt = new DbObject.StockMoveTable(GVar.Db);

            int nImportSize = 0;
            StringBuilder sbSql = new StringBuilder();
            string sInsertScript = string.Empty;
            StringBuilder sbMsg = new StringBuilder();


            if (iMode == 0)
            {
                DataTable dtTemp = null;
                //상품코드 체크 프로세스
                sbSql.Remove(0, sbSql.Length);
                sbSql.AppendLine(" SELECT  distinct pcode FROM stock_move ");
                sbSql.AppendLine(" WHERE pcode <> '' ");
                dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);
                if (Valide_ExistPCode(dtTemp))
                    return -1;

                if (Valide_ExistLockedMonth(dbCE, "stock_move", "dealdate"))
                    return -1;
            }
            else
            {
                sbSql.Remove(0, sbSql.Length);
                sbSql.AppendLine(" SELECT nidx, dealdate, ocode_o, ocode_i, scode_o, scode_i, pcode, ");
                sbSql.AppendLine(" qty_box, qty_ea, qty, price, remarks, data_created, data_creator, data_updated, data_updater ");
                // qty_bowl exists on the PDA stock_move table only from version 7.
                if (GMod.ConvertToInt(m_sPDA_Ver) < 7) //PDA ver 7버전부터는 stock_move에 qty_bowl이 존재함.
                    sbSql.AppendLine(", 0 AS qty_bowl ");
                else
                    sbSql.AppendLine(", qty_bowl ");
                sbSql.AppendLine(" FROM stock_move ");
                sbSql.AppendLine(" WHERE pcode <> '' ");
                DataTable dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);

                if (dtTemp.Rows.Count > 0)
                {
                    m_StockMoveTable = dtTemp;
                    for (int i = 0; i < m_StockMoveTable.Rows.Count; i++)
                    {
                        DataRow dr = m_StockMoveTable.Rows[i];
                        string sOriginNidx = dr["nidx"].ToString();
                        int nNidx = RecSave(dr);
                        if (nNidx > 0)
                        {
                            sInsertScript = "stock_move;";
                            sInsertScript += "nidx=" + nNidx.ToString();
                            WriteRollBackScript(sInsertScript);
                            UpdateTransYN("stock_move", "nidx = " + sOriginNidx);
                        }
                        nImportSize++;
                    }
                }
            }
            return nImportSize;
        }

        private bool IsDate(string date)
        {
            DateTime time;
            if (DateTime.TryParse(date, out time))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks a single transfer row and inserts it, returning the new main database key or -1.
        /// It rejects a closed-month date, an empty product code, and a 0 source or target
        /// storehouse. The storehouse codes go through int.Parse, so an empty value throws instead
        /// of returning -1.
        /// </summary>
        private int RecSave(DataRow _CurrentRow)
        {
            DateTime dealdate = (DateTime)_CurrentRow["dealdate"];
            if (!IsDate(dealdate.ToString("yyyy-MM-dd")))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04719, GMod.GetApplicationProductName());
                return -1;
            }

            if (DateTime.Compare(dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MsgBox.ShowInformation("마감된 월이기 때문에 전표를 변경, 등록 및 삭제할 수 없습니다.\r\n처리를 위해선 [마감해제]를 해야 합니다.", GMod.GetApplicationProductName());
                return -1;
            }

            if (_CurrentRow["pcode"].ToString() == string.Empty)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04718, GMod.GetApplicationProductName());
                return -1;
            }

            int scode_o = int.Parse(_CurrentRow["scode_o"].ToString());
            int scode_i = int.Parse(_CurrentRow["scode_i"].ToString());

            if (scode_o == 0 || scode_i == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04720, GMod.GetApplicationProductName());
                return -1;
            }

            string nidx = string.Empty;
            if (_CurrentRow["nidx"] == null || _CurrentRow["nidx"].ToString() == string.Empty)
                nidx = "0";
            else
                nidx = _CurrentRow["nidx"].ToString();

            string sFilter = string.Format("nidx = {0}", nidx);


            // The key is taken from GetLastInsertID after the insert and written back into the
            // row, so the rollback line records the main database key.
            m_StockMoveDt.InsertRow(_CurrentRow, false);
            _CurrentRow["nidx"] = GVar.Db.GetLastInsertID();

            return int.Parse(_CurrentRow["nidx"].ToString());
        }

        /// <summary>
        /// Imports stock count records. Mode 0 checks only product codes. Otherwise it inserts a
        /// new count or updates the existing one with the same product, office, storehouse and
        /// date. Unlike the other imports it writes no rollback line, so RollBackMain cannot remove
        /// these rows.
        /// </summary>
        private int Import_StockRealCheck(DbSqlCe dbCE, int iMode)
        {
            m_StockCheckDt = new DbObject.StockCheckTable(GVar.Db);

            int nImportSize = 0;
            StringBuilder sbSql = new StringBuilder();
            string sInsertScript = string.Empty;

            StringBuilder sbMsg = new StringBuilder();

            if (iMode == 0)
            {
                //상품코드 체크 프로세스
                sbSql.AppendLine(" SELECT  distinct pcode FROM stock_check ");
                sbSql.AppendLine(" WHERE pcode <> '' ");
                DataTable dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);
                if (Valide_ExistPCode(dtTemp))
                    return -1;
            }
            else
            {
                sbSql.Remove(0, sbSql.Length);
                sbSql.AppendLine(" SELECT nidx, dealdate, pcode, ocode, scode, ");
                sbSql.AppendLine(" qty AS act_qty,  remarks, data_created, data_creator, data_updated, data_updater ");
                sbSql.AppendLine(" FROM stock_check ");
                sbSql.AppendLine(" WHERE pcode <> '' ");
                DataTable dtTemp = dbCE.GetDataTable(sbSql.ToString(), true, false);

                if (dtTemp.Rows.Count > 0)
                {
                    m_StockCheckTable = dtTemp;
                    for (int i = 0; i < m_StockCheckTable.Rows.Count; i++)
                    {
                        sbMsg.Remove(0, sbMsg.Length);

                        string sD = GMod.ConvertToDateTimeString(m_StockCheckTable.Rows[i]["dealdate"].ToString());
                        string sOcode = m_StockCheckTable.Rows[i]["ocode"].ToString();
                        string sScode = m_StockCheckTable.Rows[i]["scode"].ToString();
                        string sPcode = m_StockCheckTable.Rows[i]["pcode"].ToString();
                        string sActQty = m_StockCheckTable.Rows[i]["act_qty"].ToString();
                        string sRemark = m_StockCheckTable.Rows[i]["remarks"].ToString();

                        // A non-positive office or storehouse, or a product code of 1 or less,
                        // aborts the import with -1, leaving earlier rows applied. Non-numeric
                        // codes make int.Parse throw.
                        if (int.Parse(sOcode) <= 0 || int.Parse(sScode) <= 0 || int.Parse(sPcode) <= 1)
                        {
                            return -1;
                        }


                        string sNidx = "";
                        // sD keeps the full date-time for the insert and update, while sD2 holds
                        // only the date used to match an existing count.
                        string sD2 = GMod.ConvertToDateTimeString(m_StockCheckTable.Rows[i]["dealdate"].ToString(), "yyyy-MM-dd");
                        sNidx = GVar.Db.ExecuteScalar(string.Format("SELECT nidx FROM stock_check WHERE pcode = {0} AND ocode = {1} AND scode = {2} and dealdate = '{3}'", new object[] { sPcode, sOcode, sScode, sD2 }), false);

                        if (sNidx == null || sNidx == string.Empty)
                        {
                            m_StockCheckDt.DBInsert(m_StockCheckTable.Rows[i], sPcode, sOcode, sScode, GVar.LoginUser.UserCode, sD, "-1", "-1");
                        }
                        else
                        {
                            // Index 1 replaces the stored quantity. Any other index adds to it,
                            // for example an existing 12 plus a PDA count of 5 gives 17.
                            if (cmbSilsa.SelectedIndex == 1)    // 기존 재고 치환
                            {
                                m_StockCheckDt.DBUpdate(m_StockCheckTable.Rows[i], sNidx, GVar.LoginUser.UserCode, sD);
                            }
                            else                            // 기존 재고에 추가
                            {
                                double dExistQty = GMod.ConvertToDouble(GVar.Db.ExecuteScalar(string.Format("SELECT qty FROM stock_check WHERE nidx = {0}", sNidx), false));

                                m_StockCheckTable.Rows[i]["act_qty"] = dExistQty + GMod.ConvertToDouble(m_StockCheckTable.Rows[i]["act_qty"]);

                                m_StockCheckDt.DBUpdate(m_StockCheckTable.Rows[i], sNidx, GVar.LoginUser.UserCode, sD);
                            }
                        }

                        // The flag is set using the PDA's nidx.
                        UpdateTransYN("stock_check", "nidx = " + m_StockCheckTable.Rows[i]["nidx"].ToString());

                        nImportSize++;
                    }
                }
            }
            return nImportSize;
        }

        /// <summary>
        /// Each installer button asks for confirmation and, on anything but No, opens the download
        /// address.
        /// </summary>
        private void btnNetFramework2_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(this, ".Net Framework 2.0을 설치 하시겠습니까?", ".NET Framework 2.0 설치") == MessageBoxResult.No)
                return;
            NewExplorer("http://www.softhouse.example/download/dotnetfx.exe");
        }

        private void btnSqlCE_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(this, "SQL CE 3.5를 설치하시겠습니까?", J3Main.Properties.Resources.Str04722) == MessageBoxResult.No)
                return;
            NewExplorer("http://www.softhouse.example/download/SSCERuntime_x86-KOR.msi");
        }

        private void btnSqlCE64_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(this, "SQL CE 3.5(윈도우7 64비트용)을 설치하시겠습니까?\n ※ SQL CE 3.5(SP2)를 먼저 설치후 64비트용을 설치해야 합니다.", J3Main.Properties.Resources.Str04723) == MessageBoxResult.No)
                return;
            NewExplorer("http://www.softhouse.example/download/SSCERuntime_x64-KOR.msi");
        }

        private void btnNetFramework3_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo(this, ".Net Framework 3.5를 설치 하시겠습니까?", ".NET Framework 3.5 설치") == MessageBoxResult.No)
                return;
            NewExplorer("http://www.softhouse.example/download/dotnetfx35.exe");
        }

        /// <summary>
        /// explorer.exe receives the address and opens it through the shell's handler for that kind
        /// of link.
        /// </summary>
        private void NewExplorer(string url)
        {
            Process.Start("explorer.exe", url);
        }


        /// <summary>
        /// The option handlers persist each control's state under a fixed key, so the window can
        /// restore it next time.
        /// </summary>
        private void chkCustPro_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkCustPro, "PDA자료송수신_거래처별상품", null);
        }

        private void chkCompalias_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkCompalias, "PDA자료송수신_거래처명약칭", null);
        }

        private void chkBuyPriceHide_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkBuyPriceHide, "PDA자료송수신_매입가보기", null);
        }

        private void chkPriceChange_Click(object sender, RoutedEventArgs e)
        {
            // This option is stored in the shared ConfigDB, not through m_helper. The value is
            // "True" or "False", or an empty string when IsChecked is null.
            GVar.ConfigDB.SetValue("PDA단가수정가능", chkPriceChange.IsChecked.ToString());
        }

        private void chkPclsDC_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkPclsDC, "PDA자료송수신_소분류별할인", null);
        }

        private void chkAllOffice_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkAllOffice, "PDA자료송수신_전체사업장전송", null);
        }

        /// <summary>
        /// chkSpecial is usable only while special prices are on, and turning them off also clears
        /// it.
        /// </summary>
        private void chkProcessSpecial_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkProcessSpecial, "PDA자료송수신_특별단가적용", null);

            if (chkProcessSpecial.IsChecked == true)
                chkSpecial.IsEnabled = true;
            else
            {
                chkSpecial.IsEnabled = false;
                // Setting IsChecked in code raises Checked or Unchecked but not Click, so
                // chkSpecial_Click does not run here.
                chkSpecial.IsChecked = false;
            }
        }

        private void chkSpecial_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkSpecial, "PDA자료송수신_특별단가0적용", null);
        }

        private void cmbSilsa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no removed item is the first selection, for example while loading, and
            // is not saved.
            if (e.RemovedItems.Count == 0) return;

            if (m_helper != null)
                m_helper.SaveSettingComboBoxIndex(cmbSilsa, "PDA자료송수신_실사자료", null);
        }

        /// <summary>
        /// The customer picker button is enabled only for the self-select option; the all and
        /// per-charge options disable it.
        /// </summary>
        private void optCusSendAll_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingRadioButton(customerSend, "PDA자료송수신_거래처전송방법", null);
            btnCust.IsEnabled = false;
        }

        private void optCusSendCharge_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingRadioButton(customerSend, "PDA자료송수신_거래처전송방법", null);
            btnCust.IsEnabled = false;
        }

        private void optCusSendSelf_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingRadioButton(customerSend, "PDA자료송수신_거래처전송방법", null);

            btnCust.IsEnabled = true;
        }

        /// <summary>
        /// The category button is likewise enabled only for self-selection.
        /// </summary>
        private void optAll_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingRadioButton(productClass, "PDA자료송수신_상품분류전송방법", null);
            btnCategory.IsEnabled = false;
        }

        private void optSelf_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingRadioButton(productClass, "PDA자료송수신_상품분류전송방법", null);
            btnCategory.IsEnabled = true;
        }

        /// <summary>
        /// 선택한 거래처 다운로드 선택
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCust_Click(object sender, RoutedEventArgs e)
        {
            // Opens a multi-select customer search limited to the login user's office.
            CustomersFindWindow CF = new CustomersFindWindow(new CustomersFindWindow.Params("") { Ocode = GVar.LoginUser.OfficeCode, IsAllowMultiSelect = true });
            CF.ShowDialog();
            
        }

        /// <summary>
        /// 선택한 분류 다운로드
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCategory_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the main panel with the category panel, then fills the grid.
            pnlOutMain.Visibility = Visibility.Collapsed;
            pnlCategory.Visibility = Visibility.Visible;
            Refresh_Category();
        }

        private void EJ_TEST_BUTTON_Click_1(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Saves the codes of the selected categories as a comma list, for example rows 101 and 205
        /// give "101,205". It requires at least one selected category, then returns to the main
        /// panel.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Before.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation("선택된 분류가 없습니다. 최소 1개 이상을 선택해야 합니다.", "");
                return;
            }

            result = string.Empty;
            string find = string.Empty;
            foreach (object o in dataGrid_Before.SelectedItems)
            {
                find = ((DataRowView)o).Row["code"].ToString();

                result += string.Format("{0},", find);
            }
            // Removes the trailing comma left by the loop.
            if (result.Length > 0)
                result = result.Substring(0, result.Length - 1);
            GVar.ConfigPC.SetValue("PDA자료송수신_상품분류전송자료", result);
            FloatMsg.Show(J3Main.Properties.Resources.Str04721, false);
            // btnCancel_Click ignores its arguments, so nulls are passed.
            btnCancel_Click(null, null);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            pnlOutMain.Visibility = Visibility.Visible;
            pnlCategory.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only level-2 product categories are offered.
        /// </summary>
        private string GetSqlSelect_Before()
        {
            string sql = string.Empty;

            sql += " select a.* from product_category as a ";
            sql += " where a.lv = 2 ";

            return sql;
        }

        /// <summary>
        /// Rebinds the grid and re-selects the saved codes. The previous table is disposed before
        /// it is replaced.
        /// </summary>
        private void Refresh_Category()
        {
            string sql = GetSqlSelect_Before();

            string orderby = " ORDER BY a.code2 asc";

            sql += orderby;

            if (this.m_dtTable != null)
                this.m_dtTable.Dispose();
            this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            dataGrid_Before.ItemsSource = m_dtTable;
            string result = GVar.ConfigPC.GetValue("PDA자료송수신_상품분류전송자료", "");
            if (m_dtTable.Rows.Count > 0 && result.Length > 0)
            {
                // Codes are compared as whole array elements, so a saved "10" does not select
                // "101".
                string[] sCode = result.Split(',');
                int i = 0;
                foreach (DataRow dr in m_dtTable.Rows)
                {
                    if (sCode.Contains(dr["code"].ToString()))
                    {
                        // SelectItem receives the position in m_dtTable (code2 ascending). Saved
                        // "101,205" against rows 100, 101 and 205 selects positions 1 and 2.
                        dataGrid_Before.SelectItem(i);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Opens the import-cancel window in PDA mode, owned by this window. Only an OK result
        /// passes the chosen file to RollBackMain.
        /// </summary>
        private void btnRollback_Click(object sender, RoutedEventArgs e)
        {
            SaleImportCancelWindow wndReceivePC = new SaleImportCancelWindow();
            wndReceivePC.m_bPDARollback = true;
            wndReceivePC.Owner = Window.GetWindow(this);
            if (wndReceivePC.ShowDialog() == true)
            {
                RollBackMain(wndReceivePC.m_sLollbakFilename);
            }
        }

        /// <summary>
        /// PDA 수신 취소: 수신 때 WriteRollBackScript가 남긴 파일("테이블;키=값" 한 줄씩)의 자료를 나중에 들어온 것부터 지운다.
        /// 전표(주문서, 매출/매입)는 상세를 지운 뒤 빈 마스터를 지우고, 다 지우면 롤백 파일을 없앤다.
        /// </summary>
        private void RollBackMain(string sFileName)
        {
            // A missing file ends quietly, with no prompt.
            if (!System.IO.File.Exists(sFileName))
                return;

            string[] lines = System.IO.File.ReadAllLines(sFileName);
            // Nothing is deleted unless the user confirms.
            if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_DEL_YN, "") != MessageBoxResult.Yes)
                return;

            // Walking backward undoes the latest import first.
            for (int i = lines.Length - 1; i >= 0; i--)
            {
                string[] part = lines[i].Split(';');
                // Lines without a ';' separator or an '=' in the key part are skipped.
                if (part.Length < 2 || part[1].IndexOf('=') < 0)
                    continue;
                string table = part[0].Trim();
                // The key is everything after the first '='. "receive;nidx=57" gives table receive
                // and key "57".
                string code = part[1].Substring(part[1].IndexOf('=') + 1).Trim();
                // Tables starting with "buy" and the payment table are treated as purchases;
                // everything else, such as receive or stock_move, as sales.
                BizMode bizMode = table.StartsWith("buy") || table == "payment" ? BizMode.BUY : BizMode.SALE;

                switch (table)
                {
                    case "buy_m":
                    case "sale_m":
                        {
                            DbObject.SaleDetTable det = new DbObject.SaleDetTable(GVar.Db, bizMode);
                            // The details are deleted one by one by seq, then the master is
                            // removed through DeleteEmptyMaster.
                            foreach (DataRow dr in det.GetDataTable(code).Rows)
                                det.DeleteRow(code, dr["seq"].ToString(), true);
                            new DbObject.SaleMstTable(GVar.Db, bizMode).DeleteEmptyMaster(GMod.ConvertToInt(code));
                        }
                        break;
                    case "buy_ord_m":
                    case "sale_ord_m":
                        {
                            DbObject.SaleOrderDetTable det = new DbObject.SaleOrderDetTable(GVar.Db, bizMode);
                            foreach (DataRow dr in det.GetDataTable(code).Rows)
                                det.DeleteRow(code, dr["seq"].ToString(), true);
                            new DbObject.SaleOrderMstTable(GVar.Db, bizMode).DeleteEmptyMaster(GMod.ConvertToInt(code));
                        }
                        break;
                    case "receive":
                    case "payment":
                        new DbObject.RecvPayTable(GVar.Db).DeleteRow_Biz(code, true, bizMode);
                        break;
                    case "stock_move":
                        new DbObject.StockMoveTable(GVar.Db).DeleteRow(code, true);
                        break;
                    // Customer and product lines delete the record by the stored key. Table names
                    // not listed here are ignored.
                    case "customers":
                        new DbObject.CustomersTable(GVar.Db).DeleteRow(code, true);
                        break;
                    case "product_m":
                        new DbObject.ProductTable(GVar.Db).DeleteRow(code, true);
                        break;
                }
            }

            // The file is deleted only after every line has been processed, so the same rollback
            // file is consumed once.
            System.IO.File.Delete(sFileName);
            MsgBox.ShowInformation(Properties.Resources.MSG_DEL_SUCC, "");
        }
    }
}
