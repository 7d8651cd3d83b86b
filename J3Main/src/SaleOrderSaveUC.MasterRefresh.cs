/*
 * Loads the order master row m_dtRowMst into the header controls, resets the screen for a new
 * slip, and handles the customer and project lookups that write back into that master.
 * RefreshMaster fills dates, customer, project, staff, route, the order-state radio buttons and
 * the add-on fields, and locks the header when both dates fall on or before the last closing date.
 * ClearScreen deletes a master with no lines, sets MasterIndex back to -1 and blanks the header.
 * The find handlers assign master columns through ChangedAssign and then call UpdateMaster, or
 * start a new slip when the customer changes.
 */
namespace J3Main
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using DevExpress.Xpf.Grid;
	using DevExpress.Xpf.Editors;

	using J3Main.DbObject;
	using J3Main.Modules;
	using MjLib;
	

	/// <summary>
	/// OrderSaveUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleOrderSaveUC : MdiChildCommon
	{
		#region ======== 컨트롤 이벤트 ========
		/// <summary>
		/// Copies m_dtRowMst into the header. With _isInserted, for a master just inserted, only
		/// the index text and the data-updated step run before returning. Any exception is reported
		/// and gives false. The finally clears m_isRefreshMaster on every path, including the early
		/// return.
		/// </summary>
		private bool RefreshMaster( bool _isInserted = false )
		{
			m_isRefreshMaster = true;
			try {
				if( _isInserted || this.MasterIndex > 0 ) {
                    txtMidx.Text = m_dtRowMst["midx"].ToString(); ;
                    this.RefreshMaster_DataUpdated();

					// 입력모드이면 데이터를 읽지 않는다.
					if( _isInserted ) return true;
				}
				// The printed look is set only when print_yn is true; ClearScreen restores the
				// unprinted look.
				if( (bool)m_dtRowMst["print_yn"] ) {
					lblPrintYn.Content = Properties.Resources.Str04188;
					lblPrintYn.Foreground = System.Windows.Media.Brushes.Blue;
				}

				// For a new master with the keep-delivery-date setting on (isDlivDate), the dates
				// already on screen are kept instead of being read from the master.
				if ( !m_isNewMaster || !isDlivDate ) { 
                    dtpOrdDate.DateTime = (DateTime)m_dtRowMst["orddate"];
				}
				if ( !m_isNewMaster || !isDlivDate ) {
                    dtpDlivDate.DateTime = (DateTime)m_dtRowMst["deliverydate"];
				}
				// The customer is reloaded only when the master's ccode is positive and differs
				// from the code already in fbCustomer.
				int ccode = (int)m_dtRowMst["ccode"];
				if( ccode > 0 && ccode != fbCustomer.GetCodeToInt(0) ) {
					this.RefreshCustomerInfo( ccode );
					fbCustomer.SetTextCode( m_dtRowCust["code"], m_dtRowCust[CustomersTable.GetNameField()] );
				}
				if( this.MasterIndex > 0 ) {
					fbProject.SetTextCode( m_dtRowMst["gcode"], m_dtRowMst["const_name"] );
				}
				if( GVar.ConfigDB.AddonProjectManage ) {
					((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);
				}
				if( this.MasterIndex > 0 ) {
					fbEmployee.SetTextCode( m_dtRowMst["charge_code"], m_dtRowMst["charge_name"] );
				}
				if( GVar.ConfigDB.AddonWeblink && this.MasterIndex > 0 ) {
					fbEmployee_Delivery.SetTextCode( m_dtRowMst["charge_code_delivery"], m_dtRowMst["charge_name_delivery"] );
					if( m_bizMode == BizMode.SALE ) {
						fbVehicle.SetTextCode( m_dtRowMst["vehicle_code"], m_dtRowMst["number"] );
					}
				}
				if( GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE ) {
					chkReturnd.IsChecked = (bool)m_dtRowMst["tools_returned"];
					if( (int)m_dtRowMst["tools_return_user"] > 0 ) { 
						lblReturnUser.Content = string.Format( "[{0}] {1}", m_dtRowMst["tools_return_user"], EmployeesTable.GetName(m_dtRowMst["tools_return_user"].ToString(), GVar.Db) );
					}
					lblReturnUser.Tag = (int)m_dtRowMst["tools_return_user"];
				}
				// Route 0, or a route with an empty route_online, shows the normal route combo.
				// Otherwise the online combo replaces it, and both indexes are set.
				if (Convert.ToInt32(m_dtRowMst["route"]) == 0)
				{
					cmbOrdRoute.SelectedIndex = Convert.ToInt32(m_dtRowMst["route"]);
				} else if (string.IsNullOrEmpty(m_dtRowMst["route_online"].ToString()))
				{
					cmbOrdRoute.SelectedIndex = Convert.ToInt32(m_dtRowMst["route"]);
				} else
				{
					cmbOrdRoute.Visibility = Visibility.Hidden;
					cmbOrdRoute_Online.Visibility = Visibility.Visible;
					cmbOrdRoute.SelectedIndex = Convert.ToInt32(m_dtRowMst["route"]);
					cmbOrdRoute_Online.SelectedIndex = Convert.ToInt32(m_dtRowMst["route_online"]);
				}

				// The radio index is ordstate + 1, so state 0 checks the second button. The loops
				// below enable only the current state's button and later ones. Example: ordstate 2
				// disables buttons 0 to 2 and leaves 3 onward enabled. With ordstate 0, button 0
				// is enabled again.
				int ordstate = Convert.ToInt32(m_dtRowMst["ordstate"]);
				ControlsUtil.SetRadioButtonCheckedIndex(m_rdoOrdStates, ordstate + 1);
				
				// 주문상태 수정권한   [발주입력 화면]
				if (GVar.ConfigDB.AddonAllalor == true)
				{
					// With Allalor, mode 0 always applies this rule and other modes apply it only
					// past state 1. Without Allalor, it applies for a new slip, a user whose code
					// isn't 1, or a route other than 0.
					if ((int)m_bizMode == 0)
					{
                        for (int i = 0; i < m_rdoOrdStates.Length; i++)
                        {
                            m_rdoOrdStates[i].IsEnabled = (i >= ordstate + 1);
                        }

                        if (ordstate == 0)
                            m_rdoOrdStates[0].IsEnabled = true;
                    }
                    else
					{
                        if (ordstate > 1)
                        {
                            for (int i = 0; i < m_rdoOrdStates.Length; i++)
                            {
                                m_rdoOrdStates[i].IsEnabled = (i >= ordstate + 1);
                            }
                        }
                    }
				}
				else {
					if( MasterIndex == -1 || GVar.LoginUser.UserCode != 1 || cmbOrdRoute.SelectedIndex != 0 ) {
                        for (int i = 0; i < m_rdoOrdStates.Length; i++)
                        {
                            m_rdoOrdStates[i].IsEnabled = (i >= ordstate + 1);
							if (ordstate == 0) m_rdoOrdStates[0].IsEnabled = true;
						}
                    }
				}
				// A new slip always allows the first two state buttons.
				if( MasterIndex == -1 ) { 
					m_rdoOrdStates[0].IsEnabled = true;
                    m_rdoOrdStates[1].IsEnabled = true;
                }
                // 온라인 주문 이면 온라인 주문인 값만 활성화
                if (cmbOrdRoute.SelectedIndex == 1)
				{
					// An online route (index 1) narrows the choice after the rules above: mode 0
					// disables states 2 and 3, and other modes disable 0, 1 and 4 unless Allalor is
					// on.
					if ((int)m_bizMode == 0)
					{
						rdoOrdState2.IsEnabled = false;
						rdoOrdState3.IsEnabled = false;
					}
					else
					{
						if (!GVar.ConfigDB.AddonAllalor)
						{
							rdoOrdState0.IsEnabled = false;
							rdoOrdState1.IsEnabled = false;
							rdoOrdState4.IsEnabled = false;
						}
					}
				}

                txtRemarks.Text = m_dtRowMst["remarks"].ToString();
				if( GVar.ConfigDB.AddonBelnenor ) {
                    txtBelnenor_Memo.Text = m_dtRowMst["belnenor_memo"].ToString();
                    if (m_iBelnenorType == 1)
					{
						txtBelnenor_DocNo.Text = m_dtRowMst["belnenor_docno"].ToString();
                        txtBelnenor_CustNm.Text = m_dtRowMst["belnenor_custnm"].ToString();
                        txtBelnenor_Addr.Text = m_dtRowMst["belnenor_addr"].ToString();
                        cmbDoorType.SelectedIndex = GMod.ConvertToInt(m_dtRowMst["belnenor_doortype"]);
					}
                }

				fbCustomer2.Text = m_dtRowMst["consignee_name"].ToString();
                txtTrackingNumber.Text = m_dtRowMst["tracking_number"].ToString();
                txtConsigneeTelno.Text = m_dtRowMst["consignee_telno"].ToString();
                txtConsigneeHpno.Text = m_dtRowMst["consignee_hpno"].ToString();
                txtConsigneeZipcode.Text = m_dtRowMst["consignee_zipcode"].ToString();
                txtConsigneeAddrM.Text = m_dtRowMst["consignee_addr_m"].ToString();
                txtConsigneeAddrD.Text = m_dtRowMst["consignee_addr_d"].ToString();
                txtTransportMsg.Text = m_dtRowMst["transport_msg"].ToString();

				// 지난 마감일이면
				if (DateTime.Compare(dtpOrdDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0 &&
					DateTime.Compare(dtpDlivDate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)
				{
					// A slip with both dates on or before the last closing date is marked closed.
					// The master panel and its buttons are disabled, but grid editing stays
					// allowed, and the export-all button is enabled again afterwards.
					m_isClosedData = true;
					lblClosingCaption.Visibility = Visibility.Visible;
					SetInputEnabled(false, true);

					btnExportToSaleAll.IsEnabled = true;
				}

				if(GVar.ConfigDB.AddonAllalor == true )
				{
					// For Allalor, attachments are downloaded when FileDownYn allows it. Each
					// extra field is shown across two labels when "<br/>" or ";" splits it into
					// exactly two parts: "A<br/>B" shows A and B, while one part or three parts go
					// whole into the first label.
					if(this.FileDownYn(m_dtRowMst))
					{
						this.FileDownload(m_dtRowMst);
					}

                    txtAttachment_moto.Text = m_dtRowMst["attachment_moto"].ToString();
					txtInvoiceno_moto.Text = m_dtRowMst["invoiceno_moto"].ToString();
					txtAddfield1_moto.Content = m_dtRowMst["addfield1_moto"].ToString();
					String Text1 = m_dtRowMst["addfield1_moto"].ToString();
					txtAddfield1_moto2.Visibility = Visibility.Hidden;
					if(Text1 != "")
					{
						Text1 = Text1.Replace("<br/>", ";");
						string[] TextTemp = Text1.Split(';');
						if (TextTemp.Length == 2)
                        {
							txtAddfield1_moto2.Visibility = Visibility.Visible;
							txtAddfield1_moto1.Content = TextTemp[0].ToString();
							txtAddfield1_moto2.Content = TextTemp[1].ToString();
                        } else
                        {
							txtAddfield1_moto1.Content = m_dtRowMst["addfield1_moto"].ToString();
						}
					} else
					{
						txtAddfield1_moto1.Content = m_dtRowMst["addfield1_moto"].ToString();
					}

					txtAddfield2_moto.Content = m_dtRowMst["addfield2_moto"].ToString();
					String Text2 = m_dtRowMst["addfield2_moto"].ToString();
					txtAddfield2_moto2.Visibility = Visibility.Hidden;
					if (Text2 != "")
					{
						Text2 = Text2.Replace("<br/>", ";");
						string[] TextTemp = Text2.Split(';');
						if (TextTemp.Length == 2)
						{
							txtAddfield2_moto2.Visibility = Visibility.Visible;
							txtAddfield2_moto1.Content = TextTemp[0].ToString();
							txtAddfield2_moto2.Content = TextTemp[1].ToString();
						}
						else
						{
							txtAddfield2_moto1.Content = m_dtRowMst["addfield2_moto"].ToString();
						}
					}
					else
					{
						txtAddfield2_moto1.Content = m_dtRowMst["addfield2_moto"].ToString();
					}
					cmbPurchasetype_allalor.SelectedIndex = Convert.ToInt32(m_dtRowMst["purchasetype_allalor"]);
					m_iPurchasetype = cmbPurchasetype_allalor.SelectedIndex;

					cmbReturnyn_allalor.SelectedIndex = Convert.ToInt32(m_dtRowMst["returnyn_allalor"]);
				}

				if( GVar.ConfigDB.AddonCp2201Yn == true ) {

					if( m_dtRowMst["dealtime"].ToString() == "" ) {
						string[] DealTime = new string[] { "09:00", "14:00", "15:00", "16:00", "17:00", "19:00", "16:30", "17:30" };
						txtDealtime.EditValue = DealTime[cmbCp_combobigo.SelectedIndex];
					} else
                    {
						txtDealtime.Text = m_dtRowMst["dealtime"].ToString();
					}
					// The combo indexes read from the master are kept in m_iCombobigotype and
					// m_iDelstatustype as well.
					cmbCp_combobigo.SelectedIndex = Convert.ToInt32(m_dtRowMst["cp_combobigo"]);
					m_iCombobigotype = cmbCp_combobigo.SelectedIndex;

					cmbCp_del_status.SelectedIndex = Convert.ToInt32(m_dtRowMst["cp_del_status"]);
					m_iDelstatustype = cmbCp_del_status.SelectedIndex;
				}

				if( GVar.ConfigDB.AddonBelnenor && m_bizMode == BizMode.SALE ) {
					// A dealdate value shows the work order as processed in blue; a missing one
					// shows it as unprocessed in red.
					if( m_dtRowMst["dealdate"] != DBNull.Value ) {
						lab_Belnenor_Status.Content = "[작업지시] 처리";
						lab_Belnenor_Status.Foreground = System.Windows.Media.Brushes.Blue;
					}
					else
					{
						lab_Belnenor_Status.Content = "[작업지시] 미처리";
						lab_Belnenor_Status.Foreground = System.Windows.Media.Brushes.Red;
					}
				}

				if( GVar.ConfigDB.AddonAskjay && m_bizMode == BizMode.SALE ) {
					cmbAck_del_type.SelectedIndex = Convert.ToInt32( m_dtRowMst["ask_delivery_type"] );
					cmbAck_ship_type.SelectedIndex = Convert.ToInt32( m_dtRowMst["ask_shipping_type"] );
					txtAsk_packing.Text = m_dtRowMst["ask_packing"].ToString();
					txtAsk_memo.Text = m_dtRowMst["ask_memo"].ToString();
					txtAsk_price.Text = m_dtRowMst["ask_price"].ToString();
					txtAsk_ship_charge.Text = m_dtRowMst["ask_ship_charge"].ToString();
					txtAsk_special_charge.Text = m_dtRowMst["ask_special_charge"].ToString();
					txtAsk_etc_charge.Text = m_dtRowMst["ask_etc_charge"].ToString();
				}

				fbCreator.SetTextCode( m_dtRowMst["data_creator"], m_dtRowMst["data_creator_name"] );

				return true;
			}
			catch( Exception ex ) {
				GMod.ExceptionCommon( ex, true );
				return false;
			}
			finally {
				m_isRefreshMaster = false;
			}
		}

		/// <summary>
		/// Enables or disables the master panel together with the delete and export buttons. Grid
		/// editing is set on its own through _isGridEnable.
		/// </summary>
		private void SetInputEnabled(bool _isEnabled, bool _isGridEnable = true)
		{
			panelMaster.IsEnabled = _isEnabled;
			tableView1.AllowEditing = _isGridEnable;

			btnDelAll.IsEnabled = _isEnabled;
			btnExportToSaleAll.IsEnabled = _isEnabled;
			btnExportToSaleSel.IsEnabled = _isEnabled;
		}

		private void RefreshMaster_DataUpdated()
		{
		}

		/// <summary>
		/// Resets the screen for a new slip. A master with at most one detail row is deleted
		/// through DeleteEmptyMaster before MasterIndex goes back to -1.
		/// </summary>
		private void ClearScreen() {
			if( this.MasterIndex != -1 ) {
				// 신규 생성된 전표에서 Detail이 없으면 Master도 삭제
				if (m_dtTableDet.Rows.Count <= 1)
				{
					m_dbMst.DeleteEmptyMaster(MasterIndex);
				}
				MasterIndex = -1;
			}
			m_isRefreshEmptyChecker = false;

			// isDlivDate is re-read from the form setting on every clear, and the next
			// RefreshMaster uses that value.
			isDlivDate = m_cfgForm.GetValue("납품예정일유지", "False") == "True" ? true : false;

			txtMidx.Text = string.Empty;
			if( !m_isNewMaster || !isDlivDate )
			{
				dtpOrdDate.ToDay();
			}

            if( !m_isNewMaster || !isDlivDate )
			{
                dtpDlivDate.ToDay();
			}
			lblPrintYn.Content = Properties.Resources.Str00022;
			lblPrintYn.Foreground = System.Windows.Media.Brushes.Red;

			if( GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE ) {
				chkReturnd.IsChecked = false;
				lblReturnUser.Content = string.Empty;
				lblReturnUser.Tag = 0;
			}

			fbCustomer.Text = string.Empty;
			this.ClearCustomerInfo();
			
			if( GVar.ConfigDB.AddonWeblink ) {
				fbVehicle.ClearTextAndCode();
			}
			fbProject.ClearTextAndCode();
			if( GVar.ConfigDB.AddonProjectManage ) {
				((ProjectFindWindow.Params)fbProject.Parms).CCode = 0;
			}
			// The route goes back to index 0 with the normal combo shown and the online combo
			// hidden and unselected.
			cmbOrdRoute.SelectedIndex = 0;
			cmbOrdRoute.Visibility = Visibility.Visible;
			cmbOrdRoute_Online.Visibility = Visibility.Hidden;
			cmbOrdRoute_Online.SelectedIndex = -1;
			rdoOrdState0.IsChecked = false;

			// 라디오버튼 활성화
            if (cmbOrdRoute.SelectedIndex == 1)
			{
				rdoOrdState0.IsEnabled = true;
				rdoOrdState1.IsEnabled = true;
				rdoOrdState2.IsEnabled = false;
				rdoOrdState3.IsEnabled = false;
				rdoOrdState4.IsEnabled = false;
            } else
            {
				for (int i = 0; i < m_rdoOrdStates.Length; i++)
				{
					m_rdoOrdStates[i].IsEnabled = true;
				}
			}

			if( GVar.ConfigDB.AddonBelnenor ) {
				lab_Belnenor_Status.Content = "[작업지시] 미처리";
				lab_Belnenor_Status.Foreground = System.Windows.Media.Brushes.Red;
			}

			txtRemarks.Text = string.Empty;
			if( GVar.ConfigDB.AddonBelnenor ) {
                txtRemarks.Text = string.Empty;

                txtBelnenor_DocNo.Text = string.Empty;
                txtBelnenor_CustNm.Text = string.Empty;
                txtBelnenor_Addr.Text = string.Empty;
                cmbDoorType.SelectedIndex = -1;
                txtBelnenor_Memo.Text = string.Empty;
            }
			fbCustomer2.Text = string.Empty;
            txtTrackingNumber.Text = string.Empty;
            txtConsigneeTelno.Text = string.Empty;
            txtConsigneeHpno.Text = string.Empty;
            txtConsigneeZipcode.Text = string.Empty;
            txtConsigneeAddrM.Text = string.Empty;
            txtConsigneeAddrD.Text = string.Empty;
            txtTransportMsg.Text = string.Empty;

			// [수주 > 추가설정 데이터 초기화]
			if (GVar.ConfigDB.AddonAllalor == true)
			{
				txtAttachment_moto.Text = string.Empty;
				txtInvoiceno_moto.Text = string.Empty;
				txtAddfield1_moto.Content = string.Empty;
				txtAddfield2_moto.Content = string.Empty;
				txtAddfield1_moto1.Content = string.Empty;
				txtAddfield1_moto2.Content = string.Empty;
				txtAddfield1_moto2.Visibility = Visibility.Hidden;
				txtAddfield2_moto1.Content = string.Empty;
				txtAddfield2_moto2.Content = string.Empty;
				txtAddfield2_moto2.Visibility = Visibility.Hidden;
			}
			// For Cp2201, dealtime takes the preset time for the current combo index, or "00:00"
			// when nothing is selected. The combos and their mirrored fields are then reset to 0.
			if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
				if(cmbCp_combobigo.SelectedIndex >= 0)
                {
					string[] DealTime = new string[] { "09:00", "14:00", "15:00", "16:00", "17:00", "19:00", "16:30", "17:30" };
					txtDealtime.EditValue = DealTime[cmbCp_combobigo.SelectedIndex];
				} else
                {
					txtDealtime.Text = "00:00";
				}
				
				cmbCp_combobigo.SelectedIndex = 0;
				m_iCombobigotype = 0;
				cmbCp_del_status.SelectedIndex = 0;
				m_iDelstatustype = 0;
			}

			if (GVar.ConfigDB.AddonAllalor == true)
			{
				cmbPurchasetype_allalor.SelectedIndex = 0;
				m_iPurchasetype = 0;
				cmbReturnyn_allalor.SelectedIndex = 0;
				btn_Return_Find.IsEnabled = false;
				dck_Return.IsEnabled = true;
			}

			if( GVar.ConfigDB.AddonAskjay && m_bizMode == BizMode.SALE ) {
				cmbAck_del_type.SelectedIndex = 0;
				cmbAck_ship_type.SelectedIndex = 0;
				txtAsk_packing.Text = string.Empty;
				txtAsk_memo.Text = string.Empty;
				txtAsk_price.Text = "0";
				txtAsk_ship_charge.Text = "0";
				txtAsk_special_charge.Text = "0";
				txtAsk_etc_charge.Text = "0";
			}

			// The closed-slip lock is lifted only if the last loaded slip was closed.
			if( m_isClosedData )
			{
				m_isClosedData = false;
				lblClosingCaption.Visibility = Visibility.Hidden;
				SetInputEnabled(true, true);
			}

			// Detail rows are cleared last, and the two grid focus flags return to their start
			// values.
			if( m_dtTableDet != null ) m_dtTableDet.Clear();
			m_bMoveLastRow = false;
			m_bFirstGridFocus = true;

		}

		/// <summary>
		/// 판매UC를 새로 갱신한다
		/// </summary>
		private void RefreshSale() {
			string findTag = "SaleSaveUC_" + m_bizMode.ToString();

			SaleSaveUC saleUC = null;
			// 이미 판매UC가 열려 있는지 확인
			saleUC = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName( findTag, true ) as SaleSaveUC;
			if( saleUC == null ) {
				saleUC = new SaleSaveUC( m_bizMode );
				((MainWindow)Application.Current.MainWindow).MdiChildShow( saleUC, false, true );
				return;
			}
			saleUC.RefreshSheet_Order();
		}
		#endregion

		#region ======== FBox 이벤트 ========
		/// <summary>
		/// After a project lookup with ToolSmart in sale mode, the consignee phone, second phone
		/// and main address come from the project's hpno, faxno and first remarks line; a failed
		/// lookup clears them. For a saved slip the project code is assigned, and if ChangedAssign
		/// returns false nothing more is written. Otherwise the consignee fields are assigned too
		/// and the master is updated.
		/// </summary>
		private void fbProject_AfterFind(object sender, bool succ) {
			dataGrid1.Focus();
			if( !succ ) {
				if( GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE ) {
					txtConsigneeTelno.Text = string.Empty;
					txtConsigneeHpno.Text = string.Empty;
					txtConsigneeAddrM.Text = string.Empty;
				}
			}
			else if( GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE ) {
				DataRow drSelected = fbProject.ResultDataRow;
				txtConsigneeTelno.Text = drSelected["hpno"].ToString();
				txtConsigneeHpno.Text = drSelected["faxno"].ToString();
				string[] address = drSelected["remarks"].ToString().Split( new string[] { Environment.NewLine }, StringSplitOptions.None );
				if( address.Length >= 1 ) {
					txtConsigneeAddrM.Text = address[0];
				}
			}

			if( MasterIndex != -1 ) {
				if( !m_dtRowMst.ChangedAssign( "gcode", fbProject.GetCodeToInt(0) ) ) return;

				if( GVar.ConfigDB.AddonToolSmart && m_bizMode == BizMode.SALE ) {
					m_dtRowMst.ChangedAssign( "consignee_telno", txtConsigneeTelno.Text );
					m_dtRowMst.ChangedAssign( "consignee_hpno", txtConsigneeHpno.Text );
					m_dtRowMst.ChangedAssign( "consignee_addr_m", txtConsigneeAddrM.Text );
				}

				UpdateMaster( "gcode" );
			}
        }

		/// <summary>
		/// Runs only after a successful customer lookup. With delivery-info linking on, the
		/// consignee fields are copied from the customer row. For a saved slip they're written to
		/// the master, and if UpdateMaster fails the boxes are refilled from the customer row's
		/// Original values.
		/// </summary>
		private void fbCustomer_AfterFind(object sender, bool succ) {
			dataGrid1.Focus();
			if( !succ ) return;

			if( m_cfgForm.GetValue( "거래처배송정보연동", "False" ) == "True" ) {
				DataRow drCust = fbCustomer.ResultDataRow;
				fbCustomer2.Text = drCust["comp_name"].ToString();
				txtConsigneeTelno.Text = drCust["telno"].ToString();
				txtConsigneeHpno.Text = drCust["hpno"].ToString();
				txtConsigneeZipcode.Text = drCust["zipcode"].ToString();
				txtConsigneeAddrM.Text = drCust["addr_m"].ToString();
				txtConsigneeAddrD.Text = drCust["addr_d"].ToString();
				if( MasterIndex != -1 ) {
					m_dtRowMst.ChangedAssign( "consignee_name", fbCustomer2.Text );
					m_dtRowMst.ChangedAssign( "consignee_telno", txtConsigneeTelno.Text );
					m_dtRowMst.ChangedAssign( "consignee_hpno", txtConsigneeHpno.Text );
					m_dtRowMst.ChangedAssign( "consignee_zipcode", txtConsigneeZipcode.Text );
					m_dtRowMst.ChangedAssign( "consignee_addr_m", txtConsigneeAddrM.Text );
					m_dtRowMst.ChangedAssign( "consignee_addr_d", txtConsigneeAddrD.Text );
					if( UpdateMaster( "[FBCUST2]" ) == false ) {
						fbCustomer2.Text = drCust["comp_name", DataRowVersion.Original].ToString();
						txtConsigneeTelno.Text = drCust["telno", DataRowVersion.Original].ToString();
						txtConsigneeHpno.Text = drCust["hpno", DataRowVersion.Original].ToString();
						txtConsigneeZipcode.Text = drCust["zipcode", DataRowVersion.Original].ToString();
						txtConsigneeAddrM.Text = drCust["addr_m", DataRowVersion.Original].ToString();
						txtConsigneeAddrD.Text = drCust["addr_d", DataRowVersion.Original].ToString();
						return;
					}
					txtConsigneeTelno.IsModified = false;
					txtConsigneeHpno.IsModified = false;
					txtConsigneeZipcode.IsModified = false;
					txtConsigneeAddrM.IsModified = false;
					txtConsigneeAddrD.IsModified = false;
				}
			}
			// A different customer clears the project and its gcode, and limits the project search
			// to the new customer.
			bool newCust = false;
			if( m_dtRowCust == null || (int)m_dtRowCust["code"] != fbCustomer.GetCodeToInt(0) ) {
				newCust = true;
				fbProject.ClearTextAndCode();
				m_dtRowMst.ChangedAssign( "gcode", fbProject.GetCodeToInt(0) );
				if( GVar.ConfigDB.AddonProjectManage ) {
					((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomer.GetCodeToInt(0);
				}
			}
			// On a saved slip with the new-slip-on-change setting, the same customer just reloads
			// the slip. A different customer starts a new slip via btnNew, and the chosen customer
			// is put back into the box. Without that setting, ccode is written to the master
			// directly.
			if( MasterIndex != -1 ) {
				if( m_cfgForm.GetValue("거래처변경시_새전표", "True") == "True" ) {
					if( newCust == false ) {
						RefreshDataTable( MasterIndex, false );
						return;
					}

					int ccode = fbCustomer.GetCodeToInt(0);
					string ctext = fbCustomer.Text;
					
					ControlsUtil.PerformClick( btnNew );
					fbCustomer.SetTextCode( ccode, ctext );
				}
				else {
					if( !m_dtRowMst.ChangedAssign( "ccode", fbCustomer.GetCodeToInt(0) ) ) return;
					UpdateMaster( "ccode" );
					return;
				}
			}

			// For a slip without a master, ccode is assigned and CustomerAfter runs. A stopped
			// customer or a failed signing check then resets to a new slip and puts focus back on
			// the customer box.
			if( MasterIndex == -1 ) {
				bool isFind = true;
				m_dtRowMst.ChangedAssign( "ccode", fbCustomer.GetCodeToInt(0) );
				if (GVar.ConfigDB.AddonAllalor == true)
				{
					// In mode 0 with Allalor type 1, customer follow-up runs only after a purchase
					// type above 0 is chosen. Otherwise the trade-stop and signing checks below
					// are skipped.
					if ((int)m_bizMode == 0 && m_iAllalorType == 1)
					{
						if (cmbPurchasetype_allalor.SelectedIndex > 0)
						{
							CustomerAfter();
						}
						else
						{
							isFind = false;
						}
					}
					else
					{
						CustomerAfter();
					}
				}
				else
				{
					CustomerAfter();
				}

				if (isFind == true)
				{
					//거래처 중지 점검
					if ((bool)m_dtRowCust["tradestop_yn"] && CustomersTable.IsSaleStopYn(fbCustomer.Text, true))
					{
						ControlsUtil.PerformClick(btnNew);
						fbCustomer.Focus();
						return;
					}

					//모두싸인
					if (GVar.ConfigDB.AddonModuSign == true && GVar.ConfigDB.AddonBrinelix1937Yn == true && m_bizMode == BizMode.SALE)
					{
						if (!CustomersTable.CheckModuSignDoc(m_dtRowCust, false))
						{
							ControlsUtil.PerformClick(btnNew);
							fbCustomer.Focus();
							return;
						}
					}
				}

				// With Weblink on and the user's notice option set, the customer's notice window
				// opens as a modal dialog.
				if (GVar.ConfigDB.AddonWeblink == true)
				{
					if (GVar.LoginUser.WeblinkNotiYn == true)
					{
						CustomerNoticeWindow win = new CustomerNoticeWindow(fbCustomer.Code)
						{
							Owner = this.Owner
						};
						win.ShowDialog();
					}
				}
			}
		}
		#endregion
	}
}
