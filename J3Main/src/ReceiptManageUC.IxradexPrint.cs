/*
 * Builds sales receipts for printing and fills in the sender and recipient details that receipt
 * layouts show. IxradexReceiptPrint_Main loads the detail rows of each selected sale master.
 * Depending on a user setting, it stores each result once or twice. It renders one
 * IxradexReceiptReport per stored table, merges all pages into a single XtraReport and opens it in
 * a modal preview window. SetToInfo maps a query row onto a ToInfo, and add-on flags and receipt
 * options choose which columns are read. The SetFromInfo overloads fill the sender from the
 * offices table or from a constrt project row. SetFromInfo_NameAndHp reads contact names from a
 * filled ToInfo and phone fields already set on the FromInfo, so it runs after both.
 */
namespace J3Main
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing.Printing;
	using System.Linq;
	using System.Printing;
	using System.Windows;
	using System.Windows.Controls;
	using DevExpress.Xpf.Printing;
	using DevExpress.XtraReports.UI;
	using J3Main.BaseClasses.Report;
	using J3Main.Properties;
	using MjLib;
	using MjWpfControls;
	using MjWpfForms;
	using Newtonsoft.Json;
	using DataVerify = MjLib.DataVerify;

	public partial class ReceiptManageUC : MdiChildCommon
	{
		///<summary>거래명세표 출력처리 메소드</summary>
		private void IxradexReceiptPrint_Main(int[] _midxDist)
		{
			string sql = string.Empty;
			DataTable tmpDt = null;
			int iTotalPageCnt = 0;
			int iPaperKind = 0;
			// The setting defaults to "0", and int.Parse throws if it is not numeric. Option 0
			// prints every sale twice with alternating paper kinds, option 1 uses paper kind 0 and
			// option 2 uses paper kind 1.
			int iSetOpt = int.Parse(GMod.GetUserConfig("IxradexDeliveryListManageUC", 1).GetValue("배송목록_거래명세표출력구분", "0"));
			int iLoopCnt = 0;
			int iAllCnt = _midxDist.Length;
			if (iSetOpt == 0)
			{
				// Under option 0 each sale needs two slots, so 3 selected sales reserve 6 table
				// slots.
				iAllCnt = iAllCnt * 2;
			}

			PrintServer myPrintServer = new PrintServer();
			// Printing stops with a message when the local print server reports no queues at all.
			if (myPrintServer.GetPrintQueues().Count() == 0)
			{
				MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
				return;
			}

			// The array is sized for the case where every sale returns rows. Sales that return
			// nothing leave trailing slots null, and the later loop never reads them because it
			// stops at iTotalPageCnt.
			DataTable[] tmpDataAry = new DataTable[iAllCnt];

            ProgressDialog prg = new ProgressDialog();
			prg.Show(this.Owner, "거래명세표 자료 생성중..", iAllCnt);
			for (int i = 0; i < _midxDist.Length; i++)
			{
				sql = "SELECT ";
				// MySQL user variables give a per-category line number. @jisinum holds the
				// previous row's pc_code, and @RNUM restarts at 1 when the category changes. For
				// example, pc_code values 5, 5, 7 give rownum 1, 2, 1. Because @RNUM starts at 0,
				// the first row gets 1 on either branch.
				sql += " (CASE @jisinum WHEN a.pc_code THEN @RNUM:= @RNUM + 1 ELSE @RNUM:= 1 END) rownum,";
				sql += " (@jisinum:= a.pc_code) jisinum,";
				sql += " a.*";
				sql += " FROM";
				sql += " (SELECT";
				sql += " b.pcode, b.pname, b.pnorm, b.qty, b.price, b.tot_amt, b.remarks, pc.name AS pc_name, pc.code AS pc_code,";
				sql += " o.comp_sn AS o_comp_sn, o.comp_name AS o_comp_name, o.ceo_name AS o_ceo_name,";
				sql += " o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, o.biz_status AS o_biz_status, o.biz_item AS o_biz_item,";
				sql += " o.telno1 AS o_telno1, o.hpno AS o_hpno, o.faxno AS o_faxno, o.email AS o_email,";
				sql += " c.code1 AS ccode1, c.comp_name AS c_comp_name, c.comp_alias AS c_comp_alias,";
				sql += " c.telno AS c_telno, c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, a.dealdate, a.receipt_date, a.remarks as m_remarks,";
				sql += " a.ccode, a.midx, a.dealnum, a.data_created";
				sql += " FROM sale_m AS a";
				sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
				sql += " INNER JOIN offices AS o ON a.ocode = o.code";
				sql += " INNER JOIN customers AS c ON a.ccode = c.code";
				sql += " INNER JOIN product_m AS p ON b.pcode = p.code";
				sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
				sql += " WHERE";
				sql += " a.receipt_yn = 1";                
				sql += " AND a.midx = " + _midxDist[i].ToString();
				sql += " ORDER BY pc.code";
				// The cross-joined derived table resets @RNUM and @jisinum inside every query, so
				// numbering never carries over from the previous sale.
				sql += " ) AS a, (select @RNUM:= 0, @jisinum:= 0) AS b";
				sql += " ORDER BY a.pc_code";
				tmpDt = GVar.Db.GetDataTable(sql);

				// A sale with no matching rows (for example receipt_yn not 1) adds no page and no
				// slot.
				if (tmpDt != null && tmpDt.Rows.Count > 0)
				{
					if (iSetOpt == 0)
					{
						// Each copy gets its own table because every table is disposed separately
						// after its report renders.
						tmpDataAry[iLoopCnt] = tmpDt.Copy();
						iTotalPageCnt++;
						iLoopCnt++;
						tmpDataAry[iLoopCnt] = tmpDt.Copy();
						iTotalPageCnt++;
						iLoopCnt++;
					}
					else
					{
						tmpDataAry[iLoopCnt] = tmpDt.Copy();
						iTotalPageCnt++;
						iLoopCnt++;
					}
				}

				prg.Increase();
			}
			prg.Close();

			// This runs when none of the selected sales produced any rows.
			if (iTotalPageCnt == 0)
			{
				MessageBox.Show("출력할 거래명세표 자료를 가져오지 못하였습니다.", "확인");
				return;
			}

			XtraReport rpt = new XtraReport();
			XtraReport[] tmpRpt = new XtraReport[iTotalPageCnt];

			ProgressDialog prgAddPage = new ProgressDialog();
			prgAddPage.Show(this.Owner, "거래명세표 출력중..", iTotalPageCnt);
			// For option 0, iPaperKind keeps its initial 0, so a sale's first copy uses kind 0 and
			// its second copy kind 1.
			if (iSetOpt == 1)
			{
				iPaperKind = 0;
			}
			else if (iSetOpt == 2)
			{
				iPaperKind = 1;
			}

			for (iLoopCnt = 0; iLoopCnt < iTotalPageCnt; iLoopCnt++)
			{
				// The report receives the current paper kind before the toggle below, so
				// consecutive reports alternate 0, 1, 0, 1 under option 0.
				tmpRpt[iLoopCnt] = new IxradexReceiptReport(tmpDataAry[iLoopCnt], iPaperKind);
				tmpRpt[iLoopCnt].PrintingSystem.ContinuousPageNumbering = true;
				if (iSetOpt == 0)
				{
					if (iPaperKind == 0)
					{
						iPaperKind = 1;
					}
					else if (iPaperKind == 1)
					{
						iPaperKind = 0;
					}
				}

				// Every report is forced to A4 after construction, whatever its paper kind value.
				tmpRpt[iLoopCnt].PaperKind = PaperKind.A4;
				// CreateDocument must run before the pages are read. The combined report has no
				// data of its own, and its pages come only from these per-sale reports.
				tmpRpt[iLoopCnt].CreateDocument();
				rpt.Pages.AddRange(tmpRpt[iLoopCnt].Pages);
				// Disposal is safe only here, after the document has been created from the table.
				tmpDataAry[iLoopCnt].Dispose();
				prgAddPage.Increase();
			}

			prgAddPage.Close();

			rpt.PrintingSystem.ContinuousPageNumbering = false;

            // The preview is modal and owned by the window hosting this control; open, save,
            // document map and send are hidden.
            var form = new DocumentPreviewWindow {
                Owner = Window.GetWindow(this)
            };
            var model = new MjXtraReportPreviewModel(rpt, form);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;
            form.Model = model;
            form.WindowState = WindowState.Maximized;
            form.ShowDialog();
		}

		/// <summary>
		/// ToInfo를 설정합니다.
		/// </summary>
		/// <param name="_row">설정 DataRow</param>
		/// <param name="_Toinfo">설정될 ToInfo</param>
		/// <returns>설정된 ToInfo</returns>
		private ToInfo SetToInfo(DataRow _row, ToInfo _Toinfo)
		{
			// Every column read here must exist in the row, or the DataRow indexer throws. Columns
			// inside add-on branches are only required when their flag is on.
			_Toinfo.Code = _row["ccode"].ToString();
			_Toinfo.Code1 = _row["cust_code1"].ToString();
			_Toinfo.Code2 = _row["cust_code2"].ToString();
			// Convert.ToInt32 throws on DBNull, so cust_biztype must hold a value.
			_Toinfo.Biztype = (BizMode)Convert.ToInt32(_row["cust_biztype"]);
			// When all three conditions hold, consignee columns replace the customer's name,
			// alias, CEO name, address and phones. CompAlias and CeoName both receive the
			// consignee name.
			if (GVar.Db.DbUser.Contains("demo_user_a") && GVar.ConfigDB.AddonSaleDelivery && _row["ccode"].ToString() == "3070")
			{
				_Toinfo.CompName = _row["consignee_name"].ToString();
				_Toinfo.CompAlias = _row["consignee_name"].ToString();
				_Toinfo.CeoName = _row["consignee_name"].ToString();
				_Toinfo.AddrM = _row["consignee_addr_m"].ToString();
				_Toinfo.AddrD = _row["consignee_addr_d"].ToString();
				_Toinfo.Telno = _row["consignee_telno"].ToString();
				_Toinfo.Hpno = _row["consignee_hpno"].ToString();
			}
			else
			{
				//기존처리로직(거래처 정보출력)
				_Toinfo.CompName = _row["comp_name"].ToString();
				_Toinfo.CompAlias = _row["comp_alias"].ToString();
				_Toinfo.CeoName = _row["cust_ceo_name"].ToString();
				_Toinfo.AddrM = _row["cust_addr_m"].ToString();
				_Toinfo.AddrD = _row["cust_addr_d"].ToString();
				_Toinfo.Telno = _row["cust_telno"].ToString();
				_Toinfo.Hpno = _row["cust_hpno"].ToString();
			}

			// When IsValidJuMinNumb accepts the value, only its first 7 characters are kept and
			// seven asterisks are appended; a 13-character value keeps 7 characters and masks 7.
			// Any other value prints unchanged.
			_Toinfo.CompSn = DataVerify.IsValidJuMinNumb(_row["cust_comp_sn"].ToString()) ? _row["cust_comp_sn"].ToString().Substring(0, 7) + "*******" : _row["cust_comp_sn"].ToString();
			_Toinfo.BizStats = _row["cust_biz_status"].ToString();
			_Toinfo.BizItem = _row["cust_biz_item"].ToString();
			_Toinfo.Faxno = _row["cust_faxno"].ToString();
			_Toinfo.Email = _row["cust_email"].ToString();

			_Toinfo.CustRemarks = _row["cust_remarks"].ToString();

			_Toinfo.Charge_hp_no = _row["charge_hp_no"].ToString();
			if (GVar.ConfigDB.AddonBrinelix1937Yn)
			{
				// noprintamt is read only under this add-on, and a DBNull there throws.
				_Toinfo.NoPrintAmt = Convert.ToInt32(_row["noprintamt"]);
			}

			_Toinfo.Creator_hp_no = _row["creator_hp_no"].ToString();
			_Toinfo.Charge_name = _row["charge_name"].ToString();
			_Toinfo.Creator_name = _row["creator_name"].ToString();

			if (GVar.ConfigDB.AddonMarsaYn)
			{
				_Toinfo.CustMemo2 = _row["memo2"].ToString();
			}

			if (GVar.ConfigDB.AddonProjectManage)
			{
				_Toinfo.ConstName = _row["const_name"].ToString();
				_Toinfo.ConstCustChargeName = _row["const_cust_charge_name"].ToString();
				_Toinfo.ConstHpNo = _row["const_hpno"].ToString();
				_Toinfo.ConstFaxNo = _row["const_faxno"].ToString();
				_Toinfo.ConstRemarks = _row["const_remarks"].ToString();
				_Toinfo.ConstEmail = _row["const_email"].ToString();
			}

			// PrintTel comes from PrintToTel: 0 gives phone and fax, 1 phone and mobile, 2 mobile
			// and fax, and 3 a contact person line chosen by PrintCharge. Any other value leaves
			// PrintTel as it was.
			if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectInfoView)
			{
				if (GMod.GetUserConfig("ReceiptManageUC").GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()
					|| GVar.Db.DbUser == "demo_user_b" || GVar.Db.DbUser == "demo_user_c" || GVar.Db.DbUser == "demo_user_d")
				{
					// A project name that is empty or equal to the Str03961 text counts as no
					// project, and the customer phone options apply instead.
					if (!(string.IsNullOrEmpty(_row["const_name"].ToString())) && _row["const_name"].ToString() != Properties.Resources.Str03961)
					{
						_Toinfo.PrintTel = string.Format(Properties.Resources.Str05346, _Toinfo.ConstHpNo, _Toinfo.ConstFaxNo);
					}
					else
					{
						switch (m_receiptOptions.PrintToTel)
						{
							case 0:
								_Toinfo.PrintTel = string.Format(Properties.Resources.Str05346, _Toinfo.Telno, _Toinfo.Faxno);
								break;
							case 1:
								_Toinfo.PrintTel = string.Format(Properties.Resources.Str05345, _Toinfo.Telno, _Toinfo.Hpno);
								break;
							case 2:
								_Toinfo.PrintTel = string.Format(Properties.Resources.Str05347, _Toinfo.Hpno, _Toinfo.Faxno);
								break;
							case 3:
								switch (m_receiptOptions.PrintCharge)
								{
									case 0:
										_Toinfo.PrintTel = "담당자: " + _Toinfo.Charge_name + " H: " + _Toinfo.Charge_hp_no;
										break;
									case 1:
										_Toinfo.PrintTel = "담당자: " + _Toinfo.Creator_name + " H: " + _Toinfo.Creator_hp_no;
										break;
								}

								break;
						}
					}

					// The project address replaces whichever address was set above, including a
					// consignee address, but only when const_addr_m is non-empty.
					if (m_receiptOptions.IsProjectAddrView && !string.IsNullOrEmpty(_row["const_addr_m"].ToString()))
					{
						_Toinfo.AddrM = _row["const_addr_m"].ToString();
						_Toinfo.AddrD = _row["const_addr_d"].ToString();
					}
				}
				else
				{
					// This path is used when project info is enabled but neither the config flag
					// nor a listed database user applies.
					switch (m_receiptOptions.PrintToTel)
					{
						case 0:
							_Toinfo.PrintTel = string.Format(Properties.Resources.Str05346, _Toinfo.Telno, _Toinfo.Faxno);
							break;
						case 1:
							_Toinfo.PrintTel = string.Format(Properties.Resources.Str05345, _Toinfo.Telno, _Toinfo.Hpno);
							break;
						case 2:
							_Toinfo.PrintTel = string.Format(Properties.Resources.Str05347, _Toinfo.Hpno, _Toinfo.Faxno);
							break;
						case 3:
							switch (m_receiptOptions.PrintCharge)
							{
								case 0:
									_Toinfo.PrintTel = "담당자: " + _Toinfo.Charge_name + " H: " + _Toinfo.Charge_hp_no;
									break;
								case 1:
									_Toinfo.PrintTel = "담당자: " + _Toinfo.Creator_name + " H: " + _Toinfo.Creator_hp_no;
									break;
							}

							break;
					}
				}
			}
			else
			{
				// This path is used when the project add-on is off or IsProjectInfoView is false.
				switch (m_receiptOptions.PrintToTel)
				{
					case 0:
					_Toinfo.PrintTel = string.Format(Properties.Resources.Str05346, _Toinfo.Telno, _Toinfo.Faxno);
					break;
					case 1:
						_Toinfo.PrintTel = string.Format(Properties.Resources.Str05345, _Toinfo.Telno, _Toinfo.Hpno);
						break;
					case 2:
						_Toinfo.PrintTel = string.Format(Properties.Resources.Str05347, _Toinfo.Hpno, _Toinfo.Faxno);
						break;
					case 3:
						switch (m_receiptOptions.PrintCharge)
						{
							case 0:
								_Toinfo.PrintTel = "담당자: " + _Toinfo.Charge_name + " H: " + _Toinfo.Charge_hp_no;
								break;
							case 1:
								_Toinfo.PrintTel = "담당자: " + _Toinfo.Creator_name + " H: " + _Toinfo.Creator_hp_no;
								break;
						}

						break;
				}
			}

			// The field is cleared first, so it stays empty when bank output is off, the account
			// columns are blank or no bankbook row matches.
			_Toinfo.CustBankBook = "";
			if (m_receiptOptions.IsCustBankBook)
			{
				// Type 1 prints the customer's CMS account and needs both the account number and
				// the bank code. Any other type uses the sales bankbook referenced by
				// bankbook_code_sale, and only codes above 0 are looked up.
				if (m_receiptOptions.CustBankType == 1)
				{
					if (_row["cms_acntnumber"].ToString() != "" && _row["cms_bankcode"].ToString() != "")
					{
						string sql = string.Empty;
						string strBankAlias = string.Empty;

						// The bank code is passed through GMod.ConvertToInt, and only the alias is
						// fetched; account number and holder come from the row.
						sql = "SELECT bankalias FROM bank WHERE code = " + GMod.ConvertToInt(_row["cms_bankcode"]).ToString();
						strBankAlias = GVar.Db.ExecuteScalar(sql);
						_Toinfo.CustBankBook = string.Format(Properties.Resources.Str05353, strBankAlias, _row["cms_acntnumber"].ToString(), _row["cms_accountholder"].ToString());
					}
				}
				else if (GMod.ConvertToInt(_row["bankbook_code_sale"]) > 0)
				{
					string sql = string.Empty;
					sql = "SELECT b.bankalias, a.acntnumber, a.accountholder";
					sql += " FROM bankbook AS a";
					sql += " INNER JOIN bank AS b ON a.bankcode = b.code";
					sql += " WHERE a.nidx = " + GMod.ConvertToInt(_row["bankbook_code_sale"]).ToString();

					DataRow dr = GVar.Db.GetDataRow(sql);
					if (dr != null)
					{
						_Toinfo.CustBankBook = string.Format(Properties.Resources.Str05353, dr["bankalias"].ToString(), dr["acntnumber"].ToString(), dr["accountholder"].ToString());
					}
				}
			}

			// An empty cust_vattype leaves Cust_VATType at whatever value the passed ToInfo
			// already held.
			if (!string.IsNullOrEmpty(_row["cust_vattype"].ToString()))
			{
				_Toinfo.Cust_VATType = Convert.ToInt32(_row["cust_vattype"].ToString());
			}

			return _Toinfo;
		}

		/// <summary>
		/// FromInfo를 설정합니다.
		/// </summary>
		/// <param name="_FromInfo">설정될 FromInfo</param>
		/// <returns>설정된 FromInfo</returns>
		private FromInfo SetFromInfo(FromInfo _FromInfo)
		{
			// Sender office is the login office or the chosen office; the Brameza add-on swaps
			// login office for m_iOcode, and m_bUniqueYn forces m_iOcode regardless of the option.
			int iFromCode = m_receiptOptions.IsLoginOffice ? GVar.LoginUser.OfficeCode : m_receiptOptions.Office;
			if (GVar.ConfigDB.AddonMarsaYn)
			{
				iFromCode = m_receiptOptions.IsLoginOffice ? m_iOcode : m_receiptOptions.Office;
			}

			if (m_bUniqueYn)
			{
				iFromCode = m_iOcode;
			}

			string sql = "SELECT comp_sn, comp_name, ceo_name, addr_m, addr_d, biz_status, biz_item, telno1, hpno, faxno, email ";
			sql += " FROM offices ";
			sql += string.Format(" WHERE code = {0}", iFromCode);

			// The row maps directly onto FromInfo fields, with telno1 becoming Telno.
			DataRow dr = GVar.Db.GetDataRow(sql);

			_FromInfo.CompSn = dr["comp_sn"].ToString();
			_FromInfo.CompName = dr["comp_name"].ToString();
			_FromInfo.CeoName = dr["ceo_name"].ToString();
			_FromInfo.AddrM = dr["addr_m"].ToString();
			_FromInfo.AddrD = dr["addr_d"].ToString();
			_FromInfo.BizStats = dr["biz_status"].ToString();
			_FromInfo.BizItem = dr["biz_item"].ToString();
			_FromInfo.Telno = dr["telno1"].ToString();
			_FromInfo.Hpno = dr["hpno"].ToString();
			_FromInfo.Faxno = dr["faxno"].ToString();
			_FromInfo.Email = dr["email"].ToString();

			return _FromInfo;
		}

		/// <summary>
		/// 출력할 사업장 정보를 조회합니다.
		/// </summary>
		/// <returns>사업장 정보 DataRow</returns>
		private DataRow SetFromInfo()
		{
			int iFromCode = m_receiptOptions.IsLoginOffice ? GVar.LoginUser.OfficeCode : m_receiptOptions.Office;

			// Unlike the overload above, m_bUniqueYn here does not force m_iOcode. When
			// IsLoginOffice is false, m_receiptOptions.Office is still used.
			if (GVar.ConfigDB.AddonMarsaYn || m_bUniqueYn)
			{
				iFromCode = m_receiptOptions.IsLoginOffice ? m_iOcode : m_receiptOptions.Office;
			}

			string sql = "SELECT comp_sn, comp_name, ceo_name, addr_m, addr_d, biz_status, biz_item, telno1, hpno, faxno, email ";
			sql += " FROM offices ";
			sql += string.Format(" WHERE code = {0}", iFromCode);

			return GVar.Db.GetDataRow(sql);
		}

		/// <summary>
		/// 프로젝트로 FromInfo를 설정합니다.
		/// </summary>
		/// <param name="_FromInfo">설정될 FromInfo</param>
		/// <param name="gcode">프로젝트 코드</param>
		/// <returns>설정된 FromInfo</returns>
		private FromInfo SetFromInfo(FromInfo _FromInfo, string gcode)
		{
			string sql = "SELECT const_name, cust_charge_name, remarks, addr_m, addr_d, hpno, faxno, email";
			sql += " FROM constrt ";
			sql += string.Format(" WHERE code = {0}", GMod.ConvertToInt(gcode));

			DataRow dr = GVar.Db.GetDataRow(sql);

			string[] s_spt = dr["remarks"].ToString().Split('\n');

			if (string.IsNullOrEmpty(dr["remarks"].ToString()))
			{
				_FromInfo.CompSn = string.Empty;
			}
			else if(s_spt[0].Length < 1 || s_spt.Length < 2)
			{
				_FromInfo.CompSn = s_spt[0].ToString();
			}
			else
			{
				// When more lines follow, the last character of a line is dropped, which strips
				// the '\r' of CRLF text. For example, "A1\r\nRetail\r\nFood" yields CompSn "A1",
				// BizStats "Retail" and BizItem "Food".
				_FromInfo.CompSn = s_spt[0].Substring(0, s_spt[0].Length - 1);
			}

			_FromInfo.CompName = dr["const_name"].ToString();
			_FromInfo.CeoName = dr["cust_charge_name"].ToString();
			_FromInfo.AddrM = dr["addr_m"].ToString();
			_FromInfo.AddrD = dr["addr_d"].ToString();

			if (s_spt.Length <= 1)
			{
				_FromInfo.BizStats = string.Empty;
			}
			else if(s_spt[1].Length < 1)
			{
				_FromInfo.BizStats = s_spt[1].ToString();
			}
			else
			{
				_FromInfo.BizStats = s_spt[1].Substring(0, s_spt[1].Length - 1);
			}

			if (s_spt.Length <= 2)
			{
				_FromInfo.BizItem = string.Empty;
			}
			else
			{
				_FromInfo.BizItem = s_spt[2];
			}
			
			// The constrt query selects no separate phone column, so Telno and Hpno both take
			// hpno.
			_FromInfo.Telno = dr["hpno"].ToString();
			_FromInfo.Hpno = dr["hpno"].ToString();
			_FromInfo.Faxno = dr["faxno"].ToString();
			_FromInfo.Email = dr["email"].ToString();

			return _FromInfo;
		}

		/// <summary>
		/// 담당자 정보와 출력 전화번호로 FromInfo를 설정합니다.
		/// </summary>
		/// <param name="_FromInfo">설정될 FromInfo</param>
		/// <param name="_toInfo">담당자 정보를 가진 ToInfo</param>
		/// <returns>설정된 FromInfo</returns>
		private FromInfo SetFromInfo_NameAndHp(FromInfo _FromInfo, ToInfo _toInfo)
		{
			// The contact names and mobile numbers come from a ToInfo already filled by SetToInfo.
			_FromInfo.Charge_hp_no = _toInfo.Charge_hp_no;
			_FromInfo.Creator_hp_no = _toInfo.Creator_hp_no;
			_FromInfo.Charge_name = _toInfo.Charge_name;
			_FromInfo.Creator_name = _toInfo.Creator_name;

			// The same 0 to 3 scheme as the recipient applies, but with sender format strings.
			// Telno, Hpno and Faxno must already be set on _FromInfo, and any other value leaves
			// PrintTel unchanged.
			int i_FromTel = m_receiptOptions.PrintFromTel;

			switch (i_FromTel)
			{
				case 0:
					// FromInfo의 자료들을 출력 (담당자, 전화번호, 팩스번호)
					_FromInfo.PrintTel = string.Format(Properties.Resources.Str05354, _FromInfo.Telno, _FromInfo.Faxno);
					break;
				case 1:
					// FromInfo의 자료들을 출력 (담당자, 전화번호, H.P)
					_FromInfo.PrintTel = string.Format(Properties.Resources.Str05357, _FromInfo.Telno, _FromInfo.Hpno);
					break;
				case 2:
					// FromInfo의 자료들을 출력 (담당자, H.P, 팩스)
					_FromInfo.PrintTel = string.Format(Properties.Resources.Str05355, _FromInfo.Hpno, _FromInfo.Faxno);
					break;
				case 3:
					switch (m_receiptOptions.PrintCharge)
					{
						case 0:
							_FromInfo.PrintTel = "담당자: " + _FromInfo.Charge_name + " H: " + _FromInfo.Charge_hp_no;
							break;
						case 1:
							_FromInfo.PrintTel = "담당자: " + _FromInfo.Creator_name + " H: " + _FromInfo.Creator_hp_no;
							break;
					}

					break;
			}

			return _FromInfo;
		}
	}
}
