/*
 * Sends the open estimate as a web fax. btnShare_Click first checks the customer, the estimate
 * number and the send history, then builds the amount-in-words line and renders the custom or the
 * standard estimate report in a modal preview. After the preview, the user logs in to the fax
 * service and picks the sender and recipient numbers. The report is exported to a PDF, a
 * bizmoashot row is inserted and linked to estimate_m, and the file goes to the send routine;
 * points are then deducted, or the row is flagged for refund. Login and dialog results pass
 * between steps through the partial class's m_ fields.
 */
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using MjLib;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
	/// <summary>
	/// EstimateSaveUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class EstimateSaveUC : MdiChildCommon
	{
		#region Constructors

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Looks up the display name of an estimate's deal state by joining estimate_m to the code
		/// dictionary on deal_state, restricted to category 15. The joined table name and its extra
		/// condition come from GMod. The method returns an empty string when no row matches or the
		/// query yields null. The DataTable is disposed only when a row was read.
		/// </summary>
		private string GetDealStateName(int _midx)
		{

			string name = string.Empty;
			string sqlCode = @"SELECT c15.name AS deal_state_name";
			sqlCode += " FROM estimate_m s";
			sqlCode += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c15 ON (s.deal_state=c15.code AND c15.cate_code=15" + GMod.GetTransWhr("c15") + ")";
			sqlCode += string.Format(" WHERE s.midx = {0}", _midx);
			DataTable dt = GVar.Db.GetDataTable(sqlCode, true);

			if (dt != null && dt.Rows.Count > 0)
			{
				 name= dt.Rows[0]["deal_state_name"].ToString();
				dt.Dispose();
				dt = null;
			}
			return name;
			
		}

		/// <summary>
		/// Prepares text for a single-quoted SQL literal by doubling backslashes and then single
		/// quotes, so a'b\c becomes a''b\\c. A null input is returned as null.
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			if (value == null)
			{
				return value;
			}
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		
		/// <summary>
		/// Runs the whole fax flow. Any failed check, cancelled dialog or failed price lookup ends
		/// the method without sending. The preview window is modal, and closing it always leads on
		/// to the fax login.
		/// </summary>
		private void btnShare_Click(object sender, RoutedEventArgs e)
		{
			string sql = string.Empty;

			// A missing customer shows a warning, while an empty or non-numeric estimate number
			// returns silently; midx is parsed here because every later SQL statement embeds it as
			// a number.
			if (fbCustomer.Text == string.Empty)
			{
				MsgBox.ShowExclamation(Properties.Resources.Str04110, "");
				return;
			}

			if (txtMidx.Text == string.Empty)
			{
				return;
			}

			int midx;
			if (!int.TryParse(txtMidx.Text, out midx))
			{
				return;
			}

			// The master row's faxno column holding "전송" marks an estimate that was already faxed,
			// so a resend needs a Yes from the user.
			if (m_dtRowMst["faxno"].ToString() == "전송")
			{
				if (MsgBox.ShowYesNo("이미 전송한 내역입니다. 재전송하시겠습니까?", "확인", false) == MessageBoxResult.No)
				{
					return;
				}
			}

			if (SetOfficeInfo() == false)
			{
				return;
			}
			PrintSetting();

			string total1 = string.Empty;
			string currency = string.Empty;
			string curr = string.Empty;

			// The currency symbol comes from the customer's currency_unit, or defaults to won when
			// the estimate has no customer code. An unknown symbol leaves curr empty, so the words
			// line then has no currency word, though the symbol is still printed.
			if (m_dtRowMst["ccode"] == DBNull.Value)
			{
				curr = "원정";
				currency = "₩";
			}
			else
			{
				string sql12 = "SELECT currency_unit FROM customers where code=" + m_dtRowMst["ccode"].ToString();
				currency = GVar.Db.ExecuteScalar(sql12);


				if (currency != null)
				{
					switch (currency)
					{
						case "₩":
							curr = "원정";
							break;
						case "$":
							curr = "달러정";
							break;
						case "¥":
							curr = "엔화정";
							break;
						case "€":
							curr = "유로정";
							break;
						case "£":
							curr = "파운드정";
							break;
						case "元":
							curr = "위안정";
							break;
						default:
							break;
					}
				}
			}

			// The amount line is one of three. The self-entered total is used when that box is
			// checked, m_total[2] when VAT is printed, and m_total[0] otherwise. For example,
			// txtTotAmt "1,234.5" loses its commas, is truncated to 1234 and is spelled out in
			// Hangul, giving "일금" + words + curr + "  (₩ 1,234.5)".
			if (chkTotAmt_Self.IsChecked.Value == true)
			{
				total1 = StringUtil.GetNumberToHangul(Math.Truncate(GMod.ConvertToDecimal(txtTotAmt.Text.Replace(",", ""))).ToString());
				total1 = "일금" + total1 + curr + "  (";
				total1 += currency;
				total1 += " " + txtTotAmt.Text.ToString() + ")";
			}
			else if (m_isPrintVat)
			{
				total1 = StringUtil.GetNumberToHangul(Math.Truncate(m_total[2]).ToString());
				total1 = "일금" + total1 + curr + "  (";
				total1 += currency;
				total1 += " " + txtTotAmt.Text.ToString() + ")";
			}
			else
			{
				total1 = StringUtil.GetNumberToHangul(Math.Truncate(m_total[0]).ToString());
				total1 = "일금" + total1 + curr + "  (";
				total1 += currency;
				total1 += " " + txtTotSupl.Content.ToString() + ")";
			}

			// Both dates are rewritten in place in the shared master row, so the report and any
			// later use of m_dtRowMst see the yyyy-MM-dd text.
			m_dtRowMst["deliverydate"] = String.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
			m_dtRowMst["estidate"] = String.Format("{0:yyyy-MM-dd}", m_dtRowMst["estidate"]);

			string colName = "";
			// Replaces comp_name with either the customer's full name or its alias, depending on
			// m_IsPrintComplias. With the project add-on on and the print option set to "1", the
			// project text is appended in parentheses. Any exception leaves comp_name as it was.
			try
			{
				if (!string.IsNullOrEmpty(fbCustomer.Code))
				{
					if (!m_IsPrintComplias)
					{
						colName = "c.comp_name";
					}
					else
					{
						colName = "c.comp_alias";
					}
					sql = string.Format("SELECT {0} AS name FROM customers AS c WHERE c.code = {1}", colName, fbCustomer.Code);
					DataRow row = GVar.Db.GetDataRow(sql);
					if (row != null)
					{
						m_dtRowMst["comp_name"] = row["name"];
						if (GVar.ConfigDB.AddonProjectManage == true && m_Items["견적서_인쇄상호명"].ToString() == "1")
						{
							m_dtRowMst["comp_name"] = row["name"].ToString() + "("+fbProject.Text+")";
						}
					}
				}
			}
			catch
			{
			}

			CustomDocumentPreviewControl dpc = new CustomDocumentPreviewControl();
			// The form setting picks the custom report type; a missing setting parses as false, so
			// the standard report is used.
			if (bool.Parse(m_cfgForm.GetValue("견적서인쇄_커스텀양식사용", false.ToString())) == true)
			{

				EstimateReport_New report = new EstimateReport_New(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, total1, columnWidth, m_DataGridPrintWith_Custom, m_Items, "");
				report.CreateDocument();
				dpc.CommandBarStyle = CommandBarStyle.None;
				dpc.DocumentSource = report;



				Window window = new Window
				{
					Content = dpc,
					WindowState = WindowState.Maximized,
					Title = Properties.Resources.Str00248,

				};
				window.ShowDialog();
				// The login dialog's results are copied into the m_ fields because the point
				// check, the fax dialog and the send call below all read them.
				EmailLoginWindow loginWindow = new EmailLoginWindow();
				loginWindow.Owner = this.Owner;
				loginWindow.m_bChkLogin = true;
				loginWindow.Title = "웹팩스 발송 서비스 로그인";
				loginWindow.dpNoticeCS.Visibility = Visibility.Collapsed;
				loginWindow.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
				loginWindow.chkAutoLogin.Visibility = Visibility.Visible;
				loginWindow.m_bFax = true;
				if (loginWindow.ShowDialog() == true)
				{
					m_nCurPoint = loginWindow.m_nCurPoint;
					m_bFixedPoint = loginWindow.m_bFixedPoint;
					m_sExprieDate = loginWindow.m_sExprieDate;
					m_sPtUserID = loginWindow.m_sPtUserID;
					m_sPtUserName = loginWindow.m_sPtUserName;

					int faxtype = 0;
					string faxno = string.Empty;
					if (m_dtRowCust != null)
					{
						faxno = m_dtRowCust["faxno"].ToString();
					}


					// The point balance is fetched again here and overwrites the value taken from
					// the login dialog, so the check below uses the latest balance.
					PhpBridgeDialog.GetCurTotalPoint(Owner, m_sPtUserID, out m_nCurPoint, false);
					BizMoashotWindow wndBiz = new BizMoashotWindow(GVar.ConfigDB, "", faxno, "", faxtype);
					wndBiz.Owner = Window.GetWindow(this);
					wndBiz.m_nCurPoint = m_nCurPoint;
					wndBiz.m_bFixedPoint = m_bFixedPoint;
					wndBiz.m_sExprieDate = m_sExprieDate;
					wndBiz.m_sPtUserID = m_sPtUserID;
					wndBiz.m_sPtUserName = m_sPtUserName;
					if (wndBiz.ShowDialog() == true)
					{
						m_bBizMoashotFromTel = wndBiz.m_FromTel;
						m_bBizMoashotToTel = wndBiz.m_ToTel;



						// The page count drives the charge, because the price is per page.
						int nFileCnt = report.Pages.Count;
						string exportpath = AppDomain.CurrentDomain.BaseDirectory + "ExpBillPrint";
						if (!System.IO.Directory.Exists(exportpath))
						{
							System.IO.Directory.CreateDirectory(exportpath);
						}

						// The export file name carries a yyMMdd_HHmmss timestamp, so two sends in
						// the same second would share a path.
						string strFilePath = exportpath + "\\견적서_" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
						report.ExportToPdf(strFilePath);

						string[] strFileList;
						strFileList = new string[] { strFilePath };

						ProgressDialog dialog = new ProgressDialog();
						dialog.Show(Owner, "팩스 접수중입니다.", strFileList.Length);

						int iRes = -1;

						string retPrice;
						double dUsePoint = 0;
						// The charge is the first comma-separated field of the returned price
						// multiplied by the page count. For example, a price of "50,…" on a 3-page
						// report gives 150 points.
						if (PhpBridgeDialog.GetPrice(Owner, m_sPtUserID, 6, out retPrice, false) == true)
						{
							dUsePoint = double.Parse(retPrice.Split(',')[0]) * nFileCnt;
						}
						else
						{
							MessageBox.Show("팩스 서비스 정보를 확인할 수 없습니다.", "확인");
							return;
						}


						// Users on fixed points skip the balance check; others need at least
						// dUsePoint remaining.
						if (m_bFixedPoint == false)
						{
							if (m_nCurPoint < dUsePoint)
							{
								MessageBox.Show("잔여포인트가 부족해서 팩스를 보낼 수 없습니다." + "잔여 포인트: " + m_nCurPoint.ToString() + "\n\n필요 포인트:" + dUsePoint.ToString(), "확인");
								return;
							}
						}
						//해당 세션에서 전송하는 팩스에 대한 id값
						string strBillId = string.Empty;

						// The list holds the one exported PDF, so the loop runs once. The final
						// message reflects iRes from the last pass.
						for (int i = 0; i < strFileList.Length; i++)
						{
							sql = string.Empty;
							// The send record is inserted before sending so that its
							// auto-increment code can tag the job as DbUser + "__" + code. The
							// same code is stored on estimate_m as bizmoa_code.
							sql = string.Format("INSERT INTO bizmoashot (gubun, biztype, midx, type, faxno, data_creator, data_created, usepoint) Values (3, 1, {0}, 1, '{1}', {2}, NOW(), {3})", midx, EscapeSqlText(m_bBizMoashotToTel), GVar.LoginUser.UserCode, double.Parse(retPrice.Split(',')[0]) * nFileCnt);
							GVar.Db.ExecuteNonQuery(sql);
							int nBizMoashotCode = GVar.Db.GetLastInsertID();


							//estimate_m에 비즈모아샷 코드 저장
							sql = string.Empty;
							sql += string.Format("UPDATE estimate_m SET bizmoa_code = {0} WHERE midx = {1}", nBizMoashotCode, midx);
							GVar.Db.ExecuteNonQuerySilent(sql);

							// The 64-bit or 32-bit entry point of the send routine is chosen by
							// GVar.is64Bit. A return of 0 means the fax was accepted.
							if (GVar.is64Bit == true)
							{
								iRes = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX_64("BIZMOA_USER_ID", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, strFileList[i], GVar.Db.DbUser + "__" + nBizMoashotCode, m_sPtUserID, "");
							}
							else
							{
								iRes = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX("BIZMOA_USER_ID", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, strFileList[i], GVar.Db.DbUser + "__" + nBizMoashotCode, m_sPtUserID, "");
							}

							if (iRes == 0)
							{
								// Points are deducted only after an accepted send. If the
								// deduction fails, the record is flagged refund_yn = 1, the
								// progress dialog is closed and the method stops.
								if (PhpBridgeDialog.UseTotalPointSave(Owner, m_sPtUserID, double.Parse(retPrice.Split(',')[0]) * nFileCnt, 6, nBizMoashotCode.ToString(), fbCustomer.Text + " " + m_bBizMoashotToTel + " 견적서", out strBillId, false) == false)
								{
									///실패했을때
									MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055);
									sql = string.Format("UPDATE bizmoashot SET refund_yn = 1 WHERE code = {0}", nBizMoashotCode);
									GVar.Db.ExecuteNonQuery(sql);
									dialog.Close();
									return;
								}
								else
								{
									sql = string.Format("UPDATE bizmoashot SET titlename = '{0}' WHERE code = {1}", EscapeSqlText(m_sPtUserID + "__" + nBizMoashotCode), nBizMoashotCode);
									GVar.Db.ExecuteNonQuery(sql);

								}
							}
							else
							{
								// A rejected send is marked result = 2 with refund_yn = 1, and no
								// points are deducted.
								sql = string.Format("UPDATE bizmoashot SET result = 2, refund_yn = 1 WHERE code = {0}", nBizMoashotCode);
								GVar.Db.ExecuteNonQuery(sql);
							}
							dialog.Increase();
						}
						dialog.Close();
						MessageBox.Show(iRes == 0 ? "팩스 접수가 완료되었습니다." : "팩스 접수에 실패하였습니다.", "확인");
					}
				}


			}
			else
			{
				// The standard report path mirrors the custom one. Here the auto-login box stays
				// hidden, and the point memo joins the customer and recipient number without a
				// separator.
				EstimateReport report = new EstimateReport(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, total1, columnWidth, m_DataGridPrintWith, m_Items, "");
				report.CreateDocument();
				dpc.CommandBarStyle = CommandBarStyle.None;
				dpc.DocumentSource = report;



				Window window = new Window
				{
					Content = dpc,
					WindowState = WindowState.Maximized,
					Title = Properties.Resources.Str00248,

				};
				window.ShowDialog();

					EmailLoginWindow loginWindow = new EmailLoginWindow();
					loginWindow.Owner = this.Owner;
					loginWindow.m_bChkLogin = true;
					loginWindow.Title = "웹팩스 발송 서비스 로그인";
					loginWindow.dpNoticeCS.Visibility = Visibility.Collapsed;
					loginWindow.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
					loginWindow.chkAutoLogin.Visibility = Visibility.Collapsed;
					loginWindow.m_bFax = true;
					if (loginWindow.ShowDialog() != true)
					{
						return;
					}
					else
					{
						m_nCurPoint = loginWindow.m_nCurPoint;
						m_bFixedPoint = loginWindow.m_bFixedPoint;
						m_sExprieDate = loginWindow.m_sExprieDate;
						m_sPtUserID = loginWindow.m_sPtUserID;
						m_sPtUserName = loginWindow.m_sPtUserName;
					}

				int faxtype = 0;
				string faxno = string.Empty;
				if (m_dtRowCust != null)
				{
					faxno = m_dtRowCust["faxno"].ToString();
				}


				PhpBridgeDialog.GetCurTotalPoint(Owner, m_sPtUserID, out m_nCurPoint, false);
				BizMoashotWindow wndBiz = new BizMoashotWindow(GVar.ConfigDB, "", faxno, "", faxtype);
				wndBiz.Owner = Window.GetWindow(this);
				wndBiz.m_nCurPoint = m_nCurPoint;
				wndBiz.m_bFixedPoint = m_bFixedPoint;
				wndBiz.m_sExprieDate = m_sExprieDate;
				wndBiz.m_sPtUserID = m_sPtUserID;
				wndBiz.m_sPtUserName = m_sPtUserName;
				if (wndBiz.ShowDialog() == true)
				{
					m_bBizMoashotFromTel = wndBiz.m_FromTel;
					m_bBizMoashotToTel = wndBiz.m_ToTel;


					int nFileCnt = report.Pages.Count;
					string exportpath = AppDomain.CurrentDomain.BaseDirectory + "ExpBillPrint";
					if (!System.IO.Directory.Exists(exportpath))
					{
						System.IO.Directory.CreateDirectory(exportpath);
					}

					string strFilePath = exportpath + "\\견적서_" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
					report.ExportToPdf(strFilePath);

					string[] strFileList;
					strFileList = new string[] { strFilePath };

					ProgressDialog dialog = new ProgressDialog();
					dialog.Show(Owner, "팩스 접수중입니다.", strFileList.Length);

					int iRes = -1;

					string retPrice;
					double dUsePoint = 0;
					if (PhpBridgeDialog.GetPrice(Owner, m_sPtUserID, 6, out retPrice, false) == true)
					{
						dUsePoint = double.Parse(retPrice.Split(',')[0]) * nFileCnt;
					}
					else
					{
						MessageBox.Show("팩스 서비스 정보를 확인할 수 없습니다.", "확인");
						return;
					}


					if (m_bFixedPoint == false)
					{
						if (m_nCurPoint < dUsePoint)
						{
							MessageBox.Show("잔여포인트가 부족해서 팩스를 보낼 수 없습니다." + "잔여 포인트: " + m_nCurPoint.ToString() + "\n\n필요 포인트:" + dUsePoint.ToString(), "확인");
							return;
						}
					}
					//해당 세션에서 전송하는 팩스에 대한 id값
					string strBillId = string.Empty;

					for (int i = 0; i < strFileList.Length; i++)
					{

						sql = string.Empty;
						sql = string.Format("INSERT INTO bizmoashot (gubun, biztype, midx, type, faxno, data_creator, data_created, usepoint) Values (3, 1, {0}, 1, '{1}', {2}, NOW(), {3})", midx, EscapeSqlText(m_bBizMoashotToTel), GVar.LoginUser.UserCode, double.Parse(retPrice.Split(',')[0]) * nFileCnt);
						GVar.Db.ExecuteNonQuery(sql);
						int nBizMoashotCode = GVar.Db.GetLastInsertID();


						//estimate_m에 비즈모아샷 코드 저장
						sql = string.Empty;
						sql += string.Format("UPDATE estimate_m SET bizmoa_code = {0} WHERE midx = {1}", nBizMoashotCode, midx);
						GVar.Db.ExecuteNonQuerySilent(sql);

						if (GVar.is64Bit == true)
						{
							iRes = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX_64("BIZMOA_USER_ID", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, strFileList[i], GVar.Db.DbUser + "__" + nBizMoashotCode, m_sPtUserID, "");
						}
						else
						{
							iRes = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX("BIZMOA_USER_ID", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, strFileList[i], GVar.Db.DbUser + "__" + nBizMoashotCode, m_sPtUserID, "");
						}

						if (iRes == 0)
						{
							// The deduction memo here is fbCustomer.Text followed directly by the
							// recipient number.
							if (PhpBridgeDialog.UseTotalPointSave(Owner, m_sPtUserID, double.Parse(retPrice.Split(',')[0]) * nFileCnt, 6, nBizMoashotCode.ToString(), fbCustomer.Text + m_bBizMoashotToTel, out strBillId, false) == false)
							{
								///실패했을때
								MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055);
								sql = string.Format("UPDATE bizmoashot SET refund_yn = 1 WHERE code = {0}", nBizMoashotCode);
								GVar.Db.ExecuteNonQuery(sql);
								dialog.Close();
								return;
							}

							sql = string.Format("UPDATE bizmoashot SET titlename = '{0}' WHERE code = {1}", EscapeSqlText(m_sPtUserID + "__" + nBizMoashotCode), nBizMoashotCode);
							GVar.Db.ExecuteNonQuery(sql);
						}
						else
						{
							sql = string.Format("UPDATE bizmoashot SET result = 2, refund_yn = 1 WHERE code = {0}", nBizMoashotCode);
							GVar.Db.ExecuteNonQuery(sql);
						}
						dialog.Increase();
					}
					dialog.Close();
					MessageBox.Show(iRes == 0 ? "팩스 접수가 완료되었습니다." : "팩스 접수에 실패하였습니다.", "확인");
				}
			}
		}

		/// <summary>
		/// Opens the send log for this module. When the user confirms a row, the form reloads the
		/// estimate given by the log's m_iMidx.
		/// </summary>
		private void btnBizMoashot_log_Click(object sender, RoutedEventArgs e)
		{
			BizMoashotLOG log = new BizMoashotLOG(3, BizMode.SALE);
			log.Owner = this.Owner;
			if (log.ShowDialog() == true)
			{
				RefreshDataTable(log.m_iMidx);
			}
		}

		private void btnhelp_Click(object sender, RoutedEventArgs e)
		{
			// The 50-point figure is fixed text; the actual charge comes from the price lookup in
			// btnShare_Click.
			MsgBox.ShowInformation("미리보기화면의 내용을 팩스로 보낼수 있는 기능입니다. \r\n1장에 50포인트가 필요합니다.", "");
		}

		#endregion Methods


	}
}
