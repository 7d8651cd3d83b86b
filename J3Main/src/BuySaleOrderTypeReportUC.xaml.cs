/*
 * Reports purchase or sales order lines over a date range in two grids, one summed per product and
 * one per customer, with tables and titles chosen by the BizMode given to the constructor.
 * InitControls fills the filter combos, restores saved options from m_cfgForm and styles both
 * grids. btnQuery_Click turns the filters into one WHERE clause and passes it to Refresh_Sheet1 or
 * Refresh_Sheet2 for the visible tab; each wraps it in its own joins, grouping and ordering, loads
 * m_dtTable and adds code1 subtotal rows. Option changes are saved as they happen, and closing
 * saves checkbox states and grid layouts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using DevExpress.Data;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;

using Resx = J3Main.Properties.Resources;

namespace J3Main
{
	/// <summary>
	/// 주문내역 - 유형별 조회
	/// </summary>
	[DesignTimeVisible(false)]
	public partial class BuySaleOrderTypeReportUC : J3Main.MdiChildCommon
    {
		private string m_sTableName2 = string.Empty;
		private string m_sFieldName = string.Empty;
        /// <summary>
        /// Converts strings such as "0", "10" or "125" into GridLength values for the image row and
        /// the two splitter rows.
        /// </summary>
        GridLengthConverter m_glc = new GridLengthConverter();
        /// <summary>
        /// Result of the last query, shared by both sheets. Each refresh replaces it and binds it
        /// to its own grid, so it always matches the grid refreshed last.
        /// </summary>
        DataTable m_dtTable = null;

		/// <summary>
		/// Per-form settings store, keyed in the constructor by class name plus BizMode, so the
		/// purchase and sales screens keep separate option values.
		/// </summary>
		IConfigManager m_cfgForm = null;     // Form 관련 Config 정보
		/// <summary>
		/// Grid settings store derived from the form config's ID and passed to SetMjStyle for both
		/// grids.
		/// </summary>
		IConfigManager m_cfgGrid = null;     // Spread 관련 Config 정보

		/// <summary>
		/// Header and detail order table names chosen by BizMode and spliced into the FROM clause
		/// of both refreshes; they must stay a matching pair joined on midx.
		/// </summary>
		string m_TableName_M = string.Empty;
		string m_TableName_D = string.Empty;
		BizMode m_bizMode;
		/// <summary>
		/// Project search parameters, created only when project management is enabled;
		/// fbCustomers_AfterFind updates its customer code under the same check.
		/// </summary>
		ProjectFindWindow.Params m_parm = null;  // 2015-10-30 프로젝트관리 추가

		/// <summary>
		/// Customer search parameters whose office code follows cmbOffice, so the customer search
		/// is limited to the selected office.
		/// </summary>
		private CustomersFindWindow.Params m_parm_cust = null;   // 2019-11-07 사무소별 업체 추가

		/// <summary>
		/// These three flags are loaded by InitFormConfig from m_cfgForm and read by btnQuery_Click
		/// while it builds the WHERE clause.
		/// </summary>
		bool m_bCustHidden = false;             // 관리안함 업체 제외
		bool m_bViewMe = false;            // 내가 등록한 자료 조회
		bool m_bViewAdmin = false;         // 관리자 제외

		/// <summary>
		/// The three order-state checkboxes in fixed order, built at the end of InitControls; the
		/// query, the checked-count helpers and the closing save all index them in this order.
		/// </summary>
		CheckBox[] m_chkOutTypes = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="_bizmode"></param>
		public BuySaleOrderTypeReportUC(BizMode _bizmode)
		{
			InitializeComponent();

			// The assignment stores the mode and tests it in one step; any mode other than BUY
			// gets the sales tables, title and name.
			if ((m_bizMode = _bizmode) == BizMode.BUY)
			{
				m_TableName_M = "buy_ord_m";
				m_TableName_D = "buy_ord_d";
				this.Title = Resx.Str05092;
                this.Name = BizMode.BUY.ToString();
				m_sTableName2 = "payment";
				m_sFieldName = "begin_arrear";
			}
			else
			{
				m_TableName_M = "sale_ord_m";
				m_TableName_D = "sale_ord_d";
				this.Title = Resx.Str05091;
                this.Name = BizMode.SALE.ToString();
				m_sTableName2 = "receive";
				m_sFieldName = "begin_recvbl";
			}

			//-----
			// Control 정보를 저장할 ini Class 생성 및 기존 정보 Loading
			//-----
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizmode.ToString(), 1);
			// The grid config is derived from the form config's ID, so it has to be created after
			// m_cfgForm.
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

		#region Events...

		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
		{
			// InitControls returns false when LoadedCommon fails, and the form then closes instead
			// of showing half-initialized controls.
			if (!InitControls()) Close();
		}

		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			ClosingCommon(m_cfgForm);

			// States are saved only when at least one box is checked, so an all-unchecked state is
			// never stored and the last saved set comes back next time.
			if (IsExistChecked())
			{
				// Keys run chkOutType0 to chkOutType2 by array position, the same keys
				// InitControls reads back.
				for (int i = 0; i < m_chkOutTypes.Length; ++i)
					m_cfgForm.SetValue("chkOutType" + i.ToString(),
						m_chkOutTypes[i].IsChecked.ToString());
			}

			// Sheet1
            dataGrid1.MjSaveLayout();

            // Sheet2
            dataGrid2.MjSaveLayout();
		}

		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// 단축키 설정 : 조회( F5 ), 인쇄( F7 ), 엑셀( F8 )
			switch (e.Key)
			{
				case Key.F5:
					// Each shortcut fires only with no modifier held, so combinations such as
					// Shift+F5 do nothing. The button click is simulated so the same handler and
					// its checks run.
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
						ControlsUtil.PerformClick(btnQuery);
					break;
				case Key.F7:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
						ControlsUtil.PerformClick(btnPrint);
					break;
				case Key.F8:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
						ControlsUtil.PerformClick(btnExcel);
					break;
			}
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
            //--------------------
			// 2018-01-05 출력 사용 확인
            //--------------------
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                // Printing needs the print permission; without it the user gets a notice and no
                // print dialog opens.
                MsgBox.ShowInformation(Resx.Str11068);
                return;
            }

			MjDataGridPrintContent c = new MjDataGridPrintContent();
			string sSubTitle = string.Empty;
			// nLoop counts how many of the three customer category combos have a real selection
			// (index above 0). The category subtitle is kept only when exactly one is set; with
			// the first and third combos set, nLoop is 2 and the header shows just the office
			// name.
			int nLoop = 0;

			if (cmbCustomerCategory.SelectedIndex > 0)
			{
				sSubTitle = Resx.Str05090 + " " + cmbCustomerCategory.Text + " )";
				nLoop++;
			}

			if (cmbCustomerCategory2.SelectedIndex > 0)
			{
				sSubTitle = Resx.Str05090 + " " + cmbCustomerCategory2.Text + " )";
				nLoop++;
			}

			if (cmbCustomerCategory3.SelectedIndex > 0)
			{
				sSubTitle = Resx.Str05090 + " " + cmbCustomerCategory3.Text + " )";
				nLoop++;
			}

			if (nLoop != 1)
				sSubTitle = string.Empty;

			c.Header.Title = Title;
			c.Header.LeftText = GVar.LoginUser.OfficeName + sSubTitle;
			// The center header shows the two selected dates as a range.
			c.Header.CenterText = Resx.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
			c.IsLandscape = true;

			// Only the grid on the visible tab is printed; any other tab index prints nothing.
			switch (myTabCtrl.SelectedIndex)
			{
				case 0:
                    dataGrid1.PrintDialog(c, false, null, true);
					break;
				case 1:
                    dataGrid2.PrintDialog(c, false, null, true);
					break;
			}
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			// Exports the grid on the visible tab, chosen the same way as for printing.
			switch (myTabCtrl.SelectedIndex)
			{
				case 0:
                    GMod.ExportToExcel(dataGrid1);
					break;
				case 1:
                    GMod.ExportToExcel(dataGrid2);
					break;
			}
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // With no order-state box checked the out-type filter below cannot be built, so the
            // query is refused with a notice.
            if (!IsExistChecked())
            {
                MsgBox.ShowInformation(Resx.Str04268);
                return;
            }

			string sWHERE = string.Empty;

			//--------------
			// WHERE 절 작성
			//--------------
			string sDateC = "s.orddate"; ;

			// Orders are filtered on their order date; BETWEEN includes both end dates.
			sWHERE += string.Format(" WHERE {0} BETWEEN '{1:yyyy-MM-dd}' AND '{2:yyyy-MM-dd}'", sDateC, dtpDate.Text1, dtpDate.Text2);

			// A multi-selection from the customer search takes priority over a single code.
			// ResultMutiCode is appended right after the column name, so it carries its own
			// comparison and value list.
			if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
			{
				if (fbCustomers.Code != string.Empty && fbCustomers.Code != null)
				{
					// Without a multi-selection, a single found customer code is matched by
					// equality; an empty code adds no customer filter.
					sWHERE += string.Format(" AND c.code = {0}", this.fbCustomers.Code);
				}
			}
			else  // ResultMutiCode 값이 있는 경우
			{
				sWHERE += string.Format(" AND c.code {0}", this.fbCustomers.ResultMutiCode);
			}

			// 2015-10-30 프로젝트관리 추가
			if (fbProject.Code != string.Empty) sWHERE += " AND s.gcode = " + fbProject.Code;

			// Option from the option window: leaves out customers whose hidden flag is set.
			if (m_bCustHidden)
			{
				sWHERE += " AND c.hidden = 0";
			}

			// 2019-11-08 사무소별 추가
			if (cmbOffice.SelectedIndex > 0) sWHERE += " AND s.ocode = " + cmbOffice.SelectedValue;

			// Limits rows to those created by the logged-in user, unless the admin-exclusion
			// option is also on, in which case no creator filter is added.
			if (m_bViewMe && !m_bViewAdmin)
				sWHERE += " AND s.data_creator = " + GVar.LoginUser.UserCode;

			// The product filter follows the same priority: multi-selection first, then a positive
			// single code, then the typed name.
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
				{
					sWHERE += " AND sd.pcode = " + fbProduct.Code;
				}
				else if (fbProduct.Text != string.Empty)
				{
					// Without a code, the typed text is matched with LIKE after doubling single
					// quotes. No wildcards are added, so it matches the exact name unless the user
					// types % or _ themselves.
					sWHERE += " AND sd.pname LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";
				}
			}
			else  // ResultMutiCode 값이 있는 경우
			{
				sWHERE += string.Format(" AND sd.pcode  {0}", this.fbProduct.ResultMutiCode);
			}


			// 2019-09-12 품목 분류 조건 추가
			if (cmbProductCategory.SelectedIndex > 0)
				sWHERE += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";

			// 2020-12-08 상품보조분류1
			if (cmbProductGroup1.SelectedIndex > 0)
				sWHERE += " AND p.prod_cate_code2 = " + cmbProductGroup1.SelectedValue;

			// 2020-12-08 상품보조분류2
			if (cmbProductGroup2.SelectedIndex > 0)
				sWHERE += " AND p.prod_cate_code3 = " + cmbProductGroup2.SelectedValue;

			//------------------
			// 고객구분 선택
			//------------------
			if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
				sWHERE += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
			// Each customer category combo adds its own condition, with the comparison text built
			// by FillComboBoxUtil placed right after the column.
			if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
				sWHERE += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
			if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
				sWHERE += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));

			//----------------------
			// 담당자 선택 2013-10-28 추가
			//----------------------
			if (fbEmployees.Code != string.Empty)
			{
				// Filters on the delivery staff member picked in fbEmployees.
				sWHERE += string.Format(" AND s.charge_code_delivery = " + this.fbEmployees.Code);
			}

			//--------------
			// 미출고 옵션
			//--------------
			int CheckedCount = GetCheckedCount();
			// Order-state filter: when all three boxes are checked every line qualifies and
			// nothing is added. Otherwise the checked conditions are ORed, wrapped in parentheses
			// when more than one. Boxes 1 and 3 give " AND ((sd.qty > sd.out_tot_qty OR sd.qty =
			// 0) OR sd.cancel_qty > 0)"; box 2 alone gives " AND (sd.qty <= sd.out_tot_qty AND
			// sd.delivery_qty > 0)".
			StringBuilder sb = new StringBuilder();
			if (CheckedCount < m_chkOutTypes.Length)
			{
				bool wasThereOne = false;
				sb.Append(" AND ");
				if (CheckedCount > 1)
					sb.Append("(");

				if (chkOutType1.IsChecked == true)
				{
					wasThereOne = true;
					// Box 1 covers lines whose qty exceeds out_tot_qty, and lines with a qty of
					// zero.
					sb.Append("(sd.qty > sd.out_tot_qty OR sd.qty = 0)");
				}

				if (chkOutType2.IsChecked == true)
				{
					// wasThereOne puts OR only between conditions, never before the first one.
					if (wasThereOne)
						sb.Append(" OR ");
					else
						wasThereOne = true;

					sb.Append("(sd.qty <= sd.out_tot_qty AND sd.delivery_qty > 0)");
				}

				if (chkOutType3.IsChecked == true)
				{
					if (wasThereOne)
						sb.Append(" OR ");
					else
						wasThereOne = true;

					sb.Append("sd.cancel_qty > 0");
				}

				if (CheckedCount > 1)
					sb.Append(")");
			}

			// The builder is empty when all boxes are checked, so nothing is appended in that
			// case.
			sWHERE += sb.ToString();

			// Only the visible tab's grid is cleared and requeried; the other grid keeps its
			// previous rows.
			switch (myTabCtrl.SelectedIndex)
			{
				case 0:
					if (dataGrid1.ItemsSource != null) dataGrid1.ItemsSource = null;
					Refresh_Sheet1(sWHERE);
					break;
				case 1:
					if (dataGrid2.ItemsSource != null) dataGrid2.ItemsSource = null;
					Refresh_Sheet2(sWHERE);
					break;
			}
		}

		private void Refresh_Sheet1(string sWHERE)
		{
			//-------------
			// 변수 선언 및 UI 초기화
			//-------------
			string sSELECT = string.Empty;
			string sFROM = string.Empty;
			string sHAVING = string.Empty;
			string sORDER = string.Empty;
			string sTable = string.Empty;

			// Each optional join below needs one extra opening parenthesis at the front of the
			// FROM clause, so these checks must mirror the join checks exactly.
			if (cmbProductGroup1.SelectedIndex > 0) sTable += "(";
			if (cmbProductGroup2.SelectedIndex > 0) sTable += "(";
			if (cmbCustomerCategory.SelectedIndex > 0) sTable += "(";
			if (cmbCustomerCategory2.SelectedIndex > 0) sTable += "(";
			if (cmbCustomerCategory3.SelectedIndex > 0) sTable += "(";

			// The wait dialog stays up until one of the exit paths closes it: a parse or query
			// failure, an empty result, or the end of subtotal insertion.
			WaitDialog wd = new WaitDialog(this.Owner, Resx.Str04546);

			//--------------
			// FROM 절 작성
			//--------------
			sFROM = " FROM " + sTable +	"(((((((" + m_TableName_M + " AS s";

			// The seven fixed joins each close one of the seven parentheses opened above, the
			// nested join form this query text uses. With cmbProductGroup1 and
			// cmbCustomerCategory2 set, sTable is "((", giving nine opening parentheses for nine
			// joins. Adding or removing a join means changing the count on both sides.
			sFROM += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
			sFROM += " INNER JOIN customers AS c on (s.ccode = c.code))";
			sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
			// product_d is matched on the order's office as well as the product, so a line is kept
			// only when its product has a row for that office.
			sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND s.ocode = pd.ocode)";
			sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
			sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
			// All joins are inner joins, so an order line drops out when any joined row is
			// missing, including the delivery staff member.
			sFROM += " INNER JOIN employees AS e ON (s.charge_code_delivery = e.code))";

			// The auxiliary and customer category tables are joined only when their combo has a
			// selection, in the same order as the parenthesis count above.
			if (cmbProductGroup1.SelectedIndex > 0)
				sFROM += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";

			if (cmbProductGroup2.SelectedIndex > 0)
				sFROM += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";

			if (cmbCustomerCategory.SelectedIndex > 0)
				sFROM += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";

			if (cmbCustomerCategory2.SelectedIndex > 0)
				sFROM += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";

			if (cmbCustomerCategory3.SelectedIndex > 0)
				sFROM += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";

			// The shared WHERE comes after all joins, so it may use any of the aliases s, sd, c,
			// p, pd, pc, pmk and e.
			sFROM += sWHERE;

			// HAVING filters grouped rows by their summed quantity, using the operator picked in
			// cmbAmount: indexes 0 to 3 give <, <=, > and >=.
			if ((bool)chkDealAmt.IsChecked)
			{
				sHAVING = " HAVING SUM(sd.qty)";
				string sOp = string.Empty;

				switch (cmbAmount.SelectedIndex)
				{
					case 0: sOp = " < "; break;
					case 1: sOp = " <= "; break;
					case 2: sOp = " > "; break;
					case 3: sOp = " >= "; break;
				}

				decimal nDealQty;
				// The threshold is read in the user's culture, then written with the invariant
				// culture so the SQL always uses a dot as decimal separator; "1,5" in a
				// comma-decimal culture becomes 1.5. Text that does not parse reports a
				// FormatException and aborts after closing the wait dialog.
				if (!decimal.TryParse(txtDealQty.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out nDealQty))
				{
					wd.Close();
					GMod.ExceptionCommon(new FormatException(txtDealQty.Text), true);

					return;
				}

				sHAVING += sOp + nDealQty.ToString(CultureInfo.InvariantCulture);
			}

			//-------------
			// ORDER BY 절 : 0(상품명 순), 1(상품코드 순)
			//-------------
			if (cmbOrderBy1.SelectedIndex == 0)
			{
				// Index 0 sorts by product name, spec and code; any other index puts code1 first,
				// then name and spec.
				sORDER = " ORDER BY sd.pname, sd.pnorm, sd.pcode";
			}
			else
			{
				sORDER = " ORDER BY  p.code1, sd.pname, sd.pnorm";
			}
			//----------------
			// SELECT  절 작성
			//----------------
			sSELECT = " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, sd.pnorm as norm, p.unit, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
			// The summed amounts. Box and bowl sums are selected only when those features are on,
			// matching the columns InitSpread shows and the subtotal column lists below.
			sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.vat) AS vat, SUM(sd.sup_amt) AS sup_amt, SUM(sd.tot_amt) AS tot_amt";

			if (GVar.IsBoxUse)
				sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";

			if (GVar.IsBowlUse)
				sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";

			// orddate and deliverydate are both selected and grouped, so a product appears once
			// per distinct pair of order and delivery dates rather than once overall.
			sSELECT += ", pmk.name AS maker_name, orddate, deliverydate";
			sSELECT += ", e.name AS charge_name_delivery";
			//----------------------------
			// Query Command 작성 후 실행
			//----------------------------
			string sCmd = sSELECT + sFROM +
				" GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6" +
				", pmk.name, orddate, deliverydate" +
				", e.name" +
				sHAVING + sORDER;

			// GROUP BY lists every non-aggregated SELECT column; a column added to SELECT must
			// also be added there or the database rejects the query.
			try
			{
				m_dtTable = GVar.Db.GetDataTable(sCmd);
			}
			catch (Exception ex)
			{
				wd.Close();
				GMod.ExceptionCommon(ex, true);

				return;
			}

			// An empty result closes the wait dialog and shows a brief notice, but the empty table
			// is still bound, so the grid is cleared.
			if (m_dtTable.Rows.Count == 0)
			{
				wd.Close();
				FloatMsg.Show(Resx.MSG_ROWS_ZERO, false, 1000);
			}

			dataGrid1.ItemsSource = m_dtTable;

			if (m_dtTable.Rows.Count > 0)
			{
				// Subtotal rows are skipped while chkSubTotalHide1 is checked.
				if ((bool)chkSubTotalHide1.IsChecked == false)
				{
					// Subtotal rows are inserted per code1 value and sum only the columns the
					// query selected for the current box and bowl settings; the subtotal label
					// goes into the norm column.
					string sGroupingName = "code1";
					string[] sumColumns;

					// J-Win : 박스관리, 공Bowl사용
					if (GVar.IsBoxUse && GVar.IsBowlUse)
						sumColumns = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "tot_amt" };
					// J-Win : 박스관리, 공Bowl미사용
					else if (GVar.IsBoxUse && !GVar.IsBowlUse)
						sumColumns = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "tot_amt" };
					// J-Win : 박스관리 미사용
					else
						sumColumns = new string[] { "qty", "sup_amt", "vat", "tot_amt" };

					dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, sGroupingName,
						sumColumns, Resx.Str04549, "norm");
				}

				// For a non-empty result the wait dialog closes here, after the subtotals are in
				// place.
				wd.Close();
				FloatMsg.Show(Resx.MSG_VIEW_SUCC, false, 1000);
			}
		}

		/// <summary>
		/// Builds the per-customer view from the same WHERE and the same parenthesis scheme as
		/// Refresh_Sheet1, grouping by customer and product; unlike Sheet1 it has no quantity
		/// HAVING filter and no date columns, and it always adds subtotals.
		/// </summary>
		private void Refresh_Sheet2(string sWHERE)
		{
			//-------------
			// 변수 선언 및 UI 초기화
			//-------------
			string sSELECT = string.Empty;
			string sFROM = string.Empty;
			string sORDER = string.Empty;

			string sTable = string.Empty;

			// Same rule as Sheet1: one extra opening parenthesis for each optional join below.
			if (cmbProductGroup1.SelectedIndex > 0) sTable += "(";
			if (cmbProductGroup2.SelectedIndex > 0) sTable += "(";
			if (cmbCustomerCategory.SelectedIndex > 0) sTable += "(";
			if (cmbCustomerCategory2.SelectedIndex > 0) sTable += "(";
			if (cmbCustomerCategory3.SelectedIndex > 0) sTable += "(";

			WaitDialog wd = new WaitDialog(this.Owner, Resx.Str04546);

			//--------------
			// FROM 절 작성
			//--------------
			sFROM = " FROM " + sTable + "(((((((" + m_TableName_M + " AS s";

			sFROM += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
			sFROM += " INNER JOIN customers AS c on (s.ccode = c.code))";
			sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
			sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
			sFROM += " INNER JOIN employees AS e ON (s.charge_code_delivery = e.code))";

			if (cmbProductGroup1.SelectedIndex > 0)
				sFROM += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";

			if (cmbProductGroup2.SelectedIndex > 0)
				sFROM += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";

			if (cmbCustomerCategory.SelectedIndex > 0)
				sFROM += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";

			if (cmbCustomerCategory2.SelectedIndex > 0)
				sFROM += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";

			if (cmbCustomerCategory3.SelectedIndex > 0)
				sFROM += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";

			sFROM += sWHERE;

			//-------------
			// ORDER BY 절 : 0(거래처명 순), 1(거래처코드 순)
			//-------------
			if (cmbOrderBy2.SelectedIndex == 0)
			{
				// Index 0 sorts by customer alias and name, any other index by customer code;
				// product name, spec and code are appended after either one as tiebreakers.
				sORDER = " ORDER BY c.comp_alias, c.comp_name, s.ccode";
			}
			else
			{
				sORDER = " ORDER BY s.ccode";
			}

			//--------------
			// SELECT 절 작성
			//--------------
			sSELECT = " SELECT c.comp_alias, c.comp_name, c.comp_sn, s.ccode, c.code1, sd.pcode as code, sd.pname as prod_name, sd.pnorm as norm, p.unit, p.packqty";
			// The same aggregates as Sheet1, with box and bowl sums only when those features are
			// on.
			sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.vat) AS vat, SUM(sup_amt) AS sup_amt, SUM(tot_amt) AS tot_amt";

			if (GVar.IsBoxUse)
				sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";

			if (GVar.IsBowlUse)
				sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";

			sSELECT += ", c.code2, pmk.name AS maker_name";
			sSELECT += ", e.name AS charge_name_delivery";
			//----------------------------
			// Query Command 작성 후 실행
			//----------------------------
			string sCmd = sSELECT + sFROM +
				" GROUP BY c.comp_alias, c.comp_name, c.comp_sn, s.ccode, sd.pcode, sd.pname, sd.pnorm, p.unit, p.packqty, c.code1" + ", c.code2, pmk.name" +
				", e.name" +
				sORDER + ", sd.pname, sd.pnorm, sd.pcode";

			try
			{
				m_dtTable = GVar.Db.GetDataTable(sCmd);
			}
			catch (Exception ex)
			{
				wd.Close();
				GMod.ExceptionCommon(ex, true);

				return;
			}

			if (m_dtTable.Rows.Count == 0)
			{
				wd.Close();
				FloatMsg.Show(Resx.MSG_ROWS_ZERO, false, 1000);
			}

			dataGrid2.ItemsSource = m_dtTable;

			if (m_dtTable.Rows.Count > 0)
			{
				// code1 here comes from the customer table (c.code1), so subtotals group by that
				// customer value, with the label placed in comp_name.
				string sGroupingName = "code1";
				string[] sumColumns;

				// J-Win : 박스관리, 공Bowl사용
				if (GVar.IsBoxUse && GVar.IsBowlUse)
					sumColumns = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "tot_amt" };
				// J-Win : 박스관리, 공Bowl미사용
				else if (GVar.IsBoxUse && !GVar.IsBowlUse)
					sumColumns = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "tot_amt" };
				// J-Win : 박스관리 미사용
				else
					sumColumns = new string[] { "qty", "sup_amt", "vat", "tot_amt" };

				dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable, sGroupingName,
					sumColumns, Resx.Str04549, "comp_name");

				wd.Close();
				FloatMsg.Show(Resx.MSG_VIEW_SUCC, false, 1000);
			}
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void searchManageBox_Query(object sender, EventArgs e)
		{
			// Search box queries go through the query button so the same checks and filters apply.
			ControlsUtil.PerformClick(btnQuery);
		}

		#endregion Of Events...

		#region Private Methods...

		private bool InitControls()
		{
			// LoadedCommon must succeed before anything else; a false result makes the Loaded
			// handler close the form.
			if (!LoadedCommon(m_cfgForm)) return false;

			// J-Win : 화면 초기화
			InitSpread();
			// Grid styling runs before any data is bound, and InitFormConfig loads the three
			// option flags the query reads.
			InitFormConfig();

			//--------------------
			// 2015-10-30 프로젝트관리 추가
			//--------------------
			if (GVar.ConfigDB.AddonProjectManage)
			{
				// The project search starts limited to the login office; fbCustomers_AfterFind
				// later adds the found customer code to this same object.
				m_parm = new ProjectFindWindow.Params(string.Empty);
				m_parm.Ocode = GVar.LoginUser.OfficeCode;	// 그룹명(WHERE g.ocode = {0})

				fbProject.Parms = m_parm;
				pnlFbProject.Visibility = System.Windows.Visibility.Visible;
			}
			else pnlFbProject.Visibility = System.Windows.Visibility.Collapsed;

			// Each tab header gets a suffix chosen by the mode, appended to its existing header
			// text.
			string sTabPrefix1 = " " + ((m_bizMode == BizMode.BUY) ? Resx.Str01035 : Resx.Str01036);
			foreach (TabItem item in this.myTabCtrl.Items)
				item.Header = item.Header + sTabPrefix1;

			//-----------------------------
			// 2019-11-08 사무소별 업체 추가
			//-----------------------------
			m_parm_cust = new CustomersFindWindow.Params(string.Empty);

            //--------------
            // 2019-09-12 품목 분류 체크 추가
            //--------------
            FillComboBoxUtil.Fill(cmbProductCategory,
                ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);

			//--------------
			// 2020-12-08 상품보조분류1,2 추가
			//--------------
			FillComboBoxUtil.Fill(cmbProductGroup1,
				ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Resx.Str02258);

			// The auxiliary category combos get a labeled top item at index 0, which is why the
			// join and query code treat only an index above 0 as a selection.
			FillComboBoxUtil.Fill(cmbProductGroup2,
				ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Resx.Str02259);


			//--------------
			// 고객구분 체크 추가
			//--------------
			FillComboBoxUtil.Fill(cmbCustomerCategory,
				CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
			// The three customer category combos are filled without a top item label; the query
			// asks FillComboBoxUtil whether anything is selected.
			FillComboBoxUtil.Fill(cmbCustomerCategory2,
				CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
			FillComboBoxUtil.Fill(cmbCustomerCategory3,
				CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

			//--------------
			// 2019-09-12 사무소별 추가
			//--------------
			FillComboBoxUtil.Fill(cmbOffice,
				OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL,
				GVar.LoginUser.OfficeCode);

			// The office combo starts on the login office, and only administrators may change it,
			// so other users always query their own office.
			if (GVar.LoginUser.IsAdmin == false) cmbOffice.IsEnabled = false;

			//--------------
			// 라디오버튼 체크부분 추가
			//--------------
			List<KeyValuePair<int, string>> listCheckTypes = new List<KeyValuePair<int, string>>();
			listCheckTypes.Add(new KeyValuePair<int, string>(0, Resx.Str02132));
			listCheckTypes.Add(new KeyValuePair<int, string>(1, Resx.Str04983));
			listCheckTypes.Add(new KeyValuePair<int, string>(2, Resx.Str04982));

			//--------------------
			// 검색 컬럼 추가
			//--------------------
			ArrayList items = new ArrayList();
			items.Add(new SearchManageBox.SearchItem("c.addr1", Resx.Str05083));
			items.Add(new SearchManageBox.SearchItem("c.addr2", Resx.Str05084));
			items.Add(new SearchManageBox.SearchItem("sd.pname", Resx.Str00086));
			items.Add(new SearchManageBox.SearchItem("sd.pnorm", Resx.Str00083));

			if (m_bizMode == BizMode.SALE)
				items.Add(new SearchManageBox.SearchItem("sd.remarks", Resx.Str01956));
			else
				items.Add(new SearchManageBox.SearchItem("sd.remarks", Resx.Str05085));

			items.Add(new SearchManageBox.SearchItem("p.remarks", Resx.Str00106));
			items.Add(new SearchManageBox.SearchItem("p.code2", Resx.Str00085));

			// 상품별/업체별 정렬 콤보 추가
			FillComboOrderBy();

			//--------------------
			// 거래 처리 체크
			//--------------------
			List<KeyValuePair<int, string>> listTypes = new List<KeyValuePair<int, string>>();
			// The four quantity operators; their order must match the switch in Refresh_Sheet1
			// that maps indexes 0 to 3 onto <, <=, > and >=.
			listTypes.Add(new KeyValuePair<int, string>(0, Resx.Str05086));
			listTypes.Add(new KeyValuePair<int, string>(1, Resx.Str05087));
			listTypes.Add(new KeyValuePair<int, string>(2, Resx.Str05093));
			listTypes.Add(new KeyValuePair<int, string>(3, Resx.Str01044));
			cmbAmount.ItemsSource = listTypes;
			cmbAmount.SelectedIndex = 0;

			// 담당자 검색창 사무소 코드 받지 않는 오류 수정 2019-09-25
			EmployeesFindWindow.Params parm = new EmployeesFindWindow.Params("");
			// This has to run after cmbOffice is filled, because the staff search is limited to
			// the selected office code.
			parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());       // 사무소별 담당자 가져오기
			fbEmployees.Parms = parm;

			//-----------
			// FindBox Parms 설정
			//-----------
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
			{
				// The product search window type comes from two PC settings: when the first key is
				// true it wins; otherwise the standard window is used unless the second key is
				// true, which selects the informal one. All three allow multi-select without
				// quantities, which feeds ResultMutiCode in the query.
				ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(string.Empty);
				// FindWindow 의 멀티셀렉트 기능을 허용 여부
				parms.IsAllowMultiSelect = true;
				// FindWindow 에 수량을 함께선택 가능 여부
				parms.IsMultiQtyView = false;
				this.fbProduct.Parms = parms;
			}
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())))
			{
				ProductFindWindow.Params parms = new ProductFindWindow.Params(string.Empty);
				// FindWindow 의 멀티셀렉트 기능을 허용 여부
				parms.IsAllowMultiSelect = true;
				// FindWindow 에 수량을 함께선택 가능 여부
				parms.IsMultiQtyView = false;
				this.fbProduct.Parms = parms;
			}
			else
			{
				ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(string.Empty);
				// FindWindow 의 멀티셀렉트 기능을 허용 여부
				parms.IsAllowMultiSelect = true;
				// FindWindow 에 수량을 함께선택 가능 여부
				parms.IsMultiQtyView = false;
				this.fbProduct.Parms = parms;
			}
			
            // The image panel state is restored from config: a height of 0 hides the image row and
            // both splitters, and 125 and 10 show them.
            chkShowImage.IsChecked = bool.Parse(m_cfgForm.GetValue("이미지보기", false.ToString()));

            if ((bool)chkShowImage.IsChecked == false)
            {
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("0");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("0");
            }
            else
            {
                cdf_image.Height = (GridLength)m_glc.ConvertFromString("125");
                cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("10");
                cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("10");
            }

			// The array must exist before the checked-count helpers, the query or the closing save
			// run. Saved values are compared with "True", and a missing key keeps the checkbox's
			// current state.
			m_chkOutTypes = new CheckBox[] { chkOutType1, chkOutType2, chkOutType3 };
			for (int i = 0; i < m_chkOutTypes.Length; ++i)
				m_chkOutTypes[i].IsChecked = (m_cfgForm.GetValue("chkOutType" + i.ToString(), m_chkOutTypes[i].IsChecked.ToString()) == "True");

            return true;
		}

		private bool IsExistChecked()
		{
			// Returns true as soon as any order-state box is checked; an indeterminate (null)
			// state counts as unchecked because only true matches.
			for (int i = 0; i < m_chkOutTypes.Length; ++i)
				if (m_chkOutTypes[i].IsChecked == true)
					return true;

			return false;
		}

		private int GetCheckedCount()
		{
			// Counts boxes whose IsChecked is exactly true; btnQuery_Click compares the count with
			// the array length to decide whether to filter at all.
			int ret = 0;

			for (int i = 0; i < m_chkOutTypes.Length; ++i)
				if (m_chkOutTypes[i].IsChecked == true)
					ret++;

			return ret;
		}

		/// <summary>
		/// 정렬 타입 콤보 채우기
		/// </summary>
		private void FillComboOrderBy()
		{
			#region Sheet1 정렬 타입 채우기

			// Indexes 0 and 1 select the two ORDER BY variants in Refresh_Sheet1.
			List<KeyValuePair<int, string>> listTypes = new List<KeyValuePair<int, string>>();
			listTypes.Add(new KeyValuePair<int, string>(0, Resx.Str00908));	// 상품명순
			listTypes.Add(new KeyValuePair<int, string>(1, Resx.Str05094));	// 상품코드순

			cmbOrderBy1.ItemsSource = listTypes;
			// The saved index is restored here; as the first selection it has no removed items, so
			// cmbOrderBy1_SelectionChanged does not write it back.
			cmbOrderBy1.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별주문현황_상품별정렬구분", "0"));
			#endregion

			#region Sheet2 정렬 타입 채우기

			// Indexes 0 and 1 select the two ORDER BY variants in Refresh_Sheet2, restored from
			// their own config key.
			List<KeyValuePair<int, string>> listTypes2 = new List<KeyValuePair<int, string>>();
			listTypes2.Add(new KeyValuePair<int, string>(0, Resx.Str05095));
			listTypes2.Add(new KeyValuePair<int, string>(1, Resx.Str00909));

			cmbOrderBy2.ItemsSource = listTypes2;
			cmbOrderBy2.SelectedIndex = int.Parse(m_cfgForm.GetValue("유형별주문현황_업체별정렬구분", "0"));
			#endregion
		}

		/// <summary>
		/// Spread 초기화
		///  - Cell Type 설정
		///  - SelectionFormat 설정
		///  - Lock & ColumnVisiable
		/// </summary>
		private void InitSpread()
		{
			#region for Sheet1

            // Box and piece columns follow the box setting and the bowl column follows the bowl
            // setting; the queries select those sums only under the same flags.
            dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

			#endregion Of for Sheet1

			#region for Sheet2

            dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

			#endregion Of for Sheet2

            #region MjDataGrid Style 1.0
            #region for Sheet1
            //-------------
            // DataGrid 공통 Various Config 설정
            //-------------
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

            // Numeric columns take their decimal places from the database config for quantities,
            // prices and amounts, and the footer totals below use the same places.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // Footer totals use SummaryItemType.Custom, paired with the CustomSummaryType.SUM
            // passed to SetMjStyle.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            #endregion Of for Sheet1

            #region for Sheet2
            //-------------
            // DataGrid 공통 Various Config 설정
            //-------------
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            dataGrid2.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid2.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid2.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid2.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            #endregion Of for Sheet2
            #endregion Of MjDataGrid Style 1.0

            #region MjDataGrid Style 1.5
            #region for Sheet1
            // 박스관리 일 경우 전체 합계 입력
            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            // Box, bowl and piece columns show no decimals, and their footer totals are added only
            // when the matching feature is on.
            dataGrid1.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);

            if (GVar.IsBoxUse)
            {
                dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
                dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            }

            if (GVar.IsBowlUse)
                dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            #endregion Of for Sheet1

            #region for Sheet2
            // 박스관리 일 경우 전체 합계 입력
            dataGrid2.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);

            if (GVar.IsBoxUse)
            {
                dataGrid2.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
                dataGrid2.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            }

            if (GVar.IsBowlUse)
                dataGrid2.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            #endregion Of for Sheet2
            #endregion

            //--------------------
            // 매입/매출 컬러 설정
            //--------------------
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode, true);
		}

		private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
		{
            // Rechecks the two PC settings each time the product box gets focus. It swaps in a new
            // Params only when the current one's string form names a different window type, so a
            // settings change takes effect without reopening the form.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
			{
				if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
					fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
				{
					ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(string.Empty);
					// FindWindow 의 멀티셀렉트 기능을 허용 여부
					parms.IsAllowMultiSelect = true;
					// FindWindow 에 수량을 함께선택 가능 여부
					parms.IsMultiQtyView = false;
					this.fbProduct.Parms = parms;
				}
			}
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())))
			{
				if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
					fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
				{
					ProductFindWindow.Params parms = new ProductFindWindow.Params(string.Empty);
					// FindWindow 의 멀티셀렉트 기능을 허용 여부
					parms.IsAllowMultiSelect = true;
					// FindWindow 에 수량을 함께선택 가능 여부
					parms.IsMultiQtyView = false;
					this.fbProduct.Parms = parms;
				}
			}
			else
			{
				if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
					fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
				{
					ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(string.Empty);
					// FindWindow 의 멀티셀렉트 기능을 허용 여부
					parms.IsAllowMultiSelect = true;
					// FindWindow 에 수량을 함께선택 가능 여부
					parms.IsMultiQtyView = false;
					this.fbProduct.Parms = parms;
				}
			}
		}

		private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
				return;
		}

		#endregion Of Methods...

		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty for the first selection made while the combo is filled, so
			// only later changes update the customer search office.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			int nSelectedIdx = int.Parse(this.cmbOffice.SelectedValue.ToString());
			this.m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
			this.fbCustomers.Parms = m_parm_cust;           // 사무소별 업체 추가
		}

		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			// Permission is checked by class name and mode once the content is shown; without it
			// the form closes before focusing anything.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE))
			{
				this.Close();
				return;
			}

			dtpDate.Focus();
		}

		#region 프로젝트관리

		// 업체(거래처) 에서 Find 를 눌러 데이터가 셋팅된 후 발생
		private void fbCustomers_AfterFind(object sender, bool succ)
		{
			// m_parm exists only when project management is on, so the same check guards it; the
			// project box is cleared and the project search is limited to the found customer's
			// code.
			if (GVar.ConfigDB.AddonProjectManage)
			{
				fbProject.ClearTextAndCode();

				this.m_parm.CCode = this.fbCustomers.GetCodeToInt();
				fbProject.Parms = m_parm;
			}
		}
		#endregion 프로젝트관리

		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			MessageBox.Show(Resx.Str05097, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The first selection during loading has no removed items and keeps the constructor's
			// title; later switches retitle by tab and mode.
			if (e.RemovedItems.Count == 0) return;

			string sCname = (m_bizMode == BizMode.BUY) ? Resx.Str05096 : Resx.Str05099;
			switch (myTabCtrl.SelectedIndex)
			{
				case 0: this.Title = Resx.Str01615 + " " + sCname; break;
				case 1: this.Title = Resx.Str01620 + " " + sCname; break;
			}
		}

		#region Image Open

		private void img1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Clicking an image opens its source path; an empty slot does nothing.
			if (img1.Source == null) return;
			Image_expand(img1.Source.ToString());
		}

		private void img2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (img2.Source == null) return;
			Image_expand(img2.Source.ToString());
		}

		private void img3_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (img3.Source == null) return;
			Image_expand(img3.Source.ToString());
		}

		private void img4_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (img4.Source == null) return;
			Image_expand(img4.Source.ToString());
		}

		private void img5_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (img5.Source == null) return;
			Image_expand(img5.Source.ToString());
		}

		private void img6_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (img6.Source == null) return;
			Image_expand(img6.Source.ToString());
		}

		private void Image_expand(string _path)
		{
			// Process.Start hands the path to the shell, which opens it with the default program
			// for that file type.
			System.Diagnostics.Process.Start("" + _path);
		}

		private void chkShowImage_Click(object sender, RoutedEventArgs e)
		{
			// The choice is saved immediately, and the same heights used in InitControls are
			// applied.
			m_cfgForm.SetValue("이미지보기", chkShowImage.IsChecked.ToString());

			if ((bool)chkShowImage.IsChecked == false)
			{
				cdf_image.Height = (GridLength)m_glc.ConvertFromString("0");
				cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("0");
				cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("0");
			}
			else
			{
				cdf_image.Height = (GridLength)m_glc.ConvertFromString("125");
				cdf_Splitter1.Height = (GridLength)m_glc.ConvertFromString("10");
				cdf_Splitter2.Height = (GridLength)m_glc.ConvertFromString("10");
			}
		}

		private void chkSubTotalHide1_Click(object sender, RoutedEventArgs e)
		{
			// The option is saved and the query rerun so subtotal rows appear or disappear at
			// once; Refresh_Sheet1 reads the checkbox directly.
			m_cfgForm.SetValue("유형별주문현황_상품별소계생략", chkSubTotalHide1.IsChecked.ToString());
			ControlsUtil.PerformClick(btnQuery);
		}

		private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			if (e.RoutedEvent == null) return;

			// Each of the six slots loads its picture from the pic1 to pic6 columns, which only
			// the Sheet1 query selects, when the value is non-empty; otherwise the slot is
			// cleared, including when there is no current row.
			DataRowView drv = (DataRowView)e.NewItem;

			if (drv != null && drv.Row["pic1"].ToString() != "") Image_Fresh(img1, drv.Row["pic1"].ToString());
			else img1.Source = null;

			if (drv != null && drv.Row["pic2"].ToString() != "") Image_Fresh(img2, drv.Row["pic2"].ToString());
			else img2.Source = null;

			if (drv != null && drv.Row["pic3"].ToString() != "") Image_Fresh(img3, drv.Row["pic3"].ToString());
			else img3.Source = null;

			if (drv != null && drv.Row["pic4"].ToString() != "") Image_Fresh(img4, drv.Row["pic4"].ToString());
			else img4.Source = null;

			if (drv != null && drv.Row["pic5"].ToString() != "") Image_Fresh(img5, drv.Row["pic5"].ToString());
			else img5.Source = null;

			if (drv != null && drv.Row["pic6"].ToString() != "") Image_Fresh(img6, drv.Row["pic6"].ToString());
			else img6.Source = null;
		}

		private void Image_Fresh(Image _img, String _data)
		{
			if (_data == String.Empty) return;

			// GetImageUri turns the stored picture value into a full URI; a failure to load the
			// bitmap clears the slot instead of raising.
			Uri uri = new Uri(J3Main.DbObject.ProductTable.GetImageUri(_data));    //사진 경로
			try
			{
				BitmapImage bmt = new BitmapImage(uri);
				_img.Source = bmt;
			}
			catch (Exception)
			{
				_img.Source = null;
			}
		}

		#endregion

		private void cmbOrderBy1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only user changes are saved; the initial index set in FillComboOrderBy has no
			// removed items.
			if (e.RemovedItems.Count == 0) return;

			// Sheet1 정렬 순서 저장
			m_cfgForm.SetValue("유형별주문현황_상품별정렬구분", cmbOrderBy1.SelectedIndex.ToString());
		}

		private void cmbOrderBy2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

			// Sheet2 정렬 순서 저장
			m_cfgForm.SetValue("유형별주문현황_업체별정렬구분", cmbOrderBy2.SelectedIndex.ToString());
		}

		private void radioPrice_Click(object sender, RoutedEventArgs e)
		{
			// Both options rerun the query through the button so the results refresh immediately.
			ControlsUtil.PerformClick(btnQuery);
		}

		private void chkIncVat_Click(object sender, RoutedEventArgs e)
		{
			ControlsUtil.PerformClick(btnQuery);
		}

		private void expander1_Collapsed(object sender, RoutedEventArgs e)
		{
			// The expander state is saved under the same key on both collapse and expand.
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		private void expander1_Expanded(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			// The option window edits m_cfgForm directly; after it closes, InitFormConfig reloads
			// the three flags so the next query uses them.
			BuySaleTypeOptionWindow winOrderOption = new BuySaleTypeOptionWindow(this.m_cfgForm);
			winOrderOption.Owner = Window.GetWindow(this);
			winOrderOption.ShowDialog();

			InitFormConfig();
		}

		/// <summary>
		/// Reads the three query option flags from m_cfgForm, each defaulting to false when its key
		/// is missing; called at load and after the option window closes.
		/// </summary>
		private void InitFormConfig()
		{
			//--------------
			// 관리안함 업체 제외
			//--------------
			m_bCustHidden = bool.Parse(m_cfgForm.GetValue("유형별주문현황_관리안함업체제외", false.ToString()));
			//--------------
			// 내가 등록한 자료 조회
			//--------------
			m_bViewMe = bool.Parse(m_cfgForm.GetValue("유형별주문현황_내가등록한자료만보기", false.ToString()));
			//--------------
			// 관리자 제외
			//--------------
			m_bViewAdmin = bool.Parse(m_cfgForm.GetValue("유형별주문현황_관리자 제외", false.ToString()));
		}

		private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
		}

		#region FindBox

		private void fbProduct_AfterFind(object sender, bool succ)
		{
		}

		#endregion

		private void btnOutTypeAll_Click(object sender, RoutedEventArgs e)
		{
			// With all three checked, GetCheckedCount equals the array length, so btnQuery_Click
			// adds no order-state filter.
			chkOutType1.IsChecked = true;
			chkOutType2.IsChecked = true;
			chkOutType3.IsChecked = true;
		}
	}
}
