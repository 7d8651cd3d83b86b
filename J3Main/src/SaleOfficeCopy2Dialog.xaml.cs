/*
 * Copies a group of sale or purchase detail rows into the opposite business mode at a linked
 * office, so a purchase becomes a sale and anything else becomes a purchase. The constructor sorts
 * the given rows by midx and seq. Loading checks authority, closing date and office, then resolves
 * the linked office and customer and fills the storehouse combo, plus the rack and rack-case
 * combos when the WMS add-on is on. On copy, each distinct midx in the sorted view produces one
 * new master, and each source row produces one detail under it; set products copied into a
 * purchase are expanded into their component products. Each copied source row gets its copy count
 * raised and may get a remarks marker; if the copy fails, the button handler rejects those
 * in-memory edits on the source table.
 */
namespace J3Main
{
	using J3Main.DbObject;
	using J3Main.Modules;
	using J3Main.Properties;
	using MjLib.DB;

	using MjLib;
	using MjLib.DB;
	using MjWpfControls;
	using MjWpfForms;
	using System;
	using System.Linq;
	using System.Data;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;

	/// <summary>
	/// SaleOfficeCopy2Dialog.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class SaleOfficeCopy2Dialog : Window
	{
		IConfigManager m_cfgForm;
		/// <summary>
		/// Source detail rows; their remarks and office_copy_count are edited in place during the
		/// copy, which is why a failed copy calls RejectChanges on this table.
		/// </summary>
		DataTable m_dtTable;
		private BizMode m_bizModeFrom; //현재 화면에 보여지는 매출/매입 모드
		private int m_officeCodeFrom;  //공장장 출고(입고) 처리할 사업장코드(매출/매입(출고/입고)대상 사업장)
		private int m_custCodeFrom; //공장장 출고(입고) 처리할 거래처코드(매출/매입(출고/입고)대상 거래처)
		private BizMode m_bizModeTo;
		private int m_officeCodeTo; //공장장 출고(입고) 처리로 매출/매입(출고/입고)되는 사업장의 코드
		private int m_storehouseCodeTo; //토출은 창고만 있음
		private int m_custCodeTo;   //공장장 출고(입고) 처리로 매출/매입(출고/입고)되는 거래처의 코드
		private string m_custNameTo; //공장장 출고(입고) 처리로 매출/매입(출고/입고)되는 거래처의 이름
		/// <summary>
		/// Rack and rack-case codes are read from the combos only when the WMS add-on is on;
		/// otherwise they keep their default and are not written to detail rows.
		/// </summary>
		private int m_rackCodeTo;
		private int m_rackcaseCodeTo; 
		/// <summary>
		/// Default view of the source table sorted by midx then seq, so rows of one master are
		/// consecutive; both validation and copy detect master boundaries by a change in midx while
		/// walking this view.
		/// </summary>
		DataView m_dtView;

		public SaleOfficeCopy2Dialog(BizMode _bizMode, int _officeCodeFrom, int _custCodeFrom, DataTable _dtTable)
		{
			InitializeComponent();

			m_dtTable = _dtTable;
			m_officeCodeFrom = _officeCodeFrom;
			m_custCodeFrom = _custCodeFrom;
			m_bizModeFrom = _bizMode;
			// The target mode is the opposite of the source: BUY becomes SALE, and any other
			// source mode becomes BUY.
			this.m_bizModeTo = ((this.m_bizModeFrom == BizMode.BUY) ? BizMode.SALE : BizMode.BUY);
			this.m_dtView = this.m_dtTable.DefaultView;
			this.m_dtView.Sort = "midx, seq";

			// The settings key combines the class name and the source mode, so purchase and sale
			// copies remember their window settings separately.
			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());
		}
		#region Event Handling
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		/// <summary>
		/// Each step runs only if the previous one succeeded, and any failure closes the window.
		/// Validation runs before InitControls, so the linked office is looked up only for rows
		/// that passed the checks.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				Close();
				return;
			}

			if (IsValidBefore() == false)
			{
				Close();
				return;
			}

			if (InitControls() == false)
			{
				Close();
				return;
			}
		}
		/// <summary>
		/// On failure, every pending change in the source table is rolled back, including remarks
		/// and copy counts already written to rows processed earlier in the loop. Setting
		/// DialogResult to true closes the modal dialog with success.
		/// </summary>
		private void btnCopy_Click(object sender, RoutedEventArgs e)
		{
			if (DoCopy() == false)
			{
				m_dtTable.RejectChanges();
				return;
			}

			this.DialogResult = true;
		}
		#endregion

		#region initControls
		/// <summary>
		/// Adjusts the title for purchase sources, resolves the target office and customer through
		/// the link lookup, and fills the location combos for the target office. A failed link
		/// lookup returns false, and Window_Loaded then closes the dialog.
		/// </summary>
		private bool InitControls()
		{
			if(m_bizModeFrom == BizMode.BUY)
			{
				this.Title = this.Title.Replace(Properties.Resources.Str01296, Properties.Resources.Str01295);
			}
			if (SaleOfficeCopyDialog.GetLinkOCode(GVar.Db, m_bizModeFrom, m_officeCodeFrom, m_custCodeFrom, out m_officeCodeTo, out m_custCodeTo, out m_custNameTo) == false)
				return false;

			this.lblOffice.Content = OfficesTable.GetName(this.m_officeCodeTo.ToString(), GVar.Db);
			
			//==============================================
			//창고, 렉, 렉칸 - 사업장에 대한 창고, 렉, 렉칸 항목 구성
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(m_officeCodeTo), FillComboBoxUtil.TopItemType.NONE, null);
			if (GVar.ConfigDB.AddonWms == true)
			{
				this.pnlRack.Visibility = System.Windows.Visibility.Visible;
                // Racks depend on the currently selected storehouse and rack cases on the selected
                // rack, so the fills must happen in this order. The int casts assume each combo
                // has a selection after it is filled.
                FillComboBoxUtil.Fill(this.cmbRack, WmsRackTable.GetFillComboBoxData((int)this.cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
                this.pnlRackCase.Visibility = System.Windows.Visibility.Visible;
                FillComboBoxUtil.Fill(this.cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)this.cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
            }
			//==============================================
			this.lblCustomer.Content = m_custNameTo;

			return true;
		}

		#endregion
		#region Validation
		/// <summary>
		/// Checks input authority for the target mode on the sale-save screen. It then checks only
		/// the first row of each midx group: its deal date must be strictly after the last closing
		/// date, because an equal date is rejected by the &lt;= 0 test, and its office must equal
		/// the source office. Other rows in the group are assumed to share their master's values.
		/// </summary>
		private bool IsValidBefore()
		{
			if (GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizModeTo.ToString(), DbObject.AuthorityType.INPUT) == false)	//입력권한 체크 - 매출/매입변경되어 체크진행함
				return false;

			int currentMidx = -1;
			int midx = -1;
			foreach (DataRowView drv in m_dtView)
			{
				DataRow drTarget = drv.Row;
				midx = (int)drTarget["midx"];
				// -1 is a start sentinel, so the first row of the view always opens a group.
				if (currentMidx == -1 || currentMidx != midx)
				{
					currentMidx = midx;
					//마감일자 체크
					if (((DateTime)drTarget["dealdate"]).CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
					{
						MsgBox.ShowInformation(String.Format(Properties.Resources.Str04194, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
						return false;
					}

					//사업장 한치 체크
					if ((int)drTarget["ocode"] != m_officeCodeFrom)
					{
						MsgBox.ShowInformation(String.Format(Properties.Resources.Str04266, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)), "");
						return false;
					}
				}
			}
			return true;
		}

		private bool IsValidAfter()
		{
			return true;
		}

		/// <summary>
		/// Stores the selected storehouse, and with WMS the rack and rack case, in fields before
		/// copying, because DataCopyDetailMain reads these fields rather than the combos.
		/// </summary>
		private bool DoCopy()
		{
			m_storehouseCodeTo = (int)cmbStoreHouses.SelectedValue;	//창고
			if (GVar.ConfigDB.AddonWms == true)
			{
				m_rackCodeTo = (int)cmbRack.SelectedValue;	//랙
				m_rackcaseCodeTo = (int)cmbRackCase.SelectedValue;	//렉칸
			}

			if (IsValidAfter() == false)
				return false;

			if (DataCopyMain() == false)
			{
				return false;
			}

			return true;
		}
		#endregion

		#region DataCopyMain
		/// <summary>
		/// Loads the target customer's charge code, VAT type, code and office, and reads price
		/// number and discount rate from the buy_ or sale_ columns that match the target mode. It
		/// then walks the sorted view, inserting a master at each new midx and a detail for each
		/// row. Any failure closes the progress dialog and returns false; masters and details
		/// already inserted by earlier iterations are not removed here.
		/// </summary>
		private bool DataCopyMain()
		{
			DataRow drCustomer;

			StringBuilder sbQry = new StringBuilder();
			sbQry.Append("select c.charge_code, c.vattype");
			if (m_bizModeTo == BizMode.BUY)
				sbQry.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate");
			else
				sbQry.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate");	
			sbQry.Append(", c.code, c.ocode");
			sbQry.Append(" from customers c");
			sbQry.AppendFormat(" where c.code = {0}", m_custCodeTo);

			drCustomer = GVar.Db.GetDataRow(sbQry.ToString());
			// Select runs on the whole underlying table, not the view, and shows only a warning,
			// so set products still proceed to expansion below.
			if (m_bizModeTo == BizMode.BUY && m_dtView.Table.Select("set_yn=1").Count() > 0)
                MessageBox.Show("박스/세트상품에 대한 사업장입고 시 구성품으로 등록되니\n사업장입고 처리 후 단가를 확인바랍니다.", J3Main.Properties.Resources.Str01055);

            TableBase dbMst = new SaleMstTable(GVar.Db, m_bizModeTo);
			DataTable dtTableNewMst = GVar.Db.GetEmptyDataTable(dbMst.TableName);
			DataRow dtRowNewMst = null;

			TableBase dbDet = new SaleDetTable(GVar.Db, m_bizModeTo);
			DataTable dtTableNewDet = GVar.Db.GetEmptyDataTable(dbDet.TableName);
			DataRow dtRowNewDet = null;

			TableBase dbMasterFrom = new SaleMstTable(GVar.Db, m_bizModeFrom);
			TableBase dbDetailFrom = new SaleDetTable(GVar.Db, m_bizModeFrom);

			int currentMidx = -1;
			int midx = -1;//기존 마스터 식별자
			int newMastIndex = -1;  //새로입력된 마스터 식별자
			DataRow DrCurMastRow = null;
			int seq = 0;

			//진행상태바-------------------------------------
			ProgressDialog pd = new ProgressDialog();
			// The progress maximum is the number of view rows; it advances once per source row,
			// even when a set row expands into several details.
			pd.Show(this.Owner, Properties.Resources.Str04059, m_dtView.Count);
			//------------------------------------------------

			foreach (DataRowView drv in m_dtView)
			{
				DataRow org_dtRowDet = drv.Row;
				midx = (int)org_dtRowDet["midx"];
				if (currentMidx == -1 || currentMidx != midx)
				{
					currentMidx = midx;
					// seq restarts at 0 for each new master, so its details are numbered 1, 2, 3
					// and so on.
					seq = 0;

					// The source master row is loaded here so DataCopyDetailMain can pass it to
					// the update of the source detail row.
					DrCurMastRow = dbMasterFrom.GetDataRow(midx.ToString());   //특정 마스터테이블의 로우

					dtRowNewMst = dbMst.GetNewRow(dtTableNewMst);

					newMastIndex = DataCopyMasterMain(dbMst, dtRowNewMst, drCustomer, org_dtRowDet);//마스터 테이블 새로입력
					if (newMastIndex == -1) { pd.Close(); return false; }
				}
				// For a purchase copy, a set row is replaced by its components, each taking the
				// next seq. For example, a three-component set reached at seq 2 yields seq 3, 4
				// and 5. The set row fails only if none of its components could be inserted.
				if (m_bizModeTo == BizMode.BUY && org_dtRowDet["set_yn"].ToString() == "1")
				{
					//박스/세트 등록 후 사업장입고처리시 세트 자체가 해당 사업장에 등록되지 않기 때문에 구성품을 따로 등록해짐
					int RowAffect = 0;
					DataTable dtTarget = new DataTable();
					dtTarget = GetChildProd(org_dtRowDet, drCustomer).Copy();
					if (dtTarget == null) { pd.Close(); return false; }
					// AcceptChanges marks the copied component rows as unchanged, so later edits
					// to remarks and copy count show up as modifications rather than as new rows.
					dtTarget.AcceptChanges();
					for (int i = 0; i < dtTarget.Rows.Count; i++)
					{
						DataRow drNew = dtTarget.Rows[i];
						if (DataCopyDetailMain(newMastIndex, ++seq, dtRowNewMst, dbDet, dtTableNewDet, drNew, drCustomer, DrCurMastRow, dbDetailFrom))
							RowAffect++;
					}
					if (RowAffect == 0)
					{
						pd.Close();
						return false;
					}
				}
				else
				{
					if (DataCopyDetailMain(newMastIndex, ++seq, dtRowNewMst, dbDet, dtTableNewDet, org_dtRowDet, drCustomer, DrCurMastRow, dbDetailFrom) == false)
					{
						pd.Close();
						return false;
					}
				}

				pd.Increase();
			}
			pd.Close();
			FloatMsg.Show(Properties.Resources.Str04060, this, false, 1000);
			return true;
		}
		/// <summary>
		/// Fills default values, validates the row for adding, and inserts it. It then returns the
		/// midx found on the row after the insert. Every failure returns -1; a validation failure
		/// first shows the table's message, or a generic one when that message is empty.
		/// </summary>
		private int DataCopyMasterMain(TableBase _dbMst, DataRow _dtRowNew, DataRow _dtRowCust, DataRow _dtRowOri)
		{
			//인수로 받아온 DAtaRowNew는 마스터테이블의 로우임
			if (DataCopyMasterAssignDefault(_dtRowNew, _dtRowOri) == false)
				return -1;

			if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowNew) == false)
			{
				if (_dbMst.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(_dbMst.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}

				return -1;
			}

			if (_dbMst.InsertRow(_dtRowNew, true) == false)
				return -1;

			return (int)_dtRowNew["midx"];
		}
		/// <summary>
		/// Deal date and the master remarks (the m_remarks column of the source detail) come from
		/// the source; the customer and office come from the link lookup; the input type marks the
		/// row as a copy, and the current user is both creator and updater.
		/// </summary>
		private bool DataCopyMasterAssignDefault(DataRow _dtRowNew, DataRow _dtRowOri)
		{
			_dtRowNew["dealdate"] = _dtRowOri["dealdate"];
			_dtRowNew["ccode"] = m_custCodeTo;
			_dtRowNew["ocode"] = m_officeCodeTo;
			_dtRowNew["input_type"] = DataInputPath.BASIC_COPY;
			_dtRowNew["remarks"] = _dtRowOri["m_remarks"];
			_dtRowNew["data_creator"] = GVar.LoginUser.UserCode;
			_dtRowNew["data_updater"] = GVar.LoginUser.UserCode;

			return true;
		}
		/// <summary>
		/// Copies 14 listed fields from the source row and sets the new master index, seq,
		/// storehouse, optional rack and rack case, the target customer's charge code, copy input
		/// type and users. Targets in SALE mode also get cost_self from selectBuyprice for the
		/// product and the new master's office. After validation and insert, the source row is
		/// marked, its copy count is incremented, and it is written back through the source detail
		/// table.
		/// </summary>
		private bool DataCopyDetailMain(int _mastIndex, int _seq, DataRow _dtRowMst, TableBase _dbDet, DataTable _dtTableNewDet, DataRow _dtRowOri, DataRow _dtRowCust, DataRow _dtRowCurMst, TableBase _dbDetFrom)
		{
			string[] srcField = { "pcode", "pname", "pnorm", "qty", "price", "sup_amt",  "vat", "dc", "tot_amt", "tax_type","box_qty","bowl_qty","pce_qty","remarks"};

			int nChargeCode = (int)_dtRowCust["charge_code"];

			DataRow dtRowNew = _dbDet.GetNewRow(_dtTableNewDet);
			for (int i = 0; i < srcField.Length; i++)	//상세표의 필드값 변경
			{
				dtRowNew[srcField[i]] = _dtRowOri[srcField[i]];
			}

			dtRowNew["midx"] = _mastIndex;
			dtRowNew["seq"] = _seq;
			dtRowNew["scode"] = m_storehouseCodeTo;
			if (GVar.ConfigDB.AddonWms == true)
			{
				dtRowNew["rcode"] = m_rackCodeTo;
				dtRowNew["rccode"] = m_rackcaseCodeTo;
			}
			dtRowNew["charge_code"] = nChargeCode;
			dtRowNew["input_type"] = DataInputPath.BASIC_COPY;
			dtRowNew["data_creator"] = GVar.LoginUser.UserCode;
			dtRowNew["data_updater"] = GVar.LoginUser.UserCode;

			// With this option on, the copied remarks are replaced by a fixed marker chosen by the
			// target mode.
			if (GVar.ConfigDB.OptSaleOfficeBigoYn)
			{
				if (m_bizModeTo == BizMode.BUY)
					dtRowNew["remarks"] = Properties.Resources.Str00018;
				else
					dtRowNew["remarks"] = Properties.Resources.Str04242;
			}
			if (m_bizModeTo == BizMode.SALE)
			{
				dtRowNew["cost_self"] = ((SaleDetTable)_dbDet).selectBuyprice((int.Parse(dtRowNew["pcode"].ToString())), int.Parse(_dtRowMst["ocode"].ToString()));
			}
			if (_dbDet.IsValidInput(SaveMode.ADDNEW, dtRowNew) == false)
			{
				if (_dbDet.LastInvalidErrMessage != string.Empty)
				{
					MessageBox.Show(_dbDet.LastInvalidErrMessage);
				}
				else
				{
					MessageBox.Show(Properties.Resources.Str03985);
				}

				return false;
			}
			if (_dbDet.InsertRow(dtRowNew, _dtRowMst, true) == false)
			{
				return false;
			}
			// The source row gets a marker that is the other of the two strings used for the new
			// row. The marker is skipped if it is already contained, so repeated copies do not
			// stack it. An empty remark becomes just the marker; a remark such as "abc" becomes
			// "abc/" followed by the marker.
			if (GVar.ConfigDB.OptSaleOfficeBigoYn)
			{
				string strOldRemarks = _dtRowOri["remarks"].ToString();
				bool bAddRemarks = true;
				if (m_bizModeTo == BizMode.BUY)
				{
					if (strOldRemarks.Contains(Properties.Resources.Str04242))
						bAddRemarks = false;
				}
				else
				{
					if (strOldRemarks.Contains(Properties.Resources.Str00018))
						bAddRemarks = false;
				}
				if (bAddRemarks)
				{
					if (strOldRemarks == string.Empty)
					{
						if (m_bizModeTo == BizMode.BUY)
							strOldRemarks = Properties.Resources.Str04242;
						else
							strOldRemarks = Properties.Resources.Str00018;
					}
					else
					{
						if (m_bizModeTo == BizMode.BUY)
							strOldRemarks = strOldRemarks + '/' + Properties.Resources.Str04242;
						else
							strOldRemarks = strOldRemarks + '/' + Properties.Resources.Str00018;
					}

					_dtRowOri["remarks"] = strOldRemarks;
				}
			}

			//기존 데이터에 복사횟수 업데이트
			_dtRowOri["office_copy_count"] = (int)_dtRowOri["office_copy_count"] + 1;
			if(_dbDetFrom.UpdateRow(_dtRowOri, _dtRowCurMst, true, DataInputPath.BASIC_MULTI_OFFICE) == false)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Runs two lookups on ocustlink. The first finds the target office from the source office
		/// and customer, accepting customers whose biztype is BOTH or the source mode. The second
		/// finds the reverse link from the target office back to the source office, accepting
		/// biztype BOTH or the opposite mode, and yields the target customer code and name. A miss
		/// in the first lookup returns false silently; a miss in the second shows a message. The
		/// outputs stay 0 or empty on failure.
		/// </summary>
		public static bool GetLinkOCode(MjLib.DB.Database _db, BizMode _bizModeFrom, int _fromOCode, int _fromCCode, out int _toOCode, out int _toCCode, out string _toCName)
		{
			_toOCode = 0;
			_toCCode = 0;
			_toCName = string.Empty;
			StringBuilder strSql = new StringBuilder();

			BizMode okCustBiztype = BizMode.BUY;

			strSql.Append("SELECT f.ocode_to FROM ocustlink AS f");
			strSql.Append(" INNER JOIN customers AS c ON f.ccode = c.code");
			strSql.AppendFormat(" WHERE f.ocode_from = {0}", _fromOCode);
			strSql.AppendFormat(" AND f.ccode = {0}", _fromCCode);
			strSql.AppendFormat(" AND (c.biztype = {0} OR c.biztype = {1})", (int)BizMode.BOTH, (int)_bizModeFrom);

			object objTarget = _db.ExecuteScalarObject(strSql.ToString());
			if (objTarget == null)
			{
				return false;
			}
			else
			{
				_toOCode = (int)objTarget;
			}

			// For a BUY source the reverse customer must be SALE or BOTH; for any other source it
			// must be BUY or BOTH.
			if (_bizModeFrom == BizMode.BUY) okCustBiztype = BizMode.SALE;

			strSql.Clear();
			strSql.Append("SELECT k.ccode, c.comp_name FROM ocustlink AS k");
			strSql.Append(" INNER JOIN customers AS c ON k.ccode = c.code");
			strSql.AppendFormat(" WHERE ocode_from = {0}", _toOCode);
			strSql.AppendFormat(" AND ocode_to = {0}", _fromOCode);
			strSql.AppendFormat(" AND (c.biztype = {0} OR c.biztype = {1})", (int)BizMode.BOTH, (int)okCustBiztype);

			DataRow drTarget = _db.GetDataRow(strSql.ToString());
			if (drTarget == null)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04236, "");
				return false;
			}

			_toCCode = (int)drTarget["ccode"];
			_toCName = drTarget["comp_name"].ToString();
			// Disposes the row's table only after ccode and comp_name have been read into the
			// outputs.
			drTarget.Table.Dispose();

			return true;
		}

		#endregion

		/// <summary>
		/// An empty RemovedItems list means there was no previous selection, as when the combo is
		/// first filled; the racks were already filled by InitControls, so that event is skipped.
		/// </summary>
		private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;
			if (GVar.ConfigDB.AddonWms == false) return;
            SetRackCom();
		}

        /// <summary>
        /// Refills racks for the selected storehouse, then always cascades to rack cases so they
        /// match the new rack selection.
        /// </summary>
        private void SetRackCom()
        {
            if (cmbStoreHouses.SelectedValue != null)
                FillComboBoxUtil.Fill(this.cmbRack, WmsRackTable.GetFillComboBoxData((int)this.cmbStoreHouses.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
            SetRackCaseCom();
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;
			if (GVar.ConfigDB.AddonWms == false) return;
            SetRackCaseCom();
		}

        private void SetRackCaseCom()
        {
            if (cmbRack.SelectedValue != null)
                FillComboBoxUtil.Fill(this.cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)this.cmbRack.SelectedValue), FillComboBoxUtil.TopItemType.NONE, null);
        }


		/// <summary>
		/// Builds a table with the set row's schema containing one row per component listed in
		/// product_set for the set's pcode, joined to product data for the target office. Each
		/// result row starts as a copy of all set columns, then its product, quantity, price and
		/// amount fields are overwritten. A set with no components returns an empty table, which
		/// the caller treats as a failure.
		/// </summary>
		private DataTable GetChildProd(DataRow drSet, DataRow _dtRowCust)
		{
			DataTable dtResult = new DataTable();
			int seq = 0;
			string strTarget = string.Empty;
			Double Result = 0;
			Double TotalTotal = 0, TotalVat = 0, TotalSupAmt = 0, TotalDc = 0;
			Double prod_qty = 0;
			Double box_qty = 0, bowl_qty = 0, pce_qty = 0;
			int packqty = 0, bowlpackqty = 0;

			DataTable dtSet, dtChild;


			dtSet = drSet.Table.Clone();

			dtChild = null;


			strTarget = "SELECT";
			strTarget = strTarget + " p.name as pname, p.norm as pnorm, p.code as pcode, p.code1 AS pcode1, p.code2 AS pcode2,";
			strTarget = strTarget + " p.pce_bcode1, p.box_bcode1, p.packqty,";
			strTarget = strTarget + " p.bowlpackqty, p.unit, p.tax_yn, p.stock_mng_yn,";
			strTarget = strTarget + " p.remarks AS prod_remarks, p.prod_wt,";
			strTarget = strTarget + " pd.buyprice, pd.baseprice,";
			strTarget = strTarget + " p.color_code, p.color_name,";
			strTarget = strTarget + " p.user_define1, p.user_define2, p.user_define3, p.user_define4,";
			strTarget = strTarget + " p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10,";
			// Component quantity is child_qty times the set quantity, so 2 per set times 3 sets
			// gives 6.
			strTarget = strTarget + " pd.saleprice, pd.loadplace, (ps.child_qty * " + drSet["qty"].ToString() + ") as qty";
			strTarget = strTarget + " FROM  product_set AS ps";
			strTarget = strTarget + " INNER JOIN product_m AS p ON ps.child_pcode = p.code";
			strTarget = strTarget + " INNER JOIN product_d AS pd ON p.code = pd.pcode AND pd.ocode = " + m_officeCodeTo;
			strTarget = strTarget + " WHERE ps.parent_pcode = " + drSet["pcode"].ToString();

			dtChild = GVar.Db.GetDataTable(strTarget, true, false);
			if (dtChild != null && dtChild.Rows.Count > 0)
			{
				for (int i = 0; i < dtChild.Rows.Count; i++)
				{
					DataRow drResult = dtSet.NewRow();
					for (int j = 0; j < drSet.Table.Columns.Count; j++)
					{
						drResult[drSet.Table.Columns[j].ColumnName] = drSet[drSet.Table.Columns[j].ColumnName];
					}
					TotalTotal = 0;
					TotalVat = 0;
					TotalSupAmt = 0;
					TotalDc = 0;
					box_qty = 0;
					bowl_qty = 0;
					pce_qty = 0;
					packqty = 0;
					bowlpackqty = 0;

					prod_qty = Double.Parse(dtChild.Rows[i]["qty"].ToString());
					packqty = Int32.Parse(dtChild.Rows[i]["packqty"].ToString());
					bowlpackqty = Int32.Parse(dtChild.Rows[i]["bowlPackQty"].ToString());
					double[] d = ProductTable.GetAllPrices(GVar.Db,
							int.Parse(dtChild.Rows[i]["pcode"].ToString()),
							int.Parse(_dtRowCust["ocode"].ToString()));
					// The purchase price comes from the customer's price number for the deal date,
					// seeded with the component's base prices at the customer's office.
					Double tprice = FnPrice.GetCustPrice(GVar.Db,
						 int.Parse(dtChild.Rows[i]["pcode"].ToString()),
										int.Parse(_dtRowCust["code"].ToString()),
										BizMode.BUY,
										int.Parse(_dtRowCust["ocode"].ToString()),
										Convert.ToDateTime(drSet["dealdate"]),
										(int)_dtRowCust["price_no"],
										d[0], d[1], d[2], false, false, false);
					Result = prod_qty * tprice;

					TaxType taxType = (TaxType)Convert.ToSByte(dtChild.Rows[i]["tax_yn"]);
					TaxCalculateType taxCalcType = (TaxCalculateType)Convert.ToInt32(_dtRowCust["vattype"]);
					// The line total is quantity times unit price, and it is split into supply
					// amount and VAT by the product tax type and the customer VAT type; this call
					// also overwrites tprice with the unit price derived from the total.
					FnPrice.GetPriceAmtVatByTotal(Result, prod_qty, taxType, taxCalcType, out tprice, out TotalSupAmt, out TotalVat);
					// The quantity is split into boxes and pieces, with an extra bowl level when
					// bowl use is on, based on packqty and bowlpackqty.
					if (GVar.IsBowlUse == true)
						GMod.CalculateQtyToBox(prod_qty, packqty, bowlpackqty, out box_qty, out bowl_qty, out pce_qty);
					else
						GMod.CalculateQtyToBox(prod_qty, packqty, out box_qty, out pce_qty);

					drResult["pcode"] = dtChild.Rows[i]["pcode"];
					drResult["pname"] = dtChild.Rows[i]["pname"];
					drResult["pnorm"] = dtChild.Rows[i]["pnorm"];
					drResult["qty"] = prod_qty;
					drResult["price"] = tprice;
					drResult["unit_det"] = dtChild.Rows[i]["unit"];
					if (GVar.ConfigDB.AddonBoxPrice == true)
					{
						// The box price is the unit price times packqty, rounded away from zero to
						// the configured decimals; for example, 1,250 × 12 gives 15,000. When
						// packqty is not positive, the unit price is used as is.
						if ((int)dtChild.Rows[i]["packqty"] > 0)
							drResult["box_price"] = Math.Round(tprice * (int)dtChild.Rows[i]["packqty"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
						else
							drResult["box_price"] = tprice;
					}
					drResult["packqty"] = dtChild.Rows[i]["packqty"];
					drResult["bowlPackQty"] = dtChild.Rows[i]["bowlPackQty"];
					drResult["sup_amt"] = TotalSupAmt;
					drResult["vat"] = TotalVat;
					drResult["dc"] = 0;
					drResult["tot_amt"] = Result;
					drResult["tax_type"] = dtChild.Rows[i]["tax_yn"];
					drResult["box_qty"] = box_qty;
					drResult["bowl_qty"] = bowl_qty;
					drResult["pce_qty"] = pce_qty;
					// Components are numbered from 1 within this table; the caller assigns the
					// detail seq itself.
					drResult["seq"] = ++seq;

					dtSet.Rows.Add(drResult);
				}
			}

			return dtSet.Copy();
		}
	}
}
