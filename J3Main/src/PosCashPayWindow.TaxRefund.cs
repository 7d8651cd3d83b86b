/*
 * Event handlers and helpers for the cash payment window. They save option toggles to config,
 * start post-payment work on the thread pool, show a floating approval message, reload the
 * selected customer row, and run the tax refund request. SendTaxRefund_KICC builds a
 * caret-delimited request from totals, the product list, tourist details and the office row. It
 * posts the request over WinHttp, parses the JSONP reply into a tag dictionary, inserts a
 * taxrefunddata row and keeps its id in m_taxRefund_Code. UpdateTaxRefund_KICC depends on that id,
 * so it is only meaningful after a successful send.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.Properties;
using MjLib;

namespace J3Main
{
	public partial class PosCashPayWindow : Window
	{
        private void chkCardNoRecipt_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the stored value is "True", "False", or an empty
            // string when the box has no state.
            m_cfgForm.SetValue("chkCardNoRecipt", chkCardNoRecipt.IsChecked.ToString());
        }

		//결제 완료 후 처리 실행
		private void PosAfter_Mutil()
		{
			// A pay type of 0 skips post-payment processing entirely.
			if (m_iPayType == 0)
				return;
			DataTable dt = m_dtTable;
			ManualResetEvent[] doneEvents = { new ManualResetEvent(false) };
			// dt.Copy() gives the worker its own table, so later edits to m_dtTable in this window
			// do not reach it; the done event is not awaited here, so this method returns at once.
			ModPosCashPayMutilThread[] cashPayThreads = { new ModPosCashPayMutilThread(0, dt.Copy(), doneEvents[0], -1, -1, false, -1, "", false, false, BizMode.SALE, false) };
			ThreadPool.QueueUserWorkItem(
				new WaitCallback(cashPayThreads[0].ThreadPoolCallback),
				0);
		}

		private void visibleSetOfOfflineMode()
		{
			btnCashLabel.Content = Properties.Resources.Offline00001;  //현금
		}

		private void chkReceiptNumAskYn_Pay_Click(object sender, RoutedEventArgs e)
		{
			var cfg = GMod.GetUserConfig("PosSetUpWindow", 1);
			// This writes to the config fetched under the PosSetUpWindow name, not to m_cfgForm,
			// so the option is shared with that window.
			cfg.SetValue("POS_인쇄매수매번묻기", chkReceiptNumAskYn_Pay.IsChecked.ToString());
		}

		private void ChkOpenCD_Pay_Click(object sender, RoutedEventArgs e)
		{
			Settings.Default.POS_OpenCD_Auto = ChkOpenCD_Pay.IsChecked.Value;
			// The setting is saved immediately so it survives a restart.
			Settings.Default.Save();
		}
        private void ShowFloatMsg()
        {
            string sql = string.Empty;
            string msg = string.Empty;
            DataTable dtVanData = null;
            DataTable recvData = null;

            if (Settings.Default.POS_ReceiptMsg_Type == 0)
            {
                // Float Msg 설정을 사용하지 않을때
                return;
            }
            // Types 1, 2 and 3 become 1000, 2000 and 3000 ms; type 4 and any value above 4 leave
            // post_time at 0.
            int post_time = 0;
            if (Settings.Default.POS_ReceiptMsg_Type == 1)
            {
                post_time = 1000;
            }
            else if (Settings.Default.POS_ReceiptMsg_Type == 2)
            {
                post_time = 2000;
            }
            else if (Settings.Default.POS_ReceiptMsg_Type == 3)
            {
                post_time = 3000;
            }
            else if (Settings.Default.POS_ReceiptMsg_Type == 4)
            {
                post_time = 0;
            }

            if (PosReceiptPrint.m_iCopy == 0)
            {
                // 영수증이 고객용일때만 출력함
                if (m_bMisuSave)
                {
                    // In this branch the receive row is found by the nidx in the first sale row,
                    // and the approval number comes from ModVan's in-row only when its sno is
                    // non-empty.
                    int ridx = int.Parse(m_dtTable.Rows[0]["nidx"].ToString());
                    msg = string.Empty;
                    if (ModVan.m_dbRowVanIn != null && ModVan.m_dbRowVanIn["sno"].ToString() != "")
                    {
                        msg = "승인번호 : " + ModVan.m_dbRowVanIn["agreeno"].ToString() + "\n";
                    }

                    sql = "SELECT a.dealtype, b.name";
                    sql += " FROM receive AS a";
                    sql += " INNER JOIN code_dictionary AS b ON a.dealtype = b.code AND b.cate_code = 6";
                    sql += " WHERE";
                    sql += " a.nidx = " + ridx.ToString();
                    sql += " AND a.cancel_flag = 0";

                    recvData = GVar.Db.GetDataTable(sql, true);

                    if (recvData != null && recvData.Rows.Count > 0)
                    {
                        // Only the first matching receive row supplies the payment method name.
                        msg += "결제방법 : " + recvData.Rows[0]["name"].ToString() + "\n";
                    }
                    msg += "정상 승인 처리되었습니다.";
                }
                else
                {
                    // Otherwise van data and receive rows are joined on the approval number for
                    // this deal, and the approval number is taken from the first row in code
                    // order.
                    int ridx = ResultMasterIdx;
                    msg = string.Empty;

                    sql = "select a.code, a.sno, a.price, a.vat, a.allot, a.agreeno, b.memno, b.memcom, r.approvaltype  from vanindata as a ";
                    sql += " inner join vanoutdata as b on (a.agreeno = b.agreeno and b.dealidx = " + ridx.ToString() + ")";
                    sql += " inner join receive as r on (a.agreeno = r.remarks and r.dealidx = " + ridx.ToString() + ")";
                    sql += " where ";
                    sql += " a.dealidx = " + ridx.ToString();
                    sql += " and a.agreeno <> '' ";
                    sql += " group by a.code, a.sno, a.price, a.vat, a.allot, a.agreeno, b.memno, b.memcom, r.approvaltype ";
                    sql += " order by a.code asc ";

                    dtVanData = GVar.Db.GetDataTable(sql, true);

                    if (dtVanData != null && dtVanData.Rows.Count > 0)
                    {
                        msg = "승인번호 : " + dtVanData.Rows[0]["agreeno"].ToString() + "\n";
                    }

                    sql = "SELECT a.dealtype, b.name";
                    sql += " FROM receive AS a";
                    sql += " INNER JOIN code_dictionary AS b ON a.dealtype = b.code AND b.cate_code = 6";
                    sql += " WHERE";
                    sql += " a.dealidx = " + ridx.ToString();
                    sql += " AND a.cancel_flag = 0";

                    recvData = GVar.Db.GetDataTable(sql, true);

                    if (recvData != null && recvData.Rows.Count > 0)
                    {
                        msg += "결제방법 : " + recvData.Rows[0]["name"].ToString() + "\n";
                    }
                    msg += "정상 승인 처리되었습니다.";
                }

                MjWpfForms.FloatMsg.Show(msg, Owner, true, post_time);
            }
        }

		private void txtCashUsepoint_TextChanged(object sender, TextChangedEventArgs e)
		{
			var cfg = GMod.GetUserConfig("PosSetUpWindow", 1);
			// A missing key defaults to "False", so the deduction is off until enabled.
			bool useYn = cfg.GetValue("POS_받을금액에서사용포인트차감", false.ToString()) == true.ToString();
			if (useYn == true)
			{
				if (TextIsValid())
				{
					if (double.Parse(txtCashUsepoint.Text) != 0)
					{
						// The previous point amount is added back before the new one is taken off;
						// for example, a total of 10000 with a previous 500 and a new 1000 gives
						// 9500.
						txtTot.Text = (Convert.ToDouble(txtTot.Text) + m_fPreUsePoint - Convert.ToDouble(txtCashUsepoint.Text)).ToString();
					}
				}
			}
		}

		private void rdoVan1_Checked(object sender, RoutedEventArgs e)
		{
			// These flags are only ever set to true in this file, never reset.
			m_bIsCheckRdo1 = true;
		}

		private void rdoVan2_Checked(object sender, RoutedEventArgs e)
		{
			m_bIsCheckRdo2 = true;
		}

		private void txtChange_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (TextIsValid() == false)
				return;
			// Re-runs TextCal with all three flags false, unless the text is invalid or m_bCalc is
			// set.
			if (m_bCalc == false)
			{
				TextCal(false, false, false);
			}
		}

		private void rdoChangeMoneyEdit_Click(object sender, RoutedEventArgs e)
		{
			if (m_isEditChangeMoney == true)
			{
				m_isEditChangeMoney = false;
				m_cfgForm.SetValue("POS_거스름돈직접입력", false.ToString());
				// The radio button is set explicitly so it mirrors the toggled field, since
				// clicking a checked RadioButton does not uncheck it.
				rdoChangeMoneyEdit.IsChecked = false;
			}
			else
			{
				m_isEditChangeMoney = true;
				m_cfgForm.SetValue("POS_거스름돈직접입력", true.ToString());
				rdoChangeMoneyEdit.IsChecked = true;
			}
			// The change box is editable only while direct change entry is on.
			if (m_isEditChangeMoney == true)
				txtChange.IsEnabled = true;
			else
				txtChange.IsEnabled = false;
		}

		private void RefreshCustomerInfo(int _ccode)
		{
			// The field is cleared first, so a code of 0 or less, or no matching row, leaves it
			// null.
			m_dtRowCust = null;
			if (_ccode <= 0)
				return;
			string sql = "SELECT c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn,"
					   + " c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt, c.limit_amt_off_yn"
					   + $" , c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln, e1.name AS charge_name, c.cur_pt, c.buy_price_no, c.comp_name";

			if (GVar.ConfigDB.AddonHanForYu)
			{
				// The han_deposit_amt column is selected only when that addon is enabled.
				sql += ", c.han_deposit_amt";
			}

			sql += $" FROM customers AS c";
			// Because this is an inner join, a customer without a matching charge employee returns
			// no row.
			sql += $" INNER JOIN employees AS e1 ON c.charge_code = e1.code";
			sql += $" WHERE c.code = {_ccode}";

			DataTable dt = GVar.Db.GetDataTable(sql, true);
			if (dt == null || dt.Rows.Count == 0)
				return;
			m_dtRowCust = dt.Rows[0];
        }

		private void UpdateTaxRefund_KICC(int recvNidx)
		{
			string sql = "";
			// Links the refund row created by SendTaxRefund_KICC (midx = m_taxRefund_Code) to the
			// receive row, then stamps that receive row with the same key.
			sql = "UPDATE taxrefunddata AS s ";
			sql += " SET";
			sql += $" s.recv_nidx = {recvNidx}";
			sql += " WHERE";
			sql += $" s.midx = {m_taxRefund_Code}";
			GVar.Db.ExecuteNonQuery(sql);
			sql = "UPDATE receive AS r";
			sql += " SET";
			sql += $" r.taxRefund_Key = '{m_taxRefund_Code}'";
			sql += " WHERE";
			sql += $" r.nidx = {recvNidx}";
			GVar.Db.ExecuteNonQuery(sql);
		}

		// 텍스리펀 승인 요청 후 결과 저장
		private bool SendTaxRefund_KICC(int refundType)
		{
			bool result = true;
			DataTable dtOffice = GetOfficeData().Copy();
			DataRow office = dtOffice.Rows[0];

			string req = "";
			// The request is a caret-separated field list, with sub-fields joined by '#'; runs of
			// bare carets keep the positions of blank fields, and refundType 0 sends "40" while
			// any other value sends "PR".
			req += "T1^";
			req += DateTime.Now.ToString("yyyyMMdd") + "^";
			req += m_dTaxPriceTotalList[0].ToString() + "^";
			req += "00^";
			req += new string('^', 7);
			req += "30^";
			req += m_dTaxPriceTotalList[1].ToString() + "#0#0#0^";
			req += "|" + m_sProdList + "|^";
			req += "^";
			req += (refundType == 0) ? "40^" : "PR^";
			req += "^";
			req += $"{m_sTaxRefund_Name}#{m_sTaxRefund_PassPort}#{m_sTaxRefund_Country}^";
			req += m_sProdListTotal + "^";
			req += new string('^', 3);
			req += string.Format("{0}#{1}#{2}#{3}#{4}^",
				office["comp_sn"].ToString().Replace("-", ""),
				office["comp_name"].ToString(),
				office["ceo_name"].ToString(),
				office["addr"].ToString(),
				office["telno1"].ToString());
			req += new string('^', 7);

			// 결제 구분 (취소/승인 + 복합/카드/현금)
			string payFlag = (refundType == 1) ? "0" : "1";
			if (m_bComPlex)
				payFlag += "X";
			else if (m_CashPayType == CashPayType.CARD)
				payFlag += "C";
			else
				payFlag += "M";
			req += payFlag + "^";
			req += new string('^', 5);

			// '%' is encoded first so that the escapes added afterwards are not encoded a second
			// time.
			req = req.Replace("%", "%25").Replace("&", "%26").Replace("+", "%2B").Replace(" ", "%20");
			string url = $"{tb_url}?{cb}&REQ={req}";
			// '#' is encoded on the whole URL, so any '#' in tb_url or cb is escaped too.
			url = url.Replace("#", "%23");

			// WinHttp is late-bound through COM with 60-second timeouts; Open is asynchronous, and
			// WaitForResponse blocks until the reply arrives, which is then decoded with the
			// system default code page.
			dynamic http = Activator.CreateInstance(Type.GetTypeFromProgID("WinHttp.WinHttpRequest.5.1"));
			http.SetTimeouts(60000, 60000, 60000, 60000);
			http.Open("POST", url, true);
			http.Send();
			http.WaitForResponse();
			string response = Encoding.Default.GetString(http.ResponseBody);

			if (!string.IsNullOrEmpty(response))
			{
				Dictionary<string, string> tags = ParseJsonp(response);
				string resultCode = GetTagValue(tags, "RS04");
				// Only RS04 equal to "0000" is treated as approval; RS09 becomes the stored
				// approval number, and the first six characters of RS07 become agreedate.
				if (resultCode.Equals("0000"))
				{
					m_taxRefund_AgreeNO = GetTagValue(tags, "RS09");
					string agreeDate = GetTagValue(tags, "RS07").Substring(0, 6);

					string sql = "";
					sql = "INSERT INTO taxrefunddata (agreeno, agreedate, returnstate, recv_tot_price, recv_vat, dpl_tax, ic_tax, total_qty, refund_price, refund_type, SerialNumber, terminalID, passport_Number, passport_Name, passport_NA, data_created, data_creator, data_updater)";
					sql += " VALUES";
					sql += " (";
					sql += $"'{EscapeSqlValue(m_taxRefund_AgreeNO)}', ";
					sql += $"'{EscapeSqlValue(agreeDate)}', ";
					sql += "1, ";
					// Thousand separators are removed so the total is inserted as a plain number.
					sql += m_dtTable.Rows[0]["total"].ToString().Replace(",", "") + ", ";
					// RS12, RS14 and RS13 are parsed and fill recv_vat, dpl_tax and ic_tax in
					// column order; m_sProdListTotal fills total_qty, and RS10 fills refund_price.
					sql += double.Parse(GetTagValue(tags, "RS12")) + ", ";
					sql += double.Parse(GetTagValue(tags, "RS14")) + ", ";
					sql += double.Parse(GetTagValue(tags, "RS13")) + ", ";
					sql += m_sProdListTotal + ", ";
					sql += "'" + double.Parse(GetTagValue(tags, "RS10")) + "', ";
					if (m_bUseTRS && double.Parse(m_sTaxRefundPrice) > 0)
						sql += "1, ";
					else if (m_bUseTRS)
						sql += "0, ";
					sql += $"'{EscapeSqlValue(GetTagValue(tags, "RS30"))}', ";
					sql += $"'{EscapeSqlValue(GetTagValue(tags, "RQ02"))}', ";
					// Passport number, name and country are DES-encrypted with MjLib.Crypto before
					// being escaped and stored.
					sql += $"'{EscapeSqlValue(MjLib.Crypto.EncryptDES(m_sTaxRefund_PassPort, "<DESKEY>"))}', ";
					sql += $"'{EscapeSqlValue(MjLib.Crypto.EncryptDES(m_sTaxRefund_Name, "<DESKEY>"))}', ";
					sql += $"'{EscapeSqlValue(MjLib.Crypto.EncryptDES(m_sTaxRefund_Country, "<DESKEY>"))}', ";
					sql += "NOW(), ";
					sql += $"{GVar.LoginUser.UserCode}, ";
					sql += $"{GVar.LoginUser.UserCode} ";
					sql += ")";
					GVar.Db.ExecuteNonQuery(sql);
					// The new row id is kept so that UpdateTaxRefund_KICC can link it to a receive
					// row later.
					m_taxRefund_Code = GVar.Db.GetLastInsertID();
				}
				else
				{
					// A rejected request returns false after showing the RS04 code with the RS16
					// message.
					result = false;
					string errMsg = GetTagValue(tags, "RS16");
					MjLib.MsgBox.ShowError($"오류코드 : {resultCode}\n{errMsg}", "텍스리펀 오류");
				}
			}
			else
			{
				result = false;
				MjLib.MsgBox.ShowError("응답결과가 없습니다.\n전표 취소 후 다시 결제해주세요.", "텍스리펀 오류");
			}
			return result;
		}

		private static string EscapeSqlValue(string value)
		{
			if (value == null)
				return "";
			// Backslashes are doubled before quotes are doubled; for example, a\'b becomes a\\''b.
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		private Dictionary<string, string> ParseJsonp(string jsonp)
		{
			// Expects a callback name followed by a parenthesised object; without
			// RegexOptions.Singleline, '.' stops at line breaks, so the object must sit on one
			// line or an empty dictionary results.
			Match match = Regex.Match(jsonp, "\\w+\\((?<json>\\{.*\\})\\)");
			if (!match.Success)
				return new Dictionary<string, string>();

			string json = match.Groups["json"].Value;
			Dictionary<string, string> result = new Dictionary<string, string>();
			// Only single-quoted key:value pairs are captured; a repeated key keeps its last
			// value.
			foreach (Match pair in Regex.Matches(json, "'(?<key>.*?)':'(?<value>.*?)'"))
			{
				string key = pair.Groups["key"].Value;
				string value = pair.Groups["value"].Value;
				result[key] = value;
			}
			return result;
		}

		private string GetTagValue(Dictionary<string, string> data, string tag)
		{
			// A missing tag yields an empty string rather than throwing.
			if (data.ContainsKey(tag))
				return data[tag];
			return "";
		}

		private DataTable GetOfficeData()
		{
			string sql = "";
			// The address is addr_m joined directly to addr_d, and the office row is chosen by the
			// login user's office code.
			sql += "SELECT o.comp_sn, o.comp_name, CONCAT(o.addr_m, o.addr_d) AS addr, o.telno1, o.ceo_name";
			sql += " FROM offices AS o";
			sql += " WHERE";
			sql += " o.code = " + GVar.LoginUser.OfficeCode.ToString();
			return GVar.Db.GetDataTable(sql, true);
		}
	}
}
