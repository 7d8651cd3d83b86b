/*
 * Runs part of the sale/purchase order entry screen: the toolbar buttons, the collapsible product
 * detail panel, sort and product-name filtering, edit permission checks, and loading or starting a
 * master record. RefreshDataTable is the load path: it picks the master index, clears the screen,
 * sets MasterIndex, then calls LoadMaster, RefreshMaster and RefreshSheet in that order.
 * LoadMaster builds its query from MasterIndex and either keeps the fetched row or, for -1, lets
 * NewMaster fill a fresh row. Throughout, the detail table's last row serves as the grand total
 * row, so a count of one or less means no detail lines.
 */
using DevExpress.Data;
using DevExpress.Xpf.Editors;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.SerialAndDate;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace J3Main {
	public partial class SaleOrderSaveUC : MdiChildCommon {

		#region Init Forms

		/// <summary>
		///   고도몰/카페24 주문번호를 쉼표로 연결해 가져온다.
		/// </summary>
		/// <param name="iType">0 이면 고도몰, 그 외는 카페24</param>
		private string GetGodoXCafe24Num ( int iType )
		{
			string sql = string.Empty;
			DataTable dt = null;
			string orderNums = string.Empty;

			// Returns an empty string for an unsaved order (MasterIndex -1) or when no detail line
			// has a number. GROUP BY collapses repeats, so lines holding A, A and B yield "A,B".
			if ( MasterIndex != -1 )
			{
				string column = ( iType == 0 ) ? "godo5_orderno_mast" : "cafe24_orderno_mast";

				sql = "SELECT a." + column + " AS snum";
				sql += " FROM sale_ord_d AS a";
				sql += " WHERE";
				sql += " a.midx = " + MasterIndex;
				sql += " AND a." + column + " <> ''";
				sql += " GROUP BY a." + column;

				dt = GVar.Db.GetDataTable ( sql );

				if ( dt != null && dt.Rows.Count > 0 )
				{
					orderNums = string.Join ( ",", dt.AsEnumerable ( ).Select ( row => row [ "snum" ].ToString ( ) ) );
				}

				dt = null;
			}

			return orderNums;
		}

		/// <summary>
		///   엑셀로 내보내기 전에 수행할 핸들러
		/// </summary>
		/// <param name="table">엑셀로 내보내지는 원본 테이블; 이 테이블을 변경할 수 있음</param>
		private void UpdateDataGridIndex(DataTable table)
		{
			if (cmbSort.SelectedIndex != 0)
			{
				for (int i = 0; i < table.Rows.Count - 1; i++) {
					table.Rows[ i ][ 1 ] = "9999" + table.Rows[ i ][ 1 ]?.ToString();
				}
			}

			// Renumbers column 1 as 1, 2, 3 … and stops before the last row, the grand total. For
			// example, four rows give rows 0 to 2 the values 1 to 3, and row 3 is left alone.
			for (int i = 0; i < table.Rows.Count - 1; i++)
				table.Rows [ i ] [ 1 ] = ( i + 1 );
		}

		#endregion


		#region Button Click
		
		private void btnExcel_Click ( object sender, RoutedEventArgs e )
		{
			if ( m_bizMode == BizMode.SALE )
			{
				// The option is stored as a string and read with bool.Parse, defaulting to
				// "False". The text built here is handed to the grid as the merged last row of the
				// export. When the consignee name is blank, the customer's address is read from
				// the customers table. Otherwise the consignee fields typed on the form are used.
				// If both names are blank, an empty string is passed.
				if ( bool.Parse ( this.m_cfgForm.GetValue ( "수주등록_엑셀내보내기_배송정보추가", false.ToString ( ) ) ) )
				{
					StringBuilder sb = new StringBuilder ( );
			
					if ( string.IsNullOrEmpty ( fbCustomer2.Text ) )
					{
						if ( string.IsNullOrEmpty ( fbCustomer.Text ) == false )
						{
							string sql = "SELECT zipcode, addr_m, addr_d";
							sql += " FROM customers";
							sql += " WHERE code = " + fbCustomer.GetCodeToInt ( 0 );

							DataRow row = GVar.Db.GetDataRow ( sql );

							// PadRight(50) and PadRight(15) keep the second label on each line at
							// a fixed column when the text is shown in a fixed-width layout.
							sb.Append ( "[" + Properties.Resources.Str14083 + "] " + fbCustomer.Text.PadRight ( 50 ) );
							sb.AppendLine ( "[" + Properties.Resources.Str00120 + "] " + txtTotAmt.Content.ToString ( ) );

							sb.Append ( "[" + Properties.Resources.Str00481 + "] " + this.dtpOrdDate.DateTime.ToShortDateString ( ).PadRight ( 15 ) );
							sb.AppendLine ( "[" + Properties.Resources.Str00503 + "] " + dtpDlivDate.DateTime.ToShortDateString ( ) );

							sb.Append ( "[" + Properties.Resources.Str00238 + "] " + txtTelNo1.Text.PadRight ( 15 ) );
							sb.AppendLine ( "[" + Properties.Resources.Str00189 + "] " + txtFaxNo.Text );

							sb.AppendLine ( "[" + Properties.Resources.Str00770 + "] " + row [ "zipcode" ].ToString ( ) + " " + row [ "addr_m" ].ToString ( ) + " " + row [ "addr_d" ].ToString ( ) );
							sb.Append ( "[" + Properties.Resources.Str08331 + "] " + txtRemarks.Text );
						}
					}
					else
					{
						sb.Append ( "[" + Properties.Resources.Str14083 + "] " + fbCustomer2.Text.PadRight ( 50 ) );
						sb.AppendLine ( "[" + Properties.Resources.Str00120 + "] " + txtTotAmt.Content.ToString ( ) );

						sb.Append ( "[" + Properties.Resources.Str00481 + "] " + this.dtpOrdDate.DateTime.ToShortDateString ( ).PadRight ( 15 ) );
						sb.AppendLine ( "[" + Properties.Resources.Str00503 + "] " + dtpDlivDate.DateTime.ToShortDateString ( ) );

						sb.AppendLine ( "[" + Properties.Resources.Str00238 + "] " + txtConsigneeTelno.Text.PadRight ( 15 ) );

						sb.AppendLine ( "[" + Properties.Resources.Str00770 + "] " + txtConsigneeZipcode.Text + " " + txtConsigneeAddrM.Text + " " + txtConsigneeAddrD.Text );
						sb.Append ( "[" + Properties.Resources.Str08331 + "] " + txtTransportMsg.Text );
					}

					dataGrid1.SetExcelLastMergeRowDatas ( new string[] { sb.ToString ( ) } );
				}
			}
			
			// The grand total row exists only when the table has rows. It is re-added through
			// AddNewRow(-1) only if it was actually removed here.
			DataTable dt = dataGrid1.ItemsSource as DataTable;
			bool isDeleteGrandtotalRow = false;
			//합계행이 추가되면 엑셀에도 나오므로 삭제후 엑셀을 만들고 최후에 합계행을 추가한다.
			if (dt.Rows.Count > 0)
			{
				dt.Rows.RemoveAt ( dt.Rows.Count - 1 );
				isDeleteGrandtotalRow = true;
			}
			// 엑셀로 내보내기
			GMod.ExportToExcel ( dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false );

			if ( isDeleteGrandtotalRow )
				this.AddNewRow ( -1 ); //합계행추가
		}

		private void btnOption_Click ( object sender, RoutedEventArgs e )
		{
			SaleOrderSaveOptionWindow optionForm;
			// The find-window option is read before the dialog opens, so a switch from on to off
			// can be detected. Only on that switch is an open find window for this business mode
			// closed.
			bool isChecked = m_cfgForm.GetValue ( "검색창유지", "False" ) == "True";
			optionForm = new SaleOrderSaveOptionWindow ( m_cfgForm, m_bizMode, m_dtTableDet, m_iBelnenorType );
			optionForm.Owner = this.Owner;
			// A cancelled or closed dialog returns without reapplying any settings.
			if ( !optionForm.ShowDialog ( ).Equals ( true ) )
				return;

			bool isAfterChecked = m_cfgForm.GetValue ( "검색창유지", "False" ) == "True";
			if ( !isAfterChecked )
			{
				if ( isChecked != isAfterChecked )
				{
					Window wnd = ControlsUtil.GetExistWindow ( typeof ( SaleOrderFindWindow ), m_bizMode.ToString ( ) );
					if ( wnd != null )
						wnd.Close ( );
				}
			}

			InitFormConfig ( false );

			DisplayStock ( );

			// With the zero-quantity completion option on, the sheet is reloaded only when the
			// detail table has no zerocnt column yet.
			if ( m_cfgForm.GetValue ( "수량0개완납처리", "False" ).ToUpper ( ) == "TRUE" )
			{
				if ( !m_dtTableDet.Columns.Contains ( "zerocnt" ) )
				{
					RefreshSheet ( );
				}					
			}

			// With customer delivery linking on, the consignee boxes are blanked. The same blanks
			// are then written into the master row through ChangedAssign, so the screen and the
			// row stay in step.
			if ( m_cfgForm.GetValue ( "거래처배송정보연동", "False" ) == "True" )
			{
				//수주처 정보 초기화
				this.fbCustomer2.Text = "";
				this.txtConsigneeTelno.Text = "";
				this.txtConsigneeHpno.Text = "";
				this.txtConsigneeZipcode.Text = "";
				this.txtConsigneeAddrM.Text = "";
				this.txtConsigneeAddrD.Text = "";

				//수주처 정보 데이터 초기화
				TableBase.ChangedAssign ( m_dtRowMst, "consignee_name", this.fbCustomer2.Text );
				TableBase.ChangedAssign ( m_dtRowMst, "consignee_telno", this.txtConsigneeTelno.Text );
				TableBase.ChangedAssign ( m_dtRowMst, "consignee_hpno", this.txtConsigneeHpno.Text );
				TableBase.ChangedAssign ( m_dtRowMst, "consignee_zipcode", this.txtConsigneeZipcode.Text );
				TableBase.ChangedAssign ( m_dtRowMst, "consignee_addr_m", this.txtConsigneeAddrM.Text );
				TableBase.ChangedAssign ( m_dtRowMst, "consignee_addr_d", this.txtConsigneeAddrD.Text );

			}
		}

		private void btnCopy_Click ( object sender, RoutedEventArgs e )
		{
			DataCopy ( );
		}

		private void btnExportToSaleAll_Click ( object sender, RoutedEventArgs e )
		{
			// One handler serves both export buttons. Only btnExportToSaleSel passes true.
			if ( sender == btnExportToSaleSel )
			{
				ExportToSaleAllMain ( true );
			}
			else
			{
				ExportToSaleAllMain ( false );
			}
		}

		private void btnExportToSale2_Click ( object sender, RoutedEventArgs e )
		{
			ExportToSale2();
		}

		private void btnExportToBuyOrder_Click ( object sender, RoutedEventArgs e )
		{
			ExportToBuyOrder ( );
		}

		private void btnClose_Click ( object sender, RoutedEventArgs e )
		{
			Close ( );
		}

		private void btnMemo_Click ( object sender, RoutedEventArgs e )
		{
			RefreshCustomerMemoWindow ( true, fbCustomer.GetCodeToInt ( 0 ), fbCustomer.Text );
		}

		private void btnRowInsert_Click ( object sender, RoutedEventArgs e )
		{
			if ( CheckEditable ( false ) == false )
				return;

			// Rows can be inserted only in sequence order (index 0). Changing the index fires
			// cmbSort_SelectionChanged, which refreshes the sheet. The method returns in both
			// branches, so the user clicks insert again after the sort changes.
			if ( this.cmbSort.SelectedIndex != 0 )
			{
				string caption = Properties.Resources.Str01052;
				if ( MsgBox.ShowYesNo ( "정렬순서가 '순번'일 경우에만 행삽입이 가능합니다. 정렬순서를 '순번'으로 변경하시겠습니까?", caption ) == MessageBoxResult.No )
				{
					return;
				}
				else
				{
					cmbSort.SelectedIndex = 0;
				}
				return;
			}
			// The detail handler receives AddNewRow and IsTabStopColumn as callbacks, so it can
			// add a row and move focus the same way the grid does.
			this.m_dbDet.InsertEmptyRow ( this.m_dtTableDet, this.dataGrid1, this.AddNewRow, this.IsTabStopColumn );

		}

		private void btnDlivDateChange_Click ( object sender, RoutedEventArgs e )
		{
			DetailsDlivDateChange();
		}

		private void btnProdInfo_Click ( object sender, RoutedEventArgs e )
		{
			int productCode = GetRowProductCode ( this.tableView1.FocusedRowHandle );

			// GetRowProductCode has already shown a message for -1 and 0, so this line only stops.
			if ( productCode <= 0 )
				return;

			// GetSetYn values 1 and 2 each show their own message and stop. Only 0 opens the
			// product editor in edit mode. The dialog result changes nothing here.
			int setChk = ProductTable.GetSetYn ( productCode, GVar.Db );

			if ( setChk == 1 )
			{
				MessageBox.Show ( Properties.Resources.Str07036, Properties.Resources.Str01055 );
				return;
			}
			else if ( setChk == 2 )
			{
				MessageBox.Show ( Properties.Resources.Str07037, Properties.Resources.Str01055 );
				return;
			}
			else if ( setChk == 0 )
			{
				var form = new ProductSaveWindow ( SaveMode.EDIT ) { Owner = this.Owner, Code = productCode.ToString ( ) };

				if ( form.ShowDialog ( ) == true )
				{
					return;
				}
			}
		}

		private void btnDetInfo_Click ( object sender, RoutedEventArgs e )
		{
			var clickBtn = ( ToggleButton ) sender;

			ClearCheckOtherButtons ( clickBtn );

			// The button Tag must hold a numeric tab index; int.Parse throws otherwise.
			int tabIndex = int.Parse ( clickBtn.Tag.ToString ( ) );
			bool isShow = clickBtn.IsChecked == true;

			ShowDetailPanel ( tabIndex, isShow );
		}
				
		/// <summary>
		/// Unchecks btnPriceInfo only when a different toggle was clicked, which makes the detail
		/// toggles act like a radio group.
		/// </summary>
		private void ClearCheckOtherButtons( ToggleButton btn )
		{
			if (btn != this.btnPriceInfo)
				btnPriceInfo.IsChecked = false;
			
		}
		#endregion

		#region Detail Panel
		private void CreateDetailPanelChildren ( )
		{
			// Created lazily and collapsed. ShowDetailPanel makes it visible only when tab 0 is
			// selected.
			ucPriceFluctuation = new PriceFluctuation ( m_bizMode, this.GetType ( ).Name )
			{
				Visibility = Visibility.Collapsed
			};
			pnlProdDetail.Children.Add ( ucPriceFluctuation );
		}

		private void ShowDetailPanel ( int tabIndex, bool _isShow )
		{
			if ( _isShow == false )
			{
				// Saves the current row height before collapsing it to zero, so the next show
				// restores the size the user last had.
				m_oldGridLen = this.rowDef1.Height;
				rowDef1.Height = new GridLength ( 0 );
				gdSplit1.Visibility = Visibility.Collapsed;
				pnlProdDetail.Visibility = Visibility.Collapsed;
				return;
			}

			if ( ucPriceFluctuation == null )
				CreateDetailPanelChildren ( );

			// 중요!!! 자식 usercontrol 을 일반 Grid 의 자식으로 pnlProdDetail 에 포함하지 않으면, usercontrol 내부의 Grid 에서 스크롤되다가 usercontrol 자체가
			// 스크롤될 때 사라지는 버그가 있음!!
			if ( m_detailPanelTabIndex != tabIndex )
			{
				// Tab 0 is the price fluctuation view. Leaving it hides the control and entering
				// it shows it; other tab indexes show nothing here.
				if ( m_detailPanelTabIndex == 0 )
					ucPriceFluctuation.Visibility = Visibility.Collapsed;
												
				if ( tabIndex == 0 )
					ucPriceFluctuation.Visibility = Visibility.Visible;

				// Stored only after the visibility swap, because the swap compares the old index
				// with the new one.
				m_detailPanelTabIndex = tabIndex;
			}

			rowDef1.Height = m_oldGridLen;
			gdSplit1.Visibility = Visibility.Visible;
			pnlProdDetail.Visibility = Visibility.Visible;

			// 펼치는 것이 기본이니, 펼성 후 쿼리해 줌.
			RefreshDetailPanel ( this.tableView1.FocusedRowHandle );

		}

		private void RefreshDetailPanel ( int _rowHandle )
		{
			// Skips the refresh when the focused handle is negative, the order is unsaved, the
			// panel is hidden, or no tab has been chosen (-1).
			if ( _rowHandle < 0 || MasterIndex == -1 || pnlProdDetail.Visibility != Visibility.Visible || m_detailPanelTabIndex == -1 ) return;

			// The unboxing cast requires pcode to hold an int for the focused row.
			int productCode = ( int )( ( dataGrid1.GetRow ( _rowHandle ) as DataRowView ) [ "pcode" ] );

			if ( productCode == 0 ) return;
			if ( productCode == 1 ) return; // 배송비

			if ( ucPriceFluctuation == null )
				CreateDetailPanelChildren ( );

			if ( m_detailPanelTabIndex == 0 )
				ucPriceFluctuation.Refresh ( m_bizMode, productCode, fbCustomer.GetCodeToInt ( 0 ) );
		}

		private void ClearDetailPanel ( )
		{
			// Uses the same panel and tab guards as RefreshDetailPanel, without the row and master
			// checks, so it can clear an unsaved screen.
			if ( pnlProdDetail.Visibility != Visibility.Visible || m_detailPanelTabIndex == -1 ) return;

			if ( ucPriceFluctuation == null )
				CreateDetailPanelChildren ( );

			if ( m_detailPanelTabIndex == 0 )
				ucPriceFluctuation.Refresh_Clear();
		}
		#endregion
		#region CheckBox / ComboBox / TextBox

		

		private void cmbSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty when the first selection is set, so neither saving nor
			// refreshing happens then.
			if (e.RemovedItems.Count == 0)
				return;

			m_helper.SaveSettingComboBoxIndex(this.cmbSort, "수주인쇄순서");

			// Blue marks any sort order other than the default sequence order.
			this.cmbSort.Foreground = this.cmbSort.SelectedIndex == 0 ? Brushes.Black : Brushes.Blue;

			// Refreshes only when there is at least one detail line besides the total row.
			if (this.m_dtTableDet != null && this.m_dtTableDet.Rows.Count > 1)
				RefreshSheet();
		}
		#endregion

		#region Misc. Events

		
		private void btnProdFilter_Click(object sender, RoutedEventArgs e)
		{
			// A count of one or less means only the total row is present, so there is nothing to
			// filter.
			if (this.m_dtTableDet == null || this.m_dtTableDet.Rows.Count <= 1)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04326);
				return;
			}

			string filterValue = InputBox.Show(this.Owner, Properties.Resources.Str04221, m_cfgForm.GetValue("상품필터_TEXT", string.Empty), Properties.Resources.Str00058);
			if (!string.IsNullOrWhiteSpace(filterValue))
			{
				m_cfgForm.SetValue("상품필터_TEXT", filterValue);
				// Single quotes are doubled so the value stays inside the filter literal. LIKE
				// '%…%' matches the text anywhere in pname.
				this.dataGrid1.FilterString = $"[pname] LIKE '%{filterValue.Replace("'", "''")}%'";
				// A filter that hides every row is reported and then cleared, so the grid never
				// stays empty. The text is still kept in the settings for the next prompt.
				if (this.dataGrid1.VisibleRowCount == 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04220 + " " + filterValue);
					this.dataGrid1.FilterString = string.Empty;
				}
			}
			else
				this.dataGrid1.FilterString = string.Empty;
		}
		#endregion


		private string GetRowKey ( int _rowHandle )
		{
			if ( _rowHandle < 0 )
				return null;

			// Returns the row's KeyField2 value as text, or null for a negative handle.
			return ( ( dataGrid1.GetRow ( _rowHandle ) as DataRowView ).Row [ m_dbDet.KeyField2 ].ToString ( ) );
		}

		private bool CheckEditable ( bool _isDeleteAction = false )
		{
			// The permission checked depends on the action: INPUT for an unsaved master, DEL for
			// deletes, and EDIT for any other change. A new master is checked for INPUT even when
			// a delete is requested.
			if ( m_isNewMaster ) // 신규행 에 대한 체크
			{
				if ( !GVar.Auth.CheckAuth ( this.GetType ( ).Name, m_sCheckAuthName, AuthorityType.INPUT, false, true, true ) )
					return false;
			}
			else if ( _isDeleteAction ) // 행 삭제에 대한 체크
			{
				if ( !GVar.Auth.CheckAuth ( this.GetType ( ).Name, m_sCheckAuthName, AuthorityType.DEL, false, true, true ) )
					return false;
			}
			else // 일반 수정에 대한 체크
			{
				if ( !GVar.Auth.CheckAuth ( this.GetType ( ).Name, m_sCheckAuthName, AuthorityType.EDIT, false, true, true ) )
					return false;
			}

			if ( m_isReadOnlyAuth )
			{
				MsgBox.ShowInformation ( Properties.Resources.Str04063 );
				return false;
			}

			if ( m_isClosedData )
			{
				MsgBox.ShowInformation ( Properties.Resources.MSG_DATA_CLOSED );
				return false;
			}
			
			if (GVar.ConfigDB.AddonSerialManager)
			{
				// mIsNotUpdateSerial is a one-shot bypass. It is reset and returns true at once,
				// which skips both the serial checks and CustRefreshLock.
				if (this.mIsNotUpdateSerial == true)
				{
					mIsNotUpdateSerial = false;
					return true;
				}

				var serialGubun = new List<int>();

				if (this.m_bizMode == BizMode.BUY)
					serialGubun.Add((int)SlipType.Buy);
				else
					serialGubun.Add((int)SlipType.SellOrder);

				// Each selected row is checked against the slip type for this mode, with midx and
				// seq taken as 0 when empty. The first row that fails blocks the action.
				foreach (DataRowView dr in this.dataGrid1.SelectedItems)
				{

					int midx = 0;
					int seq = 0;

					if (string.IsNullOrEmpty(dr["midx"].ToString()) == false)
					{
						midx = Convert.ToInt32(dr["midx"].ToString());
					}

					if (string.IsNullOrEmpty(dr["seq"].ToString()) == false)
					{
						seq = Convert.ToInt32(dr["seq"].ToString());
					}

					if (Utill.CheckIsValid(midx, seq, serialGubun) == false)
					{
						MessageBox.Show("사용중인 시리얼이 있어 수정 및 삭제가 불가능 합니다");
						return false;
					}
				}
			}

			// The final result comes from CustRefreshLock once every other check has passed.
			return CustRefreshLock ( );
		}

		private int GetRowProductCode ( int _rowhandle )
		{
			// Returns -1 when there are no detail lines or the handle is negative. It returns 0
			// for a row without a product. Both cases show the same message.
			if (this.m_dtTableDet.Rows.Count <= 1 || _rowhandle < 0)
			{
				MsgBox.ShowInformation ( Properties.Resources.Str04327 );
				return -1;
			}

			int productCode = ( int ) ( ( dataGrid1.GetRow ( _rowhandle ) as DataRowView ) [ "pcode" ] );

			if ( productCode == 0 )
				MsgBox.ShowInformation ( Properties.Resources.Str04327 );

			return productCode;
		}

		#region 검색/새전표
		private bool DoNewSlip ( )
		{
			
			// Read-only state for a new slip follows the INPUT permission. For an existing slip,
			// RefreshDataTable uses EDIT instead.
			this.SetReadOnlyAuth ( !GVar.Auth.GetValue ( this.GetType ( ).Name, m_bizMode.ToString ( ), AuthorityType.INPUT, false, true ), true );

			this.ClearScreen ( );

			this.NewMaster ( );
			// On failure, the focus step is skipped and false is returned to callers such as the
			// public overload.
			if ( !RefreshMaster ( ) ) return false;
			DoFirstFocus ( );
			return true;
		}

		public bool DoNewSlip ( int _customerCode, string _customerName )
		{
			if ( !DoNewSlip ( ) )
				return false;

			// Runs only after the new slip is ready, so the customer fill lands on a fresh master
			// row.
			return NewSlipArgs ( _customerCode, _customerName );

		}

		private bool NewSlipArgs ( int _customerCode, string _customerName )
		{
			if ( _customerCode > 0 ) // 북마크 인수와 같이 검색이 호출된 것이면,
			{
				this.fbCustomer.SetTextCode ( _customerCode, _customerName );
				
				// CustomerAfter runs after the code and name are set, so whatever it reads from
				// the customer box is already filled.
				this.CustomerAfter ( );
				this.dataGrid1.Focus ( );
			}

			return true;
		}

		public bool RefreshDataTable ( int _masterIndex, bool _bAllalorRetrunYn = false )
		{
			// When the Allalor add-on is on and a refund is being opened, the index is replaced by
			// the one for the same order number.
			if ( GVar.ConfigDB.AddonAllalor)
			{
				if (_bAllalorRetrunYn == true )
				{
					//환불 내용클릭시 같은 주문번호를 가져온다.
					_masterIndex = GetRetrunIdx(_masterIndex);
				}
			}

			// For -1 the read-only state is left as it was; it is set from EDIT permission only
			// when opening an existing slip.
			if ( _masterIndex != -1 )
			{
				this.SetReadOnlyAuth ( !GVar.Auth.GetValue ( this.GetType ( ).Name, m_bizMode.ToString ( ), AuthorityType.EDIT, false, true ), true );
			}

			this.ClearScreen ( );
			// MasterIndex must be set before LoadMaster, because its query filters on that value.
			this.MasterIndex = _masterIndex;
			if ( !LoadMaster ( ) ) return false;

			if ( !RefreshMaster ( ) ) return false;

			if (GVar.ConfigDB.OptLoadplaceByStore)
			{
				if (this.fbEmployee.Code != string.Empty)
					m_iLoadPlaceScode = (int)GVar.Db.ExecuteScalarObject($"SELECT scode FROM employees WHERE code = {GVar.LoginUser.UserCode}");
			}
			if ( !RefreshSheet ( ) ) return false;

			//input_type 98일 경우 수정 불가능 처리
			if (GVar.ConfigDB.AddonShopManage && (int.Parse(m_dtRowMst["input_type"].ToString()) == 98))
			{
				m_isReadOnlyAuth = true;
				SetInputEnabled(false);
			}

			if ( GVar.ConfigDB.AddonAllalor == true && this.m_bizMode == BizMode.SALE && this.MasterIndex != -1 && this.GetAllalorReturnSyncYn(MasterIndex))
			{
				//모뚜에서 만든 반품처리 건을 변경 할 수 없음.
				this.dck_Return.IsEnabled = false;
			}

			return true;
		}

		private bool GetAllalorReturnSyncYn(int _iMidx)
		{
			// True when any detail line of the master has both return link fields nonzero.
			bool bRetrunSyncYn = false;
			string sql = string.Empty;
			sql = "SELECT COUNT(*) AS cnt FROM sale_ord_d AS a";
			sql += " WHERE";
			sql += " a.midx = " + _iMidx;
			sql += " AND a.midx_cnt_retrun <> 0";
			sql += " AND a.seq_cnt_retrun <> 0";
			
			if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sql)) > 0)
			{
				bRetrunSyncYn = true;
			}
			return bRetrunSyncYn;
		}

		/// <summary>
		///   마스터 자료를 읽어온다.
		/// </summary>
		/// <returns>읽어왔으며 true, 오류가 발생했으면 false</returns>
		private bool LoadMaster ( )
		{
			// Columns are added according to add-on flags. The e4 and v joins below are added
			// under the same conditions as the columns that use them, so the two blocks must
			// change together.
			var sb = new StringBuilder ( );

			sb.Append ( "select s.*" );
			sb.Append ( ", e1.name AS data_updater_name, e2.name AS data_creator_name" );
			sb.Append ( ", e3.name AS charge_name" );
			sb.Append ( ", e3.hpno AS charge_hp_no" );
			sb.Append ( ", g.const_name" );
			sb.Append ( ", c.comp_name, c.faxno, c.telno" );
			sb.Append ( ", c.email" );

			if ( GVar.ConfigDB.AddonWeblink )
			{
				sb.Append ( ", e4.name AS charge_name_delivery" );

				if ( m_bizMode == BizMode.SALE )
					sb.Append ( ", v.number" );
			}
			if ( m_bAllalorOptionYn )
			{
				sb.Append ( ", s.attachment_moto" );	//SALE_ORD_M에서 가져온다.
				sb.Append ( ", s.attachment_moto AS attachment_moto_back" );	//SALE_ORD_M에서 가져온다.
				sb.Append ( ", 0 AS attachment_moto_change" ); //수정유무
				sb.Append ( ", s.print_moto_yn" );	//SALE_ORD_M에서 가져온다.
			}
			if ( GVar.ConfigDB.AddonAllalor )
			{
				sb.Append ( ", s.purchasetype_allalor" );
				sb.Append ( ", s.returnyn_allalor");
			}
			if ( GVar.ConfigDB.AddonBelnenor )
			{
				sb.Append ( ", s.belnenor_type" );
				if ( m_iBelnenorType == 1 )
					sb.Append ( ", s.belnenor_doortype" );
			}

			if ( GVar.ConfigDB.AddonAskjay && m_bizMode == BizMode.SALE )
            {
				sb.Append ( ", s.ask_delivery_type, s.ask_shipping_type, s.ask_packing, s.ask_memo, s.ask_price, s.ask_ship_charge, s.ask_special_charge, s.ask_etc_charge" ); 
			}

			sb.Append ( ", c.code2" );

			if ( GVar.ConfigDB.AddonChltmdans && m_bizMode == BizMode.SALE )
			{
				sb.Append ( ", c.hpno, c.telno" );
				sb.Append ( ", s.bundle_no" );
			}

			// These are all inner joins. A master whose employee, construction, customer or
			// vehicle reference has no match returns no rows and is reported as missing.
			sb.AppendFormat ( " from {0} s", MST_TABLE_NAME );
			sb.Append ( " inner join employees e1 on s.data_updater=e1.code" );
			sb.Append ( " inner join employees e2 on s.data_creator=e2.code" );
			sb.Append ( " inner join employees e3 on s.charge_code=e3.code" );

			if ( GVar.ConfigDB.AddonWeblink )
			{
				sb.Append ( " inner join employees e4 on s.charge_code_delivery=e4.code" );

				if ( m_bizMode == BizMode.SALE )
					sb.Append ( " inner join vehicle v on s.vehicle_code=v.code" );
			}

			sb.Append ( " inner join constrt g on s.gcode=g.code" );
			sb.Append ( " inner join customers c on s.ccode=c.code" );
			sb.AppendFormat ( " where s.midx={0}", MasterIndex );

			string sql = sb.ToString ( );

			// The previous table is disposed and its row reference dropped before the new one
			// replaces it.
			if ( m_dtTableMst != null )
			{
				this.m_dtRowMst = null;
				this.m_dtTableMst.Dispose ( );
			}

			// The query runs even for -1. The returned table supplies the column set for the row
			// that NewMaster creates.
			this.m_dtTableMst = GVar.Db.GetDataTable ( sql );
			if ( this.m_dtTableMst == null )
				return false;

			if ( MasterIndex == -1 )
			{
				this.NewMaster ( );
			}
			else
			{
				this.m_isNewMaster = false;

				if ( this.m_dtTableMst.Rows.Count == 0 )
				{
					MessageBox.Show ( string.Format ( Properties.Resources.Str04066, MasterIndex ) );
					return false;
				}

				this.m_dtRowMst = this.m_dtTableMst.Rows [ 0 ];
			}

			return true;
		}

		private void NewMaster ( int _ccode = 0 )
		{
			this.m_isNewMaster = true;

			if ( MasterIndex != -1 )
			{
				MasterIndex = -1;
			}

			this.m_dtTableMst.Clear ( );
			this.m_dtRowMst = this.m_dbMst.GetNewRow ( this.m_dtTableMst );

			// The setting is stored one-based and the column zero-based. The default "1" becomes
			// 0, and "3" becomes 2.
			int tempNum = ( Convert.ToInt32 ( m_cfgForm.GetValue ( "기본주문상태", "1" ) ) - 1 );

			//NewRow ()에서는 DBNull.value (또는 ""??)가, AppendRow에서는 기본값이 채워짐
			m_dtRowMst [ "orddate" ] = DateTime.Today;
			m_dtRowMst [ "deliverydate" ] = DateTime.Today;

			if ( GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE )
			{
				// With the Belnenor add-on in sale mode, the deal and delivery dates start blank
				// rather than as today.
				m_dtRowMst [ "dealdate" ] = DBNull.Value;
				m_dtRowMst [ "dlvdate" ] = DBNull.Value;
			}

			m_dtRowMst [ "ordstate" ] = tempNum;	//기본주문상태

			// The login user's office is used when there is no customer row, or when the customer
			// is shared and SymeZa is off. Otherwise the customer's own office is used.
			if ( m_dtRowCust == null || ( ( bool ) m_dtRowCust [ "custshare" ] == true && GVar.ConfigDB.AddonUniqueSilver == false ) )
				m_dtRowMst [ "ocode" ] = GVar.LoginUser.OfficeCode;
			else
				m_dtRowMst [ "ocode" ] = ( int ) m_dtRowCust [ "ocode" ];

			// New slips are always marked as basic input. This matters because input type 98 is
			// the value that locks a slip on load.
			m_dtRowMst [ "input_type" ] = DataInputPath.BASIC; // 입력모드

			// Both the creator and the updater start as the login user. The name columns are
			// filled too because LoadMaster normally supplies them through joins.
			m_dtRowMst [ "data_creator" ] = GVar.LoginUser.UserCode;
			m_dtRowMst [ "data_creator_name" ] = GVar.LoginUser.UserName;
			m_dtRowMst [ "data_updater" ] = GVar.LoginUser.UserCode;
			m_dtRowMst [ "data_updater_name" ] = GVar.LoginUser.UserName;
			m_dtRowMst.AcceptChanges ( );

		}

		#endregion

	}
}
