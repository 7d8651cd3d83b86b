/*
 * Checks the Excel column mappings and turns each selected grid row into a pending-sale detail row
 * for three import types (19, 20 and 21). For each type, a required-mapping check rejects any
 * required combo box left at index 0, the "[ * ]" placeholder. The data pass then calls LoadBase,
 * shows a progress dialog, and walks rows m_fromIndex to m_toIndex. For each row it reads cells
 * from the grid column picked in each combo box, fills every other field with an empty string or
 * zero, and writes the result into a row taken from m_dbDet.GetNewRow(m_dtTableDet), which is held
 * in the shared m_dtRowDet field. Type 19 takes the deal date from the order number, type 20 uses
 * the current clock, and type 21 hands its data check to IsValidDataType_21.
 */
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using J3Main.Properties;
using DevExpress.Xpf.Grid;
using System.Data.OleDb;
using System.Windows.Documents;

namespace J3Main {
	public partial class BramezaSaleStayImportUC : MdiChildCommon {

		#region [ 이동몰 - 19. 제주몰 (physicalName) ]
		/// <summary>
		/// Checks ten mappings in a fixed order and stops at the first one still on the
		/// placeholder, so the user sees one message at a time. Quantity and settlement amount are
		/// required here, so once this returns true the SelectedIndex &gt; 0 guards in
		/// IsValidDataType_19 always pass.
		/// </summary>
		private bool IsValidMustComboBox_19() {
			if (cmbMk_siteordno_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_receivname_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("수령인명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_sitepcode_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_pname_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_qnt_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("박스는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_total_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("정산금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_delzip_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_deladdr_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}
			
			if (cmbMk_receivtelno_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_receivhpno_19.SelectedIndex == 0) {
				MsgBox.ShowInformation("핸드폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Wraps IsValidDataType_19 so that more checks can sit in front of the final true; right
		/// now its result is exactly the result of the data-type pass.
		/// </summary>
		private bool IsValidExcelData_19()
		{

			#region [Excel Data Type Valid 처리]
			if (!IsValidDataType_19()) {
				return false;
			}
			#endregion

			return true;
		}

		private bool IsValidDataType_19()
		{
			// This flag is set to false only when an order number has no readable date, which
			// stops the loop; other per-row problems surface as exceptions, not as a false result.
			bool isValidData = true;

			#region [ Base 기준정보 Load or Create ]
			// When LoadBase fails, the method returns before the progress dialog exists, so there
			// is no dialog to close.
			if (!LoadBase()) {
				return false;
			}
			#endregion

			// The progress maximum is m_toIndex itself, not the size of the range. With a range of
			// 5 to 10 the dialog gets a maximum of 10 and receives six Increase calls.
			var totalCount = double.Parse(m_toIndex.ToString());
			ProgressDialog pg = new ProgressDialog();

			var executingToolName = string.Empty;
			executingToolName = "대기매출";

			pg.Show(
				owner: this.Owner, 
				message: executingToolName + Properties.Resources.Str04407, 
				maximum: totalCount);

			// m_fromIndex and m_toIndex are 1-based and inclusive, while rowIndex is 0-based. A
			// range of 1 to 3 reads grid rows 0, 1 and 2.
			for (int rowIndex = m_fromIndex - 1; rowIndex < m_toIndex; rowIndex++) {
				pg.Increase();

				#region [ Local Variables ]
				// Most of these locals are never read from Excel for this type. They keep their
				// empty or zero value and are still written below, so every target column gets a
				// value.
				string mk_dealdate = string.Empty;
				string mk_ordtime = string.Empty;

				string mk_paytime = string.Empty;
				string mk_coltime = string.Empty;

				string mk_qty_bundle = string.Empty;
				string mk_site = string.Empty;

				string mk_ordno = string.Empty;
				string mk_siteordno = string.Empty;

				string mk_pname = string.Empty;
				string mk_opname = string.Empty;

				string mk_caution = string.Empty;

				double mk_qnt = 0;
				double mk_total = 0;
				double mk_supply_cost = 0;

				string mk_buyid = string.Empty;
				string mk_buyname = string.Empty;
				string mk_buytelno = string.Empty;
				string mk_buyhpno = string.Empty;

				string mk_receivname = string.Empty;
				string mk_receivtelno = string.Empty;
				string mk_receivhpno = string.Empty;

				string mk_deltype = string.Empty;
				string mk_delzip = string.Empty;
				string mk_deladdr = string.Empty;
				string mk_deladdr_m = string.Empty;
				string mk_deladdr_d = string.Empty;

				string mk_delmsg = string.Empty;
				string mk_delname = string.Empty;
				
				string mk_invoice = string.Empty;
				
				string mk_pcode = string.Empty;
				string mk_sitecode = string.Empty;
				string mk_sitepcode = string.Empty;

				string mk_add = string.Empty;

				double mk_opprice = 0;
				double mk_addprice = 0;
				double mk_price = 0;
				double mk_amount = 0;

				#endregion

				#region [DB Table 설정]
				// A new table object is created for each row and stored in the shared m_dbDet
				// field; the row written below comes from this instance.
				m_dbDet = new MarsaSaleStayTable(GVar.Db);
				#endregion

				#region [ 엑셀 vs DB Table ]
				// The site label is a constant for type 19, not something read from the file.
				mk_site = "이음몰HC";
				mk_siteordno = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_siteordno_19.SelectedIndex]).ToString();

				string[] orderDateFormats = new string[] { "yyMMdd", "yyyy-MM-dd", "yyyyMMddHHmmss" };
				DateTime orderDate;
				// The first six characters of the order number are parsed as yyMMdd; only that
				// format can match six characters, so the other two never apply. An order number
				// that is shorter than six characters or has no date prefix stops the import.
				if (mk_siteordno.Length < 6 || !DateTime.TryParseExact(mk_siteordno.Substring(0, 6), orderDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out orderDate)) {
					// rowIndex + 1 is the row number the user sees in the grid. The break leaves
					// the loop rather than the method, so pg.Close still runs. Rows handled before
					// the bad row have already been written.
					MsgBox.ShowInformation((rowIndex + 1) + "번째 행의 주문번호에서 주문일자를 확인할 수 없습니다.", "");
					isValidData = false;
					break;
				}
				// Worked example: an order number starting "240315" parses as yyMMdd. The
				// invariant culture's two-digit-year window turns "24" into 2024, giving dealdate
				// "2024-03-15" and ordtime "2024-03-15 00:00:00"; the time is always midnight
				// because yyMMdd carries no time part.
				mk_dealdate = orderDate.ToString("yyyy-MM-dd");
				mk_ordtime = orderDate.ToString("yyyy-MM-dd HH:mm:ss");

				mk_pname = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_pname_19.SelectedIndex]).ToString();

				mk_sitepcode = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_sitepcode_19.SelectedIndex]).ToString();

				// An empty quantity cell leaves mk_qnt at 0 instead of passing an empty string to
				// GMod.ConvertToDouble.
				if (cmbMk_qnt_19.SelectedIndex > 0) {
					var excelData = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_qnt_19.SelectedIndex]).ToString();
					if (excelData != "") {
						mk_qnt = GMod.ConvertToDouble(excelData);
					}
				}

				if (cmbMk_total_19.SelectedIndex > 0) {
					var excelData = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_total_19.SelectedIndex]).ToString();
					if (excelData != "") {
						mk_total = GMod.ConvertToDouble(excelData);
					}
				}

				mk_receivname = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_receivname_19.SelectedIndex]).ToString();

				mk_receivtelno = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_receivtelno_19.SelectedIndex]).ToString();

				mk_receivhpno = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_receivhpno_19.SelectedIndex]).ToString();

				// Hyphens are stripped, so "123-456" is stored as "123456".
				mk_delzip = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_delzip_19.SelectedIndex]).ToString().Replace("-", "");

				mk_deladdr = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_deladdr_19.SelectedIndex]).ToString();

				// Delivery message and name are not checked as required, so they stay empty while
				// their combo boxes show the placeholder.
				if (cmbMk_delmsg_19.SelectedIndex > 0) {
					mk_delmsg = dataGridExcel
						.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_delmsg_19.SelectedIndex]).ToString();
				}

				if (cmbMk_delname_19.SelectedIndex > 0) {
					mk_delname = dataGridExcel
						.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_delname_19.SelectedIndex]).ToString();
				}

				#endregion

				// input_type and inflow_type = 19 record which import path and site type produced
				// this row.
				m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);
				m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
				m_dtRowDet["inflow_type"] = 19;

				// 마르샤에서 필요한 데이터 
				m_dtRowDet["dealdate"] = mk_dealdate;
				m_dtRowDet["mk_site"] = mk_site;
				m_dtRowDet["mk_pname"] = mk_pname;
				m_dtRowDet["mk_opname"] = mk_opname;

				// For type 19 this test always passes, because any row that reaches here has a
				// parsed order date; the check mirrors the other types.
				if (mk_ordtime != "") {
					m_dtRowDet["mk_ordtime"] = mk_ordtime;
				}

				m_dtRowDet["mk_qnt"] = mk_qnt;
				m_dtRowDet["mk_total"] = mk_total;

				m_dtRowDet["mk_buyid"] = mk_buyid;
				m_dtRowDet["mk_buyname"] = mk_buyname;
				m_dtRowDet["mk_buytelno"] = mk_buytelno;
				m_dtRowDet["mk_buyhpno"] = mk_buyhpno;

				// 수취인명
				m_dtRowDet["mk_receivname"] = mk_receivname;

				// 수취인 번호 설정
				if (mk_receivtelno == "") {
					// Each phone column falls back to the other one when it is empty. With an
					// empty landline and a mobile value X, both columns store X. When both are
					// empty, both stay empty.
					m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
				} else {
					m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
				}
				if (mk_receivhpno == "") {
					m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
				} else {
					m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
				}

				// mk_deltype is always empty here, and mk_delprice takes mk_supply_cost, which
				// this type never sets, so 0 is stored.
				m_dtRowDet["mk_deltype"] = mk_deltype;
				m_dtRowDet["mk_delprice"] = mk_supply_cost;
				// The full address is split into the two out values, and those parts are stored
				// next to the unsplit address.
				AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);

				m_dtRowDet["mk_delzip"] = mk_delzip;
				m_dtRowDet["mk_deladdr"] = mk_deladdr;
				m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
				m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
				m_dtRowDet["mk_delmsg"] = mk_delmsg;
				m_dtRowDet["mk_delname"] = mk_delname;

				m_dtRowDet["mk_invoice"] = mk_invoice;
				m_dtRowDet["mk_caution"] = mk_caution;

				// mk_ordno and mk_pcode stay empty. For this type, only the site order number and
				// the site product code carry identifiers from the file.
				m_dtRowDet["mk_ordno"] = mk_ordno;
				m_dtRowDet["mk_pcode"] = mk_pcode;

				m_dtRowDet["mk_sitecode"] = mk_sitecode;
				m_dtRowDet["mk_siteordno"] = mk_siteordno;
				m_dtRowDet["mk_sitepcode"] = mk_sitepcode;

				m_dtRowDet["mk_add"] = mk_add;

				m_dtRowDet["mk_opprice"] = mk_opprice;
				m_dtRowDet["mk_addprice"] = mk_addprice;
				m_dtRowDet["mk_price"] = mk_price;
				m_dtRowDet["mk_amount"] = mk_amount;
			}

			pg.Close();

			// The result is false only when the loop hit an order number without a date; a
			// LoadBase failure already returned false earlier.
			return isValidData;
		}
		#endregion

		#region [ 이동몰 - 20. 엔베리몰 (왼쪽) (physicalName) ]
		/// <summary>
		/// The checks run in this order and stop at the first failure, so the mapping check can
		/// assume a loaded file and a valid range.
		/// </summary>
		private bool IsValidControls_20() {
			if (!IsValidExcelFile()) {
				return false;
			}

			if (!IsValidRange()) {
				return false;
			}

			if (!IsValidMustComboBox_20()) {
				return false;
			}


			return true;
		}

		private bool IsValidMustComboBox_20() {

			// Only product name and quantity are required for this type, but receiver, phone,
			// address and invoice are still read below, so unmapped combo boxes fall back to the
			// grid's first column.
			if (cmbMk_pname_20.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_qnt_20.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			return true;
		}

		private bool IsValidExcelData_20()
		{

			#region [Excel Data Type Valid 처리]
			if (!IsValidDataType_20()) {
				return false;
			}
			#endregion
			return true;
		}

		private bool IsValidDataType_20()
		{

			// Nothing in this loop sets the flag to false, so this method returns true unless
			// LoadBase fails or a row throws.
			bool isValidData = true;

			#region [ Base 기준정보 Load or Create ]
			if (!LoadBase()) {
				return false;
			}
			#endregion

			var totalCount = double.Parse(m_toIndex.ToString());
			ProgressDialog pg = new ProgressDialog();

			var executingToolName = string.Empty;
			executingToolName = "대기매출";

			pg.Show(
				owner: this.Owner,
				message: executingToolName + Properties.Resources.Str04407,
				maximum: totalCount);

			for (int rowIndex = m_fromIndex - 1; rowIndex < m_toIndex; rowIndex++)
			{
				pg.Increase();

				#region [ Local Variables ]

				string mk_dealdate = string.Empty;
				string mk_ordtime = string.Empty;

				string mk_paytime = string.Empty;
				string mk_coltime = string.Empty;

				string mk_qty_bundle = string.Empty;
				string mk_site = string.Empty;

				string mk_ordno = string.Empty;
				string mk_siteordno = string.Empty;

				string mk_pname = string.Empty;
				string mk_opname = string.Empty;

				string mk_caution = string.Empty;

				double mk_qnt = 0;
				double mk_total = 0;
				double mk_supply_cost = 0;

				string mk_buyid = string.Empty;
				string mk_buyname = string.Empty;
				string mk_buytelno = string.Empty;
				string mk_buyhpno = string.Empty;

				string mk_receivname = string.Empty;
				string mk_receivtelno = string.Empty;
				string mk_receivhpno = string.Empty;

				string mk_deltype = string.Empty;
				string mk_delzip = string.Empty;
				string mk_deladdr = string.Empty;
				string mk_deladdr_m = string.Empty;
				string mk_deladdr_d = string.Empty;

				string mk_delmsg = string.Empty;
				string mk_delname = string.Empty;

				string mk_invoice = string.Empty;

				string mk_pcode = string.Empty;
				string mk_sitecode = string.Empty;
				string mk_sitepcode = string.Empty;

				string mk_add = string.Empty;

				double mk_opprice = 0;
				double mk_addprice = 0;
				double mk_price = 0;
				double mk_amount = 0;

				#endregion

				#region [DB Table 설정]
				m_dbDet = new MarsaSaleStayTable(GVar.Db);
				#endregion

				#region [ 엑셀 vs DB Table ]
				
				// The site label is a constant for type 20.
				mk_site = "지산글로벌";

				// Deal date and order time come from the clock at import time, not from the file.
				// Importing the same file on another day gives different dates, and the two values
				// come from separate DateTime.Now reads.
				mk_dealdate = DateTime.Now.ToString("yyyy-MM-dd");

				mk_ordtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

				mk_pname = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_pname_20.SelectedIndex]).ToString();

				if (cmbMk_qnt_20.SelectedIndex > 0)
				{
					var excelData = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_qnt_20.SelectedIndex]).ToString();
					if (excelData != "")
					{
						mk_qnt = GMod.ConvertToDouble(excelData);
					}
				}

				mk_receivname = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_receivname_20.SelectedIndex]).ToString();

				mk_receivtelno = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_receivtelno_20.SelectedIndex]).ToString();

				mk_receivhpno = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_receivhpno_20.SelectedIndex]).ToString();

				// The zip code is optional for this type; without a mapping it stays empty instead
				// of reading a column.
				if (cmbMk_delzip_20.SelectedIndex > 0)
				{
					mk_delzip = dataGridExcel
						.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_delzip_20.SelectedIndex]).ToString().Replace("-", "");
				}

				mk_deladdr = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_deladdr_20.SelectedIndex]).ToString();

				if (cmbMk_delmsg_20.SelectedIndex > 0)
				{
					mk_delmsg = dataGridExcel
						.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_delmsg_20.SelectedIndex]).ToString();
				}

				if (cmbMk_delname_20.SelectedIndex > 0)
				{
					mk_delname = dataGridExcel
						.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_delname_20.SelectedIndex]).ToString();
				}

				// This is the only type in this file that fills mk_invoice from the Excel data.
				mk_invoice = dataGridExcel
					.GetCellValue(rowIndex, dataGridExcel.Columns[cmbMk_invoice_20.SelectedIndex]).ToString();

				#endregion

				m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);
				m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
				m_dtRowDet["inflow_type"] = 20;

				// 마르샤에서 필요한 데이터 
				m_dtRowDet["dealdate"] = mk_dealdate;
				m_dtRowDet["mk_site"] = mk_site;
				m_dtRowDet["mk_pname"] = mk_pname;
				m_dtRowDet["mk_opname"] = mk_opname;

				// This line is written without a check because mk_ordtime is always set from the
				// clock above.
				m_dtRowDet["mk_ordtime"] = mk_ordtime;

				// mk_paytime and mk_coltime are never assigned in this method, so both tests fail
				// and those columns are not written by this code.
				if (mk_paytime != "")
				{
					m_dtRowDet["mk_paytime"] = mk_paytime;
				}

				if (mk_coltime != "")
				{
					m_dtRowDet["mk_coltime"] = mk_coltime;
				}

				m_dtRowDet["mk_qnt"] = mk_qnt;
				// Type 20 has no settlement-amount mapping, so mk_total is always stored as 0.
				m_dtRowDet["mk_total"] = mk_total;

				m_dtRowDet["mk_buyid"] = mk_buyid;
				m_dtRowDet["mk_buyname"] = mk_buyname;
				m_dtRowDet["mk_buytelno"] = mk_buytelno;
				m_dtRowDet["mk_buyhpno"] = mk_buyhpno;

				// 수취인명
				m_dtRowDet["mk_receivname"] = mk_receivname;
				
				// 수취인 번호 설정
				if (mk_receivtelno == "")
				{
					m_dtRowDet["mk_receivtelno"] = mk_receivhpno;
				}
				else
				{
					m_dtRowDet["mk_receivtelno"] = mk_receivtelno;
				}
				if (mk_receivhpno == "")
				{
					m_dtRowDet["mk_receivhpno"] = mk_receivtelno;
				}
				else
				{
					m_dtRowDet["mk_receivhpno"] = mk_receivhpno;
				}

				m_dtRowDet["mk_deltype"] = mk_deltype;
				m_dtRowDet["mk_delprice"] = mk_supply_cost;
				AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);
				
				m_dtRowDet["mk_delzip"] = mk_delzip;
				m_dtRowDet["mk_deladdr"] = mk_deladdr;
				m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
				m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;
				m_dtRowDet["mk_delmsg"] = mk_delmsg;
				m_dtRowDet["mk_delname"] = mk_delname;

				m_dtRowDet["mk_invoice"] = mk_invoice;
				m_dtRowDet["mk_caution"] = mk_caution;

				m_dtRowDet["mk_ordno"] = mk_ordno;
				m_dtRowDet["mk_pcode"] = mk_pcode;

				m_dtRowDet["mk_sitecode"] = mk_sitecode;
				m_dtRowDet["mk_siteordno"] = mk_siteordno;
				m_dtRowDet["mk_sitepcode"] = mk_sitepcode;

				m_dtRowDet["mk_add"] = mk_add;

				m_dtRowDet["mk_opprice"] = mk_opprice;
				m_dtRowDet["mk_addprice"] = mk_addprice;
				m_dtRowDet["mk_price"] = mk_price;
				m_dtRowDet["mk_amount"] = mk_amount;
			}

			pg.Close();

			return isValidData;
		}

		#endregion

		#region [ 이동몰 - 21. 엔베리몰 (오른쪽) (physicalName) ]
		/// <summary>
		/// Follows the same three-step order as IsValidControls_20: file, then range, then the
		/// required mappings for type 21.
		/// </summary>
		private bool IsValidControls_21() {
			if (!IsValidExcelFile()) {
				return false;
			}

			if (!IsValidRange()) {
				return false;
			}

			if (!IsValidMustComboBox_21()) {
				return false;
			}


			return true;
		}

		/// <summary>
		/// Requires the same two fields as type 20 (product option name and quantity), but checks
		/// the type-21 combo boxes.
		/// </summary>
		private bool IsValidMustComboBox_21() {

			if (cmbMk_pname_21.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("주문선택사항은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			if (cmbMk_qnt_21.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whatever IsValidDataType_21 returns; this method adds no check of its own.
		/// </summary>
		private bool IsValidExcelData_21()
		{
			#region [Excel Data Type Valid 처리]
			if (!IsValidDataType_21()) {
				return false;
			}
			#endregion

			return true;
		}
		#endregion
	}
}
