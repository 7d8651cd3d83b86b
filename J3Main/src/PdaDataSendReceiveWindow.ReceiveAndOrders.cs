/*
 * Pulls data entered on a handheld device into the main database and then sends the marked device
 * database back. ReceivePDA connects over RAPI and checks registration and the license count. It
 * then confirms that the device's logged-in employee matches the current user; CmdWhoDevice,
 * XmlRead and ReadUTF8TextFile read that employee from the device's AppConfig.xml. It copies the
 * device's SQL CE file into a local work folder, opens it as the shared dbCE field, and imports
 * new customers and products. Each document kind then runs for i = 0 and then i = 1; for orders, 0
 * only checks that referenced codes exist and 1 inserts. Each imported row is written to a
 * rollback file and marked trans_yn = 1 in the device copy, which DataTransYN reads on the next
 * run.
 */
using MjLib;
using MjLib.DB;
using MjWpfForms;
using OpenNETCF.Desktop.Communication;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using J3Main;
using System.Windows.Input;
using J3Main.DbObject;
using System.Windows.Threading;

namespace J3Main
{
	/// <summary>
	/// PdaDataSendReceiveWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PdaDataSendReceiveWindow : Window
	{
		#region ReceiveFromPDA
		/// <summary>
		/// Runs the whole receive in a fixed order. A failing step returns early after closing the
		/// wait dialog, and the finally block resets the cursor on every path, including those
		/// early returns.
		/// </summary>
		private void ReceivePDA()
		{
			if (MsgBox.ShowYesNo(this, Properties.Resources.Str04687, Properties.Resources.Str04688) == System.Windows.MessageBoxResult.No)
				return;

			if (lblNetFramework3Install == false || lblSqlCEInstall == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04627, Properties.Resources.Str03709);
				tabMain.SelectedIndex = 3;
			}

			try
			{
				tabMain.SelectedIndex = 0;

				// -------------------------------------
				// 작업전처리
				// -------------------------------------
				pda_logType = PDA_LOG_TYPE.RECEIVE;

				#region pda work폴더생성
				// pda에서 가져온 파일 작업폴더
				String WorkDir = System.Windows.Forms.Application.StartupPath + (@"\") + "PDA_WORK";
				// The work folder must exist before pcSdfFile, set just below, is written into it.
				// The rollback name carries the time to the second plus the user ID, so each run
				// gets its own file, while the log name carries only the date, so one day's runs
				// share a log.
				if (Directory.Exists(WorkDir) == false)
				{
					Directory.CreateDirectory(WorkDir);
				}

				// pda sdf file
				pcSdfFile = WorkDir + @"\dbMain.sdf";

				// 롤백스크립트파일명
				m_sFileNameRollback = DateTime.Now.ToString("yyyy_MM_dd_HHmmss") + "_" + GVar.LoginUser.UserID + ".dat";
				// 로그파일명
				m_sFileNameLog = DateTime.Now.ToString("yyyy_MM_dd") + "_imp.log";
				#endregion

				if (TaskIsRunning("MJPDAL3", Properties.Resources.Str00683) == true)
					return;

				// RapiConnect must succeed first because PdaRegistWindow is built on the rapi
				// connection it sets up.
				if (RapiConnect() == false)
					return;

				// 모바일 등록관리
				PdaRegistWindow pdaRegWin = new PdaRegistWindow(rapi);
				mDeviePath = pdaRegWin.GetDevicePath();

				if (pdaRegWin.PdaIDRef() == false)
				{
					MsgBox.ShowExclamation(Properties.Resources.Str04689, "");
					return;
				}

				// PDA사용-기초정보내 라이센스의 수가 초과되지 않았는지 체크
				if (GVar.License.PdaLicenseNum < pdaRegWin.GetPdaRegistCnt())
				{
					// Reached when more devices are registered than the license allows, e.g. 3
					// registered against a PdaLicenseNum of 2.
					MsgBox.ShowExclamation(Properties.Resources.Str04695, "");
					return;
				}

				// -------------------------------------
				// 로그생성
				// -------------------------------------
				AddLog("");

				// 로그-프로그램버전
				AddLog(Properties.Resources.Str04395 + " - " + GVar.LoginUser.UserID.ToString() + "(" + GVar.LoginUser.UserName + ")");

				waitWin = new WaitDialog(Owner, Properties.Resources.Str04698);

				this.Cursor = Cursors.Wait;

				// 데이터 가져오기 전 기존 PDA ID파일 삭제
				if (File.Exists(sPath) == true)
					File.Delete(sPath);

				// -------------------------------------
				AddLog(Properties.Resources.Str04696);

				// sPath is deleted just above, so a file found here can only come from this call.
				// CmdWhoDevice writes sPath only when the device's AppConfig.xml holds a non-empty
				// login ID.
				CmdWhoDevice();

				if (File.Exists(sPath) == false)
				{
					AddLog(Properties.Resources.Str04700);
					MsgBox.ShowInformation(Properties.Resources.Str04691, "");
					waitWin?.Close();
					this.Cursor = Cursors.Arrow;
					return;
				}

				String curMnguser = ReadUTF8TextFile(sPath);

				// The comparison ignores case, so "abc" on the device passes for a login of "ABC".
				if (GVar.LoginUser.UserID.ToUpper() != curMnguser.ToUpper())
				{
					AddLog(Properties.Resources.Str04692 + " " + curMnguser);
					MsgBox.ShowInformation(Properties.Resources.Str04699, "");
					waitWin?.Close();
					return;
				}

				// -------------------------------------
				// PDA DB 파일 가져오기
				if (File.Exists(pcSdfFile) == true)
					File.Delete(pcSdfFile);

				// The local copy is deleted first, so the existence check below proves that this
				// transfer produced a fresh file.
				DataFromTerminal(pcSdfFile, pdaSdfFile);

				if (File.Exists(pcSdfFile) == false)
				{
                    MsgBox.ShowExclamation(Properties.Resources.Str04693, "");
                    waitWin?.Close();
                    this.Cursor = Cursors.Arrow;
					return;
				}

				dbCE = new DbSqlCe();
				dbCE.OpenDB(pcSdfFile, "", "", "", "");

				// PDA DB에 저장된 프로그램 버전 가져오기
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.AppendLine(" SELECT value FROM sendinfo WHERE code = 2 ");

				DataTable dt = dbCE.GetDataTable(sbQuery.ToString(), true, false);
				// If sendinfo has no code 2 row, m_sPDA_Ver keeps its earlier value. Import_Orders
				// uses it to choose which detail columns to read.
				if (dt.Rows.Count > 0)
				{
					m_sPDA_Ver = dt.Rows[0]["value"].ToString();
				}

                // 리턴으로 넘어온 변수의 값이 True라면 통신
                // False반환 시 미송리스트가 있으니 확인 요청
                bool realfinish = true;
                // Example: 3 rows already marked and 2 unmarked gives true with realfinish false,
                // so the second prompt (Str04705) is shown. With 0 marked rows no prompt appears
                // and the import goes ahead.
                if (DataTransYN(ref realfinish))
				{
					MessageBoxResult result;
                    if (realfinish)
                        result = MsgBox.ShowYesNo(this, Properties.Resources.Str04697, Properties.Resources.Str04694);
                    else
                        result = MsgBox.ShowYesNo(this, Properties.Resources.Str04705, Properties.Resources.Str04694);
                    if (result == MessageBoxResult.No)
					{
                        waitWin?.Close();
                        dbCE.CloseDB(true);
						AddLog(Properties.Resources.Str04702);
						return;
					}
				}
				// ------------------------------------------------------------

				String title = String.Empty;
				int success = 0;

				AddLog("");
				AddLog(Properties.Resources.Str04724 + title);

				// Customers and products are imported once, outside the loop. Their counts are
				// only logged, so a result here never stops the receive.
				success = Import_Customers(dbCE);
				AddLog("  > " + success.ToString() + Properties.Resources.Str04715);

				AddLog(Properties.Resources.Str04725 + title);

				success = Import_Product(dbCE);
				AddLog("  > " + success.ToString() + Properties.Resources.Str04715);

				// The same eight steps run with i = 0 and then i = 1, and i is passed to each
				// import as its mode. A step that returns -1 makes ResultLog return false.
				for (int i = 0; i <= 1; i++)
				{
					AddLog("");
					AddLog("-----------------------------------------------");
					if (i == 0)
					{
						AddLog(Properties.Resources.Str04709);
						title = Properties.Resources.Str04710;
					}
					else
					{
						AddLog(Properties.Resources.Str04713);
						title = Properties.Resources.Str04704;
					}

					AddLog("-----------------------------------------------");
					AddLog("");

					// ----------------------
					// 매입주문
					// ----------------------
					AddLog(Properties.Resources.Str04706 + title);
					success = Import_Orders(dbCE, BizMode.BUY, i);
					// On failure the device database is closed and the import stops.
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }

					// 매출주문
					AddLog(Properties.Resources.Str04708 + title);
					success = Import_Orders(dbCE, BizMode.SALE, i);
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }

					// ----------------------
					// 주문서
					// ----------------------
					AddLog(Properties.Resources.Str04707 + title);
					success = Import_SaleBuy(dbCE, BizMode.BUY, i);
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }

					AddLog(Properties.Resources.Str04711 + title);
					success = Import_SaleBuy(dbCE, BizMode.SALE, i);
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }

					// ----------------------
					// 입금
					// ----------------------
					AddLog(Properties.Resources.Str04712 + title);
					success = Import_Pay(dbCE, BizMode.SALE, i);
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }

					// ----------------------
					// 출금
					// ----------------------
					AddLog(Properties.Resources.Str04701 + title);
					success = Import_Pay(dbCE, BizMode.BUY, i);
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }

					// ----------------------
					// 실사
					// ----------------------
					AddLog(Properties.Resources.Str04703 + title);
					success = Import_StockRealCheck(dbCE, i);
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }

					// ----------------------
					// 이동
					// ----------------------
					AddLog(Properties.Resources.Str04714 + title);
					success = Import_StockMove(dbCE, i);
					if (ResultLog(success, i) == false)
					{ IMPORT_FINISH_RTN(dbCE); waitWin?.Close(); return; }
				}

				// Closed after the last step, so the file copied back to the device carries every
				// trans_yn = 1 mark set during the loop.
				dbCE.CloseDB(true);

				// -------------------------------------
				// PDA로 데이터 파일보내기
				DataToTermial(pcSdfFile, pdaSdfFile);

				AddLog("");
				AddLog(Properties.Resources.Str04726);

				// The time is stored in config under a key holding the user code, so each user
				// keeps their own last-import time.
				String lastDt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				lblPdaLastdtImp.Content = Properties.Resources.Str00839 + " " + lastDt;
				GVar.ConfigDB.SetValue("PdaLastdtImp_" + GVar.LoginUser.UserCode.ToString(), lastDt);

                MsgBox.ShowInformation(this, "PDA로부터 데이터 가져오기를 완료하였습니다.","");

                waitWin?.Close();
			}
			catch (Exception ex)
			{
                waitWin?.Close();
                // The null-conditional covers an exception thrown before any dbCE was assigned.
                dbCE?.CloseDB(true);
                GMod.ExceptionCommon(ex);
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}
        #endregion

        #region 서브프로시져1(CmdWhoDevice,XmlRead,ReadUTF8TextFile)
        /// <summary>
        /// Deletes any local WhoDevice.txt and AppConfig.xml first, so nothing from an earlier run
        /// is read. It then copies AppConfig.xml from the device's DBS folder and writes the login
        /// ID found there into sPath. If the device file is missing, the ID is empty or RAPI
        /// throws, sPath is not written, and ReceivePDA treats that as a failure.
        /// </summary>
        private void CmdWhoDevice()
		{
			if (File.Exists(pda_workPath + @"\" + "WhoDevice.txt"))
            {
				File.Delete(pda_workPath + @"\" + "WhoDevice.txt");
			}
			if (File.Exists(pda_workPath + @"\" + "AppConfig.xml"))
            {
				File.Delete(pda_workPath + @"\" + "AppConfig.xml");
			}
			try
			{
				if (RapiConnect() == false)
					return;

				if (rapi.DeviceFileExists(mDeviePath + "\\DBS\\AppConfig.xml") == false)
                {
                    MsgBox.ShowInformation($"PDA에서 AppConfig파일을 찾을 수 없습니다.\n" + Properties.Resources.Str04727 + $" {mDeviePath}\\DBS\\AppConfig.xml","");
                    return;
					
				}

                rapi.CopyFileFromDevice(pda_workPath + @"\" + "AppConfig.xml", mDeviePath + "\\DBS\\AppConfig.xml", true);

				
				String test = XmlRead(pda_workPath + @"\" + "AppConfig.xml");

				if (test.Length > 0)
				{
					File.WriteAllText(sPath, test, Encoding.Default);
				}
			}
			catch (RAPIException ex)
			{
				MsgBox.ShowExclamation(Properties.Resources.Str04632 + "\n" + ex.Message, "");
				// After a RAPI error the connection is dropped; the caller then finds sPath
				// missing.
				rapi.Disconnect();
			}
		}
		/// <summary>
		/// Returns the text of the first non-empty /env/LoginEmpID node, or an empty string if
		/// there is none. XmlResolver is null, so no external DTDs or entities are fetched while
		/// loading.
		/// </summary>
		private String XmlRead(String xmlFileName)
		{
			String retVal = String.Empty;

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(xmlFileName);

			foreach (XmlNode chNode in doc.SelectNodes("/env/LoginEmpID"))
			{
				retVal = chNode.InnerText;
                if (retVal.Length > 0)
                    break;
			}

			return retVal;
		}

		/// <summary>
		/// Returns the last line of the file, trimmed; an empty file gives an empty string. It
		/// reads with Encoding.Default, the same encoding CmdWhoDevice uses to write the file.
		/// </summary>
		private String ReadUTF8TextFile(String sPath)
		{
			String retVal = String.Empty;

			StreamReader sr = new StreamReader(sPath, Encoding.Default);

			String line;

			while ((line = sr.ReadLine()) != null)
			{
				retVal = line;
			}

			if (retVal.Length > 0)
				retVal = retVal.Trim();

			sr.Close();

			return retVal;
		}

		/// <summary>
		/// Closes the device database; it is called on every failed step of the loop.
		/// </summary>
		private void IMPORT_FINISH_RTN(DbSqlCe dbCE)
		{
			dbCE.CloseDB(true);
		}
		/// <summary>
		/// Each line names a table and the main-database key of a row just inserted, e.g.
		/// "customers;code=15". Lines are appended to this run's file under pda_RollbackPath.
		/// </summary>
		private void WriteRollBackScript(String sLog)
		{
			File.AppendAllText(pda_RollbackPath + @"\" + m_sFileNameRollback, sLog + Environment.NewLine);
		}
		/// <summary>
		/// PDA DB에서 받아온 행에 전송완료(trans_yn = 1) 표시.
		/// </summary>
		private void UpdateTransYN(String tableName, String condition)
		{
			// The condition text goes into the statement as given; callers pass "code = N" or
			// "midx = N" with the device's key.
			dbCE.ExecuteNonQuery(" UPDATE " + tableName + " SET trans_yn = 1 WHERE " + condition);
		}
		/// <summary>
		/// PDA DB에 이미 받아온(trans_yn = 1) 자료가 있으면 true.
		/// realfinish: 남은 자료 없이 모두 받아온 상태면 true, 받지 않은 자료(미송)가 남아 있으면 false.
		/// </summary>
		private Boolean DataTransYN(ref bool realfinish)
		{
			// 거래처/상품은 PDA에서 새로 등록한 것(new_added_data = 1)만 받는다.
			String[] tables = { "customers", "product_m", "buy_ord_m", "sale_ord_m", "buy_m", "sale_m", "receive", "payment", "stock_move", "stock_check" };
			// Example: customers with 2 marked new rows and buy_m with 1 marked row give sent = 3.
			// Non-new customers and products are not counted.
			int sent = 0, unsent = 0;
			foreach (String tableName in tables)
			{
				String cond = (tableName == "customers" || tableName == "product_m") ? "new_added_data = 1 AND " : "";
				// GetSQLCount returns -1 when nothing matches, so Math.Max turns that into 0
				// before summing.
				sent += Math.Max(GetSQLCount(dbCE, tableName, cond + "trans_yn = 1"), 0);
				unsent += Math.Max(GetSQLCount(dbCE, tableName, cond + "trans_yn = 0"), 0);
			}
			realfinish = (unsent == 0);
			return sent > 0;
		}
		private Boolean Valide_ExistLockedMonth(DbSqlCe dbCE, String tableName, String dateField)
		{
			StringBuilder sbQuery = new StringBuilder();

			sbQuery.AppendLine(" SELECT MAX(" + dateField + ") FROM " + tableName);
			sbQuery.AppendLine(" WHERE " + dateField + "< '" + GVar.ConfigDB.LastClosingDate.ToString("yyyy-MM-dd") + "'");

			DataTable dt = dbCE.GetDataTable(sbQuery.ToString(), true, false);

			return false;
		}
		/// <summary>
		/// Returns the row count, or -1 when dbCE is null or no row matches. It never returns 0, so
		/// callers either test &lt;= 0 or clamp the result.
		/// </summary>
		private int GetSQLCount(DbSqlCe dbCE, String tableName, String condition)
		{
			int cnt = -1;

			if (dbCE == null)
				return cnt;

			StringBuilder sbQuery = new StringBuilder();
			sbQuery.AppendLine(" SELECT * FROM " + tableName);
			sbQuery.AppendLine(" WHERE " + condition);

			DataTable dt = dbCE.GetDataTable(sbQuery.ToString(), true, false);

			if (dt.Rows.Count > 0)
				cnt = dt.Rows.Count;

			return cnt;
		}
        #endregion

        /// <summary>
        /// Counts rows the same way against the main database GVar.Db, also returning -1 when no
        /// row matches.
        /// </summary>
        private int GetSQLCount_MYSQL(String tableName, String condition)
		{
			int cnt = -1;

			StringBuilder sbQuery = new StringBuilder();
			sbQuery.AppendLine(" SELECT * FROM " + tableName);
			sbQuery.AppendLine(" WHERE " + condition);

			DataTable dt = GVar.Db.GetDataTable(sbQuery.ToString(), true, false);

			if (dt.Rows.Count > 0)
				cnt = dt.Rows.Count;

			return cnt;
		}
		/// <summary>
		/// A count of -1 logs a failure and returns false. Any other count returns true, after
		/// logging a fixed message in mode 0 or the count in mode 1; e.g. 5 logs "  &gt; 5" plus
		/// the suffix.
		/// </summary>
		private Boolean ResultLog(int nCnt, int iMode)
		{
			Boolean retVal = false;

		    switch (nCnt)
            {
                case -1:
					AddLog(Properties.Resources.Str04716);
					return retVal;
                default:
				{
                    if (iMode == 0)
                    {
                        AddLog(Properties.Resources.Str04717);
                    }
                    else
                    {
                        AddLog("  > " + nCnt.ToString() + Properties.Resources.Str04715);
                    }
                }
                    break;
            }

		    AddLog("");
		    return true;
		}
		

		#region 기준정보(제조사, 창고, 거래처, 제품정보)
		/// <summary>
		/// Imports the device's customers flagged new_added_data = 1. UpdateTable fits the rows to
		/// the main customers columns, taken from an empty result. Each row then gets fixed account
		/// codes and cleared bankbook codes before InsertRow stores it. Returns the number of rows
		/// inserted with a positive code, or 0 when none.
		/// </summary>
		private int Import_Customers(DbSqlCe dbCE)
		{
			m_CustomersDt = new CustomersTable(GVar.Db);

			int retVal = 0;
			StringBuilder sbQuery = new StringBuilder();
			String sLog = String.Empty;
			StringBuilder sbUpdate = new StringBuilder();

			sbQuery.Remove(0, sbQuery.Length);
			sbQuery.AppendLine(" SELECT * FROM customers ");
			sbQuery.AppendLine(" WHERE new_added_data = 1");

			DataTable dt = dbCE.GetDataTable(sbQuery.ToString(), true, false);

			if (dt.Rows.Count > 0)
			{
				DataTable dtEmpty = GVar.Db.GetDataTable(" SELECT * FROM customers WHERE code = -1", true, false);
				dt = UpdateTable(dt, dtEmpty);
				m_CustomersTable = dt;

				for (int i = 0; i < dt.Rows.Count; i++)
				{
					DataRow dr = dt.Rows[i];

					dr["bankbook_code_buy"] = DBNull.Value;
					dr["bankbook_code_sale"] = DBNull.Value;

					dr["acnt_code_sale"] = "10800";
					dr["acnt_code_buy"] = "25100";
					dr["acnt_code_dc_sale"] = "40200";
					dr["acnt_code_dc_buy"] = "14700";

					// The begin_* columns belong to the shared table, so they are added once, on
					// the first row. Adding a column with the same name again would throw.
					if (i == 0)
					{

						// 기초미수금 컬럼추가
						DataColumn begin_arrear = new DataColumn();
						begin_arrear.DataType = typeof(double);
						begin_arrear.ColumnName = "begin_arrear";
						begin_arrear.ReadOnly = false;
						dr.Table.Columns.Add(begin_arrear);

						// 기초매출채권 컬럼추가
						DataColumn begin_recvbl = new DataColumn();
						begin_recvbl.DataType = typeof(double);
						begin_recvbl.ColumnName = "begin_recvbl";
						begin_recvbl.ReadOnly = false;
						dr.Table.Columns.Add(begin_recvbl);

						// 기초포인트 컬럼추가
						DataColumn col = new DataColumn();
						col.DataType = typeof(double);
						col.ColumnName = "begin_pt";
						col.ReadOnly = false;
						col.DefaultValue = 0;
						dr.Table.Columns.Add(col);
					}

					// Opening balances start as the device's current balances.
					dr["begin_arrear"] = dr["cur_arrear"];
					dr["begin_recvbl"] = dr["cur_recvbl"];

					m_CustomersDt.GetNewCode();
					String deviceCode = dr["code"].ToString();
					if (m_CustomersDt.InsertRow(dr, false))
					{
						Int32 code = GMod.ConvertToInt(dr["code"].ToString());
						if (code > 0)
						{
							sLog = "customers;";
							sLog += "code=" + code.ToString();
							WriteRollBackScript(sLog);
							// InsertRow put the main-database code in the row, so the device code kept above is used.
							UpdateTransYN(CUSTOMERS_TABLE_NAME, "code = " + deviceCode);
							retVal++;
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Imports new device products joined to their product_d row with ocode = 1, so a product
		/// without such a row is skipped. The row's code is cleared so the insert assigns a
		/// main-database code. The method returns the number of rows inserted with a positive code.
		/// </summary>
		private int Import_Product(DbSqlCe dbCE)
		{
			m_ProductDt = new ProductTable(GVar.Db);

			int retVal = 0;
			StringBuilder sbQuery = new StringBuilder();
			String sLog = String.Empty;
			StringBuilder sbUpdate = new StringBuilder();

			sbQuery.Remove(0, sbQuery.Length);
			sbQuery.AppendLine(" SELECT *, pd.buyprice AS buyprice, pd.saleprice AS saleprice FROM product_m AS pm");
            sbQuery.AppendLine(" INNER JOIN product_d AS pd ON pm.code = pd.pcode");
            sbQuery.AppendLine(" WHERE pm.new_added_data = 1 AND pd.ocode = 1");

            DataTable dt = dbCE.GetDataTable(sbQuery.ToString(), true, false);

			if (dt.Rows.Count > 0)
			{
				DataTable dtEmpty = GVar.Db.GetDataTable(" SELECT * FROM product_m AS m INNER JOIN product_d AS d ON m.code = d.pcode WHERE code = -1", true, false);
				dt = UpdateTable(dt, dtEmpty);
				m_ProductTable = dt;

				for (int i = 0; i < dt.Rows.Count; i++)
				{
					DataRow dr = dt.Rows[i];

					String deviceCode = dr["code"].ToString();
					dr["code"] = DBNull.Value;
					dr["acnt_code_sale"] = "40100";
					dr["acnt_code_buy"] = "14600";

					// code1 is set to the value GetNewCode returns whenever the two differ.
					string code1 = m_ProductDt.GetNewCode();
					if (dr["code1"].ToString() != code1)
						dr["code1"] = code1;

					if (m_ProductDt.InsertRow(dr, false))
					{
						Int32 code = GMod.ConvertToInt(dr["code"].ToString());
						if (code > 0)
						{
							sLog = "product_m;";
							sLog += "code=" + code.ToString();
							WriteRollBackScript(sLog);
							// The device's product code was kept before the row's code was
							// cleared for insert.
							UpdateTransYN("product_m", "code = " + deviceCode);
							retVal++;
						}
					}
				}
			}

			return retVal;
		}
		#endregion

		#region 주문-수발주 제조사, 창고, 거래처, 제품정보
		/// <summary>
		/// Set only by InsertMaster_SaleOrder after a master row is inserted; Import_Orders uses it
		/// for the detail rows and the rollback line.
		/// </summary>
		public Int32 masterIndex_SaleOrder { get; private set; }
		/// <summary>
		/// True if any distinct ccode has no matching customer in the main database.
		/// GetSQLCount_MYSQL gives -1 for no match, hence the &lt;= 0 test.
		/// </summary>
		private Boolean Valide_ExistCCode(DataTable dt)
		{
			Boolean retVal = false;

			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (GetSQLCount_MYSQL(CUSTOMERS_TABLE_NAME, " code = " + GMod.ConvertToInt(dt.Rows[i]["ccode"].ToString()) ) <= 0 )
					retVal = true;
			}

			return retVal;
		}
		/// <summary>
		/// Does the same check for each distinct pcode against product_m in the main database.
		/// </summary>
		private Boolean Valide_ExistPCode(DataTable dt)
		{
			Boolean retVal = false;

			for (int i = 0; i < dt.Rows.Count; i++)
			{
				if (GetSQLCount_MYSQL("product_m", " code = " + GMod.ConvertToInt(dt.Rows[i]["pcode"].ToString())) <= 0)
					retVal = true;
			}

			return retVal;
		}
		/// <summary>
		/// Table names and helper objects are rebuilt on each call from the BizMode. Mode 0 returns
		/// -1 when a customer or product is missing, otherwise 0, and inserts nothing. Mode 1
		/// inserts each master, then inserts its details re-pointed to the new midx, and returns
		/// the number of masters inserted.
		/// </summary>
		private int Import_Orders(DbSqlCe dbCE, BizMode m_SaleOrderBizMode, int iMode)
		{
			if (m_SaleOrderBizMode == BizMode.BUY)
			{ MST_TABLE_NAME_SaleOrder = "buy_ord_m"; DET_TABLE_NAME_SaleOrder = "buy_ord_d"; }
			else
			{ MST_TABLE_NAME_SaleOrder = "sale_ord_m"; DET_TABLE_NAME_SaleOrder = "sale_ord_d"; }

			m_SaleOrderMstDt = new SaleOrderMstTable(GVar.Db, m_SaleOrderBizMode); m_SaleOrderMstTable = GVar.Db.GetEmptyDataTable(MST_TABLE_NAME_SaleOrder);
			m_SaleOrderDetDt = new SaleOrderDetTable(GVar.Db, m_SaleOrderBizMode, BelnenorMakeType.BASIC); m_SaleOrderDetTable = GVar.Db.GetEmptyDataTable(DET_TABLE_NAME_SaleOrder);

			int retVal = 0;
			StringBuilder sbQuery = new StringBuilder();
			String sLog = String.Empty;
			StringBuilder sbUpdate = new StringBuilder();

			if (iMode == 0) // 신규 + 수정
			{
				DataTable dt = null;
				sbQuery.Remove(0, sbQuery.Length);
				sbQuery.AppendLine(" SELECT distinct ccode FROM " + MST_TABLE_NAME_SaleOrder);
				dt = dbCE.GetDataTable(sbQuery.ToString(), true, false);

                if (Valide_ExistCCode(dt) == true)
                {
                    retVal = -1;
                    return retVal;
                }

                sbQuery.Remove(0, sbQuery.Length);
                sbQuery.AppendLine(" SELECT distinct pcode FROM " + DET_TABLE_NAME_SaleOrder);
                sbQuery.AppendLine(" WHERE pcode <> ''");

                dt = dbCE.GetDataTable(sbQuery.ToString(), true, false);

				if (Valide_ExistPCode(dt) == true)
				{
					retVal = -1;
					return retVal;
				}

				Valide_ExistLockedMonth(dbCE, MST_TABLE_NAME_SaleOrder, "orddate");
			}
			else	// 주문서
			{
				sbQuery.Remove(0, sbQuery.Length);
				sbQuery.AppendLine(" SELECT  midx, orddate, deliverydate, route, ordstate, ccode, ocode, charge_code, input_type, remarks, data_creator, data_updater, data_created, data_updated, ");
				sbQuery.AppendLine(" '' AS consignee_name, '' AS consignee_zipcode, '' AS consignee_addr_m, '' AS consignee_addr_d, '' AS consignee_telno, ");
				sbQuery.AppendLine(" '' AS consignee_hpno, '' AS transport_msg, '' AS tracking_number, 0 AS freight_term, 20 AS input_type, gcode ");
				sbQuery.AppendLine(" FROM " + MST_TABLE_NAME_SaleOrder);

				DataTable dtMst = dbCE.GetDataTable(sbQuery.ToString(), true, false);

				if (dtMst.Rows.Count > 0)
				{
					m_SaleOrderMstTable = dtMst;

					int midx = 0;

					for (int i = 0; i < dtMst.Rows.Count; ++i)
					{
						m_SaleOrderMstRow = dtMst.Rows[i];

						// The device's midx is kept here to select the details and to mark the
						// master afterwards, since the insert gives the row a new one.
						midx = Int32.Parse(dtMst.Rows[i]["midx"].ToString());
						
						m_SaleOrderMstRow["input_type"] = input_type;

						if (InsertMaster_SaleOrder() == true)
						{
							sLog = MST_TABLE_NAME_SaleOrder + ";";
							sLog += " midx=" + masterIndex_SaleOrder.ToString();
							WriteRollBackScript(sLog);

							sbQuery.Remove(0, sbQuery.Length);
							sbQuery.AppendLine(" SELECT midx, seq, pcode, pname, pnorm, qty, price, sup_amt, vat, dc, tot_amt, tax_type, box_qty, pce_qty, remarks, data_created, data_creator, data_updater, data_updated, 20 AS input_type ");
							// Example: m_sPDA_Ver of 7 reads bowl_qty but fills pricetype with '';
							// a version below 4 fills both columns with constants.
							if (GMod.ConvertToInt(m_sPDA_Ver) < 4)
								sbQuery.AppendLine(", 0 AS bowl_qty");
							else
								sbQuery.AppendLine(", bowl_qty");
							if (GMod.ConvertToInt(m_sPDA_Ver) < 10)
								sbQuery.AppendLine(", '' AS pricetype");
							else
								sbQuery.AppendLine(", pricetype");

							sbQuery.AppendLine(" FROM " + DET_TABLE_NAME_SaleOrder);
							sbQuery.AppendFormat(" WHERE midx={0}", midx);

							m_SaleOrderDetTable = dbCE.GetDataTable(sbQuery.ToString(), true, false);

							if (m_SaleOrderDetTable.Rows.Count > 0)
							{
								for (int j = 0; j < m_SaleOrderDetTable.Rows.Count; ++j)
								{
									DataRow dr = m_SaleOrderDetTable.Rows[j];

									// Detail rows carry the device's midx until set here to the
									// newly inserted master's index.
									dr["midx"] = masterIndex_SaleOrder;

									if ((m_SaleOrderDetDt.IsValidInput(SaveMode.ADDNEW, dr) == false))
									{
										// An invalid detail returns -1 at once, and ResultLog then
										// ends the receive.
										return -1;
									}

									m_SaleOrderDetDt.InsertRow(dr, m_SaleOrderMstRow, true, false);
								}
							}
							// Only a master that was inserted is marked as transferred and
							// counted in retVal.
							UpdateTransYN(MST_TABLE_NAME_SaleOrder, "midx = " + midx.ToString());
							++retVal;
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Works on m_SaleOrderMstRow, which the caller sets first. On a validation failure it
		/// shows the helper's message, or a generic one if that is empty. After InsertRow, the
		/// row's midx holds the main database's index, which is copied to masterIndex_SaleOrder.
		/// </summary>
		private Boolean InsertMaster_SaleOrder()
		{
			if (m_SaleOrderMstDt.IsValidInput(SaveMode.ADDNEW, m_SaleOrderMstRow) == false)
			{
				if (m_SaleOrderMstDt.LastInvalidErrMessage != String.Empty)
					MsgBox.ShowInformation(m_SaleOrderMstDt.LastInvalidErrMessage, "");
				else
					MsgBox.ShowInformation(Properties.Resources.Str03985, "");
				return false;
			}

			if (m_SaleOrderMstDt.InsertRow(m_SaleOrderMstRow, true) == false)
				return false;

			masterIndex_SaleOrder = (int)m_SaleOrderMstRow["midx"];

			return true;
		}
		#endregion

		#region 주문-주문 창고, 거래처, 제품정보
		public Int32 MasterIndex { get; private set; }
		#endregion
	}
}
