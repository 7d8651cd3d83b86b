/*
 * Two WPF dialogs. The first applies one deal date and quantity, plus an optional price and
 * remark, to every row selected in a stock-edit grid. For each row it updates the stock_edit
 * record, adjusts current stock through StockCurrentTable and adds a RepairListTable entry. The
 * caller constructs it with the grid, then calls SetProductInformation and SetFormMode and sets
 * rows before showing it, because Window_Loaded reads that state. The second dialog loads three
 * checkbox settings through OptionWindowHelper and writes them back only when they have changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main {
	/// <summary>
	/// 재고 일괄 수정 팝업
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class StockDailyMultiEditWindow : Window {
		/// <summary>
		/// Representative grid row from SetProductInformation; Window_Loaded reads its pcode,
		/// pname, scode, storehouse, buyprice and, with WMS, its rack and rack-case columns,
		/// without a null check.
		/// </summary>
		DataRow m_dataRow;
		IConfigManager m_cfgForm = null;

		/// <summary>
		/// Number of selected rows, set by the caller; only used for the header text.
		/// </summary>
		public int rows;

		/// <summary>
		/// Set by SetFormMode; only EDIT loads the stored record and only EDIT writes anything on
		/// save.
		/// </summary>
		SaveMode m_SaveMode;

		void Window_Loaded(object sender, RoutedEventArgs e) {
			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
				this.Close();
				return;
			}

			// With rows = 3 the header reads "[pcode] pname 외 2건", counting the rows besides the
			// one named.
			myGroup.Header = "[" + m_dataRow["pcode"].ToString() + "] " + m_dataRow["pname"].ToString() + "외 " + (rows - 1) + "건";

			this.dtPicker.DateTime = System.DateTime.Now;
			List<KeyValuePair<string, string>> dataSource = new List<KeyValuePair<string, string>>();
			// The combo gets a single entry built from the row, so index 0 always selects that
			// row's warehouse.
			dataSource.Add(new KeyValuePair<string, string>(m_dataRow["scode"].ToString(), m_dataRow["storehouse"].ToString()));
			this.cmbStoreHouse.ItemsSource = dataSource;
			this.cmbStoreHouse.SelectedIndex = 0;

			// With the WMS add-on, the rack and rack-case pickers are likewise filled with the
			// row's single value and their docks are shown.
			if (GVar.ConfigDB.AddonWms) {
				List<KeyValuePair<string, string>> dataSource2 = new List<KeyValuePair<string, string>>();
				dataSource2.Add(new KeyValuePair<string, string>(m_dataRow["rcode"].ToString(), m_dataRow["rname"].ToString()));
				this.dcp_Rack.ItemsSource = dataSource2;
				this.dcp_Rack.SelectedIndex = 0;
				this.dck_Rack1.Visibility = Visibility.Visible;
				this.dck_Rack2.Visibility = Visibility.Visible;

				List<KeyValuePair<string, string>> dataSource3 = new List<KeyValuePair<string, string>>();
				dataSource3.Add(new KeyValuePair<string, string>(m_dataRow["rccode"].ToString(), m_dataRow["rcname"].ToString()));
				this.dcp_RackCase.ItemsSource = dataSource3;
				this.dcp_RackCase.SelectedIndex = 0;
				this.dck_RackCase1.Visibility = Visibility.Visible;
				this.dck_RackCase2.Visibility = Visibility.Visible;
			}

			// Default price is the row's buy price; in EDIT mode GetDispRec overwrites it with the
			// stored price.
			this.dcp_PriceTextBox.Text = m_dataRow["buyprice"].ToString();

			if (m_SaveMode == SaveMode.EDIT) {
				GetDispRec();
			}

			// Decimal places come from configuration, so quantity and price precision follow the
			// database options.
			editQtyTxtBox.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;
			dcp_PriceTextBox.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			editQtyTxtBox.Focus();
		}

		/// <summary>
		/// Fields below hold the record loaded by GetDispRec and the selections captured on save;
		/// m_ocode comes from SetProductInformation and is used in every row's WHERE clause and
		/// stock update.
		/// </summary>
		string m_ocode = string.Empty;
		string m_nidx = string.Empty;
		string m_oldQty = string.Empty;
		string m_oldPrice = string.Empty;
		string m_scode = string.Empty;
		string m_rcode = string.Empty;
		string m_rccode = string.Empty;
		/// <summary>
		/// Grid whose SelectedItems drive the bulk update; each item is cast to DataRowView.
		/// </summary>
		GridControl m_grid;

		public StockDailyMultiEditWindow(GridControl _grid) {
			InitializeComponent();
			m_grid = _grid;
			m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
		}

		void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		void btnClose_Click(object sender, RoutedEventArgs e) {

		}

		/// <summary>
		/// Parses the value as a long and returns it in invariant form, e.g. "00123" becomes "123";
		/// input that does not parse, such as "12.5", yields an empty string.
		/// </summary>
		static string ToSqlNumber(object value) {
			long number;
			return long.TryParse(Convert.ToString(value), out number) ? number.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
		}

		/// <summary>
		/// Loads the stock_edit record matching the row's nidx and fills the date, quantity, price
		/// and remark controls, keeping the old quantity, price and location codes for comparison.
		/// </summary>
		private void GetDispRec() {
			if (m_dataRow == null)
				return;

			System.Data.Common.DbDataReader rs = null;
			string sql = string.Empty;

			sql += " SELECT * FROM stock_edit WHERE ";
			sql += "nidx = " + ToSqlNumber(m_dataRow["nidx"]);

			if (!GVar.Db.ExecuteReader(sql, out rs, true)) {
				rs.Close();
				return;
			}

			if (rs.Read()) {
				m_nidx = rs["nidx"].ToString();
				// DateTime.Parse uses the current culture, so dealdate must be in a format that
				// culture accepts.
				this.dtPicker.DateTime = DateTime.Parse(rs["dealdate"].ToString());
				this.editQtyTxtBox.Text = rs["qty"].ToString();
				this.dcp_PriceTextBox.Text = rs["price"].ToString();
				this.dcp_RemarkTxtBox.Text = rs["remarks"].ToString();
				m_oldQty = rs["qty"].ToString();
				m_oldPrice = rs["price"].ToString();
				m_scode = rs["scode"].ToString();

                if (GVar.ConfigDB.AddonWms) {
				    m_rcode = rs["rcode"].ToString();
				    m_rccode = rs["rccode"].ToString();
			    }
			}



			rs.Close();
		}

		private void btnSave_Click(object sender, RoutedEventArgs e) {
			// Same INPUT permission check as on render, repeated so a click cannot save without
			// it.
			if (!GVar.Auth.CheckAuth("StockDailyEditListReportUC", AuthorityType.INPUT, false, true, true)) {
				e.Handled = true;
				return;
			}

			string sql = string.Empty;
			StringBuilder sb = new StringBuilder();
			// Dates on or before the last closing date are refused; if closing is 2024-03-31, a
			// date of 2024-03-31 is rejected and 2024-04-01 passes.
			if (DateTime.Compare(this.dtPicker.DateTime, GVar.ConfigDB.LastClosingDate) <= 0) {
				MessageBox.Show(Properties.Resources.Str06698 + "\n" + Properties.Resources.Str06699, GMod.GetApplicationProductName());
				return;
			}

			// Only the literal text "0" or an empty box is refused here.
			if (editQtyTxtBox.Text == "0" || editQtyTxtBox.Text == string.Empty) {
				MessageBox.Show(Properties.Resources.Str04939, GMod.GetApplicationProductName());
				return;
			}

			// Location codes are taken from the current selections before the loop and reused for
			// every row.
			m_scode = this.cmbStoreHouse.SelectedValue.ToString();

			if (GVar.ConfigDB.AddonWms) {
				m_rcode = this.dcp_Rack.SelectedValue.ToString();
				m_rccode = this.dcp_RackCase.SelectedValue.ToString();
			}

			if (m_oldQty == string.Empty)
				m_oldQty = "0";

			// Selected-row count becomes the progress dialog's total; Increase is called once per
			// row.
			double Cnt = double.Parse(m_grid.SelectedItems.Count.ToString());
			ProgressDialog pd = new ProgressDialog();
			pd.Show(this.Owner, "재고 일괄 수정중...", Cnt);

			// In ADDNEW mode this block is skipped, so the dialog closes with a true result
			// without writing anything.
			if (m_SaveMode == SaveMode.EDIT) {
				foreach (DataRowView row in m_grid.SelectedItems)
				{
					pd.Increase();
					this.Cursor = Cursors.Wait;

					// 행별 기존 수량
					object oldQty = GVar.Db.ExecuteScalarObject("SELECT qty FROM stock_edit WHERE nidx = @nidx", new[] { GVar.Db.CreateDbParameter("@nidx", row["nidx"]) });
					// Old quantity is reread per row by nidx; null or DBNull counts as "0" so the
					// difference below stays numeric.
					m_oldQty = (oldQty == null || oldQty == DBNull.Value) ? "0" : oldQty.ToString();

					sql = string.Empty;
					sb.Clear();
					// Date and quantity are always set; price and remarks are set only when their
					// checkboxes are ticked, leaving other rows' values untouched.
					sql = string.Format("UPDATE {0} SET ", "stock_edit");
					GVar.Db.UpdateAppendA(sb, "dealdate", this.dtPicker.DateTime.ToString("yyyy-MM-dd"));
					GVar.Db.UpdateAppendN(sb, "qty", this.editQtyTxtBox.Value);
					if (chk_PriceTextBox.IsChecked == true) {
						GVar.Db.UpdateAppendN(sb, "price", this.dcp_PriceTextBox.Value);
					}
					if (chk_RemarkTxtBox.IsChecked == true) {
						GVar.Db.UpdateAppendA(sb, "remarks", this.dcp_RemarkTxtBox.Text);
					}

                    if (GVar.ConfigDB.AddonWms) {
				        // Row is matched by its own pcode, original dealdate (quoted yyyy-MM-dd),
				        // scode and nidx plus the shared m_ocode; with WMS also by its rack and
				        // rack case.
				        sb.AppendFormat(" WHERE pcode = {0} AND dealdate = {1} AND ocode = {2} AND scode = {3} AND nidx = {4} AND rcode = {5} AND rccode = {6}",
						    ToSqlNumber(row["pcode"]), "'" + DateTime.Parse(row["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'",  ToSqlNumber(m_ocode), ToSqlNumber(row["scode"]), ToSqlNumber(row["nidx"]), ToSqlNumber(row["rcode"]), ToSqlNumber(row["rccode"]));
				    } else {
                        sb.AppendFormat(" WHERE pcode = {0} AND dealdate = {1} AND ocode = {2} AND scode = {3} AND nidx = {4}",
						    ToSqlNumber(row["pcode"]), "'" + DateTime.Parse(row["dealdate"].ToString()).ToString("yyyy-MM-dd") + "'",  ToSqlNumber(m_ocode), ToSqlNumber(row["scode"]), ToSqlNumber(row["nidx"]));
                    }
					sql += sb.ToString();

					// A -1 result stops processing the remaining rows; rows already processed keep
					// their updates.
					if (GVar.Db.ExecuteNonQuery(sql) == -1)
						return;

					m_nidx = GVar.Db.GetLastInsertID().ToString();

					// 재고 변경
					if (m_scode != this.cmbStoreHouse.SelectedValue.ToString()) {
					    // In this branch both calls use the captured m_scode, m_rcode and
					    // m_rccode: the old quantity is subtracted and the new one added.
					    if (GVar.ConfigDB.AddonWms) {
						    // 기존 창고 재고 변경 (마이너스)
						    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(row["pcode"].ToString()), (double.Parse(m_oldQty) * -1), int.Parse(m_scode), int.Parse(m_ocode), false, false, int.Parse(m_rcode), int.Parse(m_rccode), -1);
						    // 변경될 창고 재고 변경
						    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(row["pcode"].ToString()), double.Parse(editQtyTxtBox.Value.ToString()), int.Parse(m_scode), int.Parse(m_ocode), false, false, int.Parse(m_rcode), int.Parse(m_rccode), -1);
				        } else {
						    // 기존 창고 재고 변경 (마이너스)
						    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(row["pcode"].ToString()), (double.Parse(m_oldQty) * -1), int.Parse(m_scode), int.Parse(m_ocode), false, false, -1, -1, -1);
						    // 변경될 창고 재고 변경
						    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(row["pcode"].ToString()), double.Parse(editQtyTxtBox.Value.ToString()), int.Parse(m_scode), int.Parse(m_ocode), false, false, -1, -1, -1);
                        }
                    } else {
						// 창고 변경 없음
						if (m_oldQty != this.editQtyTxtBox.Value.ToString()) {
							// 기존 수량과 변경된 수량이 틀리면
							double qty = double.Parse(editQtyTxtBox.Value.ToString()) - double.Parse(m_oldQty);
							// The string comparison above can differ only in formatting, e.g.
							// "5.00" against "5", so the numeric difference is rechecked; old 5
							// and new 8 gives qty = 3, which is added to the row's warehouse.
							if (qty != 0) {
							    if (GVar.ConfigDB.AddonWms) {
								    // 수량 변경
								    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(row["pcode"].ToString()), qty, int.Parse(row["scode"].ToString()), int.Parse(m_ocode), false, false, int.Parse(row["rcode"].ToString()), int.Parse(row["rccode"].ToString()), -1);
							    } else {
								    // 수량 변경
								    StockCurrentTable.UpdateQty(GVar.Db, int.Parse(row["pcode"].ToString()), qty, int.Parse(row["scode"].ToString()), int.Parse(m_ocode), false, false, -1, -1, -1);
                                }
							}
						}
					}
					// 정비내역 업데이트
					RepairListTable.InsertList(GVar.Db, 4, int.Parse(row["pcode"].ToString()), this.dtPicker.DateTime.ToString("yyyy-MM-dd"), false);

					// Cursor is set to Wait at the start of each row and restored here at its end.
					this.Cursor = Cursors.Arrow;
				}
			}

			pd.Close();
			// Setting DialogResult closes the window and returns true to the caller, which can
			// then read the Get methods.
			this.DialogResult = true;
		}

		#region public --------------------------------------------------------
		/// <summary>
		/// Must be called before the window loads; Window_Loaded dereferences the row directly.
		/// </summary>
		public void SetProductInformation(DataRow _Row, string _ocode) {
			m_dataRow = _Row;
			m_ocode = _ocode;
		}

		/// <summary>
		/// Appends the mode's text to the title; modes other than ADDNEW and EDIT leave the title
		/// as is but are still stored.
		/// </summary>
		public void SetFormMode(SaveMode _mode) {
			switch (_mode) {
				case SaveMode.ADDNEW: this.Title += Properties.Resources.Str04938; break;
				case SaveMode.EDIT: this.Title += Properties.Resources.Str04013; break;
			}

			m_SaveMode = _mode;
		}

		public string GetEditDealdate() {
			return this.dtPicker.DateTime.ToString("yyyy-MM-dd");
		}

		public string GetEditStoreHouseCode() {
			return this.cmbStoreHouse.SelectedValue.ToString();
		}
		
		public string GetEditQty() {
			return this.editQtyTxtBox.Value.ToString();
		}

		public string GetEditPrice() {
			return this.dcp_PriceTextBox.Value.ToString();
		}

		public string GetEditRemarks() {
			return this.dcp_RemarkTxtBox.Text;
		}

		public string GetNidx() {
			return m_nidx;
		}

		/// <summary>
		/// Returns an empty string when the WMS add-on is off, since the rack picker is not filled
		/// then.
		/// </summary>
		public string GetEditRackCode() {
            if (GVar.ConfigDB.AddonWms) {
			    return this.dcp_Rack.SelectedValue.ToString();
		    } else {
                return string.Empty;
            }
        }

		public string GetEditRackCaseCode() {
            if (GVar.ConfigDB.AddonWms) {
			    return this.dcp_RackCase.SelectedValue.ToString();
		    } else {
                return string.Empty;
            }
        }

		#endregion

	    /// <summary>
	    /// Permission is checked after first render; without INPUT rights the window closes at
	    /// once.
	    /// </summary>
	    void Window_ContentRendered(object sender, EventArgs e) {
		    if (!GVar.Auth.CheckAuth("StockDailyEditListReportUC", AuthorityType.INPUT, false, true, true)) {
			    this.Close();
			    return;
		    }
	    }

		/// <summary>
		/// Each checkbox toggles whether its input is editable; IsChecked.Value throws if the box
		/// is in the indeterminate state.
		/// </summary>
		private void chkRack_Click(object sender, RoutedEventArgs e) {
			dcp_Rack.IsEnabled = chkRack.IsChecked.Value;
		}

		private void chkRackCase_Click(object sender, RoutedEventArgs e) {
			dcp_RackCase.IsEnabled = chkRackCase.IsChecked.Value;
		}

		private void chkPriceTextBox_Click(object sender, RoutedEventArgs e) {
			dcp_PriceTextBox.IsEnabled = chk_PriceTextBox.IsChecked.Value;
		}

		private void chk_RemarkTxtBox_Click(object sender, RoutedEventArgs e) {
			dcp_RemarkTxtBox.IsEnabled = chk_RemarkTxtBox.IsChecked.Value;
		}

	    /// <summary>
	    /// F2 with no modifier keys acts as a click on Save.
	    /// </summary>
	    private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
		    if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
			    ControlsUtil.PerformClick(this.btnSave); // 저장 버튼
			    e.Handled = true;
		    }
	    }
    }


	/// <summary>
	/// 적정보유량미달 목록 화면 옵션
	/// </summary>
	public partial class StockSafeManageOptionWindow : Window {
		/// <summary>
		/// Helper bound to the caller's config manager; it loads and saves each checkbox under a
		/// fixed key.
		/// </summary>
		OptionWindowHelper m_helper;
		IConfigManager m_cfgForm = null;


		public StockSafeManageOptionWindow(IConfigManager _cfgForm) {
			InitializeComponent();
			m_helper = new J3Main.OptionWindowHelper(_cfgForm);
			m_cfgForm = _cfgForm;
		}
		void Window_Loaded(object sender, RoutedEventArgs e) {
			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
				this.Close();
				return;
			}

			InitControls();
		}

		void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Closing without a successful save while a checkbox differs from its stored value
			// asks for confirmation; answering No cancels the close.
			if (DialogResult != true && IsChanged() && MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No) {
				e.Cancel = true;
				return;
			}

			GMod.WindowClosingCommon(this, m_cfgForm);
		}

	    void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
		    if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
			    ControlsUtil.PerformClick(this.btnSave); // 저장 버튼
			    e.Handled = true;
		    }
	    }

	    /// <summary>
	    /// Unchanged settings only show a notice and keep the window open; otherwise they are
	    /// saved, a message floats for 1000 ms and the dialog returns true.
	    /// </summary>
	    void btnSave_Click(object sender, RoutedEventArgs e) {
			if (!IsChanged()) {
				MsgBox.ShowInformation(Properties.Resources.Str00813, "");
				return;
			}

			if (!SaveSettings())
				return;

			MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
			this.DialogResult = true;
		}

		bool InitControls() {
			LoadSettings();

			return true;
		}

		/// <summary>
		/// The keys here must match those in SaveSettings exactly, or saved values are not read
		/// back.
		/// </summary>
		void LoadSettings() {
			// 보유재고 01호 이하는 전체창고 조회할지 여부 설정
			m_helper.LoadSettingCheckBox(this.chkViewAllStore, "적정보유량미달_창고별조회", false, null);
			// 발주량 입력내역만 인쇄 설정
			m_helper.LoadSettingCheckBox(this.chkExistsOutQty, "적정보유량미달_발주량입력내역만인쇄", false, null);
			// 전체 사업장 조회시 선택한 사업장별 집계 조회
			m_helper.LoadSettingCheckBox(this.chkGroupBy, "적정보유량미달_전체사업장조회시집계조회", false, null);
		}

		/// <summary>
		/// Each checkbox's Tag is cast to bool and compared with its current state, so Tag must
		/// hold a bool before this runs; any one difference counts as a change.
		/// </summary>
		bool IsChanged() {
			return
				((bool)this.chkViewAllStore.Tag != this.chkViewAllStore.IsChecked) ||
				((bool)this.chkExistsOutQty.Tag != this.chkExistsOutQty.IsChecked) ||
				((bool)this.chkGroupBy.Tag != this.chkGroupBy.IsChecked);
		}

		/// <summary>
		/// Always true, so SaveSettings never stops at validation.
		/// </summary>
		bool IsValid() {
			return true;
		}

		bool SaveSettings() {
			if (!IsValid())
				return false;

			m_helper.SaveSettingCheckBox(this.chkViewAllStore, "적정보유량미달_창고별조회", null);
			m_helper.SaveSettingCheckBox(this.chkExistsOutQty, "적정보유량미달_발주량입력내역만인쇄", null);
			m_helper.SaveSettingCheckBox(this.chkGroupBy, "적정보유량미달_전체사업장조회시집계조회", null);
			return true;
		}
	}
}
