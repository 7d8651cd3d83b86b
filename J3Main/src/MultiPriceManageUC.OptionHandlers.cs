/*
 * Handles the option controls of the multi-price management screen. Most handlers save the
 * control's state into m_cfgForm under the control's name. They then either rerun the query by
 * raising Click on btnQuery, or change the visibility, editor items or editability of dataGrid1's
 * numbered columns (priceN, percentN, price_calN, price_typeN). The number of those columns is the
 * text of cmbMultiNumber's selection, whose items MultiNumber_Setting and btnMultiNumber_Click
 * rebuild as "0" up to Grid_Detail_Count. Two bulk actions write data: CopyNo1ToSalePrice copies
 * each product's first computed price into its sale price, and btnPriceSame_Click copies office
 * 1's multi_price rows into the login office.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using MjLib;

namespace J3Main
{
	/// <summary>
	/// MultiPriceManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class MultiPriceManageUC : MdiChildCommon
	{
		/// <summary>
		/// Passes 0 and true to GVar.Db.GetConnectUsersCount and returns its count unchanged.
		/// </summary>
		private int CheckDBConnectUserCount() => GVar.Db.GetConnectUsersCount(0, true);

		private void cmbDefMType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty when a selection is made from nothing, as while the combo is
			// first filled, so loading neither rewrites the saved setting nor requeries.
			if (e.RemovedItems.Count == 0 || cmbDefMType.Items.Count == 0)
				return;

			// The index is stored as text. RaiseEvent runs btnQuery's Click handlers before
			// returning, so the grid is reloaded with the new option.
			m_cfgForm.SetValue("cmbDefMType", cmbDefMType.SelectedIndex.ToString());

			// 재조회
			btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbPriceIs_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbPriceIs.Items.Count == 0)
				return;

			m_cfgForm.SetValue("cmbPriceIs", cmbPriceIs.SelectedIndex.ToString());

			// 재조회
			btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbMultiNumber_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbMultiNumber.Items.Count == 0)
				return;

			// Items are "0".."N", so the index equals the shown count; e.g. index 3 is "3".
			Grid_Detail_SelectIndex = cmbMultiNumber.SelectedIndex;

			// With exactly one price column, the sequence saved by btnMultiNumberSelect_Click
			// under "단가선택seq" is restored; any other count clears it to 0.
			if (cmbMultiNumber.SelectedValue.ToString() == "1")
				m_iMultiPriceSeq = int.Parse(m_cfgForm.GetValue("단가선택seq", "0"));
			else
				m_iMultiPriceSeq = 0;

			// The item text is stored, not the index; MultiNumber_Setting reads it back as an
			// index, which matches because item i has text i.
			m_cfgForm.SetValue("cmbMultiNumber", cmbMultiNumber.SelectedValue.ToString());

			// 재조회
			btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
		}

		private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || cmbProduct.Items.Count == 0)
				return;

			// With no product selected, the stored value (default "-1") is written back, so the
			// setting is kept rather than cleared.
			if (cmbProduct.SelectedValue != null)
				m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
			else
				m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));

			// 재조회
			btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
		}

		private void chkLock_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// IsChecked is a bool?, so the stored text is "True", "False" or empty for the
			// indeterminate state.
			m_cfgForm.SetValue("chkLock", chkLock.IsChecked.ToString());
		}

		private void chkMPctHide_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkMPctHide", chkMPctHide.IsChecked.ToString());

			// 여러단가 숨기기 일 때 존재 할 수 있으므로, 불가피하게 체크 합니다.
			if (dataGrid1.Columns.GetColumnByFieldName("percent1") == null)
				return;

			// N comes from the combo text; e.g. "3" toggles percent1 to percent3, and columns
			// above N keep their current visibility.
			int icnt = int.Parse(cmbMultiNumber.SelectedValue.ToString());

			for (int i = 1; i <= icnt; i++)
			{
				if (chkMPctHide.IsChecked == true)
				{
					dataGrid1.Columns.GetColumnByFieldName("percent" + i.ToString()).Visible = false;
				}
				else
				{
					dataGrid1.Columns.GetColumnByFieldName("percent" + i.ToString()).Visible = true;
				}
			}
		}

		private void chkMResultHide_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkMResultHide", chkMResultHide.IsChecked.ToString());

			// 여러단가 숨기기 일 때 존재 할 수 있으므로, 불가피하게 체크 합니다.
			if (dataGrid1.Columns.GetColumnByFieldName("price_cal1") == null)
				return;

			// Same pattern as chkMPctHide_Click, applied to price_cal1..N.
			int icnt = int.Parse(cmbMultiNumber.SelectedValue.ToString());

			for (int i = 1; i <= icnt; i++)
			{
				if (chkMResultHide.IsChecked == true)
				{
					dataGrid1.Columns.GetColumnByFieldName("price_cal" + i.ToString()).Visible = false;
				}
				else
				{
					dataGrid1.Columns.GetColumnByFieldName("price_cal" + i.ToString()).Visible = true;
				}
			}
		}

		private void chkMPriceHide_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkMPriceHide", chkMPriceHide.IsChecked.ToString());

			// 여러단가 숨기기 일 때 존재 할 수 있으므로, 불가피하게 체크 합니다.
			if (dataGrid1.Columns.GetColumnByFieldName("price1") == null)
				return;

			// Same pattern, applied to price1..N.
			int icnt = int.Parse(cmbMultiNumber.SelectedValue.ToString());

			for (int i = 1; i <= icnt; i++)
			{
				if (chkMPriceHide.IsChecked == true)
				{
					dataGrid1.Columns.GetColumnByFieldName("price" + i.ToString()).Visible = false;
				}
				else
				{
					dataGrid1.Columns.GetColumnByFieldName("price" + i.ToString()).Visible = true;
				}
			}
		}

		private void chkMTypeHide_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkMTypeHide", chkMTypeHide.IsChecked.ToString());

			// 여러단가 숨기기 일 때 존재 할 수 있으므로, 불가피하게 체크 합니다.
			if (dataGrid1.Columns.GetColumnByFieldName("price_type1") == null)
				return;

			// Same pattern, applied to price_type1..N.
			int icnt = int.Parse(cmbMultiNumber.SelectedValue.ToString());

			for (int i = 1; i <= icnt; i++)
			{
				if (chkMTypeHide.IsChecked == true)
				{
					dataGrid1.Columns.GetColumnByFieldName("price_type" + i.ToString()).Visible = false;
				}
				else
				{
					dataGrid1.Columns.GetColumnByFieldName("price_type" + i.ToString()).Visible = true;
				}
			}
		}
		/// <summary>
		/// Unlike the column-hiding handlers, this option changes the query itself, so the grid is
		/// reloaded.
		/// </summary>
		private void chkHidden_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkHidden", chkHidden.IsChecked.ToString());

			// 재조회
			btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
		}

		private void chkMTypeSimp_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkMTypeSimp", chkMTypeSimp.IsChecked.ToString());

			// 여러단가 숨기기 일 때 존재 할 수 있으므로, 불가피하게 체크 합니다.
			if (dataGrid1.Columns.GetColumnByFieldName("price_type1") == null)
				return;

			int icnt = int.Parse(cmbMultiNumber.SelectedValue.ToString());

			// Keys 0, 1 and 2 are the same in both lists, so only the text shown in the price_type
			// editors changes and stored cell values stay as they are.
			List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
			if (chkMTypeSimp.IsChecked == true)
			{
				list.Add(new KeyValuePair<int, string>(0, "="));
				list.Add(new KeyValuePair<int, string>(1, "+"));
				list.Add(new KeyValuePair<int, string>(2, "%"));
			}
			else
			{
				list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str01877));
				list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01883));
				list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str01882));
			}

			// All price_type1..N columns get the same list instance.
			for (int i = 1; i <= icnt; i++)
			{
				(dataGrid1.Columns.GetColumnByFieldName("price_type" + i.ToString()).EditSettings as DevExpress.Xpf.Editors.Settings.ComboBoxEditSettings).ItemsSource = list;
			}
		}

		private void chkTypeLock_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkTypeLock", chkTypeLock.IsChecked.ToString());

			// With no data loaded, only the setting is saved.
			if (m_dtTable == null)
				return;

			// 백그라운드 강제지정
			System.Windows.Style style = new System.Windows.Style(typeof(DevExpress.Xpf.Grid.CellContentPresenter));
			style.Setters.Add(new System.Windows.Setter(
			   Control.BackgroundProperty,
			   System.Windows.Media.Brushes.White));

			int cnt = m_dtTable.Rows.Count;
			int icnt = int.Parse(cmbMultiNumber.SelectedValue.ToString());
			if (chkTypeLock.IsChecked == true)
			{
				// 방식 연속 임력
				for (int h = 0; h < cnt; h++)
				{
					for (int i = 1; i <= icnt; i++)
					{
						// Locking gives the price_type columns the code column's cell style and
						// disables editing; unlocking gives them the packqty column's style and
						// enables editing again.
						dataGrid1.Columns["price_type" + i.ToString()].CellStyle = dataGrid1.Columns["code"].CellStyle;
						dataGrid1.Columns["price_type" + i.ToString()].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
					}
				}
			}
			else
			{
				// 방식 연속 임력
				for (int h = 0; h < cnt; h++)
				{
					for (int i = 1; i <= icnt; i++)
					{
						dataGrid1.Columns["price_type" + i.ToString()].CellStyle = dataGrid1.Columns["packqty"].CellStyle;
						dataGrid1.Columns["price_type" + i.ToString()].AllowEditing = DevExpress.Utils.DefaultBoolean.True;
					}
				}
			}
		}

		private void chkMSelectType_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Saved in the global ConfigDB as "1" or "0" rather than in this form's m_cfgForm, and
			// g_iMPriceSelection is set below to match.
			GVar.ConfigDB.SetValue("다중단가선택창", chkMSelectType.IsChecked == true ? "1" : "0");

			if (chkMSelectType.IsChecked == false)
			{
				GVar.ConfigDB.g_iMPriceSelection = 0;

				// 선택시 판매단가+거래처 체크 옵션 체크 해제
				this.chkMSelectTypePos.IsChecked = false;
				// Turning the option off also clears both dependent options, so they cannot stay
				// checked while collapsed.
				this.chkMSelectTypePos.Visibility = System.Windows.Visibility.Collapsed;
				this.chkMSelectTypePosBaseCust.IsChecked = false;
				this.chkMSelectTypePosBaseCust.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				// Turning it on only shows the dependent options and leaves their checked state
				// unchanged.
				GVar.ConfigDB.g_iMPriceSelection = 1;
				// 선택시 판매단가+거래처 체크 옵션 보이기
				this.chkMSelectTypePos.Visibility = System.Windows.Visibility.Visible;
				this.chkMSelectTypePosBaseCust.Visibility = System.Windows.Visibility.Visible;
			}
		}

		/// <summary>
		/// Runs whatever succ is, so a failed customer lookup also requeries.
		/// </summary>
		private void fbCustomer_AfterFind(object sender, bool succ)
		{
			// 재조회
			btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
		}

		private void btnMultiNumber_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			MultiPricePopUpWindow popUpWindow = new MultiPricePopUpWindow(MultiPricePopUpWindow.MultPriceType.SEARCH, false);
			// Items run from "0" to N, so Count minus 1 is the current maximum N, which is shown
			// in the popup.
			int icount = int.Parse(cmbMultiNumber.Items.Count.ToString()) - 1;

			popUpWindow.txtCnt.Text = icount.ToString();

			if (popUpWindow.ShowDialog() == true)
			{
				// The combo is rebuilt as "0".."count" with the highest entry selected; e.g. a
				// result of 12 gives 13 items and index 12.
				Grid_Detail_Count = popUpWindow.ResultBox_MultiNumber;
				cmbMultiNumber.Items.Clear();
				for (int i = 0; i <= Grid_Detail_Count; i++)
				{
					cmbMultiNumber.Items.Add(i.ToString());
				}

				cmbMultiNumber.SelectedIndex = Grid_Detail_Count;
				Grid_Detail_SelectIndex = Grid_Detail_Count;

				// Clearing the items leaves the combo with no selection, so
				// cmbMultiNumber_SelectionChanged returns early on the new selection; the seq
				// choice and requery are therefore done here.
				if (cmbMultiNumber.SelectedValue.ToString() == "1")
					m_iMultiPriceSeq = int.Parse(m_cfgForm.GetValue("단가선택seq", "0"));
				else
					m_iMultiPriceSeq = 0;

				// The wait cursor covers the requery, which runs before the next line.
				this.Cursor = System.Windows.Input.Cursors.Wait;
				// 재조회
				btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
				this.Cursor = System.Windows.Input.Cursors.Arrow;
			}
		}

		private void btnMutilName_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Opens the name window in sale mode whatever Biz_type is, and ignores its result.
			MultiPriceNameWindow nameWindow = new MultiPriceNameWindow(false, BizMode.SALE);
			nameWindow.ShowDialog();
		}

		private void MultiNumber_Setting()
		{
			int cnt = 0;

			string sSql = string.Empty;

			// Gets the highest seq stored for this office and biz type, or 0 when there are none.
			sSql = @" select ";
			sSql += " ifnull(max(seq),0) as cnt ";
			sSql += " from multi_price where";
			sSql += " ocode = " + GVar.LoginUser.OfficeCode.ToString();
			sSql += " and biztype = " + Biz_type.ToString();

			cnt = int.Parse(GVar.Db.GetDataTable(sSql, true).Rows[0]["cnt"].ToString());

			// Examples: cnt 0 gives items 0..10 with index 1; cnt 15 gives 0..15 with index 15;
			// cnt 4 gives 0..10 with index 4.
			if (cnt == 0)
			{
				Grid_Detail_Count = 10;
				Grid_Detail_SelectIndex = 1;
			}

			else if (cnt > 10)
			{
				Grid_Detail_Count = cnt;
				Grid_Detail_SelectIndex = cnt;
			}


			else
			{
				Grid_Detail_Count = 10;
				Grid_Detail_SelectIndex = cnt;
			}

			cmbMultiNumber.Items.Clear();
			for (int i = 0; i <= Grid_Detail_Count; i++)
			{
				cmbMultiNumber.Items.Add(i.ToString());
			}

			// The saved count is used only when it is below cnt; e.g. with cnt 5, a saved "3"
			// restores index 3, while a saved "7" falls back to index 5.
			if (cnt > int.Parse(m_cfgForm.GetValue("cmbMultiNumber", "0")))
			{
				cmbMultiNumber.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbMultiNumber", "0"));
			}

			else
			{
				cmbMultiNumber.SelectedIndex = Grid_Detail_SelectIndex;
			}

			// The list was just cleared and refilled, so the selection handler returns early here
			// as well, and the seq is set directly.
			if (cmbMultiNumber.SelectedValue.ToString() == "1")
				m_iMultiPriceSeq = int.Parse(m_cfgForm.GetValue("단가선택seq", "0"));
			else
				m_iMultiPriceSeq = 0;
		}

		/// <summary>
		/// 결과단가의 일치여부를 판매단가에 Update하는 Logic
		/// </summary>
		private void btnCopyNo1ToSalePrice_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// The checks run in order: input permission, biz type 1 only, rows loaded, and at
			// least one price column (index 0 means none). The final confirmation defaults to No.
			if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.INPUT, false, true, true) == false)
				return;

			// 방식 1
			if (Biz_type != 1)
			{
				MessageBox.Show(Properties.Resources.Str05274, Properties.Resources.Str01055);
				return;
			}

			if (m_dtTable.Rows.Count <= 0)
			{
				MessageBox.Show(Properties.Resources.Str05271, Properties.Resources.Str01055);
				return;
			}

			if (cmbMultiNumber.SelectedIndex == 0)
			{
				MessageBox.Show(Properties.Resources.Str05275, Properties.Resources.Str01055);
				return;
			}

			if (MessageBox.Show(Properties.Resources.Str05272, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
			{
				return;
			}
			this.Cursor = System.Windows.Input.Cursors.Wait;

			CopyNo1ToSalePrice();

			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		private void CopyNo1ToSalePrice()
		{
			// The loop stops at the first failed update; rows already written stay updated, and
			// icntUpdate counts only those.
			bool bUpdate = true;
			int icntUpdate = 0;


			int icnt = m_dtTable.Rows.Count;
			MjWpfForms.ProgressDialog progDlg = new MjWpfForms.ProgressDialog();
			progDlg.Show(Owner, Properties.Resources.Str05273, icnt);

			for (int i = 0; i < icnt; i++)
			{
				DataRow dr = m_dtTable.Rows[i];
				// A row qualifies when it has a first multi-price entry, its first price type is
				// not key 2 (shown as "%" in the short list), and its sale price text differs. The
				// nidx1 test comes first, so price_type1 is parsed only where an entry exists.
				// E.g. saleprice 1000 with price_cal1 1100 and type 0 is copied.
				if (dr["nidx1"].ToString() != "" &&
					int.Parse(dr["price_type1"].ToString()) != 2 &&
					dr["saleprice"].ToString() != dr["price_cal1"].ToString()
					)
				{
					dr["saleprice"] = dr["price_cal1"];

					// This marks the row unchanged in m_dtTable; the database write is done by
					// DbUpdate_Product_nRow.
					dr.AcceptChanges();

					bUpdate = DbUpdate_Product_nRow(dr);
					if (!bUpdate)
						break;

					icntUpdate++;
				}

				// The progress bar advances for every row examined, not only for updated rows.
				progDlg.Increase();
			}

			progDlg.Close();

			if (bUpdate == false)
			{
				MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}
			MjWpfForms.FloatMsg.Show(string.Format(Properties.Resources.Str05276, icntUpdate), Owner);
			// 재조회
			btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// 본사의 단가표를 지점단가표에 복사하는 로직
		/// </summary>
		private void btnPriceSame_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.INPUT, false, true, true) == false)
				return;

			if (dataGrid1.SelectedItems.Count == 0)
			{
				MessageBox.Show(Properties.Resources.Str11044);
				return;
			}

			// Office code 1's comp_name is shown in the confirmation as the source; the login
			// office is the target.
			string sSql = "select comp_name from offices where code = 1";
			string compname = GVar.Db.ExecuteScalar(sSql);

			if (MessageBox.Show(string.Format(Properties.Resources.Str05277, compname, GVar.LoginUser.OfficeName), Properties.Resources.Str01870, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
			{
				sSql = string.Empty;
				DataTable dtTemp = null;
				// Starting the list with -1 keeps the IN clause non-empty even when no selected
				// row has a numeric code.
				string pcodelist = "-1";

				foreach (var drv in dataGrid1.SelectedItems)
				{
					DataRow dr = ((DataRowView)drv).Row;

					// 혹시 null이나 0이 들어왔는지 체크합니다.
					long lcode;
					// Rows whose code is empty or not a number are left out of the list.
					if (dr["code"].ToString() != string.Empty && long.TryParse(dr["code"].ToString(), out lcode))
					{
						pcodelist = pcodelist + ", " + lcode.ToString();
					}
				}

				sSql = @" select * from multi_price where";
				sSql += " ocode = 1";
				sSql += " and biztype = " + Biz_type.ToString();
				sSql += " AND pcode IN (" + pcodelist + ")";

				dtTemp = GVar.Db.GetDataTable(sSql, true);

				if (dtTemp.Rows.Count == 0)
					return;

				MjWpfForms.ProgressDialog progDlg = new MjWpfForms.ProgressDialog();
				progDlg.Show(Owner, Properties.Resources.Str05283, dtTemp.Rows.Count);
				bool bCopyFail = false;

				for (int i = 0; i < dtTemp.Rows.Count; i++)
				{
					// Each source row is looked up in the login office by pcode and seq; a missing
					// row is inserted and an existing one is updated.
					DataRow dr = dtTemp.Rows[i];

					sSql = string.Empty;
					sSql = @" select * from multi_price where";
					sSql += " ocode = " + GVar.LoginUser.OfficeCode;
					sSql += " and biztype = " + Biz_type.ToString();
					sSql += " and pcode = " + dr["pcode"]?.ToString();
					sSql += " AND pcode IN (" + pcodelist + ")";
					sSql += " and seq = " + dr["seq"]?.ToString();

					DataTable dt1 = GVar.Db.GetDataTable(sSql, true);

					if (dt1.Rows.Count == 0)
					{
						// dr1 is the same row object as dr in dtTemp, so the source row itself
						// gets the login office code in its ocode, creator and updater fields.
						DataRow dr1 = dr;
						dr1["ocode"] = GVar.LoginUser.OfficeCode;
						dr1["data_creator"] = GVar.LoginUser.OfficeCode;
						dr1["data_updater"] = GVar.LoginUser.OfficeCode;
						dr1.AcceptChanges();
						if (!m_dbObject.InsertRow(dr1, true))
						{
							progDlg.Close();
							MessageBox.Show(Properties.Resources.Str05279, Properties.Resources.Str01055);
							bCopyFail = true;
							break;
						}
					}
					else
					{
						DataRow dr1 = dr;
						DataRow fr1 = dt1.Rows[0];
						// The row takes the login office record's nidx in place of office 1's
						// before the update.
						dr1["nidx"] = fr1["nidx"];
						dr1["ocode"] = GVar.LoginUser.OfficeCode;
						dr1["data_creator"] = GVar.LoginUser.OfficeCode;
						dr1["data_updater"] = GVar.LoginUser.OfficeCode;
						dr1.AcceptChanges();
						if (!m_dbObject.UpdateRow(dr1, true))
						{
							progDlg.Close();
							MessageBox.Show(Properties.Resources.Str05279, Properties.Resources.Str01055);
							bCopyFail = true;
							break;
						}
					}

					progDlg.Increase();

					System.Threading.Thread.Sleep(1);
				}

				// On failure the dialog was already closed and the message shown inside the loop,
				// so the method simply returns.
				if (bCopyFail)
					return;

				progDlg.Close();
				MessageBox.Show(Properties.Resources.Str05284, Properties.Resources.Str01055);

				// 재조회
				btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
			}
		}

		void LoadDataTable()
		{
			// 원본용 데이터 테이블 설정
			string sSql = GetSqlSelect_Multi_Price();
			// With the filter b.nidx = -1, the table gets the select's columns and holds only rows
			// whose nidx is -1.
			sSql += " where b.nidx = -1";

			if (m_dtTable_Save != null)
			{
				// The previous table is disposed before it is replaced.
				m_dtTable_Save.Dispose();
			}

			m_dtTable_Save = GVar.Db.GetDataTable(sSql, true);
		}

		private void expander1_Collapsed(object sender, System.Windows.RoutedEventArgs e)
		{
			// Both expander handlers store the current IsExpanded, so a single key tracks both
			// expand and collapse.
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		private void expander1_Expanded(object sender, System.Windows.RoutedEventArgs e)
		{
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
		{
			// SelectAll is queued through the Dispatcher, so it runs after the editor has finished
			// being shown.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				e.Editor.SelectAll();
			}));
		}

		private void btnMultiNumberSelect_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			MultiPriceNameWindow nameWindow = new MultiPriceNameWindow(true, (BizMode)Biz_type);
			if (nameWindow.ShowDialog() == true)
			{
				// The seq is saved before the index changes, because the SelectionChanged handler
				// reads "단가선택seq" when the count becomes 1. A result of 0 or less keeps the
				// current count.
				m_iMultiPriceSeq = nameWindow.m_iResult;
				m_cfgForm.SetValue("단가선택seq", m_iMultiPriceSeq.ToString());

				if (m_iMultiPriceSeq > 0)
					cmbMultiNumber.SelectedIndex = 1;

				this.Cursor = System.Windows.Input.Cursors.Wait;
				// 재조회
				btnQuery.RaiseEvent(new System.Windows.RoutedEventArgs(Button.ClickEvent));
				this.Cursor = System.Windows.Input.Cursors.Arrow;
			}
		}
	}
}
