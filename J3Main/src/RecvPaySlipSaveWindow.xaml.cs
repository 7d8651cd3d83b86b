/*
 * Handles one offset slip for a customer: a row in the receive table, paired with a payment row
 * that has the same office, date, customer and dealtype, so the customer's receivable and payable
 * are reduced by the same amount. Window_Loaded and ChangeMode load the slip into m_dtTable or
 * build a new row there. RefreshData then copies that row into the controls, and GetRecvPayPrice
 * fills in balances and a suggested amount for the chosen customer. Saving runs AssignData,
 * IsValid, then DbInsert or DbUpdate, then SetAccount and the caller's handler. The m_fOld*
 * fields, m_ccode and m_dOldDealdate hold the slip as it was loaded, and the balance recomputation
 * and restore steps depend on them staying fixed until the next load.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using System.Diagnostics;
using MjLib;
using MjWpfForms;

namespace J3Main
{
	/// <summary>
	/// 매출출금우표저장
	/// </summary>
	public partial class RecvPaySlipSaveWindow : Window
	{
		#region "멤버변수, 상수 영역"

		/// <summary>
		/// Table the slip is read from; LoadDataTable builds its query around it with the alias m.
		/// </summary>
		private string MainTable = string.Empty;
		/// <summary>
		/// Table helper used for new rows, validation, offset insert/update and SetAccount.
		/// </summary>
		private RecvPayTable m_dbObject;
		/// <summary>
		/// Holds the slip at index 0; every method here reads or writes Rows[0] only.
		/// </summary>
		private DataTable m_dtTable;
		private IConfigManager m_cfgForm;
		private SaveMode m_saveMode;
		/// <summary>
		/// Index 0 is the receive key being edited and index 1 is the paired payment key found by
		/// FindKey_Buy. Both stay "-1" until an edit is loaded.
		/// </summary>
		string[] m_CurNidx = {"-1", "-1"};
		/// <summary>
		/// Deal date as loaded. It is compared with the picker to detect a date change and is
		/// checked against the closing date.
		/// </summary>
		DateTime m_dOldDealdate;
		/// <summary>
		/// Customer biztype read by GetRecvPayPrice; IsValid accepts only 2. It starts at 0, so
		/// saving is refused until a customer lookup has succeeded.
		/// </summary>
		int m_iCustPart;
		/// <summary>
		/// Amount as loaded. Get_cur adds it back when the customer is unchanged, and both restore
		/// methods add it to the old balances.
		/// </summary>
		double m_fOldTot;
		/// <summary>
		/// Receivable and payable as loaded with the slip, shown again by GetRecvPayPrice when
		/// neither the customer nor the date has changed.
		/// </summary>
		double m_fOldSale;
		double m_fOldBuy;
		/// <summary>
		/// Customer code as loaded, empty for a new slip; compared with the finder's code to tell
		/// whether the customer was switched.
		/// </summary>
		string m_ccode;
		/// <summary>
		/// Title without the mode suffix, so ChangeMode can append a different one.
		/// </summary>
		string m_sTitle;
		/// <summary>
		/// Snapshot of the office-level balance row for the loaded customer and office. It is taken
		/// only in EDIT with the add-on enabled and is null otherwise.
		/// </summary>
		private DataRow m_oldOfficeXCustomerCurrentBalanceRow;
		private const int CODE_MAX_LENGTH = 4;
		#endregion

		#region "외부에서 설정을 위한 프로퍼티 영역"
		/// <summary>
		/// 수정, 검색일 경우 해당키를 지정한다.
		/// 신규일 경우 -1값이 리턴된다.
		/// </summary>
		public string Nidx { get; set; }
		/// <summary>
		/// 계속입력 버튼을 보여줄것인지
		/// </summary>
		public bool IsShowContinue { private get; set; }
		/// <summary>
		/// 저장이 수행된 후 호출시켜줄 핸들러
		/// </summary>
		public SaveWindowDelegate CallerHandler { private get; set; }
		/// <summary>
		/// Customer preset by the caller. When non-empty it is put into the finder after load and
		/// after btnNew, and the New button is disabled.
		/// </summary>
		public string m_sCcode { get; set; }
		public string m_sCName { get; set; }

		#endregion
		
		/// <summary>
		/// Nidx defaults to "-1", meaning a new slip; for EDIT the caller sets Nidx before the
		/// window loads.
		/// </summary>
		public RecvPaySlipSaveWindow(SaveMode _saveMode)
		{
			InitializeComponent();
			m_fOldTot = 0;
			m_fOldSale = 0;
			m_fOldBuy = 0;
			m_saveMode = _saveMode;
			m_dbObject = new RecvPayTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			MainTable = "receive";
			Nidx = "-1";
			m_sCcode = "";
			m_sCName = "";
		}

		#region "윈도우 이벤트 영역"
		/// <summary>
		/// The order matters here. LoadDataTable must run before the mode switch because ADDNEW
		/// adds its row to the table it returns, and RefreshData must run after both because it
		/// reads Rows[0].
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			txtRemarks.MaxHeight = 100;
			if (!GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				this.Close();
				return;
			}
			this.fbCustomers.Parms = new CustomersFindWindow.Params("")
			{
				Ocode = GVar.LoginUser.OfficeCode,
				BizMode = BizMode.BOTH,
				IsOnlyBizeModeBoth = true,
			};

			// For a new slip Nidx is "-1", so the query matches no row and returns an empty table
			// that GetNewRow then fills with a fresh row.
			if (!LoadDataTable(Nidx))
			{
				this.Close();
				return;
			}

			this.m_sTitle = this.Title;
			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					this.Title += Properties.Resources.Str04012;
					m_dbObject.GetNewRow(m_dtTable);
					
					// Defaults for a new slip: today's date, dealtype 4, no customer, and charge
					// code 0 with its default name.
					m_dtTable.Rows[0]["dealdate"] = DateTime.Today;
					m_dtTable.Rows[0]["dealtype"] = 4;				//입금
					m_dtTable.Rows[0]["submemo"] = Properties.Resources.Str06213;  //일계표 출금우표 항목
					m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
					m_dtTable.Rows[0]["ccode"] = DBNull.Value;
					m_dtTable.Rows[0]["charge_code"] = 0;
					m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
					m_dtTable.Rows[0]["gcode"] = 0;

					// Accepting the defaults makes them the baseline, so Window_Closing's Modified
					// check reacts only to the user's changes.
					m_dtTable.Rows[0].AcceptChanges();

					break;
				case SaveMode.EDIT:
					this.Title += Properties.Resources.Str04013;
					m_CurNidx[0] = Nidx;
					// Finds the payment row paired with this receive row so DbUpdate can write
					// both.
					m_CurNidx[1] = FindKey_Buy(Nidx);
					break;
				default:
					break;
			}

			if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
			{
				chkContinueSave.Visibility = Visibility.Visible;
				// The stored setting is compared as text with "False"; any other stored value
				// checks the box.
				if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
				{
					chkContinueSave.IsChecked = false;
				}
				else
				{
					chkContinueSave.IsChecked = true;
				}
			}
			else
			{
				chkContinueSave.Visibility = Visibility.Collapsed;
			}

			if (!RefreshData())
			{
				this.Close();
				return;
			}
			// In EDIT, RefreshData has already set the customer, so this loads biztype and, with
			// the date and customer unchanged, shows the values as loaded.
			if (m_saveMode == SaveMode.EDIT)
			{
				GetRecvPayPrice(this.fbCustomers.Code);
			}

			fbCustomers.Focus();

			// A preset customer replaces whatever RefreshData put in the finder and refreshes the
			// balances for it.
			if (m_sCcode != "")
			{
				btnNew.IsEnabled = false;
				fbCustomers.SetTextCode(m_sCcode, m_sCName);
				GetRecvPayPrice(m_sCcode);
			}

			// The snapshot is taken before any edit, so Before_Office_Customers_Update restores
			// from the values as they were on load.
			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && m_saveMode == SaveMode.EDIT)
			{
				int sCcode = GMod.ConvertToInt(m_dtTable.Rows[0]["ccode"]);
				int sOcode = GMod.ConvertToInt(m_dtTable.Rows[0]["ocode"]);
				string sQuery = "SELECT *";
				sQuery += " FROM office_x_customer_current_balance";
				sQuery += string.Format(" WHERE ccode = {0} AND ocode = {1}", sCcode, sOcode);

				this.m_oldOfficeXCustomerCurrentBalanceRow = GVar.Db.GetDataRow(sQuery);
			}

		}

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// F2 with no modifier keys goes through the save button's click path, so the same
			// checks apply as for a mouse click.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				ControlsUtil.PerformClick(this.btnSave);
				e.Handled = true;
			}
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Closes the window after it is shown when the user lacks input authority for the slip
			// screen.
			if (!GVar.Auth.CheckAuth("RecvPaySlipManageUC", AuthorityType.INPUT, false, true, true))
			{
				this.Close();
				return;
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Short-circuit order matters. AssignData runs only when the dialog was not accepted
			// and a row exists, and it copies the form into the row so that RowState can show a
			// difference. Answering No cancels the close; answering Yes closes without saving.
			if (this.DialogResult != true
				&& m_dtTable != null && m_dtTable.Rows.Count > 0
				&& AssignData()  // 폼값으로 데이터테이블로 모두 옮겼고
				&& m_dtTable.Rows[0].RowState == DataRowState.Modified  // 여전히 데이터테이블이 수정된 상태(변화된 값이 있음)
				&& MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
			{
				e.Cancel = true;
			}
			else
			{
				// Runs for every close that is not cancelled, including accepted dialogs.
				GMod.WindowClosingCommon(this, m_cfgForm);
			}
		}
		#endregion

		#region 폼 이벤트 영역
		private void btnClose_Click(object sender, RoutedEventArgs e) //닫기 버튼 눌렸을때 이벤트
		{
		}
		#endregion

		#region "멤버 영역"
		/// <summary>
		/// 오픈시 데이터테이블에 데이터를 로딩한다.
		/// </summary>
		private bool LoadDataTable(string _code)
		{
			long nidx;
			// A key that does not parse as a number fails the load, and the callers then close the
			// window.
			if (!long.TryParse(_code, out nidx))
			{
				return false;
			}
		   
			// Because customers is inner-joined, a slip whose customer row is missing returns no
			// row. cur_baln is receivable minus payable; for example, 800 - 300 gives 500.
			string sQuery = " select " +
                                " m.nidx, " +
                                " m.dealdate, " +
                                " m.ocode, " +
                                " m.ccode, " +
                                " c.comp_alias, " +
                                " c.comp_name, " +
                                " m.amount, " +
                                " m.total, " +
                                " m.dc, " +
                                " m.dealtype, " +
                                " m.fee, " +
                                " m.subcode, " +
                                " m.submemo, " +
                                " m.expiredate, " +
                                " m.charge_code, " +
                                " e3.name as charge_name, " +
                                " m.remarks, " +
                                " m.dealidx, " +
                                " m.input_type, " +
                                " m.billnote_code, " +
                                " bi.code as billnote_name, " +
                                " m.card_code, " +
                                " cc.name as card_name, " +
                                " m.bankbook_code, " +
                                " bb.name as bank_name, " +
                                " m.`savepoint`, " +		
                                " m.usepoint, " +
                                " m.amount + m.dc + m.usepoint as oldtot, " +
                                " m.usepoint - m.`savepoint` as oldpoint, " +
                                " m.gcode, " +
                                " ct.const_name as const_name, " +
                                " m.accountbook_code, " +
                                " m.ret_pair_nidx, " +
                                " m.approvaltype, " +
                                " m.changemoney, " +
                                " m.data_creator, " +
                                " e2.name as data_creator_name, " +
                                " m.data_updater, " +
                                " e3.name as data_updater_name, " +
                                " m.data_updated, " +
                                " m.data_created, " +
								" c.cur_arrear AS cur_arrear, " +  
								" c.cur_recvbl AS cur_recvbl, " +
								" c.cur_recvbl - c.cur_arrear as cur_baln, " +
                                " m.userstype " +
                            " from " + MainTable +" m " +
							" inner join customers c on m.ccode = c.code " +
                            " left join employees e1 on m.data_updater = e1.code " +
                            " left join employees e2 on m.data_creator = e2.code " +
                            " left join employees e3 on m.charge_code = e3.code " +
                            " LEFT JOIN billnote bi ON m.billnote_code = bi.code " +
                            " LEFT JOIN credit_card cc on m.card_code = cc.nidx " +
                            " LEFT JOIN bankbook bb on m.bankbook_code = bb.nidx " +
                            " LEFT JOIN constrt ct ON m.gcode = ct.code " +
                            " where m.nidx = " + nidx.ToString();
			m_dtTable = GVar.Db.GetDataTable(sQuery);

			// A null table means the query failed, and the load fails for both modes.
			if (m_dtTable == null)
			{
				return false;
			}
			// An empty result is a failure only in EDIT; for ADDNEW it is the expected starting
			// point.
			if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 폼에 데이터를 보낸다
		/// </summary>
		private bool RefreshData()
		{
			// Assumes a row exists; callers reach this only after LoadDataTable and, for ADDNEW,
			// after GetNewRow.
			DataRow dr = m_dtTable.Rows[0];
			dtpDealdate.EditValue = GMod.ConvertToDateTime(dr["dealdate"]);
			// Captures the date before the user can change it; IsValid and GetRecvPayPrice compare
			// against it.
			m_dOldDealdate = dtpDealdate.DateTime;
			if (m_saveMode != SaveMode.ADDNEW)    
			{
				fbCustomers.SetTextCode(dr["ccode"].ToString(), dr["comp_name"].ToString());
				m_ccode = dr["ccode"].ToString();
			}
			else
			{
				// A new slip starts with an empty finder, and m_ccode is empty so any chosen
				// customer counts as changed.
				fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
				m_ccode = string.Empty;
			}
			fbEmployees.SetTextCode(dr["charge_code"].ToString(), dr["charge_name"].ToString());
			
			txtSaleBaln.Text = dr["cur_recvbl"].ToString();
			txtBuyBaln.Text = dr["cur_arrear"].ToString();
			txtAmount.Text = dr["amount"].ToString();
			txtBaln.Text = dr["cur_baln"].ToString();

			// These as-loaded values are reused later by Get_cur, GetRecvPayPrice and
			// Before_Customers_Update.
			m_fOldTot = double.Parse(dr["amount"].ToString()); 
			m_fOldSale = double.Parse(dr["cur_recvbl"].ToString());
			m_fOldBuy = double.Parse(dr["cur_arrear"].ToString());

			txtRemarks.Text = dr["remarks"].ToString();
			
			//시스템정보
			if (m_saveMode != SaveMode.ADDNEW)
			{
				// Audit fields are shown only for an existing slip.
				txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
				txtDataCreatorName.Text = dr["data_creator_name"].ToString();
				txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
				txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
				txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
				txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
			}
			
			return true;
		}

		/// <summary>
		/// 폼의 정보를 파라메터로 넘어온 데이터테이블에 재정의하여 넣어준다.
		/// </summary>
		private bool AssignData()
		{
			// Copies every form value into row 0 through TableBase.ChangedAssign and returns true.
			System.Data.DataRow Row = m_dtTable.Rows[0];

			//nidx
			if (m_saveMode != SaveMode.ADDNEW)
			{
				// Only an existing slip gets its key written back; a new row keeps the key
				// assigned at insert.
				TableBase.ChangedAssign(Row, "nidx", Nidx);
			}

			//ocode
			TableBase.ChangedAssign(Row, "ocode", GVar.LoginUser.OfficeCode);

			//dealdate
			TableBase.ChangedAssign(Row, "dealdate", dtpDealdate.EditValue);

			//ccode
			if (fbCustomers.Code != "")
			{
				TableBase.ChangedAssign(Row, "ccode", fbCustomers.Code);
			}
			else
			{
				// With no customer the column is set to DBNull; IsValid then stops the save on the
				// empty finder code.
				TableBase.ChangedAssign(Row, "ccode", DBNull.Value);
			}
			
			//amount
			TableBase.ChangedAssign(Row, "amount", txtAmount.Value);

			//dc
			TableBase.ChangedAssign(Row, "dc", 0);

			//savepoint, usepoint
			TableBase.ChangedAssign(Row, "savepoint", 0);
			TableBase.ChangedAssign(Row, "usepoint", 0);

			//total
			TableBase.ChangedAssign(Row, "total",txtAmount.Value);

			//curbuy, cursale
			if (fbCustomers.Code != "")
			{
				// Stores the balances the customer will have after this slip, as computed by
				// Get_cur; this is skipped when no customer is chosen.
				TableBase.ChangedAssign(Row, "cur_arrear", Get_cur(fbCustomers.Code, BizMode.BUY));
				TableBase.ChangedAssign(Row, "cur_recvbl", Get_cur(fbCustomers.Code, BizMode.SALE));
			}
			
			//charge
			if (fbEmployees.Code != "")
			{
				TableBase.ChangedAssign(Row, "charge_code", fbEmployees.Code);
			}
			else
			{
				// No employee chosen is stored as charge code 0, the same default a new row gets.
				TableBase.ChangedAssign(Row, "charge_code", 0);
			}

			//remarks
			TableBase.ChangedAssign(Row, "remarks", txtRemarks.Text);

			return true;
		}
				
		/// <summary>
		/// 저장수행
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			bool sSucc = false;

			// Focusing the button takes focus away from any editor before the form is read.
			if (!btnSave.IsFocused)
			{
				btnSave.Focus();
			}

			if (!AssignData()) return;//데이터를 모두 읽어왔고

			if (!IsValid()) return;//유효성 체크

			switch (this.m_saveMode)
			{
				case SaveMode.ADDNEW:
					sSucc = DbInsert();
					break;
				case SaveMode.EDIT:
					// If the customer was switched while editing, the old customer's balances are
					// restored first, along with the office-level balances when the add-on is on.
					// A failed customer restore ends the save with the failure message.
					if(this.fbCustomers.Code != m_ccode)
					{
						if (!Before_Customers_Update())
						{
							sSucc = false;
							break;
						}

						if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
						{
							this.Before_Office_Customers_Update();
						}
					}
					sSucc = DbUpdate();					
					break;
				default:
					break;
			}

			// Any failure stops here, before Nidx, SetAccount or the caller are touched.
			if (!sSucc)
			{
				MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}

			// Keeps the key from before Nidx is replaced (by m_CurNidx[0] in EDIT, else by
			// FindKey). SetAccount receives it through int.Parse, so it must be numeric here.
			string saveMode = this.Nidx;
			this.Nidx = (this.m_saveMode == SaveMode.EDIT) ? this.m_CurNidx[0] : this.FindKey(Nidx);
			// The row gets its final key and is accepted, so it is in the unchanged state before
			// SetAccount and any later close check.
			this.m_dtTable.Rows[0]["nidx"] = this.Nidx;
			this.m_dtTable.Rows[0].AcceptChanges();

			m_dbObject.SetAccount(GVar.Db, this.m_dtTable, BizMode.SALE, m_saveMode, 
				int.Parse(saveMode), false, false);

			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

			// The caller receives the key held in Nidx after the save and the mode the save ran
			// in.
			if (this.CallerHandler != null)
			{
				this.CallerHandler(this.Nidx, this.m_saveMode);
			}

			// When continuing, the window stays open for another new slip; otherwise setting
			// DialogResult closes it, and Window_Closing skips the unsaved prompt.
			if (this.chkContinueSave.IsChecked == true && this.m_saveMode == SaveMode.ADDNEW)
			{
				this.ContinueAddNew();
			}
			else
			{
				this.DialogResult = true;
			}

		}
		/// <summary>
		/// 계속입력 누른 후에 화면을 재구성하는 메서드
		/// </summary>
		private void ContinueAddNew()
		{
			this.Nidx = "-1";
			// Clearing before GetNewRow leaves exactly one row, rebuilt with the same defaults
			// Window_Loaded uses, while m_saveMode stays ADDNEW.
			m_dtTable.Rows.Clear();
			m_dbObject.GetNewRow(m_dtTable);
			m_dtTable.Rows[0]["dealdate"] = DateTime.Today;
			m_dtTable.Rows[0]["dealtype"] = 4;				//입금
			m_dtTable.Rows[0]["submemo"] = Properties.Resources.Str06213;  //일계표 출금우표 항목
			m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
			m_dtTable.Rows[0]["ccode"] = DBNull.Value;
			m_dtTable.Rows[0]["charge_code"] = 0;
			m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
			m_dtTable.Rows[0]["gcode"] = 0;
			m_dtTable.Rows[0].AcceptChanges();
			// RefreshData re-reads the new row, resetting the form and the as-loaded fields.
			if (!RefreshData())
			{
				this.Close();
				return;
			}
		}
		
		/// <summary>
		/// 폼 저장시 혹은 삭제시 데이터의 유효성 검사 수행
		/// </summary>
		private bool IsValid()
		{
			// Checks run in order. The first failure shows a message, focuses the relevant control
			// and returns false.
			string sQuery = "";
			//입력검사
			if (fbCustomers.Code == "")//거래처가 지정되어 있지 않으면
			{
				MsgBox.ShowInformation(Properties.Resources.Str06206, Properties.Resources.Str04808);
				fbCustomers.Focus();
				return false;
			}

			//마감 체크
			if (DateTime.Compare(this.m_dOldDealdate, GVar.ConfigDB.LastClosingDate) <= 0)  //편집전 날짜
			{
				MessageBox.Show(string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
				this.dtpDealdate.Focus();
				return false;
			}
			if (DateTime.Compare(this.dtpDealdate.DateTime, GVar.ConfigDB.LastClosingDate) <= 0)  //편집후 날짜
			{
				MessageBox.Show(string.Format(Properties.Resources.Str05031, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
				this.dtpDealdate.Focus();
				return false;
			}

			//미래의 날짜입니다
			if (this.dtpDealdate.DateTime > DateTime.Today)
			{
				if (MessageBox.Show(Properties.Resources.Str06186, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
				{
					this.dtpDealdate.Focus();
					return false;
				}
			}


			//외상구분 체크
			if (m_iCustPart != 2)
			{
				MessageBox.Show(Properties.Resources.Str06207, Properties.Resources.Str01055);
				this.fbCustomers.Focus();
				return false;
			}

			//금액 체크
			if (txtAmount.Text == "0")
			{
				MessageBox.Show(Properties.Resources.Str06205, Properties.Resources.Str04808);
				this.txtAmount.Focus();
				return false;
			}

			// A new slip is refused when a payment row with dealtype 4 already exists for the same
			// customer and date.
			if (m_saveMode == SaveMode.ADDNEW)
			{
				// 수금, 지급 체크

				sQuery = " select count(*) as cnt from payment where";
				sQuery += " ccode = " + int.Parse(this.fbCustomers.Code).ToString();
				sQuery += " and dealdate = '" + dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
				sQuery += " and dealtype = " + 4.ToString(); //입금

				if (int.Parse(GVar.Db.ExecuteScalar(sQuery)) > 0)
				{					
					MessageBox.Show(Properties.Resources.Str06208 + "\n\n"
						+ Properties.Resources.Str06209  + "\n\n"
						+ Properties.Resources.Str06210, Properties.Resources.Str01055);
					return false;					
				}

				// A zero receivable or payable on screen means there is nothing to offset.
				if (txtSaleBaln.Text == "0" || txtBuyBaln.Text == "0")   //외상 잔액==0
				{
					MessageBox.Show(Properties.Resources.Str06211  + "\n\n"
						+ Properties.Resources.Str06212, Properties.Resources.Str06220);
					txtAmount.Focus();
					return false;
				}
			}
			else if (m_saveMode == SaveMode.EDIT && DateTime.Compare(this.m_dOldDealdate, dtpDealdate.DateTime) != 0)
			{
				// 수금, 지급 체크

				sQuery = " select count(*) as cnt from payment where";
				sQuery += " ccode = " + int.Parse(this.fbCustomers.Code).ToString();
				sQuery += " and dealdate = '" + dtpDealdate.DateTime.ToString("yyyy-MM-dd") + "'";
				sQuery += " and dealtype = " + 4.ToString(); //입금

				if (int.Parse(GVar.Db.ExecuteScalar(sQuery)) > 0)
				{					
					MessageBox.Show(Properties.Resources.Str06208 + "\n\n"
						+ Properties.Resources.Str06209, Properties.Resources.Str01055);
					return false;
				}
			}

			// DB클래스에서 판단
			if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
			{
				if (m_dbObject.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(m_dbObject.LastInvalidErrMessage);
				}
				Control ctr = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
				if (ctr != null)
				{
					if (ctr.Focusable) ctr.Focus();
				}

				return false;
			}

			return true;
		}


		/// <summary>
		/// Stamps the creator and updater before inserting. After success, the row's nidx is read
		/// into Nidx, which btnSave then uses.
		/// </summary>
		private bool DbInsert()
		{
			m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
			m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;
			if (!m_dbObject.InsertRow_OffSet(m_dtTable.Rows[0], true))
			{
				return false;
			}
			Nidx = m_dtTable.Rows[0]["nidx"].ToString();

			return true;
		}
		/// <summary>
		/// The same row is written twice: with SALE against the receive key and with BUY against
		/// the paired payment key from FindKey_Buy. It returns false as soon as either write fails.
		/// </summary>
		private bool DbUpdate()
		{
			m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

			if (!m_dbObject.UpdateRow_OffSet(m_dtTable.Rows[0], this.m_CurNidx[0], true, BizMode.SALE))
			{
				return false;
			}
			if (!m_dbObject.UpdateRow_OffSet(m_dtTable.Rows[0], this.m_CurNidx[1], true, BizMode.BUY))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Saves the checkbox state so Window_Loaded can restore it next time.
		/// </summary>
		private void chkContinueSave_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
		}
		/// <summary>
		/// A failed lookup clears the balance, amount, remarks and charge fields so no figures from
		/// the previous customer remain.
		/// </summary>
		private void fbCustomers_AfterFind(object sender, bool succ)
		{
			if (succ == true)
			{
				GetRecvPayPrice(fbCustomers.Code);
			}
			else
			{
				txtOffset.Text = "";
				txtSaleBaln.Text = "0";
				txtBuyBaln.Text = "0";
				txtAmount.Text = "0";
				txtBaln.Text = "0";
				txtRemarks.Text = "";
				fbEmployees.SetTextCode("", "");
			}
		}

		/// <summary>
		/// Reads the customer's balances and biztype, recomputes the balances as of the picker date
		/// when the date or customer differs from the loaded slip, and lets the mode decide what is
		/// shown. An empty code becomes "-1", which matches no customer, so the balances start at
		/// zero.
		/// </summary>
		private void GetRecvPayPrice(string _code)
		{
			string sQuery = "";
			double fBuy = 0;
			double fSale = 0;
			double fBaln = 0;
			if (_code == "")
			{
				_code = "-1";
			}
			sQuery = " SELECT " +
				" a.cur_arrear, " +
				" a.cur_recvbl, " +
				" a.biztype, " +
				" a.biztype, " +
				" a.remarks, " +
				" a.memo, " +
				" a.charge_code, " +
				" e1.name as charge_name " +
				" FROM customers as a " +
				" left join employees e1 on a.charge_code = e1.code "+
				" WHERE a.code = " + int.Parse(_code).ToString();
			DataTable dt = GVar.Db.GetDataTable(sQuery);
			if (dt.Rows.Count > 0)
			{
				DataRow r = dt.Rows[0];
				fBuy = double.Parse(r["cur_arrear"].ToString());
				fSale = double.Parse(r["cur_recvbl"].ToString());
				fBaln = fSale - fBuy;
				m_iCustPart = int.Parse(r["biztype"].ToString());
				txtOffset.Text = r["remarks"].ToString();
				// The customer's charge employee is filled in only when none is chosen, so the
				// user's choice is not overwritten.
				if (fbEmployees.Code == "")
				{
					fbEmployees.SetTextCode(r["charge_code"].ToString(), r["charge_name"].ToString());
				}

			}
			else
			{
				fBuy = 0;
				fSale = 0;
				fBaln = 0;
			}
			// Changed date or customer: the balances come from CustomersTable.GetCurnBalance at
			// the picker date rather than the stored customer columns.
			if (dtpDealdate.DateTime != m_dOldDealdate || fbCustomers.Code != m_ccode)
			{
				fBuy = CustomersTable.GetCurnBalance(GVar.Db, int.Parse(_code), BizMode.BUY, dtpDealdate.DateTime, false);
				fSale = CustomersTable.GetCurnBalance(GVar.Db, int.Parse(_code), BizMode.SALE, dtpDealdate.DateTime, false);
				fBaln = fSale - fBuy;
			}
			switch (m_saveMode)
			{
				case SaveMode.ADDNEW:
					txtSaleBaln.Text = fSale.ToString();
					txtBuyBaln.Text = fBuy.ToString();
					txtBaln.Text = fBaln.ToString();
					// A new slip suggests the balance that is smaller in absolute value. For
					// example, a receivable of 300 and a payable of 500 suggest 300.
					if (Math.Abs(fSale) < Math.Abs(fBuy))
						txtAmount.Text = txtSaleBaln.Text;
					else
						txtAmount.Text = txtBuyBaln.Text;
					break;
				case SaveMode.EDIT:
					if(this.fbCustomers.Code != m_ccode || dtpDealdate.DateTime != m_dOldDealdate)
					{
						txtSaleBaln.Text = fSale.ToString();
						txtBuyBaln.Text = fBuy.ToString();
						txtBaln.Text = fBaln.ToString();
						// Compares signed values: a receivable of 500 and a payable of 300 suggest
						// 300, and equal balances pick the payable.
						if (fSale >= fBuy)
						{
							txtAmount.Text = txtBuyBaln.Text;
						}
						else
						{
							txtAmount.Text = txtSaleBaln.Text;
						}
					}
					else
					{
						// With the same customer and date, the values as loaded are shown again.
						txtSaleBaln.Text = m_fOldSale.ToString();
						txtBuyBaln.Text = m_fOldBuy.ToString();
						txtBaln.Text = (m_fOldSale - m_fOldBuy).ToString();
						txtAmount.Text = m_fOldTot.ToString();
					}
					break;
				default:
					break;
			}

		}

		private void btnCalculator_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(@"C:\Windows\System32\" + "calc.exe");
		}

		/// <summary>
		/// Returns, as text, the balance the customer will have after this slip. It reads the
		/// receivable or payable and subtracts the amount; in EDIT with the same customer the old
		/// amount is added back first. For example, a receivable of 1000, an old amount of 200 and
		/// a new amount of 300 give 900. An unknown customer gives "0".
		/// </summary>
		private string Get_cur(string _ccode, BizMode _m_BizMode)
		{
			string sQuery = "";
			double fBal = 0;
			sQuery = " SELECT cur_arrear, cur_recvbl FROM customers ";
			sQuery += " WHERE code = " + int.Parse(_ccode).ToString();
			DataTable dt = GVar.Db.GetDataTable(sQuery);
			if (dt.Rows.Count > 0)
			{
				DataRow r = dt.Rows[0];
				switch (m_saveMode)
				{
					case SaveMode.ADDNEW:
						switch (_m_BizMode)
						{
							case BizMode.BUY:
								fBal = (double.Parse(r["cur_arrear"].ToString()) - double.Parse(txtAmount.Value.ToString()));
								break;
							case BizMode.SALE:
								fBal = (double.Parse(r["cur_recvbl"].ToString()) - double.Parse(txtAmount.Value.ToString()));
								break;
							default:
								break;
						}
						break;
					case SaveMode.EDIT:
						switch (_m_BizMode)
						{	
							case BizMode.BUY:
								if(fbCustomers.Code != m_ccode)
								{
									fBal = double.Parse(r["cur_arrear"].ToString()) - double.Parse(txtAmount.Value.ToString());
								}
								else
								{
									fBal = (double.Parse(r["cur_arrear"].ToString()) + m_fOldTot) - double.Parse(txtAmount.Value.ToString());
								}
								break;
							case BizMode.SALE:
								if (fbCustomers.Code != m_ccode)
								{
									fBal = double.Parse(r["cur_recvbl"].ToString()) - double.Parse(txtAmount.Value.ToString());
								}
								else
								{
									fBal = (double.Parse(r["cur_recvbl"].ToString()) + m_fOldTot) - double.Parse(txtAmount.Value.ToString());
								}
								break;
							default:
								break;
						}
						break;
					default:
						break;
				}
			}
			return fBal.ToString();
		}
		/// <summary>
		/// Writes the old customer's balances back as the loaded values plus the old amount. For
		/// example, a receivable of 700, a payable of 400 and an amount of 300 become 1000 and 700.
		/// Assigning data_updated to itself leaves that column unchanged. If no row is updated the
		/// method returns false, and btnSave treats that as a failed save.
		/// </summary>
		private bool Before_Customers_Update()  //수금,지급액수를 외상매출,매입금에 반영한다
		{
			string sQuery = string.Empty;
			sQuery = "UPDATE customers SET " +
				"cur_arrear = " + (m_fOldBuy + m_fOldTot).ToString()
				+ " ,cur_recvbl = " + (m_fOldSale + m_fOldTot).ToString()
				+ " , data_updated = data_updated" 
				+ " where code = " + this.m_ccode;

			// upd 후
			if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
			{
				// 실패
				return false;
			}

			return true;
		}

		/// <summary>
		/// 매출이면 짝이 되는 매입의 키를 찾아내고, 매입이면 짝이 되는 매출의 키를 찾아낸다.
		/// </summary>
		private string FindKey(string _sKey)
		{
			// Returns the receive key whose office, date, customer and dealtype match the payment
			// row with the given key. It returns "-1" when nothing matches and the first key when
			// several do.
			string sKey = "-1";
			string sQuery = " select a.nidx from receive as a ";

			sQuery += " inner join payment as b on (a.ocode = b.ocode ";
			sQuery += " and a.dealdate = b.dealdate ";
			sQuery += " and a.ccode = b.ccode ";
			sQuery += " and a.dealtype = b.dealtype ";
			sQuery += " and b.nidx = " + int.Parse(_sKey).ToString() + ")";

			DataTable dt = GVar.Db.GetDataTable(sQuery);
			if (dt.Rows.Count > 0)
			{
				sKey = dt.Rows[0]["nidx"].ToString();
			}
			return sKey;
		}
		private string FindKey_Buy(string _sKey)
		{
			// The reverse of FindKey: returns the payment key matching the receive row with the
			// given key, or "-1" when nothing matches.
			string sKey = "-1";
			string sQuery = " select a.nidx from payment as a ";

			sQuery += " inner join receive as b on (a.ocode = b.ocode ";
			sQuery += " and a.dealdate = b.dealdate ";
			sQuery += " and a.ccode = b.ccode ";
			sQuery += " and a.dealtype = b.dealtype ";
			sQuery += " and b.nidx = " + int.Parse(_sKey).ToString() + ")";

			DataTable dt = GVar.Db.GetDataTable(sQuery);
			if (dt.Rows.Count > 0)
			{
				sKey = dt.Rows[0]["nidx"].ToString();
			}
			return sKey;
		}

		private void btnFind_Click(object sender, RoutedEventArgs e)
		{
			// The find window allows a single selection and no add-new. The chosen slip is
			// reloaded in EDIT, and New is re-enabled.
			FindWindowParamsBase param = new RecvPaySlipFindWindow.Params("")
			{
				IsAllowAddNew = false,
				IsAllowMultiSelect = false,
			};
			DataRow findRow = TableBase.ShowFindWindow(new RecvPayTable.DataFind(), param, Window.GetWindow(this));

			if (findRow != null)
			{
				Nidx = findRow["nidx"].ToString();
				ChangeMode(SaveMode.EDIT);
				btnNew.IsEnabled = true;
			}
		}
		private void btnNew_Click(object sender, RoutedEventArgs e)
		{
			// Reloads as a new slip, reapplies any preset customer, and disables New until a find
			// switches back to EDIT.
			Nidx = "-1";
			ChangeMode(SaveMode.ADDNEW);
			if (m_sCcode != "")
			{
				fbCustomers.SetTextCode(m_sCcode, m_sCName);
				GetRecvPayPrice(m_sCcode);
			}
			btnNew.IsEnabled = false;
		}
		
		/// <summary>
		/// Repeats Window_Loaded's loading sequence so the mode can change without reopening the
		/// window. The old amounts are zeroed first so the previous slip's values cannot reach
		/// GetRecvPayPrice or Get_cur. A failed load closes the window.
		/// </summary>
		private void ChangeMode(SaveMode _saveMode)
		{
			m_fOldTot = 0;
			m_fOldSale = 0;
			m_fOldBuy = 0;
			this.m_saveMode = _saveMode;
			if (!LoadDataTable(Nidx))
			{
				this.Close();
				return;
			}

			switch (this.m_saveMode)
			{
				case SaveMode.ADDNEW:
					this.Title = m_sTitle + Properties.Resources.Str04012;
					m_dbObject.GetNewRow(m_dtTable);
					
					m_dtTable.Rows[0]["dealdate"] = DateTime.Today;
					m_dtTable.Rows[0]["dealtype"] = 4;				//입금
					m_dtTable.Rows[0]["submemo"] = Properties.Resources.Str06213;  //일계표 출금우표 항목
					m_dtTable.Rows[0]["input_type"] = DataInputPath.BASIC;
					m_dtTable.Rows[0]["ccode"] = DBNull.Value;
					m_dtTable.Rows[0]["charge_code"] = 0;
					m_dtTable.Rows[0]["charge_name"] = Properties.Resources.Str00396;
					m_dtTable.Rows[0]["gcode"] = 0;

					m_dtTable.Rows[0].AcceptChanges();

					break;
				case SaveMode.EDIT:
					this.Title = m_sTitle + Properties.Resources.Str04013;
					m_CurNidx[0] = Nidx;
					m_CurNidx[1] = FindKey_Buy(Nidx);
					break;
				default:
					break;
			}
			if (!RefreshData())
			{
				this.Close();
				return;
			}			
			
			if (m_saveMode == SaveMode.EDIT)
			{
				GetRecvPayPrice(this.fbCustomers.Code);
			}

			// Cleared first, so a switch to a new slip, or a load with the add-on off, never keeps
			// the previous snapshot.
			this.m_oldOfficeXCustomerCurrentBalanceRow = null;
			if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && m_saveMode == SaveMode.EDIT)
			{
				int sCcode = GMod.ConvertToInt(m_dtTable.Rows[0]["ccode"]);
				int sOcode = GMod.ConvertToInt(m_dtTable.Rows[0]["ocode"]);
				string sQuery = "SELECT *";
				sQuery += " FROM office_x_customer_current_balance";
				sQuery += string.Format(" WHERE ccode = {0} AND ocode = {1}", sCcode, sOcode);

				this.m_oldOfficeXCustomerCurrentBalanceRow = GVar.Db.GetDataRow(sQuery);
			}
		}

		private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
		{
			// A date change recomputes the balances as of the new date once a customer is chosen.
			if (this.fbCustomers.Code != "")
			{
				GetRecvPayPrice(this.fbCustomers.Code);
			}
		}

		/// <summary>
		/// Office-level counterpart of Before_Customers_Update: it adds the old amount back to the
		/// snapshot's payable and receivable for the same customer and office. Without a snapshot
		/// there is nothing to restore and it returns true.
		/// </summary>
		private bool Before_Office_Customers_Update()  //수금,지급액수를 외상매출,매입금에 반영한다
		{
			if (this.m_oldOfficeXCustomerCurrentBalanceRow == null)
			{
				return true;
			}

			double prevCurArrear = GMod.ConvertToDouble(m_oldOfficeXCustomerCurrentBalanceRow["cur_arrear"]);
			double prevCurRecvbl = GMod.ConvertToDouble(m_oldOfficeXCustomerCurrentBalanceRow["cur_recvbl"]);

			int ccode = GMod.ConvertToInt(m_oldOfficeXCustomerCurrentBalanceRow["ccode"]);
			int ocode = GMod.ConvertToInt(m_oldOfficeXCustomerCurrentBalanceRow["ocode"]);
			
			string sQuery = string.Empty;
			sQuery = "UPDATE office_x_customer_current_balance SET " +
				"cur_arrear = " + (prevCurArrear + m_fOldTot).ToString()
				+ " ,cur_recvbl = " + (prevCurRecvbl + m_fOldTot).ToString()
				+ " , data_updated = data_updated"
				+ " where ccode = " + ccode.ToString()
				+ " AND ocode = " + ocode.ToString();

			if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
			{
				return false;
			}
			return true;
		}
		#endregion
	}
}
