/*
 * Supports the sales tax invoice screen with transaction helpers, invoice-number calculation,
 * accounting journal posting, filter-setting handlers, fixed-width text padding, selection totals,
 * the e-mail paper invoice member check and print preview. Journal posting starts in
 * InsertAccountbook_Single. It reads the comma lists m_sPrnno and m_sPrnno_Succ and calls
 * InsertAccountbook_Det once per invoice. That method then uses GetSaleAccountbookYn and
 * UpdateAcntStat_BaseTax to keep the acnt_stat flags on the linked sales slips in step.
 * GetETaxStartSerial writes its results into the shared fields m_sTaxSn, m_sBookNo, m_sIsueNo,
 * m_sOcode_Hide and m_sCcode_Hide. Most filter handlers save their value through m_cfgForm and
 * then rerun the search by raising a click on btnQuery.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using MjWpfForms;
using DevExpress.XtraPrinting;
using System.Text;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjWpfForms.ZipCode;

namespace J3Main
{
	public partial class SaleTaxManageUC : MdiChildCommon
	{
		#region 트렌젝션 함수
		/// <summary>
		/// These four helpers send session statements over the shared GVar.Db connection.
		/// SetUnAutoCommit has to run before a group of writes so that a later SetCommit or
		/// SetRollback acts on the whole group, and SetAutoCommit restores per-statement commits
		/// afterwards.
		/// </summary>
		private void SetAutoCommit()
		{
			string sQuery = string.Empty;
			sQuery = "SET AUTOCOMMIT = 1";

			GVar.Db.ExecuteNonQuery(sQuery);
		}

		private void SetUnAutoCommit()
		{
			string sQuery = string.Empty;
			sQuery = "SET AUTOCOMMIT = 0";

			GVar.Db.ExecuteNonQuery(sQuery);
		}

		private void SetCommit()
		{
			string sQuery = string.Empty;
			sQuery = "commit";

			GVar.Db.ExecuteNonQuery(sQuery);
		}

		private void SetRollback()
		{
			string sQuery = string.Empty;
			sQuery = "rollback";

			GVar.Db.ExecuteNonQuery(sQuery);
		}
		#endregion

		/// <summary>
		/// Builds one OR term per selected grid row. For rows (midx 5, seq 1) and (midx 5, seq 2)
		/// it returns " or (a.midx = 5 and b.seq = 1) or (a.midx = 5 and b.seq = 2)". Every term
		/// starts with " or ", so the caller must append the result after an existing condition. An
		/// empty selection returns "".
		/// </summary>
		private string PrnSelect_Test()
		{
			string retval = string.Empty;
			foreach (DataRowView dr in dataGrid1.SelectedItems)
			{
				retval += string.Format(" or (a.midx = {0} and b.seq = {1})", dr.Row["midx"].ToString(), dr.Row["seq"].ToString());
			}
			return retval;
		}

		#region 전자세금계산서 관련 buttonClick
		/// <summary>
		/// Proceeds only after the e-tax login succeeds. In the issued-history view, the non-empty
		/// approval numbers of the selected rows are joined as a quoted list such as 'A1','B2'.
		/// With no numbers, a fresh ETaxV3ManageUC window is opened; otherwise the list is passed
		/// to that window.
		/// </summary>
		private void btnETaxManage_Nts_Click(object sender, RoutedEventArgs e)
		{
			if (ModETax_OpenNet.OPNET_LogIn(Owner, false) == false) return;

			string sTotApprovalNumber = string.Empty;
			// 내역Grid 넘어가기
			if (rdoRePrn_Take.IsChecked == true && m_dtTable != null && dataGrid1.SelectedItems.Count > 0)
			{
				foreach (DataRowView dr in dataGrid1.SelectedItems)
				{
					if (dr.Row["etax_appv_no"].ToString() != string.Empty)
					{
						if (sTotApprovalNumber == string.Empty)
							sTotApprovalNumber = "'" + dr.Row["etax_appv_no"].ToString() + "'";
						else
							sTotApprovalNumber = sTotApprovalNumber + "," + "'" + dr.Row["etax_appv_no"].ToString() + "'";
					}
				}
			}
			if (sTotApprovalNumber == "")
			{
				MdiChildCommon chiledWindow = new J3Main.ETaxV3ManageUC();
				((MainWindow)Application.Current.MainWindow).MdiChildShow(chiledWindow);
			}
			else
			{
				MdiChildCommon openWindow = null;
				// An ETaxV3ManageUC panel that is already open is reused, so the approval list
				// goes to it rather than to a second copy.
				openWindow = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("ETaxV3ManageUC_" , true);
				if (openWindow != null)
				{
					((J3Main.ETaxV3ManageUC)openWindow).SetResult(sTotApprovalNumber);
				}
				else
				{
					// When no panel is open, the window is created from its type name and shown
					// first, and only then is it handed the approval list.
					openWindow = Activator.CreateInstance(Type.GetType("J3Main.ETaxV3ManageUC")) as MdiChildCommon;
					((J3Main.MainWindow)Application.Current.MainWindow).MdiChildShow(openWindow);
					((J3Main.ETaxV3ManageUC)openWindow).SetResult(sTotApprovalNumber);
				}
			}
		}

		private void btnETaxManage_Email_Click(object sender, RoutedEventArgs e)
		{
			MessageBox.Show("준비중입니다", "확인");
		}

		#endregion

		/// <summary>
		/// Works out the next tax serial, book number and issue number for one row. A row with an
		/// empty midx is not yet saved, so its office and customer codes are looked up from the
		/// business numbers and the year comes from writedate. A saved row reads its office code
		/// and year from sale_tax_m.
		/// </summary>
		private void GetETaxStartSerial(DataRow _dRow)
		{
            string sQuery; int ibase; DataTable dt;
			string sWrareYear;
			if (_dRow["midx"].ToString() == "")
			{
	            string sSubCompSn = _dRow["o_comp_sn"].ToString(); string sCustCompSn = _dRow["c_comp_sn"].ToString();
				m_sOcode_Hide = string.Empty; m_sCcode_Hide = string.Empty;
				// A 10-digit number is hyphenated 3-2-5 to match the form it is compared with:
				// 1234567890 becomes 123-45-67890.
				if (sSubCompSn.Length == 10)
				{
					sSubCompSn = sSubCompSn.Substring(0, 3) + "-" + sSubCompSn.Substring(3, 2) + "-" + sSubCompSn.Substring(5, 5);
				}

				// 공급자 먼저, 사업자번호로 오피스 찾기
				sQuery = "";
				sQuery = "select code from offices as a where a.comp_sn = '" + sSubCompSn.Replace("\\", "\\\\").Replace("'", "''") + "' and a.hidden = 0";
				dt = GVar.Db.GetDataTable(sQuery);
				if (dt.Rows.Count == 0)
				{
					MessageBox.Show(Properties.Resources.Str06164, Properties.Resources.Str01055);	//　해당 코드의 ["\n"+_dRow["o_comp_sn"].ToString()+"]사업자를 찾을 수 없습니다. \n확인 후 다시 검색 해 보시기 바랍니다.
					// This early return leaves m_sTaxSn, m_sBookNo and m_sIsueNo holding their
					// previous values, because they are reset only further down.
					return;
				}
				m_sOcode_Hide = dt.Rows[0]["code"].ToString();
				// int.Parse throws if the office code is not numeric.
				ibase = int.Parse(m_sOcode_Hide);

				// 공급받는자, 사업자번호로 거래처 찾기
				if (sCustCompSn.Length == 10)
				{
					sCustCompSn = sCustCompSn.Substring(0, 3) + "-" + sCustCompSn.Substring(3, 2) + "-" + sCustCompSn.Substring(5, 5);
				}
				else if (sCustCompSn.Length == 13)
				{
					// A 13-digit number is split 6-7: 1234561234567 becomes 123456-1234567.
					sCustCompSn = sCustCompSn.Substring(0, 6) + "-" + sCustCompSn.Substring(6, 7);						//ㅡ 해외일 경우는 13자리 이지만 거래청코드는 9자리 나머지 무시한다.
				}																										//위처처럼 하이픈을 넣으면 code 검색에 true로 들어간다.

				sQuery = "";
				sQuery = "select code, comp_name from customers as a where a.comp_sn = '" + sCustCompSn.Replace("\\", "\\\\").Replace("'", "''") + "' and a.hidden = 0 order by code";
				dt = GVar.Db.GetDataTable(sQuery);

				if (dt.Rows.Count == 0)
				{
					MessageBox.Show(string.Format(Properties.Resources.Str06163, sCustCompSn), Properties.Resources.Str01055); // 해당 코드의 [\n" + comp_sn + "] 사업자를 찾을 수 없습니다. \n거래처코드에 해당하는 사업자번호를 확인 후 다시 검색 해 보시기 바랍니다.
					return;
				}
				// When several customers share the number, the user is warned and the first one in
				// code order is used.
				if (dt.Rows.Count > 1)
				{
					MessageBox.Show(string.Format(Properties.Resources.Str06129, sCustCompSn) + "\n\n[" + dt.Rows[0]["code"].ToString() + "] " + dt.Rows[0]["comp_name"].ToString() + Properties.Resources.Str06131, Properties.Resources.Str01055);
				}
				m_sCcode_Hide = dt.Rows[0]["code"].ToString();

				// The year is taken as the first four characters of writedate's text.
				sWrareYear = _dRow["writedate"].ToString().Substring(0, 4);
			}
			else
			{
				sQuery = "";
				sQuery = "select ocode, date_format(writedate,'%Y') as writedate from sale_tax_m where midx = " + int.Parse(_dRow["midx"].ToString());

				dt = GVar.Db.GetDataTable(sQuery);
				if (dt.Rows.Count == 0)
				{
					// If the saved invoice is not found, the login user's office and the current
					// year are used instead.
					ibase = GVar.LoginUser.OfficeCode;
					sWrareYear = DateTime.Now.ToString("yyyy");
				}
				else
				{
					DataRow tmpRow1 = dt.Rows[0];
					ibase = int.Parse(tmpRow1["ocode"].ToString());
					sWrareYear = tmpRow1["writedate"].ToString();
				}
			}

			// 세금계산서번호 시작 계산
			m_sTaxSn = string.Empty;
			m_sBookNo = string.Empty;
			m_sIsueNo = string.Empty;
			// Numbering is scoped to one office and one year, matched by a writedate prefix such
			// as '2024%'.
			string sWhere = " ocode = " + ibase.ToString();
			sWhere = sWhere + " and writedate like '" + sWrareYear + "%'";
			m_sTaxSn = m_dbObject.GetNextCode(sWhere, "taxsn", 6).ToString();
			string sMaximum = m_dbObject.GetMaxCode(sWhere, "bookno1", 3).ToString();
			// A maximum of 0 means no book exists yet, so numbering starts at book "001".
			if (int.Parse(sMaximum) == 0)
			{
				m_sBookNo = "001";
			}
			else
			{
				m_sBookNo = sMaximum;
			}

			// int.Parse drops the leading zeros, so book "004" is compared as 4.
			sWhere = sWhere + " and bookno1 = " + int.Parse(m_sBookNo).ToString();
			sMaximum = m_dbObject.GetNextCode(sWhere, "bookno2", 3).ToString();
			// A next issue number longer than three characters means the book is full. With book
			// "004" and a next issue of "1000", the book becomes "005" and the issue restarts at
			// "001".
			if (sMaximum.Length > 3)
			{
				m_sBookNo = (int.Parse(m_sBookNo) + 1).ToString().PadLeft(3, '0');
				sMaximum = "001";
			}

			m_sIsueNo = sMaximum;
		}

        /// <summary>
        /// Posting is skipped when the sales auto-posting setting is stored as false; a missing
        /// setting defaults to true.
        /// </summary>
        private void InsertAccountbook_Single()
        {
            if (GVar.ConfigDB.GetValue("세금계산서회계자동생성(매출)", true.ToString()) == false.ToString())
                return;

            // m_sPrnno must start with a separator. For example, ",12,15,12" becomes "12,15,12"
            // and then the distinct ids {12, 15}.
            string[] sArrayData = m_sPrnno.Substring(1).Split(',').Distinct().ToArray();
            string sWait = string.Empty;
            if (GVar.License.IsAcntDbLicensed)
                sWait = Properties.Resources.Str06150; //회계데이타 반영 중입니다\n잠시만 기다려 주십시오.
            else
                sWait = Properties.Resources.Str06151; //회계데이타를 가져오는 중입니다\n잠시만 기다려 주십시오.

            WaitDialog waitMessage = new WaitDialog(Application.Current.MainWindow, sWait);
            // With no success list every id is posted; otherwise only ids that also appear in
            // m_sPrnno_Succ are posted.
            if (m_sPrnno_Succ == "")
            {                
                for (int i = 0; i < sArrayData.Length; i++)
                {
                    InsertAccountbook_Det(int.Parse(sArrayData[i].ToString()));
                }
            }
            else
            {
                string[] sArrayData_Succ = m_sPrnno_Succ.Substring(1).Split(',').Distinct().ToArray();
                // The nested loop keeps the ids found in both lists, compared as text.
                for (int i = 0; i < sArrayData.Length; i++)
                {
                    bool bIsTest = false;
                    for (int z = 0; z < sArrayData_Succ.Length; z++)
                    {
                        if (sArrayData[i].ToString() == sArrayData_Succ[z].ToString())
                        {
                            bIsTest = true;
                            break;
                        }
                    }
                    if (bIsTest == true)
                        InsertAccountbook_Det(int.Parse(sArrayData[i].ToString()));
                }
            }
            waitMessage.Close();
        }

        private void InsertAccountbook_Mast()
        {
            InsertAccountbook_Single();
        }

		/// <summary>
		/// Creates one journal entry for tax invoice _iNidx. When some linked sales slips are
		/// already posted (acnt_stat 2), their amounts are subtracted so that only the remainder is
		/// booked. Passing _bOption true books the full amount and leaves the slip flags untouched.
		/// </summary>
		private void InsertAccountbook_Det(int _iNidx, bool _bOption = false)
		{
            string sQuery = string.Empty; DataTable dt;
			AccountBookCreate accountBook = new AccountBookCreate(GVar.Db);
            bool bStat = false; string sAccountCode = string.Empty; DateTime dtWriteDate;
			DataTable dt2;
			double dAmt1 = 0; double dVat1 = 0;
			double dAmt2 = 0; double dVat2 = 0;

			if (_bOption == true)
				bStat = false;
			else
				bStat = GetSaleAccountbookYn(_iNidx);


			sQuery = "SELECT a.writedate FROM sale_tax_m AS a WHERE a.midx = " + _iNidx.ToString();
			// Without a writedate row nothing is booked. The direct cast requires writedate to
			// come back as a DateTime.
			dt = GVar.Db.GetDataTable(sQuery); if (dt == null) return; if (dt.Rows.Count == 0) return;
			dtWriteDate = (DateTime)dt.Rows[0]["writedate"];

            string sPname = string.Empty; int icnt = 0;
            // The default memo is a resource prefix followed by the invoice id and "]". It is used
            // when no item names are found.
            sPname = Properties.Resources.Str05660 + _iNidx.ToString() + "]";
            if (bStat == true)
            {
                DataTable dt_Pname;
                // The memo is the first item's name plus " 외 N건", where N is the count minus one.
                // Three items A, B and C give "A 외 2건".
                sQuery = "SELECT d.pname";
                sQuery = sQuery + " FROM sale_m AS m";
                sQuery = sQuery + " INNER JOIN sale_d AS d ON m.midx = d.midx";
                sQuery = sQuery + " WHERE d.taxno = " + _iNidx.ToString();
                // In the already-posted case, names are taken only from slips that are not yet
                // posted.
                sQuery = sQuery + " AND m.acnt_stat <> 2";
                sQuery = sQuery + " ORDER BY d.seq";
                dt_Pname = GVar.Db.GetDataTable(sQuery); 
                if (dt_Pname != null)
                {
                    icnt = dt_Pname.Rows.Count;
                    if (icnt > 0)
                    {
                        sPname = dt_Pname.Rows[0]["pname"].ToString();
                        if (icnt > 1)
                        {
                            icnt--;
                            sPname = sPname + " 외 " + icnt.ToString() + "건";
                        }
                    }
                }

                // Sums the supply amount and VAT of the already-posted slips. The inner join with
                // account_cust yields no row for a customer without an account link, which leaves
                // dAmt1 and dVat1 at 0. Only the first row is used.
                sQuery = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat";
                sQuery = sQuery + " FROM";

				sQuery = sQuery + " (SELECT d.taxno AS midx, m.ccode, SUM(d.sup_amt) AS sumamt, SUM(d.vat) AS sumvat";
				sQuery = sQuery + " FROM sale_m AS m";
				sQuery = sQuery + " INNER JOIN sale_d AS d ON m.midx = d.midx";
				sQuery = sQuery + " WHERE d.taxno = " + _iNidx.ToString();
				sQuery = sQuery + " AND m.acnt_stat = 2";
				sQuery = sQuery + " GROUP BY d.taxno, m.ccode) as a";

				sQuery = sQuery + " INNER JOIN account_cust AS b ON a.ccode = b.ccode";

				dt2 = GVar.Db.GetDataTable(sQuery);
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    // The direct casts require both sums to come back as double.
                    dAmt1 = (double)dt2.Rows[0]["sumamt"];
                    dVat1 = (double)dt2.Rows[0]["sumvat"];
                }
            }
			else
            {
                DataTable dt_Pname;
                sQuery = "SELECT d.pname";
                sQuery = sQuery + " FROM sale_tax_m AS m";
                sQuery = sQuery + " INNER JOIN sale_tax_d AS d ON m.midx = d.midx";
                sQuery = sQuery + " WHERE";
                sQuery = sQuery + " m.midx = " + _iNidx.ToString();
                sQuery = sQuery + " ORDER BY d.seq";
                dt_Pname = GVar.Db.GetDataTable(sQuery);
                if (dt_Pname != null)
                {
                    icnt = dt_Pname.Rows.Count;
                    if (icnt > 0)
                    {
                        sPname = dt_Pname.Rows[0]["pname"].ToString();
                        if (icnt > 1)
                        {
                            icnt--;
                            sPname = sPname + " 외 " + icnt.ToString() + "건";
                        }
                    }
                }
            }
			sAccountCode = "10800"; //외상매출금코드로 초기화 해둔다.

            // Reads the invoice totals and the customer's sales account code. If the customer is
            // missing from account_cust or customers, no row comes back and nothing is booked.
            sQuery = "SELECT a.midx, a.ccode, b.code, a.sumamt, a.sumvat, c.acnt_code_sale";
			sQuery = sQuery + " FROM";

			sQuery = sQuery + " (((SELECT m.midx, m.ccode, SUM(sup_amt) AS sumamt, SUM(vat) AS sumvat";
			sQuery = sQuery + " FROM sale_tax_m AS m";
			sQuery = sQuery + " INNER JOIN sale_tax_d AS d ON m.midx = d.midx";
			sQuery = sQuery + " WHERE m.midx = " + _iNidx.ToString();
			sQuery = sQuery + " GROUP BY m.midx, m.ccode) AS a";

			sQuery = sQuery + " INNER JOIN account_cust AS b ON a.ccode = b.ccode)";
			sQuery = sQuery + " INNER JOIN customers AS c ON a.ccode = c.code)";

			dt = GVar.Db.GetDataTable(sQuery); if (dt == null) return; if (dt.Rows.Count == 0) return;
			dAmt2 = (double)dt.Rows[0]["sumamt"];
			dVat2 = (double)dt.Rows[0]["sumvat"];

			// For example, an invoice of 1,000,000 + 100,000 VAT with posted slips of 600,000 +
			// 60,000 leaves 400,000 + 40,000 to book.
			dAmt2 = dAmt2 - dAmt1;
			dVat2 = dVat2 - dVat1;

			if (bStat == true)
			{
				// A zero remainder is skipped only in the already-posted case; an unposted invoice
				// with zero totals still gets an entry.
				if (dAmt2 + dVat2 == 0) return;
			}

			sAccountCode = dt.Rows[0]["acnt_code_sale"].ToString();

			// The master uses the invoice date, the login office and the automatic tax-sale input
			// path. Its id is stored on the invoice further down.
			int _iMsterComIdx = accountBook.CreateMaster(dtWriteDate, GVar.LoginUser.OfficeCode, DataInputPath.ACNT_AUTO_TAX_SALE, -1, "");

			int idx;
			// The debit carries amount plus VAT and the credits carry amount and VAT separately,
			// so the entry balances: 440,000 = 400,000 + 40,000.
			idx = accountBook.AddDetail(AccountBookType.Debit, sAccountCode, dAmt2 + dVat2, 0, sPname,dt.Rows[0]["code"].ToString(),-1, m_iTaxclassification);
			idx = accountBook.AddDetail(AccountBookType.Credit, "40100", dAmt2, 0, sPname, dt.Rows[0]["code"].ToString(), -1, m_iTaxclassification);

			// The VAT credit line is added only when VAT is nonzero, which avoids a zero line.
			if (dVat2 != 0)
			{
				idx = accountBook.AddDetail(AccountBookType.Credit, "25500", dVat2, 0, sPname, dt.Rows[0]["code"].ToString(), -1, m_iTaxclassification);
			}

			// Links the invoice to the new journal master by storing its id.
			sQuery = "update sale_tax_m set";
			sQuery = sQuery + " accountbook_code = " + _iMsterComIdx.ToString();
			sQuery = sQuery + " where";
			sQuery = sQuery + " midx = " + _iNidx.ToString();
			GVar.Db.ExecuteNonQuery(sQuery);

			if (_bOption == false)
			{
				UpdateAcntStat_BaseTax(_iNidx);
			}
		}

		/// <summary>
		/// COUNT(*) always returns one row, so the result is true exactly when at least one line of
		/// a posted slip (acnt_stat 2) carries this invoice number.
		/// </summary>
		private bool GetSaleAccountbookYn(int _iNidx)
		{
			string sQuery = string.Empty;

			DataTable dt = null;

			sQuery = "";
			sQuery = sQuery + "SELECT COUNT(*) AS cnt";
			sQuery = sQuery + " FROM sale_m AS m";
			sQuery = sQuery + " INNER JOIN sale_d AS d ON m.midx = d.midx";
			sQuery = sQuery + " WHERE";
			sQuery = sQuery + " d.taxno = " + _iNidx.ToString();
			sQuery = sQuery + " AND m.acnt_stat = 2";
			dt = GVar.Db.GetDataTable(sQuery);

			if (dt == null) return false;
			if (dt.Rows.Count == 1)
			{
				if (int.Parse(dt.Rows[0]["cnt"].ToString()) > 0)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Finds the distinct unposted slips (acnt_stat 0) linked to the invoice and sets each one
		/// to 1 with its own update. Slips at 2 are not touched.
		/// </summary>
		private void UpdateAcntStat_BaseTax(int _iNidx)
		{
			string sQuery = string.Empty;

			DataTable dt = null;

			sQuery = "";
			sQuery = sQuery + "SELECT m.midx";
			sQuery = sQuery + " FROM sale_m AS m";
			sQuery = sQuery + " INNER JOIN sale_d AS d ON m.midx = d.midx";
			sQuery = sQuery + " WHERE";
			sQuery = sQuery + " d.taxno = " + _iNidx.ToString();
			sQuery = sQuery + " AND m.acnt_stat = 0";
			sQuery = sQuery + " GROUP BY m.midx";
			dt = GVar.Db.GetDataTable(sQuery);

			if (dt == null) return;
			if (dt.Rows.Count > 0)
			{
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					DataRow dr = dt.Rows[i];
					sQuery = "";
					sQuery = sQuery + "UPDATE sale_m SET";
					sQuery = sQuery + " acnt_stat = 1";
					sQuery = sQuery + " WHERE";
					sQuery = sQuery + " midx = " + dr["midx"].ToString();
					GVar.Db.ExecuteNonQuery(sQuery);
				}
			}
		}

		/// <summary>
		/// Returns whatever DeleteMaster reports for the journal master id.
		/// </summary>
		private bool DeleteAccountbook(int _iMstIdx)
		{
			AccountBookCreate accountBook = new AccountBookCreate(GVar.Db);
			if (accountBook.DeleteMaster(_iMstIdx))
				return true;
			return false;
		}

		/// <summary>
		/// Both expander handlers save the state after the toggle, so the saved value always
		/// matches the current IsExpanded.
		/// </summary>
		private void expander1_Collapsed(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		private void expander1_Expanded(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		/// <summary>
		/// Saves the option and then reruns the search by raising a click on btnQuery.
		/// </summary>
		private void chkCardExcept_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkCardExcept", chkCardExcept.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 전자세금계산서 메일발송 하기 초기화
		/// </summary>
		private void InitEtaxMail()
		{
			// Clears slots 0 to 2 of the mail master and detail arrays.
			for (int i = 0; i < 3; i++)
			{
				m_sEtaxMast[i] = "";
				m_sEtaxDet[i] = "";
			}
		}

		/// <summary>
		/// RemovedItems is empty when a selection is set for the first time, such as while
		/// restoring a saved index. That case neither saves nor reruns the search. The handlers
		/// below follow the same rule.
		/// </summary>
		private void cmbCardType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("결제구분", cmbCardType.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbPublishType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("발행구분", cmbPublishType.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbAcntType_Stand_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("회계반영여부_대기", cmbAcntType_Stand.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbAcntType_Take_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("회계반영여부_내역", cmbAcntType_Take.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbOrderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("정렬구분", cmbOrderType.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbOrderIng_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("정렬차순", cmbOrderIng.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbOrderType_p_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("정렬구분_P", cmbOrderType_p.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbOrderIng_p_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			m_cfgForm.SetValue("정렬차순_P", cmbOrderIng_p.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

        #region "전자서식 구분"

        /// <summary>
        /// Pads or cuts text to exactly length bytes in Encoding.Default, starting from a buffer
        /// filled with spaces. A null text gives all spaces. Shorter text is right-aligned when
        /// isLeftPad is true and left-aligned otherwise. Any encoding error returns "".
        /// </summary>
        private string KorPad(string text, int length, bool isLeftPad)
		{
			if (length == 0)
				return "";

			byte[] data;
			byte[] zData = new byte[length];
			for (int i = 0; i < zData.Length; i++)
				zData[i] = Encoding.Default.GetBytes(" ")[0];

			if (text == null)
				return Encoding.Default.GetString(zData, 0, zData.Length);

			try
			{
                data = Encoding.Default.GetBytes(text);
            }
			catch (Exception)
			{
				return "";
			}

			if (data.Length <= length)
			{
				if (isLeftPad)
					Array.Copy(data, 0, zData, length - data.Length, data.Length);
				else
					Array.Copy(data, 0, zData, 0, data.Length);
			}
			else
			{
				// Counts the high-bit bytes that end the cut. This assumes a double-byte code page
				// where each non-ASCII character takes two bytes with the high bit set.
				int korCount = 0;
				for (int i = length - 1; i >= 0; i--)
				{
					if ((data[i] & 0x80) == 0)
						break;
					korCount++;
				}

				// An odd count means the cut falls inside a character. With length 5, "AB가나" keeps
				// A, B, both bytes of 가 and the first byte of 나. That gives a count of 3, so the
				// last byte becomes a space and the result is "AB가 ".
				if (korCount % 2 == 1)
					data[length - 1] = Encoding.Default.GetBytes(" ")[0];

				Array.Copy(data, 0, zData, 0, length);
			}
            
			try
			{
				return Encoding.Default.GetString(zData, 0, zData.Length);
			}
			catch (Exception)
			{
				return "";
			}
		}

		#endregion

		private void dataGrid1_Select_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
		{
			SelectSumView();
		}

		/// <summary>
		/// Totals the selected rows only when m_bSelectSumViewYn is true; otherwise the fields show
		/// 0. The format renders 1234567.5 as "1,234,567.5" and 0 as "0".
		/// </summary>
		private void SelectSumView()
		{
			double dSup_amt = 0;
			double dVat = 0;
			double dTot_amt = 0;

			if (m_bSelectSumViewYn == true)
			{
				if (dataGrid1_Select.SelectedItems.Count > 0)
				{
					foreach (DataRowView dr in dataGrid1_Select.SelectedItems)
					{
						dSup_amt += Convert.ToDouble(dr.Row["sup_amt"]);
						dVat += Convert.ToDouble(dr.Row["vat"]);
						dTot_amt += Convert.ToDouble(dr.Row["tot_amt"]);
					}
				}
			}
			txt_Sup.Text = string.Format("{0:#,##0.#####}", dSup_amt);
			txt_Vat.Text = string.Format("{0:#,##0.#####}", dVat);
			txt_Total.Text = string.Format("{0:#,##0.#####}", dTot_amt);
		}

		private void chkNoCompNo_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkNoCompNo", chkNoCompNo.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void chkNoTaxChangeYn_Click(object sender, RoutedEventArgs e)
		{
			// Checking this option clears chkZeroTaxChangeYn and saves that change, so the two
			// options are not left on together.
			if (chkZeroTaxChangeYn.IsChecked == true)
			{
				chkZeroTaxChangeYn.IsChecked = false;
				m_cfgForm.SetValue("chkZeroTaxChangeYn", chkZeroTaxChangeYn.IsChecked.ToString());
			}

			m_cfgForm.SetValue("chkNoTaxChangeYn", chkNoTaxChangeYn.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void chkViewR_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkViewR", chkViewR.IsChecked.ToString());

			if (GVar.ConfigDB.AddonZalletra563Yn)
			{
				// The receive-all panel is shown or hidden only when the addon flag is on;
				// otherwise its visibility is left as it is.
				dpSelectAllReceive.Visibility = (chkViewR.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;
			}

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// e메일종이 세금계산서 메인
		/// </summary>
		/// <returns></returns>
		private bool EMailTax_ST1_Main()
		{
			// Confirms the paper e-mail invoice, with Yes as the default. The supplier is taken
			// from the first row of m_dtTable_From, which must therefore have a row. An
			// unregistered supplier is sent to the join window and a registered one to the login
			// window. Either path ends with a fresh IsPassMember check.
			MessageBoxResult retval = MessageBox.Show("거래처 e메일로 [종이계산서]를 전송하시겠습니까?\r\n\r\n※ e메일계산서는 국세청 전자세금계산서가 아닌 [종이계산서]입니다."
				   , Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
			if (retval == MessageBoxResult.No)
				return false;

			if (EtaxDB.IsPassMember(m_dtTable_From.Rows[0]["comp_sn"].ToString()) == false)
			{
				if (EtaxDB.IsJoinedMember(Owner, m_dtTable_From.Rows[0]["comp_sn"].ToString()) == false)
				{
					ETaxJoinWindow joinWin = new ETaxJoinWindow();
					joinWin.Owner = Owner;
					joinWin.Params(m_dtTable_From.Rows[0]["comp_sn"].ToString(), m_dtTable_From.Rows[0]["comp_name"].ToString());
					joinWin.ShowDialog();

					if (EtaxDB.IsPassMember(m_dtTable_From.Rows[0]["comp_sn"].ToString()) == false)
						return false;
				}
				else
				{
					ETaxLoginWindow loginWin = new ETaxLoginWindow();
					loginWin.Owner = Owner;
					loginWin.Params(m_dtTable_From.Rows[0]["comp_sn"].ToString(), m_dtTable_From.Rows[0]["comp_name"].ToString());
					bool? dResult = loginWin.ShowDialog();
					// Only an explicit false from the dialog cancels; a null result still goes on
					// to the membership check.
					if (dResult == false)
						return false;

					if (EtaxDB.IsPassMember(m_dtTable_From.Rows[0]["comp_sn"].ToString()) == false)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// e메일종이 세금계산서 보내기
		/// </summary>
		/// <returns></returns>
		private bool EMailTax_ST3_Send()
		{
			return true;

		}

        private bool EtaxPreView()
        {
            bool retval = false;

            string sName = string.Empty;
            PrintPreviewWindow preview = new PrintPreviewWindow( true );
            preview.Owner = Owner;

            preview.m_bEtaxPreviewYn = true;

            // The system default queue name is used only when GMod.DrivePrintYn is true; a missing
            // default queue gives an empty name.
            if (GMod.DrivePrintYn())
            {
                System.Printing.LocalPrintServer pServer = new System.Printing.LocalPrintServer();
                sName = pServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A stored Printer_ETax value takes precedence over the default queue name.
            if ( Properties.Settings.Default.Printer_ETax == "")
            {
                preview.m_PrintName = sName;
            }
            else
            {
                preview.m_PrintName = Properties.Settings.Default.Printer_ETax;
            }

            SetPrnSetting();

            preview.m_bPreviewSkip = m_bchkSkipPreview;

            // The issued-history view fills the preview through RePrint and the pending view
            // through Print. The result is true only when the preview dialog returns true, and
            // with neither radio checked no dialog is shown and false is returned.
            if (rdoRePrn_Take.IsChecked == true)
            {
                Cursor = Cursors.Wait;
                RePrint(preview , false);
                Cursor = Cursors.Arrow;

                if (preview.ShowDialog() == true)
                    retval = true;
            }

            if (rdoRePrn_Stand.IsChecked == true)
            {
                Cursor = Cursors.Wait;
                Print(preview);
                Cursor = Cursors.Arrow;

                if (preview.ShowDialog() == true)
                    retval = true;
            }

            return retval;
        }
    }
}
