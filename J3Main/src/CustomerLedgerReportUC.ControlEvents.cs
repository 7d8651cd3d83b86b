/*
 * Handles the user events of the customer ledger report, which buys or sells depending on
 * m_BizMode, and routes each one to a grid refresh, an editor window or a saved setting.
 * Double-clicking a row opens a slip or payment editor. Which editor opens depends on the row's
 * columns, the grouping combo, isChecked flags and the PC setting 매출전표등록방식. Finding a customer
 * fills the info panel and may start the query. The option dialog and the combo boxes write values
 * into m_cfgForm and the form's fields, and RefreshSheet reads those values back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;

namespace J3Main
{
	public partial class CustomerLedgerReportUC : MdiChildCommon
	{
		/// <summary>
		/// A row with an empty nidx and a non-empty dealdate is treated as a buy/sale line and
		/// opens a slip editor or sales list. Any other row is treated as a receipt/payment entry
		/// and is opened through its numeric nidx. Only left-button double-clicks are handled.
		/// </summary>
		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
				return;

			// The cast yields null when the focused row is not a DataRowView. The first branch
			// checks for null in its condition, and the second branch returns on null.
			DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

			//입력,출력창에서 사용
			string cCode = string.Empty;

			//상세내역에서 입력창 열기
			string PanelSaleName = string.Empty;
			// A setting of "0" (also the default when unset) picks the SaleSaveUC panel family,
			// and any other value picks SaleSaveUC2. The tag name is later used to find an already
			// open panel. If m_BizMode is neither BUY nor SALE, PanelSaleName stays empty.
			if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
			{
				if (m_BizMode == BizMode.BUY)
				{
					PanelSaleName = "SaleSaveUC_BUY";
					cCode = Properties.Resources.Str02247;
				}
				else if (m_BizMode == BizMode.SALE)
				{
					PanelSaleName = "SaleSaveUC_SALE";
					cCode = Properties.Resources.Str05528;
				}
			}
			else
			{
				if (m_BizMode == BizMode.BUY)
				{
					PanelSaleName = "SaleSaveUC2_BUY";
					cCode = Properties.Resources.Str02247;
				}
				else if (m_BizMode == BizMode.SALE)
				{
					PanelSaleName = "SaleSaveUC2_SALE";
					cCode = Properties.Resources.Str05528;
				}
			}
			if (rowView != null && rowView["nidx"].ToString() == string.Empty && rowView["dealdate"].ToString() != string.Empty) //매입, 매출
			{
				// Lines whose pname equals resource Str04009 never open an editor.
				if (rowView["pname"].ToString().Equals(Properties.Resources.Str04009))
					return;

				// In this grouping the row identifies its slip only by dealnum, so midx is looked
				// up by dealnum, restricted to the login user's office. Single quotes are doubled
				// so the value stays one SQL string literal.
				if (cmbGroupBy.SelectedIndex == 2 && isChecked[5] && GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0") //전표번호별
				{
					if (rowView["dealnum"].ToString() == "" || rowView["dealnum"].ToString() == null)
						return;

					string s = string.Empty;

					if (m_BizMode == BizMode.BUY)
						s = "SELECT midx FROM buy_m AS a WHERE a.dealnum = '" + rowView["dealnum"].ToString().Replace("'", "''") + "' AND a.ocode = " + GVar.LoginUser.OfficeCode;
					else
						s = "SELECT midx FROM sale_m AS a WHERE a.dealnum = '" + rowView["dealnum"].ToString().Replace("'", "''") + "' AND a.ocode = " + GVar.LoginUser.OfficeCode;

					string mIdx = GVar.Db.ExecuteScalar(s);

					// The transnum check runs after the midx lookup. Any row whose transnum is not
					// exactly "9999999" stops here without opening anything.
					if (rowView["transnum"].ToString() != "9999999")
						return;

					SaleSaveUC pmSaleSaveUC = null;
					// An open panel with the same tag is reused and reloaded with the new midx and
					// the row's seq. A new panel is created only when none is found.
					pmSaleSaveUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(PanelSaleName, true) as SaleSaveUC;
					if (pmSaleSaveUC == null)
					{
						pmSaleSaveUC = new SaleSaveUC(m_BizMode, GMod.ConvertToInt(mIdx));
						((MainWindow)Application.Current.MainWindow).MdiChildShow(pmSaleSaveUC);
					}
					else
					{
						pmSaleSaveUC.RefreshDataTable(GMod.ConvertToInt(mIdx), GMod.ConvertToInt(rowView["seq"].ToString()));
					}
				}
				else //일자별, 상품명별, 단가별 또는 전표번호별의 경우 해당 거래처 중 똑같은 거래처 및 날짜조건 을 넘겨줌
				{
					// A row in any grouping above 0 does not map to a single slip. Instead, a list
					// or entry screen opens, filtered by the row's customer code and deal period.
					if (cmbGroupBy.SelectedIndex > 0)
					{
						if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
						{
							SaleManageUC.Params param = new SaleManageUC.Params();

							// With AddonSoltelio, only the first seven characters of dealdate are
							// passed as the year-month. A value of seven or fewer characters
							// passes unchanged, and a ten-character value is cut to its first
							// seven.
							if (GVar.ConfigDB.AddonSoltelio)
							{
								string sDealDate = string.Empty;
								sDealDate = rowView["dealdate"].ToString();
								if (rowView["dealdate"].ToString().Length > 7)
									sDealDate = sDealDate.Substring(0, 7);
								param.DealYearMonth = sDealDate;
							}
							else
								param.DealYearMonth = rowView["dealdate"].ToString();

							// int.Parse throws if the row's code is empty or not numeric.
							param.CustomerCode = int.Parse(rowView["code"].ToString());
							// The user's finder preference decides whether the filter shows
							// comp_name or comp_alias. bool.Parse throws if the stored text is not
							// "True" or "False".
							if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow").GetValue("거래처검색_상호명보기", false.ToString())))
								param.CustomerName = rowView["comp_name"].ToString();
							else
								param.CustomerName = rowView["comp_alias"].ToString();

							MdiChildCommon form = new SaleManageUC(m_BizMode, param);
							if (form != null)
							{
								var main = (MainWindow)Application.Current.MainWindow;
								main.MdiChildClose(form);
								main.MdiChildShow(form, false, true);
							}
						}
						else
						{
							SaleSaveUC2.Params param = new SaleSaveUC2.Params();

							if (GVar.ConfigDB.AddonSoltelio)
							{
								string sDealDate = string.Empty;
								sDealDate = rowView["dealdate"].ToString();
								if (rowView["dealdate"].ToString().Length > 7)
									sDealDate = sDealDate.Substring(0, 7);
								param.DealYearMonth = sDealDate;
							}
							else
								param.DealYearMonth = rowView["dealdate"].ToString();

							param.CustomerCode = int.Parse(rowView["code"].ToString());
							if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow").GetValue("거래처검색_상호명보기", false.ToString())))
								param.CustomerName = rowView["comp_name"].ToString();
							else
								param.CustomerName = rowView["comp_alias"].ToString();

							MdiChildCommon form = new SaleSaveUC2(m_BizMode, param);
							if (form != null)
							{
								var main = (MainWindow)Application.Current.MainWindow;
								main.MdiChildClose(form);
								main.MdiChildShow(form, false, true);
							}
						}
					}
					else
					{
						// In grouping 0 each row carries its own midx and seq, so no lookup query
						// is needed. Rows without midx or with another transnum are skipped.
						if (rowView["midx"].ToString() == "" || rowView["midx"].ToString() == null)
							return;

						if (rowView["transnum"].ToString() != "9999999")
							return;

						if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
						{
							SaleSaveUC pmSaleSaveUC = null;
							pmSaleSaveUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(PanelSaleName, true) as SaleSaveUC;
							if (pmSaleSaveUC == null)
							{
								pmSaleSaveUC = new SaleSaveUC(m_BizMode, GMod.ConvertToInt(rowView["midx"].ToString()), GMod.ConvertToInt(rowView["seq"].ToString()));
								((MainWindow)Application.Current.MainWindow).MdiChildShow(pmSaleSaveUC);
							}
							else
							{
								pmSaleSaveUC.RefreshDataTable(GMod.ConvertToInt(rowView["midx"].ToString()), GMod.ConvertToInt(rowView["seq"].ToString()));
							}
						}
						else
						{
							SaleSaveUC2 pmSaleSaveUC = null;
							pmSaleSaveUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(PanelSaleName, true) as SaleSaveUC2;
							if (pmSaleSaveUC == null)
							{
								pmSaleSaveUC = new SaleSaveUC2(m_BizMode, GMod.ConvertToInt(rowView["midx"].ToString()), GMod.ConvertToInt(rowView["seq"].ToString()));
								((MainWindow)Application.Current.MainWindow).MdiChildShow(pmSaleSaveUC);
							}
							else
							{
								// SaleSaveUC2.RefreshDataTable takes an extra third argument,
								// passed here as -1.
								pmSaleSaveUC.RefreshDataTable(GMod.ConvertToInt(rowView["midx"].ToString()), GMod.ConvertToInt(rowView["seq"].ToString()), -1);
							}
						}
					}
				}
			}
			else //미수금세부, 전잔이월, 매출계, 입금계, 잔액
			{
				// Subtotal and carry-over rows normally have no nidx and stop at these guards.
				// Only a numeric nidx reaches the query.
				if (rowView == null)
					return;

				string nIdx = rowView["nidx"].ToString();

				if (nIdx == null || nIdx == string.Empty)
					return;

				// The parsed long, not the raw text, is what gets concatenated into the next
				// query.
				long nIdxValue;
				if (!long.TryParse(nIdx, out nIdxValue))
					return;

				if (rowView["transnum"].ToString() != "9999999")
					return;

				string s = string.Empty;
				// dealtype, dealdate and ccode come from the table named by m_TableName2. dealtype
				// "4" routes to the offset-slip window, and every other value routes to the
				// receipt/payment window.
				var row = GVar.Db.GetDataRow("SELECT dealdate, dealtype, ccode FROM " + m_TableName2 + " WHERE nidx = " + nIdxValue);
				if (row["dealtype"].ToString() == "4") //상계창으로
				{
					var ss = new RecvPaySlipSaveWindow(SaveMode.EDIT) { Owner = Owner };
					if (m_BizMode == BizMode.BUY)
					{
						s = "";
						// In BUY mode the nidx is replaced by the receive row with the same date,
						// customer and dealtype 4. Because of the {0:yyyy-MM-dd} format, the date
						// is compared as year-month-day text.
						s += "SELECT nidx FROM receive WHERE " + string.Format("dealdate = '{0:yyyy-MM-dd}' AND ccode = {1} AND dealtype =4", row["dealdate"], row["ccode"]);
						nIdx = GVar.Db.ExecuteScalar(s);
					}

					// When the lookup yields an empty string, the handler exits without showing
					// the window.
					if (nIdx == "")
						return;
					ss.Nidx = nIdx;

					// Cancelling any modal editor returns before RefreshSheet, so the grid reloads
					// only after a confirmed edit.
					if (ss.ShowDialog() != true)
						return;
				}
				else if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
				{
					// When the modeless option is on, any open modeless window is closed and
					// looked up again. If it is still found after Close, no second window is
					// opened. Show returns at once, so the refresh below runs before the user
					// saves anything.
					Window fm1 = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
					if (fm1 != null)
					{
						fm1.Close();
						fm1 = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
					}

					if (fm1 != null)
						return;
					new CallaVel.RecvPaySaveWindow_modeless(SaveMode.EDIT, m_BizMode) { Owner = Owner, Nidx = nIdx }.Show();
				}
				else
				{
					if (new RecvPaySaveWindow(SaveMode.EDIT, m_BizMode) { Owner = Owner, Nidx = nIdx }.ShowDialog() != true)
						return;
				}

				RefreshSheet(dataGrid1, false);
			}
			
		}

		/// <summary>
		/// With AddonProjectManage, the project finder is cleared and rebound to the chosen
		/// customer code even when the find failed. On success the query button is clicked
		/// automatically, unless the manual-query setting is true.
		/// </summary>
		private void fbCustomersBuy_AfterFind(object sender, bool succ)
	    {
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomersBuy.GetCodeToInt();
                fbProject.Parms = m_parm;
            }

			if (!succ) return;

            if(!bool.Parse(m_cfgForm.GetValue("매입_매출처원장_수동조회", false.ToString())))
                ControlsUtil.PerformClick(btnQuery);
	    }

	    /// <summary>
	    /// Clears the customer info panel and m_sSelCCode. It refills them from the customers table
	    /// only when exactly one numeric code is selected and there is no multi-select result.
	    /// </summary>
	    private void SetStatusBar()
		{
			txtCompName.Text = "";
			txtTelFax.Text = "";
			txtCeoName.Text = "";
			txtAddress.Text = "";
			txtCompSn.Text = "";
            m_sSelCCode = "";

			if (fbCustomersBuy.Code == String.Empty)
				return;

            if (fbCustomersBuy.ResultMutiCode != null && fbCustomersBuy.ResultMutiCode != "")
                return;

			long customerCode;
			if (!long.TryParse(fbCustomersBuy.Code, out customerCode))
				return;

			String s = String.Empty;
			// CONCAT joins zipcode, addr_m and addr_d with single spaces into one address column.
			s = "SELECT code, comp_name, telno, hpno, faxno, ceo_name, CONCAT(zipcode , ' ', addr_m , ' ', addr_d) AS address, comp_sn FROM customers WHERE code = " + customerCode;

			DataRow row = GVar.Db.GetDataRow(s);
			if (row != null)
			{
				txtCompName.Text = row["comp_name"].ToString();
				
				string tel = "T: ";
				string hp = "H: ";
				string fax = "F: ";

				tel += row["telno"].ToString();
				hp += row["hpno"].ToString();
				fax += row["faxno"].ToString();

				// The text is always in the form "T: <telno>, H: <hpno>, F: <faxno>". A prefix
				// stays even when its number is empty.
				txtTelFax.Text = tel + ", " + hp + ", " + fax;
				txtCeoName.Text = row["ceo_name"].ToString();
				txtAddress.Text = row["address"].ToString();
			    // m_sSelCCode records which customer the panel is showing.
			    // dataGrid1_CurrentItemChanged compares against it to skip redundant refills.
			    m_sSelCCode = row["code"].ToString();
				txtCompSn.Text = row["comp_sn"].ToString();
			}
		}

		/// <summary>
		/// The dialog's return value is ignored. Every field below is reloaded from the dialog and
		/// from m_cfgForm after it closes, so values stored there apply to the next RefreshSheet.
		/// </summary>
		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			CustomerLedgerOptionWindow fm = new CustomerLedgerOptionWindow(dataGrid1, m_cfgForm, m_BizMode, GMod.ConvertToInt(fbCustomersBuy.Code));
			fm.Owner = Window.GetWindow(this);
			fm.ShowDialog();

			isChecked = fm.GetCheckValue();

			m_PrintTitle = fm.GetPrintTitle();		

			m_iBankBookType = fm.GetBankBookType();

			m_sBankBookText = fm.GetBankBookText();

		    m_sPrintTelNum = m_cfgForm.GetValue("매입_매출처원장_인쇄전화번호", "");

            // Each bool.Parse throws if the stored setting is anything other than "True" or
            // "False" (any case).
            m_bNotPrintTel = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_연락처인쇄안함", "False"));

            m_bIncludeZero = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_잔액0포함", "True"));

            m_bShaerView = bool.Parse(m_cfgForm.GetValue("chkShareView", false.ToString()));

            m_bEmailNewReportYn = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_이메일신양식", "False"));

            m_bNotPrintOffice = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_사업장인쇄안함", "False"));

            #region 2차 정렬기준

            // The second sort combo and its image and label are visible only when the second-sort
            // option is on and the primary order index is not 2. cmbOrderBY_SelectionChanged
            // repeats this check, except that it leaves visibility alone when the option is off.
            if(bool.Parse(m_cfgForm.GetValue("매입_매출처원장_2차정렬조건추가", "False")))
            {
                if(cmbOrderBY.SelectedIndex == 2)
                {
                    cmbOrderBY2.Visibility = Visibility.Hidden;
                    lmgOrderBY2.Visibility = Visibility.Hidden;
                    lblOrderBY2.Visibility = Visibility.Hidden;
                }
                else
                {
                    cmbOrderBY2.Visibility = Visibility.Visible;
                    lmgOrderBY2.Visibility = Visibility.Visible;
                    lblOrderBY2.Visibility = Visibility.Visible;
                }
                
            }
            else
            {
                cmbOrderBY2.Visibility = Visibility.Hidden;
                lmgOrderBY2.Visibility = Visibility.Hidden;
                lblOrderBY2.Visibility = Visibility.Hidden;
            }

            #endregion

            //잔액이0원이면 연회색처리
            if (isChecked[20])
                dataGrid1.View.FormatConditions.Add(mFormatCond);
            else
                dataGrid1.View.FormatConditions.Remove(mFormatCond);

            //잔액이 있는경우만 나타냄
            isChecked[21] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_잔액있는경우나타남", "False"));

            //일집계 상품명에 등록일시 표기
            isChecked[22] = bool.Parse(m_cfgForm.GetValue("매입_매출원장_일집계상품명등록일시표기", "False"));

		    m_bIsPriceShowAvg = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_단가평균표시", "False"));

			m_bIsPrintDepositInfoLineBreak = bool.Parse(m_cfgForm.GetValue("매입_매출처원장_인쇄시_입금정보_줄바꿈", bool.FalseString));
			m_bTotalBalanceView = bool.Parse(m_cfgForm.GetValue("매출처원장_총합계이월잔액생략", bool.FalseString));

            dataGrid1.Focus();
		}

		/// <summary>
		/// The color_display column shows a Color built from the int in the color column.
		/// BitConverter uses machine byte order, so on little-endian hardware the lowest byte
		/// becomes alpha. For example, 0x11223344 gives bytes 44,33,22,11, so A=0x44, R=0x33,
		/// G=0x22 and B=0x11.
		/// </summary>
		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			// Rows with a null or empty color return early and leave the unbound cell without a
			// value.
			if (e.GetListSourceFieldValue("color") == null || e.GetListSourceFieldValue("color").ToString() == String.Empty)
				return;

			if (e.Column.FieldName == "color_display")
			{
				if (e.IsGetData)
				{
					// int.Parse throws if the stored color is not an integer.
					byte[] b = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color").ToString()));
					System.Windows.Media.Color c = new System.Windows.Media.Color();
					c.A = b[0];
					c.R = b[1];
					c.G = b[2];
					c.B = b[3];
					e.Value = c;
				}
				else
					dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color", e.Value);
			}
		}

		private void btnStockEditList_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon pmStockDailyEditListReportUC = new StockDailyEditListReportUC();
			((MainWindow)Application.Current.MainWindow).MdiChildShow(pmStockDailyEditListReportUC);
		}

		/// <summary>
		/// If the user lacks view/use authority for this control type and biz mode, the form closes
		/// before any data is loaded. m_bRefresh makes the first render load the grid once, and the
		/// flag is then cleared.
		/// </summary>
		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), AuthorityType.VIEW_OR_USE))
			{
				this.Close();
				return;
			}
			if (m_bRefresh)
			{
				RefreshSheet(dataGrid1, false);
				m_bRefresh = false;
			}
			dtpDate.Focus();
		}

		private void fbEmployees_AfterFind(object sender, bool succ)
		{
		}

		private void cmbGroupBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An empty RemovedItems means the selection was set initially rather than changed by
			// the user, so nothing is saved or refreshed.
			if (e.RemovedItems.Count == 0)
				return;

			if (cmbGroupBy.SelectedIndex == 0)
			{
				// dealdate_recv is shown in grouping 0 only when isChecked[5] is set. Otherwise,
				// in grouping 0, its visibility is left as it was.
				if (isChecked[5])
					dataGrid1.SetColumnHidden("dealdate_recv", false);
			}
			else
			{
				dataGrid1.SetColumnHidden("dealdate_recv", true);
			}

            m_cfgForm.SetValue("매출처원장_집계구분", cmbGroupBy.SelectedIndex.ToString());

            // i_pCmbGroupby holds the previous grouping index and is only updated after these
            // snapshots. A snapshot is taken only when leaving grouping 0 or 1, because other
            // groupings force these columns hidden and would overwrite the saved state. For
            // example, leaving 0 for 2 with packqty visible at index 5 stores true/5, and
            // returning from 2 skips the snapshot and restores index 5.
            if (i_pCmbGroupby == 0 || i_pCmbGroupby == 1) //처음 실행될때와 제일처음에 선택한것이 일자별일때, 상품명별일때만 해당
            {
                b_colVisible[0] = col_packqty.Visible;
                b_colVisible[1] = col_bowlpackqty.Visible;
                i_colSeq[0] = col_packqty.VisibleIndex;
                i_colSeq[1] = col_bowlpackqty.VisibleIndex;

                b_colVisible[4] = col_loadplace.Visible;
                i_colSeq[4] = col_loadplace.VisibleIndex;
            }

            switch (cmbGroupBy.SelectedIndex)
            {
                case 1:
                case 0:
					if (b_colVisible[0])
					{
						// A restored packqty column still stays hidden when GVar.IsBoxUse is
						// false, and bowlpackqty does the same with GVar.IsBowlUse.
						dataGrid1.SetColumnHidden("packqty", !GVar.IsBoxUse);
                        col_packqty.VisibleIndex = i_colSeq[0];
					}
                    else
					{
						dataGrid1.SetColumnHidden("packqty", true);
						dataGrid1.Columns.GetColumnByFieldName("packqty").ShowInColumnChooser = true; 
					}

					if (b_colVisible[1])
					{
						dataGrid1.SetColumnHidden("bowlpackqty", !GVar.IsBowlUse);
                        col_bowlpackqty.VisibleIndex = i_colSeq[1];
					}
                    else
					{
						dataGrid1.SetColumnHidden("bowlpackqty", true);
						dataGrid1.Columns.GetColumnByFieldName("bowlpackqty").ShowInColumnChooser = true;
					}
                    #region 하차지
                    if(b_colVisible[4])
                    {
                        dataGrid1.SetColumnHidden("loadplace", false);
                        col_loadplace.VisibleIndex = i_colSeq[4];
                    }
                    else
                    {
                        dataGrid1.SetColumnHidden("loadplace", true);
						dataGrid1.Columns.GetColumnByFieldName("loadplace").ShowInColumnChooser = true;
                    }
                    #endregion
                    break;
                default:
                    dataGrid1.SetColumnHidden("packqty", true);
                    dataGrid1.SetColumnHidden("bowlpackqty", true);
                    dataGrid1.SetColumnHidden("loadplace", true);
                    
					// In the default case only loadplace is removed from the column chooser.
					// packqty and bowlpackqty keep their chooser setting.
					dataGrid1.Columns.GetColumnByFieldName("loadplace").ShowInColumnChooser = false;

					break;
            }

		    // tax_type_name and expriation_date are hidden in every grouping except 0, so their
		    // visibility and order are captured only when the previous grouping was 0.
		    if (i_pCmbGroupby == 0)
		    {
		        b_colVisible[2] = col_tax_type_name.Visible;
		        i_colSeq[2] = col_tax_type_name.VisibleIndex;
		    }

			if (cmbGroupBy.SelectedIndex == 0)
			{
			    dataGrid1.SetColumnHidden("tax_type_name", !b_colVisible[2]);
                dataGrid1.Columns["tax_type_name"].VisibleIndex = i_colSeq[2];
				dataGrid1.Columns.GetColumnByFieldName("tax_type_name").ShowInColumnChooser = true;
			}
			else
			{
				dataGrid1.SetColumnHidden("tax_type_name", true);
				dataGrid1.Columns.GetColumnByFieldName("tax_type_name").ShowInColumnChooser = false;
			}

			if (GVar.ConfigDB.AddonExpriation)
			{
			    if (i_pCmbGroupby == 0)
			    {
			        b_colVisible[3] = col_expriation_date.Visible;
                    i_colSeq[3] = col_expriation_date.VisibleIndex;
			    }
			    
				if (cmbGroupBy.SelectedIndex != 0)
				{
					dataGrid1.SetColumnHidden("expriation_date", true);
					dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false;
				}
				else
				{
					dataGrid1.SetColumnHidden("expriation_date", !b_colVisible[3]);
					dataGrid1.Columns["expriation_date"].VisibleIndex = i_colSeq[3];
					dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = true;
				}
			}
			else
			{
				dataGrid1.SetColumnHidden("expriation_date", true);
				dataGrid1.Columns.GetColumnByFieldName("expriation_date").ShowInColumnChooser = false;
			}

		    // This line must run after all the snapshot checks above, because they compare against
		    // the previous index.
		    i_pCmbGroupby = cmbGroupBy.SelectedIndex;

			// officename is offered only when m_bUniqueYn is set and the grouping is 0. In every
			// other case it is hidden.
			if (m_bUniqueYn && cmbGroupBy.SelectedIndex == 0)
            {
                dataGrid1.SetColumnHidden("officename", false);
				dataGrid1.Columns.GetColumnByFieldName("officename").ShowInColumnChooser = true;
            }
            else
                dataGrid1.SetColumnHidden("officename", true);

			RefreshSheet(dataGrid1, false);
		}

		private void cmbOrderBY_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;

            // The new order index is saved to m_cfgForm before the grid refreshes with it.
            m_cfgForm.SetValue("매출처원장_정렬구분", cmbOrderBY.SelectedIndex.ToString());

            #region 2차 정렬기준

            if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_2차정렬조건추가", "False")))
            {
                if (cmbOrderBY.SelectedIndex == 2)
                {
                    cmbOrderBY2.Visibility = Visibility.Hidden;
                    lmgOrderBY2.Visibility = Visibility.Hidden;
                    lblOrderBY2.Visibility = Visibility.Hidden;
                }
                else
                {
                    cmbOrderBY2.Visibility = Visibility.Visible;
                    lmgOrderBY2.Visibility = Visibility.Visible;
                    lblOrderBY2.Visibility = Visibility.Visible;
                }

            }

            #endregion

			RefreshSheet(dataGrid1, false);
		}
        private void cmbOrderBY2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The secondary order index is saved under its own key, and then the grid is
            // refreshed.
            m_cfgForm.SetValue("매출처원장_정렬구분2", cmbOrderBY2.SelectedIndex.ToString());

            RefreshSheet(dataGrid1, false);
        }

		/// <summary>
		/// The info panel is filled from the focused row's own columns, with no database query. It
		/// is skipped when the table is empty, when there is no new item, or when the row's code
		/// matches the customer already shown.
		/// </summary>
		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			if (m_dtTable == null || m_dtTable.Rows.Count < 1)
				return;
            
            if (e.NewItem == null)
                return;

            if(m_sSelCCode.Equals(dataGrid1.GetCellValue(dataview.FocusedRowHandle, "code").ToString()))
                return;
            m_sSelCCode = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "code").ToString();

			txtCompName.Text = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "comp_name").ToString();

			string tel = "T: ";
			string hp = "H: ";
			string fax = "F: ";

			tel += dataGrid1.GetCellValue(dataview.FocusedRowHandle, "telno").ToString();
			hp += dataGrid1.GetCellValue(dataview.FocusedRowHandle, "hpno").ToString();
			fax += dataGrid1.GetCellValue(dataview.FocusedRowHandle, "faxno").ToString();

			txtTelFax.Text = tel + ", " + hp + ", " + fax;
			txtCeoName.Text = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "ceo_name").ToString();
			txtAddress.Text = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "address").ToString();
			txtCompSn.Text = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "comp_sn").ToString();
		}

		private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
			// Choosing index 2 shows a yes/no message unless the message is already suppressed.
			// Yes stores suppression both in m_cfgForm and in the session flag.
			if (cmbType.SelectedIndex == 2 && !m_isMessageBoxHidden
				&& MsgBox.ShowYesNo(Properties.Resources.Str05594 + "\n\n" + Properties.Resources.Str05574) == MessageBoxResult.Yes)
			{
				m_cfgForm.SetValue("매입_매출처원장_계산서작성일메세지생략", true.ToString());
				m_isMessageBoxHidden = true;
			}
			// Only indexes above 0 are saved, so choosing index 0 leaves the previously saved type
			// in place.
			if(cmbType.SelectedIndex > 0)
				m_cfgForm.SetValue("매출처원장_조회구분", cmbType.SelectedIndex.ToString());
		}
	}
}
