/*
 * Handles the sales tax invoice screen's filter controls, invoice mailing, duplicate checks and
 * issue-state updates. Most filter handlers save the new choice in m_cfgForm and then fire
 * btnQuery's click, so the query builders rerun with the saved setting. GetSqlWhere_Sub returns a
 * string of " AND ..." conditions that is appended after a fixed WHERE clause; it switches to a
 * single midx when m_key_code is not -1. SendMail renders the invoice through a print preview
 * window into PDF files, asks for an email login, and then passes the first file and a selected
 * customer's address to the email window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms.Email;

namespace J3Main
{
	public partial class SaleTaxManageUC : J3Main.MdiChildCommon
	{
		private void btnCardView_Click(object sender, RoutedEventArgs e)
		{
			MjLib.MsgBox.ShowInformation(
				"복합결제로 카드결제가 포함되어 저장한 전표의 경우\n\n카드결제건 제외의 경우 전표가 조회되지 않으며\n\n카드결제건만 조회의 경우 전표가 조회됩니다.",
				Properties.Resources.Str01055);
		}

		private void cmbCardView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty when a selection is set for the first time, as when saved
			// settings are restored, so only real changes are saved and requeried.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			m_cfgForm.SetValue("cmbCardView", cmbCardView.SelectedIndex.ToString());

			// Choosing a card view clears a saved card-exclusion flag, so the two card filters are
			// never both active.
			if (m_cfgForm.GetValue("chkCardExcept", false.ToString()) == true.ToString())
			{
				m_cfgForm.SetValue("chkCardExcept", false.ToString());
			}

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 전자세금계산서 메일 발송
		/// </summary>
		private void SendMail(bool bTempYn = false, bool bMail = false)
		{
			string sMailPrn = string.Empty;

			PrintPreviewWindow _w = new PrintPreviewWindow(true);
			_w.Owner = Owner;
			_w.m_bTaxSendMail = bMail;

			// When drive printing is on, the system default queue becomes the fallback printer;
			// with no default queue the name stays empty.
			if (GMod.DrivePrintYn())
			{
				LocalPrintServer printServer = new LocalPrintServer();
				sMailPrn = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
			}

			// An empty Printer_ETax setting means no dedicated printer, so the default queue name
			// (or an empty string) is used.
			if (Properties.Settings.Default.Printer_ETax == "")
			{
				_w.m_PrintName = sMailPrn;
			}
			else
			{
				_w.m_PrintName = Properties.Settings.Default.Printer_ETax;
			}

			//인쇄의 경우 사용
			SetPrnSetting();

			if (bMail == true)
			{
				// Mail output uses its own paper style and overrides the style SetPrnSetting has
				// just loaded, so this step must stay after that call.
				m_iPaperStyle = m_iPaperStyle_Email;
			}

			_w.m_bPreviewSkip = m_bchkSkipPreview;

			if (bMail == true)
			{
				_w.m_sendMail = true;
			}

			if (bMail == true)
			{
				// The attachment's customer name comes only from the first row of m_dtTable, so
				// mailing needs at least one result row.
				_w.m_sEmail_CustNames = new string[] { m_dtTable.Rows[0]["comp_name"].ToString() };
			}

			this.Cursor = System.Windows.Input.Cursors.Wait;
			RePrint(_w, false);
			this.Cursor = System.Windows.Input.Cursors.Arrow;

			// The rendered pages are captured to PDF files instead of being printed; only the
			// first path is attached below.
			_w.m_sEmailPdfPaths = _w.CaptureCanvas(PrintPreviewWindow.PrintType.Cancel, _w.m_iEmail_Pages, _w.m_sEmail_CustNames);

			EmailLoginWindow _loginW = new EmailLoginWindow
			{
				Owner = Window.GetWindow(this),
			};

			bool? bLoginResult = _loginW.ShowDialog();

			// The email window opens only after a successful login in mail mode; otherwise the PDF
			// is produced but not sent.
			if (bLoginResult == true && bMail == true)
			{
				_w.Owner = Owner;
				_w.m_PrintName = Properties.Settings.Default.Printer_ETax;
				_w.m_sendMail = true;

				string outsourcingcompName = string.Empty;
				string outsourcingemail = string.Empty;
				string customerCode = string.Empty;

				// Rows without an email are skipped, and the last selected row that has one
				// supplies the recipient; with no such row, customerCode stays empty for the
				// contact lookup.
				foreach (DataRowView rowView in dataGrid1.SelectedItems)
				{
					DataRow _row = rowView.Row;

					if (rowView["email"].ToString() != string.Empty)
					{
						outsourcingemail = Convert.ToString(rowView["email"]);
						outsourcingcompName = Convert.ToString(rowView["comp_name"]);
						customerCode = _row["ccode"].ToString();
					}
				}

				//담당자 정보
				DataTable myTable = CustomerContactTable.GetDataTableWithCustomerCode(customerCode);

				#region 캡쳐 이메일
				SendEmailWindow myWindow = new SendEmailWindow(
				myConfig: GVar.ConfigEmail,
				mySender: GVar.LoginUser.OfficeName,
				myReceiverName: outsourcingcompName,
				myReceiver: outsourcingemail,
				myAddFile: _w.m_sEmailPdfPaths[0],
				myConfigCryptKey: GVar.CRYPT_KEY,
				myAreacd: 0,
				myTitle: String.Format("[{0}] 세금계산서 발행취소", GVar.LoginUser.OfficeName),
				bEtax: true,
				mailContect: "",
				myPibPersonTable: myTable,
				myConfigMailGrid: m_cfgGridMail,
				myConfigMailCap: GVar.ConfigDB.OptMailCap)
				{
					Owner = Window.GetWindow(this)
				};

				this.Cursor = System.Windows.Input.Cursors.Arrow;

				myWindow.m_nCurPoint = _w.m_nCurPoint;
				myWindow.m_bFixedPoint = _w.m_bFixedPoint;
				myWindow.m_sExprieDate = _w.m_sExprieDate;
				myWindow.m_sPtUserID = _w.m_sPtUserID;
				myWindow.m_sPtUserName = _w.m_sPtUserName;

				myWindow.ShowDialog();
				#endregion
			}
		}

		private void chkZeroTaxChangeYn_Click(object sender, RoutedEventArgs e)
		{
			// Zero-rate and no-tax reclassification are exclusive: checking this box clears and
			// saves the other, so the query builders see at most one of the two flags set.
			if (chkNoTaxChangeYn.IsChecked == true)
			{
				chkNoTaxChangeYn.IsChecked = false;
				m_cfgForm.SetValue("chkNoTaxChangeYn", chkNoTaxChangeYn.IsChecked.ToString());
			}

			m_cfgForm.SetValue("chkZeroTaxChangeYn", chkZeroTaxChangeYn.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private string GetSqlWhere_Sub()
		{
			string sWhere = string.Empty;

			// At -1 the conditions come from the search controls; otherwise only that sale master
			// and the office are used.
			if (m_key_code == -1)
			{
				if (cmbOffice.SelectedValue != null)
				{
					sWhere += String.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
				}

				sWhere += String.Format(" and a.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

				// Index 0 filters on the customer's charge_code and index 1 on charge_code2; any
				// other index adds no employee filter.
				if (CmbUserType.SelectedIndex == 0)
				{
					if (fbEmployees.Code != "" && fbEmployees.Code != null)
					{
						sWhere += String.Format(" and c.charge_code = {0}", fbEmployees.Code);
					}
				}
				else if (CmbUserType.SelectedIndex == 1)
				{
					if (fbEmployees.Code != "" && fbEmployees.Code != null)
					{
						sWhere += String.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
					}
				}

				// Users without permission to see all customers are limited to customers they are
				// in charge of; AddonMarsaYn chooses which permission is checked.
				if (GVar.ConfigDB.AddonMarsaYn)
				{
					if (!GVar.Auth.IsEnabledTotalCustomerYn)
					{
						sWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
					}
				}
				else
				{
					if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true) == false)
					{
						sWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
					}
				}


				// ResultMutiCode already carries its own operator, so it is appended straight
				// after c.code; it takes precedence over a single code.
				if (fbCustomers.ResultMutiCode != string.Empty)
				{
					sWhere += string.Format(" and c.code {0}", fbCustomers.ResultMutiCode);
				}
				else if (fbCustomers.Code != "" && fbCustomers.Code != null)
				{
					sWhere += String.Format(" and c.code = {0}", fbCustomers.Code);
				}


				if (chkNoCompNo.IsChecked == true)
				{
					sWhere += " and c.comp_sn <> '' ";
				}

				// Index 0 of each group combo is the no-filter entry.
				if (cmbGroup1.SelectedIndex > 0)
				{
					sWhere += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
				}
				if (cmbGroup2.SelectedIndex > 0)
				{
					sWhere += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
				}
				if (cmbGroup3.SelectedIndex > 0)
				{
					sWhere += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
				}

				// m_sSel_Stand holds the selected taxptype values for the IN list and is used only
				// when something is selected.
				if (cmbTaxptype_Stand.SelectedItems.Count > 0)
				{
					sWhere += string.Format(" AND c.taxptype IN ({0})", m_sSel_Stand);
				}

				if (m_bProjectView == true)
				{
					if (fbProject.Code != "" && fbProject.Code != null)
					{
						sWhere += string.Format(" and b.gcode = {0}", fbProject.Code);
					}
				}

				// Index 1 keeps acnt_stat 2, index 2 keeps acnt_stat 0, and index 0 keeps both.
				if (cmbAcntType_Stand.SelectedIndex == 1)
				{
					sWhere += string.Format(" and a.acnt_stat = 2");
				}
				else if (cmbAcntType_Stand.SelectedIndex == 2)
				{
					sWhere += string.Format(" and a.acnt_stat = 0");
				}

				if (cmb0Skip.SelectedIndex == 0)
				{
					sWhere += string.Format(" and b.tot_amt <> 0");
				}
			}
			else
			{
				sWhere += String.Format(" AND a.midx = {0}", m_key_code);

				if (cmbOffice.SelectedValue != null)
				{
					sWhere += String.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);
				}
			}


			// The VAT radios apply in both modes: 1 is taxable, 0 exempt and 2 zero-rated; with
			// none checked, every tax type passes.
			if (rdoVat_Tax.IsChecked == true)
			{
				sWhere += string.Format(" AND b.tax_type = 1");
			}

			if (rdoVat_Free.IsChecked == true)
			{
				sWhere += string.Format(" AND b.tax_type = 0");
			}

			if (rdoVat_Zero.IsChecked == true)
			{
				sWhere += string.Format(" AND b.tax_type = 2");
			}

			if (GVar.ConfigDB.AddonMelsavia == true)
				sWhere += string.Format(" AND a.signup_ing = 0");

			return sWhere;
		}


		private void chkHideGroup_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("매출세금계산서_조회시소계숨김", chkHideGroup.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbCashView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			m_cfgForm.SetValue("cmbCashView", cmbCashView.SelectedIndex.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void btnCashView_Click(object sender, RoutedEventArgs e)
		{
			MjLib.MsgBox.ShowInformation(
				"복합결제로 현금영수증 승인 결제가 포함되어\n저장한 전표의 경우\n\n현금영수증건 제외의 경우 전표가 조회되지 않으며\n\n현금영수증건만 조회의 경우 전표가 조회됩니다.",
				Properties.Resources.Str01055);
		}

		private void cmbInputTypeShop_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Ignores both the first selection and a cleared selection before saving and
			// requerying.
			if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;
			m_cfgForm.SetValue("매출세금계산서_쇼핑몰자료검색입력구분", cmbInputTypeShop.SelectedIndex.ToString());
			ControlsUtil.PerformClick(btnQuery);
		}

		private void btnShopInputTypeHelp_Click(object sender, RoutedEventArgs e)
		{
			Process.Start("http://guide.example/manage/guide_view.php?code=97");
		}

		private void btnDupCheck_Click(object sender, RoutedEventArgs e)
		{
			// An empty m_dtTable means there is nothing to check yet.
			if (m_dtTable.Rows.Count == 0)
			{
				MessageBox.Show("자료 조회후 [중복검사]를 하셔야 합니다.");
				return;
			}

			if (MessageBox.Show("중복검사를 위해 재조회 후 화면내 [관리번호]를 기준으로 중복체크가 됩니다.\n\n" +
				"실제 중복여부는 직접판단하셔야 합니다.\n\n익월 계산서발행 작업이 완료된 후 확인용으로 사용해주세요.\n\n" +
				"정말, 중복검사를 하시겠습니까?",
				Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				// The query reruns first, so the check works on fresh data in m_dtTable.
				ControlsUtil.PerformClick(btnQuery);

				// Rows that share prnsn and management number first collapse to one item, and the
				// items are then grouped by number. For example, prnsn 5 and 7 both holding "A1"
				// give two items and count as a duplicate, while two rows of prnsn 5 with "A1"
				// give one item and are not flagged.
				var dupGroups = m_dtTable.AsEnumerable()
							  .Where(row => row["etax_srvc_no"] != DBNull.Value && row["etax_srvc_no"].ToString() != string.Empty)
							  .GroupBy(row => new
							  {
								  _prnsn = row["prnsn"].ToString(),
								  _etax_srvc_no = row["etax_srvc_no"].ToString()
							  }) // prnsn과 관리번호로 중복 제거
							  .Select(g => new GroupItem(g.Key._prnsn, g.Key._etax_srvc_no))
							  .GroupBy(g => g.sEtaxSrvcNo) // 관리번호 기준으로 그룹화
							  .Where(g => g.Count() > 1) // 관리번호가 중복된 그룹만 필터링
							  .SelectMany(g => g) // IGrouping 해제
							  .ToList();

				// 중복된 관리번호 객체가 있을 경우
				if (dupGroups.Count > 0)
				{
					// GroupItem 객체에서 중복된 관리번호 추출
					List<string> dupEtaxSrvcNos = dupGroups.Select(g => g.sEtaxSrvcNo).Distinct().ToList();

					// 중복된 관리번호에 해당하는 데이터만 갱신
					foreach (DataRow row in m_dtTable.Rows)
					{
						// Every row that carries a duplicated number is flagged, including rows
						// merged by the first grouping.
						if (row["etax_srvc_no"] != DBNull.Value && dupEtaxSrvcNos.Contains(row["etax_srvc_no"].ToString()))
						{
							row["dupcheck"] = 1; // 중복된 행에만 dupcheck 값을 1로 갱신
						}
					}
					// The count is of distinct prnsn/number pairs in duplicate groups, not of
					// rows; two invoices sharing one number report 2.
					MessageBox.Show($"중복된 관리번호가 {dupGroups.Count}건 존재합니다!", 
									"중복 검사 결과", MessageBoxButton.OK, MessageBoxImage.Warning);
				}
				else
				{
					MessageBox.Show("중복된 관리번호가 없습니다.", "중복 검사 결과", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				}
			}
		}

		private void btnSelectAllReceive_Click(object sender, RoutedEventArgs e)
		{
			dataGrid1_Select.UnselectAll();
			for (int nViewIdx = 0; nViewIdx < dataGrid1_Select.VisibleRowCount; nViewIdx++)
			{
				int nRowHandle = dataGrid1_Select.GetRowHandleByVisibleIndex(nViewIdx);
				DataRowView dataRowView = dataGrid1_Select.GetRow(nRowHandle) as DataRowView;

				if (dataRowView != null)
				{
					DataRow dataRow = dataRowView.Row;
					// Without a receivet column no row can be tested, so the loop stops.
					if (!dataRow.Table.Columns.Contains("receivet")) break;

					if (double.Parse(dataRow["receivet"].ToString()) != 0)
					{
						int groupRowHandle = dataGrid1_Select.GetParentRowHandle(nRowHandle);
						if (dataGrid1_Select.IsGroupRowHandle(groupRowHandle))
						{
							IEnumerable<int> childRows = Enumerable.Range(0, dataGrid1_Select.GetChildRowCount(groupRowHandle))
								.Select(j => dataGrid1_Select.GetChildRowHandle(groupRowHandle, j));

							foreach (int row in childRows)
							{
								dataGrid1_Select.SelectItem(row);
							}

							// Skips the rest of a group that has already been selected. For a
							// group of 3 rows met at its first child (position 0), this adds 3-1-0
							// = 2, and the loop's increment then moves past the group.
							nViewIdx += childRows.Count() - 1 - childRows.ToList().IndexOf(nRowHandle);
						}
					}
				}
			}
		}

		private bool IssueStateUpdate()
		{
			// Substring(1) drops the leading separator; for example ",12,15,12" gives 12 and 15
			// after Distinct, each updated once.
			var splits = m_sPrnno.Substring(1).Split(',');

			var midxArr = splits.Distinct().ToArray();

			for (int i = 0; i < midxArr.Length; i++)
			{
				int nMidx;
				// A non-numeric entry returns false at once, and updates already run for earlier
				// entries remain.
				if (!int.TryParse(midxArr[i], out nMidx)) return false;

				string sSql = string.Empty;

				sSql = " update sale_tax_m set ";
				sSql += " issue_state = 1";
				sSql += " where ";
				sSql += " midx = " + nMidx.ToString();

				// Only a negative result counts as failure; zero affected rows still succeeds.
				if (GVar.Db.ExecuteNonQuery(sSql) < 0) return false;
			}

			return true;
		}

		private bool IsSingleCust(MjDataGrid _dataGrid)
		{
			bool IssingleCust = true;

			string code = string.Empty;
			// A customer chosen in the finder makes the result true without looking at the grid.
			if (!(fbCustomers.Code == null || fbCustomers.Code == ""))
			{
				code = fbCustomers.Code;
				IssingleCust = true;
			}
			else
			{
				if (_dataGrid == null || _dataGrid.SelectedItems.Count == 0) return false;

				foreach (DataRowView rowView in _dataGrid.SelectedItems)
				{
					// The first selected row's code is the reference, and any row with a different
					// code returns false at once.
					if (string.IsNullOrEmpty(code))
					{
						code = rowView["code"].ToString();
					}
					else
					{
						if (code != rowView["code"].ToString())
						{
							IssingleCust = false;
							return false;
						}
					}
				}
			}


			return IssingleCust;
		}
	}
}
