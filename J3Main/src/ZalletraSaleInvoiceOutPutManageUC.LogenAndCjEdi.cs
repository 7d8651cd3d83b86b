/*
 * Sends selected sale rows to a courier over EDI and prints courier invoices for them, choosing
 * the courier by the index of cmbDeliveryType (0 runs the Cj methods, 1 the Kdexp ones). The EDI
 * path runs in this order: load and check the sender's office record, fetch the courier key table,
 * ask for confirmation, then hand a snapshot of the selected rows to the per-courier routine. For
 * index 0, Edi_Cj_Print checks each row's receiver, obtains an invoice number, registers the
 * booking and calls Edi_Cj_After to save the result. m_sPrintinvoice collects the quoted invoice
 * numbers that the print routines use, and m_dtTable_Err gathers per-row failures for an error
 * dialog. The file also has grid display toggles and a state combo that re-runs the query.
 */
using System;
using System.Data;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.DbObject;


using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using System.Reflection.Emit;

using MjLib;
using MjWpfForms;



namespace J3Main
{
	/// <summary>
	/// ZalletraSaleInvoiceOutPutManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
	{
		#region 로지젠-EDI연동
		/// <summary>
		/// Prints invoices for rows that already have an invoice number, and never calls the
		/// courier. The numbers are joined into a comma-separated, quoted list for the print
		/// routine; for example, selected rows holding 1001, 1001 and 1002 give "'1001', '1002'",
		/// because a number already in the string is not added again.
		/// </summary>
		private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
		{
			if ( m_dtTable == null )
			{
				System.Windows.MessageBox.Show("검색된 매출자료가 없습니다.", J3Main.Properties.Resources.Str01055);
				return;
			}
				
			if ( this.dataGrid1.SelectedItems.Count == 0 )
			{
				System.Windows.MessageBox.Show("인쇄할 매출자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
				return;
			}
				
			m_sPrintinvoice = string.Empty;

			foreach ( DataRowView orw in this.dataGrid1.SelectedItems )
			{
				DataRow nRow = orw.Row;
				
				if ( nRow["invoiceno_det_moto"].ToString() != "" )
				{
					if ( m_sPrintinvoice == "" )
					{
						m_sPrintinvoice = "'" + nRow["invoiceno_det_moto"].ToString() + "'";
					}
					else
					{
						if ( m_sPrintinvoice.IndexOf(nRow["invoiceno_det_moto"].ToString()) < 0 )
						{
							m_sPrintinvoice = m_sPrintinvoice + ", '" + nRow["invoiceno_det_moto"].ToString() + "'";
						}
					}
				}
			}

			if ( m_sPrintinvoice == "" )
			{
				System.Windows.MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
				return;
			}

			// Only indices 0 and 1 print anything; any other selection leaves m_sPrintinvoice
			// filled and does nothing more.
			if ( this.cmbDeliveryType.SelectedIndex == 0 )
			{
				CjInvoicePrint(false);		
			}
			else if ( this.cmbDeliveryType.SelectedIndex == 1 )
			{
				kdexpInvoicePrint(false);		
			}
		}
		
		/// <summary>
		/// Checks run before any EDI work, and each failed check returns at once, so the delivery
		/// routine runs only with valid sender data, a loaded key table and the user's
		/// confirmation.
		/// </summary>
		private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
		{
			int i;
			string sEtcMsg = string.Empty;

			if ( m_dtTable == null )
			{
				System.Windows.MessageBox.Show("검색된 자료가 없습니다.", J3Main.Properties.Resources.Str01055);
				return;
			}
				
			if ( this.dataGrid1.SelectedItems.Count == 0 )
			{
				System.Windows.MessageBox.Show("처리할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
				return;
			}

			DataTable dtTempTable, dt;
			// dt receives the login office's sender record; GetOrderTable has already shown a
			// message if the record is missing.
			if ( !GetOrderTable(out dt) )
			{
				return;
			}

			// Clone copies only the schema. The selected rows are then copied column by column, so
			// the EDI step works on a separate snapshot that holds just the selection.
			dtTempTable = m_dtTable.Clone();

			foreach ( DataRowView orw in this.dataGrid1.SelectedItems )
			{
				DataRow nRow = orw.Row;
				DataRow dr = dtTempTable.NewRow();
					
				for ( i = 0; i < m_dtTable.Columns.Count; i ++ )
				{
					dr[m_dtTable.Columns[i].ColumnName] = nRow[m_dtTable.Columns[i].ColumnName];
				}

				dtTempTable.Rows.Add(dr);
			}

			if ( dtTempTable.Rows.Count == 0 )
			{
				System.Windows.MessageBox.Show("[송장출력]을 처리할 자료가 선택되지 않았습니다.", J3Main.Properties.Resources.Str01055);
				return;
			}

			if ( this.cmbDeliveryType.SelectedIndex == 0 )
			{
				// 주소정보 확인
				if ( !this.CheckSnderInfoYn(dt) )
				{
					return;
				}

				// 최초한번은 ID, KEY값을 가져와서 KEY값 넣어줌, 그러나 실제 연동시에는 토큰값만 넣어줌.
				m_dtTable_CjKey = null; 
				if ( !ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true) )
				{
					m_dtTable_CjKey = null; 
					return;
				}

				if ( m_dtTable_CjKey == null )
				{
					return;
				}

				if ( m_dtTable_CjKey.Rows.Count == 0 )
				{
					return;
				}

				// The token request uses the custid and comp_sn of the first key row. The same
				// first row is passed on to Edi_Cj_Print, which needs this table to be filled.
				if ( !ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString()) )
				{
					return;
				}

				// The confirmation text differs by courier: for index 0, rows that already have an
				// invoice number are sent again using the current data; for index 1 they are
				// skipped.
				sEtcMsg = "정말 선택한 매출자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는경우에는 현재정보\n기준으로 CJ택배사로 전송됩니다.";

			}
			else if ( this.cmbDeliveryType.SelectedIndex == 1 )
			{
				// 주소정보 확인
				if ( !this.CheckSnderInfoYn(dt) )
				{
					return;
				}

				m_dtTable_KdexpKey = null;
				// A config value, default "0", selects one of two key modules. The same value
				// decides below whether the branch code lookup runs.
				if ( GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0" )
				{
					if ( !ModKdexpDelivery.GetKdexpDeliveryKeySetting(out m_dtTable_KdexpKey, true) )
					{
						m_dtTable_KdexpKey = null; 
						return;
					}
				}
				else
				{
					if ( !ModKdexpDeliveryNew.GetKdexpDeliveryKeySetting(out m_dtTable_KdexpKey, true) )
					{
						m_dtTable_KdexpKey = null; 
						return;
					}
				}

				if ( m_dtTable_KdexpKey == null )
				{
					return;
				}

				if ( m_dtTable_KdexpKey.Rows.Count == 0 )
				{
					return;
				}

				// The branch code is fetched only for config value "0"; because && short-circuits,
				// the newer module skips this call.
				if ( GVar.ConfigDB.GetValue("경동택배연동VER", "0") == "0" && !ModKdexpDelivery.SetBranchCode_Base(m_dtTable_KdexpKey.Rows[0]["custkey"].ToString()) )
				{
					System.Windows.MessageBox.Show("관할영업소 코드값을 가져오지 못하였습니다.", "확인");
					return;
				}
					
				sEtcMsg = "정말 선택한 매출자료에 한해 송장출력을 하시겠습니까?\n이미 송장번호가 있는 경우에는 건너뜁니다.";
			}

			if ( MsgBox.ShowYesNo(sEtcMsg, "송장출력[EDI연동]", false) == MessageBoxResult.No )
			{
				return;
			}

			if ( this.cmbDeliveryType.SelectedIndex == 0 )
			{
				Edi_Cj_Print(dtTempTable, dt);
			}
			else if ( this.cmbDeliveryType.SelectedIndex == 1 )
			{
				Edi_Kdexp_Print(dtTempTable, dt);
			}
		}

		/// <summary>
		/// Reads only the first row, so the table must have at least one row; GetOrderTable
		/// guarantees this. Checks run in order and stop at the first failure, which shows its own
		/// message. Either phone number may be empty, but any number given must split on '-' into
		/// at least three parts, so "02-123-4567" passes and "021234567" fails.
		/// </summary>
		private bool CheckSnderInfoYn(DataTable _dtTable)
		{
			DataRow nRow = _dtTable.Rows[0];

			string sSndrNM = nRow["comp_name"].ToString();

			string sTel = nRow["telno1"].ToString();
			string sHpt = nRow["hpno"].ToString();
			
			string sZip = nRow["zipcode"].ToString();
			string sAddr_M = nRow["addr_m"].ToString();
			string sAddr_D = nRow["addr_d"].ToString();

			if ( sSndrNM == "" )
			{
				System.Windows.MessageBox.Show("송화인명은 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
				return false;
			}

			if ( sTel == "" && sHpt == "" )
			{
				System.Windows.MessageBox.Show("송화인 전화번호 또는 핸드폰번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
				return false;
			}
			
			if ( sTel != "" )
			{
				string[] sTelArr = sTel.Split(new char[] { '-' });
				if ( sTelArr.Length < 3 )
				{
					System.Windows.MessageBox.Show("송화인 전화번호 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
					return false;
				}
			}

			if ( sHpt != "" )
			{
				string[] sHptArr = sHpt.Split(new char[] { '-' });
				if ( sHptArr.Length < 3 )
				{
					System.Windows.MessageBox.Show("송화인 핸드폰 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
					return false;
				}
			}

			if ( sZip == "" )
			{
				System.Windows.MessageBox.Show("송화인 우편번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
				return false;
			}
					
			if ( sAddr_M == "" )
			{
				System.Windows.MessageBox.Show("송화인 기본주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
				return false;
			}

			if ( sAddr_D == "" )
			{
				System.Windows.MessageBox.Show("송화인 상세주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Fetches the sender (office) fields for the logged-in user's office code. A null result
		/// and an empty result show the same message and return false; otherwise flag, which is
		/// never changed, returns true.
		/// </summary>
		private bool GetOrderTable(out DataTable _dtTable)
		{
			_dtTable = null;

			bool flag = true;
			string items;
			items = string.Empty;

			// 사업장정보 가져오기
			items = items + "SELECT a.comp_name, a.zipcode, a.addr_m, a.addr_d, a.telno1, a.telno2, a.hpno";
			items = items + " FROM offices AS a";
			items = items + " WHERE";
			items = items + " a.code = " + GVar.LoginUser.OfficeCode.ToString();

			_dtTable = GVar.Db.GetDataTable(items, true, false);

			if ( _dtTable == null )
			{
				System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
				return false;
			}

			if ( _dtTable.Rows.Count == 0 )
			{
				System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
				return false;
			}

			return flag;
		}

		/// <summary>
		/// Files a failed row under its orderNo in the midx column, with the reason, for
		/// ShowErrDataTable to list later.
		/// </summary>
		private void SetErrDataTable(DataRow _nRow, string _sMsg)
		{
			DataRow dr = m_dtTable_Err.NewRow();

			dr["midx"] = _nRow["orderNo"].ToString();
			dr["msg"] = _sMsg;

			m_dtTable_Err.Rows.Add(dr);
		}

		private void ShowErrDataTable(string _sMsg)
		{
			// Shows the collected failures modally, with the summary line passed in.
			SLinkerErrDialog kDlg = new SLinkerErrDialog(3)
			{
				m_dtTable = m_dtTable_Err,
				m_TotalMsg = _sMsg,
				Owner = Owner
			};

			kDlg.ShowDialog();
		}


		#endregion

		#region 기타 Event
		/// <summary>
		/// Saves the checkbox state in the form config. When checked, the grid uses Row selection
		/// and a click outside the checkbox selector clears the selection; when unchecked,
		/// MultipleRow selection keeps it.
		/// </summary>
		private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
		{
			this.m_cfgForm.SetValue("chkShowRectangle", this.chkShowRectangle.IsChecked.ToString());
			if ( this.chkShowRectangle.IsChecked == true )
			{
				this.dataGrid1.SelectionMode = MultiSelectMode.Row;
				this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
			}
			else
			{
				this.dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
				this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
			}

		}

		private void chkShowExpand_Click(object sender, RoutedEventArgs e)
		{
			// Saves the state and expands or collapses every grid group to match.
			this.m_cfgForm.SetValue("chkShowExpand", this.chkShowExpand.IsChecked.ToString());
			if ( this.chkShowExpand.IsChecked == true )
			{
				this.dataGrid1.ExpandAllGroups();
			}
			else
			{
				this.dataGrid1.CollapseAllGroups();
			}
		}
		#endregion

		private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An empty RemovedItems means there was no earlier selection, so the query is re-run
			// only when the user actually changes the state.
			if ( e.RemovedItems.Count == 0 )
			{
				return;
			}

			ControlsUtil.PerformClick(this.btnQuery);
		}

		/// <summary>
		/// Processes the rows for courier index 0 and relies on m_dtTable_CjKey, which
		/// btnEdi_ilogen_Click fills. Each row becomes either a success or an entry in
		/// m_dtTable_Err. A missing invoice number stops the whole run.
		/// </summary>
		private void Edi_Cj_Print(DataTable _dtTable, DataTable _dtOrderTable)
		{
			int kk;

			string sEtcMsg = string.Empty;
			string sInvoiceno = string.Empty;
			
			DataTable dt;

			m_dtTable_Cj_Base = null;
			// Loads the cj_invoice layout into a template table that Edi_Cj_After clears and
			// refills for every row.
			m_dtTable_Cj_Base = GVar.Db.GetDataTable("SELECT * FROM cj_invoice WHERE invc_no = -1", true, false);

			// 오류건 담는 table 비우기.
			m_dtTable_Err.Clear();

			double iTotalCnt, iSuccessCnt;

			// The wait dialog covers only the building of the courier rows (dt) from the snapshot,
			// the sender record and the first key row.
			WaitDialog kWaitDlg = new WaitDialog(Owner, "송장출력자료 생성중...");
			// CJ택배송장 Table 작성
			bool t = ModCjDelivery.Cj_DeliveryTrans_Zalletra_Total(_dtTable, _dtOrderTable, m_dtTable_CjKey.Rows[0],
																out dt, true, false);
			kWaitDlg.Close();
			if (t)
			{
				if ( dt != null )
				{
					m_sPrintinvoice = string.Empty;
					// Every row in dt counts toward the total, including rows later skipped for
					// bad receiver data.
					iTotalCnt = double.Parse(dt.Rows.Count.ToString());
					iSuccessCnt = 0;

					ProgressDialog kProgDlg = new ProgressDialog();
					kProgDlg.Show(Owner, "송장출력[EDI연동]중...", iTotalCnt);

					for ( kk = 0; kk < dt.Rows.Count; kk ++ )
					{
						DataRow nRow = dt.Rows[kk];
						sInvoiceno = string.Empty;

						// 수화인 정보 필수여부 확인
						sEtcMsg = string.Empty;
						// A row with invalid receiver data is logged and skipped, and the loop
						// goes on to the next row.
						if ( !CheckRcvrInfoYn(nRow, out sEtcMsg) )
						{
							SetErrDataTable(nRow, sEtcMsg);
							continue;
						}


						if ( nRow["INVC_NO"].ToString() == "" )
						{
							// An invoice number is requested only for rows without one, so rows
							// that already have a number are sent again with that number.
							sInvoiceno = ModCjDelivery.GetReqInvcNo(m_dtTable_CjKey.Rows[0]["custid"].ToString());
							if ( sInvoiceno != "" )
							{
								nRow["INVC_NO"] = sInvoiceno;
								nRow.AcceptChanges();
							}
						}

						if ( nRow["INVC_NO"].ToString() == "" )
						{
							// Stopping here leaves earlier rows already sent and saved, but skips
							// the error dialog and the automatic print.
							System.Windows.MessageBox.Show("CJ택배사로 부터 송장번호를 부여받지 못하였습니다\n\n확인 후 다시 시도하여 주십시오.", "확인");
							kProgDlg.Close();
							return;
						}

						// The current state of the invoice number decides the action: 0 sends the
						// booking, 1 is logged as already sent, and any other value as cancelled.
						nRow["state"] = ModCjDelivery.GetInvoiceState(nRow["INVC_NO"].ToString());
						nRow.AcceptChanges();

						sEtcMsg = string.Empty;
						if ( int.Parse(nRow["state"].ToString()) == 0 ) 
						{
							if ( ModCjDelivery.TransRegBook(m_dtTable_CjKey.Rows[0]["custid"].ToString(), nRow, out sEtcMsg, false) )
							{
								// Every successful number is appended with no duplicate check,
								// building the list that CjInvoicePrint(true) prints below.
								if ( m_sPrintinvoice == "" )
								{
									m_sPrintinvoice = "'" + nRow["INVC_NO"].ToString() + "'";
								}
								else
								{
									m_sPrintinvoice = m_sPrintinvoice + ", '" + nRow["INVC_NO"].ToString() + "'";
								}

								nRow["state"] = 1;
								nRow.AcceptChanges();

								Edi_Cj_After(nRow);
							
								iSuccessCnt++;
							}
							else
							{
								SetErrDataTable(nRow, sEtcMsg);
							}
						}
						else
						{
							if ( int.Parse(nRow["state"].ToString()) == 1 )
							{
								sEtcMsg = "해당송장번호 : [" + nRow["INVC_NO"].ToString() + "]는 이미 EDI전송완료된 상태입니다.";
							}
							else
							{
								sEtcMsg = "해당송장번호 : [" + nRow["INVC_NO"].ToString() + "]는 이미 EDI전송취소가 된 상태입니다.";
							}
							SetErrDataTable(nRow, sEtcMsg);
						}
					}

					kProgDlg.Close();

					// When all rows succeed, a short float message is shown. Otherwise the error
					// dialog opens with the same summary; for example, 5 rows with 3 successes
					// gives "5건 중 3건 성공".
					if ( iTotalCnt == iSuccessCnt )
					{
						FloatMsg.Show("※ 처리대상 " + iTotalCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공", this, false, 1000);
						this.dataGrid1.Focus();
					}
					else
					{
						// 오류 내력 보여줌
						this.ShowErrDataTable("※ 처리대상 " + iTotalCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공");
					}

					// 성공하 것만 조회함
					if ( iSuccessCnt > 0 && m_bAutoInvoicePrint )
					{
						CjInvoicePrint(true);
					}
					else
					{
						return;
					}
				}
			}
			else
			{
				System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다.\n확인 후 다시 시도하여 주십시오.", "확인");
			}

		}

		/// <summary>
		/// Returns the first failing check's message through _sErrMsg. Unlike the sender check, the
		/// receiver needs all three phone parts to be non-empty.
		/// </summary>
		private bool CheckRcvrInfoYn(DataRow _nRow, out string _sErrMsg)
		{
			_sErrMsg = string.Empty;

			if ( _nRow["RCVR_NM"].ToString() == "" )
			{
				_sErrMsg = "수화인명은 필수입니다.";
				return false;
			}

			if ( _nRow["RCVR_TEL_NO1"].ToString() == "" || _nRow["RCVR_TEL_NO2"].ToString() == "" || _nRow["RCVR_TEL_NO3"].ToString() == "" )
			{
				_sErrMsg = "수화인 전화번호는 필수입니다. 전화번호여부 및 형식을 확인하시길 바랍니다.";
				return false;
			}
			
			if ( _nRow["RCVR_ZIP_NO"].ToString() == "" )
			{
				_sErrMsg = "수화인 우편번호는 필수입니다.";
				return false;
			}
					
			if ( _nRow["RCVR_ADDR"].ToString() == "" )
			{
				_sErrMsg = "수화인 기본주소는 필수입니다.";
				return false;
			}

			if ( _nRow["RCVR_DETAIL_ADDR"].ToString() == "" )
			{
				_sErrMsg = "수화인 상세주소는 필수입니다.";
				return false;
			}

			if ( _nRow["reqaddryn"].ToString() == "0" )
			{
				_sErrMsg = "수화인 주소가 잘못되었거나 해당 주소로 올바른 행정구역을 찾을수 없습니다.";
				return false;
			}

			return true;
		}

		/// <summary>
		/// Doubles single quotes and turns null into an empty string; for example, a'b becomes
		/// a''b. Used for the string literals in the queries below.
		/// </summary>
		private static string EscapeSql(string _sValue)
		{
			return _sValue == null ? string.Empty : _sValue.Replace("'", "''");
		}
		
		/// <summary>
		/// Saves one successfully sent row: it builds a cj_invoice record, inserts or updates it by
		/// invoice number, then writes the invoice details to the sale master row and to the
		/// matching grid row.
		/// </summary>
		private void Edi_Cj_After(DataRow _nRow)
		{
			string sQry;
			string sFilter;

			string userid;
			string nowdate;

			string sRcvrNM, sSndrTelNo, sSndrCellNo, sRcvrTelNo, sRcvrCellNo;

			int iFreightCd;
			int iBoxSizeCd;
			int iShipBaseType;

			// These defaults are used when the code columns are empty. Non-empty codes are parsed
			// as integers, so "02" stores 2, and a non-numeric value throws a FormatException.
			iFreightCd = 3; 		/* 신용 */
			iBoxSizeCd = 2; 		/* 소 */
			iShipBaseType = 0;		/* 기본 */

			if ( _nRow["FRT_DV_CD"].ToString() != "" )
			{
				iFreightCd = int.Parse(_nRow["FRT_DV_CD"].ToString());
			}
			if ( _nRow["BOX_TYPE_CD"].ToString() != "" )
			{
				iBoxSizeCd = int.Parse(_nRow["BOX_TYPE_CD"].ToString());
			}				

			// ship_base_type is read only when this addon flag is set; otherwise 0 is stored.
			if ( GVar.ConfigDB.AddonZalletra563Yn )
			{
				if ( _nRow["ship_base_type"].ToString() != "" )
				{
					iShipBaseType = int.Parse(_nRow["ship_base_type"].ToString());
				}
			}
			
			
			// The template is cleared first so that the new row is the only row, which Rows[0]
			// below depends on.
			m_dtTable_Cj_Base.Clear();
					
			DataRow dr = m_dtTable_Cj_Base.NewRow();
						
			dr["cust_id"] = _nRow["CUST_ID"].ToString();

			dr["invc_no"] = _nRow["INVC_NO"].ToString();

			dr["p_clsfcd"] = _nRow["p_clsfcd"].ToString();
			dr["p_subclsfcd"] = _nRow["p_subclsfcd"].ToString();
			dr["p_clsfaddr"] = _nRow["p_clsfaddr"].ToString();
			dr["p_clldlcbranshortnm"] = _nRow["p_clldlcbranshortnm"].ToString();
			dr["p_clldlvempnm"] = _nRow["p_clldlvempnm"].ToString();
			dr["p_clldlvempnicknm"] = _nRow["p_clldlvempnicknm"].ToString();
			dr["p_rspsdiv"] = _nRow["p_rspsdiv"].ToString();
			dr["p_p2pcd"] = _nRow["p_p2pcd"].ToString();

			dr["goodsNm"] = _nRow["GDS_NM"].ToString();

			// Expects at least eight characters; for example, 12345678 becomes "1234.56.78". A
			// shorter non-empty value throws an ArgumentOutOfRangeException.
			sQry = _nRow["RCPT_YMD"].ToString();
			if ( sQry != "" )
			{
				sQry = sQry.Substring(0, 4) + "." + sQry.Substring(4, 2) + "." + sQry.Substring(6, 2);
			}
			dr["takeDt"] = sQry;
			sQry = string.Empty;

			dr["goodscnt"] = _nRow["GDS_QTY"].ToString();
			dr["shipcharge"] = _nRow["FRT"].ToString();
			// Unrecognised freight codes fall back to the same label as "03".
			if ( _nRow["FRT_DV_CD"].ToString() == "01" ) 
			{
				dr["freightcode"] = "선불";
			} 
			else if ( _nRow["FRT_DV_CD"].ToString() == "02" ) 
			{
				dr["freightcode"] = "착불";
			} 
			else if ( _nRow["FRT_DV_CD"].ToString() == "03" ) 
			{
				dr["freightcode"] = "신용";
			} 
			else 
			{
				dr["freightcode"] = "신용";
			}

			// Unrecognised box codes fall back to the same label as "02".
			if ( _nRow["BOX_TYPE_CD"].ToString() == "01" ) 
			{
				dr["boxtypecd"] = "극소";
			}
			else if ( _nRow["BOX_TYPE_CD"].ToString() == "02" ) 
			{
				dr["boxtypecd"] = "소";
			}
			else if ( _nRow["BOX_TYPE_CD"].ToString() == "03" ) 
			{
				dr["boxtypecd"] = "중";
			}
			else if ( _nRow["BOX_TYPE_CD"].ToString() == "04" ) 
			{
				dr["boxtypecd"] = "대";
			}
			else if ( _nRow["BOX_TYPE_CD"].ToString() == "05" ) 
			{
				dr["boxtypecd"] = "특대";
			}
			else 
			{
				dr["boxtypecd"] = "소";
			}

			dr["boxqty"] = _nRow["BOX_QTY"].ToString();
			dr["remarks"] = _nRow["REMARK_1"].ToString();

			dr["sndCustNm"] = _nRow["SENDR_NM"].ToString();
			sSndrTelNo = _nRow["SENDR_TEL_NO1"].ToString() + "-" + _nRow["SENDR_TEL_NO2"].ToString() + "-" + _nRow["SENDR_TEL_NO3"].ToString();
			dr["sndTelNo"] = sSndrTelNo;
			sSndrCellNo = _nRow["SENDR_CELL_NO1"].ToString() + "-" + _nRow["SENDR_CELL_NO2"].ToString() + "-" + _nRow["SENDR_CELL_NO3"].ToString();
			dr["sndHandNo"] = sSndrCellNo;
			dr["sndZipCd"] = _nRow["SENDR_ZIP_NO"].ToString();
			dr["sndZipSeq"] = _nRow["SENDR_ZIP_NO"].ToString();
			dr["sndCustAddr1"] = _nRow["SENDR_ADDR"].ToString();
			dr["sndCustAddr2"] = _nRow["SENDR_DETAIL_ADDR"].ToString();

			sRcvrNM = _nRow["RCVR_NM"].ToString();
			// Masks the receiver name: it is cut to three characters and its last character is
			// replaced by '*'. So "ABCDE" becomes "AB*", "AB" becomes "A*" and "A" becomes "*".
			if ( sRcvrNM != "" )
			{
				if ( sRcvrNM.Length > 3 )
				{
					sRcvrNM = sRcvrNM.Substring(0, 3);
				}
				sRcvrNM = sRcvrNM.Substring(0, sRcvrNM.Length - 1) + "*";
			}
			dr["rcvCustNm"] = sRcvrNM;
			// The last phone part is masked in these columns; the full values are kept in the
			// _Real columns below.
			sRcvrTelNo = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-****";
			dr["rcvTelNo"] = sRcvrTelNo;
			sRcvrCellNo = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-****";
			dr["rcvHandNo"] = sRcvrCellNo;
			dr["rcvZipCd"] = _nRow["RCVR_ZIP_NO"].ToString();
			dr["rcvZipSeq"] = _nRow["RCVR_ZIP_NO"].ToString();
			dr["rcvCustAddr1"] = _nRow["RCVR_ADDR"].ToString();
			dr["rcvCustAddr2"] = _nRow["RCVR_DETAIL_ADDR"].ToString();

			dr["rcvCustNm_Real"] = _nRow["RCVR_NM"].ToString();
			dr["rcvTelNo_Real"] = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-" + _nRow["RCVR_TEL_NO3"].ToString();
			dr["rcvHandNo_Real"] = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-" + _nRow["RCVR_CELL_NO3"].ToString();

			dr["state"] = _nRow["state"].ToString();
			dr["custuseno"] = _nRow["CUST_USE_NO"].ToString();

			m_dtTable_Cj_Base.Rows.Add(dr);

			System.Data.DataRow iRow = m_dtTable_Cj_Base.Rows[0];

			CjInvoiceTable kCjTable = new CjInvoiceTable(GVar.Db);
			// Updates the record when the invoice number already exists in cj_invoice, and inserts
			// it otherwise.
			if ( GVar.Db.GetRowCount("cj_invoice", "invc_no = '" + EscapeSql(iRow["INVC_NO"].ToString()) + "'", false) == 0 )
			{
				kCjTable.InsertRow(iRow, true);
			}
			else
			{
				kCjTable.UpdateRow(iRow, true);
			}

			// 영업사원/송장출력일자 기록
			userid = GVar.LoginUser.UserID;
			nowdate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

			sFilter = string.Empty;
			sFilter = sFilter + "midx = " + _nRow["orderNo"].ToString();
			// The sale master is updated only when exactly one grid row has a midx equal to the
			// row's orderNo.
			DataRow[] iRows = m_dtTable.Select(sFilter);
			if ( iRows.Length == 1 )
			{
				sQry = "UPDATE zalletra_box_space_sale_m SET";
				sQry = sQry + " invoiceno_det_moto = '" + EscapeSql(_nRow["INVC_NO"].ToString()) + "'";
				sQry = sQry + " ,invoiceno_frt_dv_cd = " + iFreightCd.ToString();
				sQry = sQry + " ,invoiceno_box_type_cd = " + iBoxSizeCd.ToString();
				sQry = sQry + " ,ship_base_type = " + iShipBaseType.ToString();
				sQry = sQry + " ,invoiceprinter = '" + EscapeSql(userid) + "'";
				sQry = sQry + " ,invoiceprinter_date = '" + nowdate + "'";
				sQry = sQry + " ,consignee_name = '" + EscapeSql(_nRow["RCVR_NM"].ToString()) + "'";
				sQry = sQry + " ,consignee_zipcode = '" + EscapeSql(_nRow["RCVR_ZIP_NO"].ToString()) + "'";
				sQry = sQry + " ,consignee_addr_m = '" + EscapeSql(_nRow["RCVR_ADDR"].ToString()) + "'";
				sQry = sQry + " ,consignee_addr_d = '" + EscapeSql(_nRow["RCVR_DETAIL_ADDR"].ToString()) + "'";
				sQry = sQry + " ,consignee_telno = '" + EscapeSql(_nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-" + _nRow["RCVR_TEL_NO3"].ToString()) + "'";
				sQry = sQry + " ,consignee_hpno = '" + EscapeSql(_nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-" + _nRow["RCVR_CELL_NO3"].ToString()) + "'";
						
				sQry += " WHERE";
				sQry = sQry + " midx = " + iRows[0]["midx"].ToString();
						
				// The grid row is changed only if the database update hit a row. AcceptChanges
				// then keeps the grid row from showing as modified.
				if ( GVar.Db.ExecuteNonQuery(sQry) > 0 )
				{
					iRows[0]["invoiceno_det_moto"] = _nRow["INVC_NO"].ToString();
					iRows[0]["invoiceprinter"] = userid;
					iRows[0]["invoiceprinter_date"] = nowdate;
					iRows[0].AcceptChanges();

					ShopInvoiceSync(0, int.Parse(iRows[0]["midx"].ToString()), _nRow["INVC_NO"].ToString(), 0);
				}
			}

		}


	}
}
