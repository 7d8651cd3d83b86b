/*
 * Turns rows of the loaded spreadsheet grid into detail rows of a pending-sale table, one method
 * per inflow type (21, 22, 23). Each IsValidDataType_N calls LoadBase, shows a progress dialog,
 * then walks the 1-based inclusive range m_fromIndex..m_toIndex. For each row it reads cells
 * through the column indices chosen in that type's combo boxes and fills a row obtained from
 * m_dbDet.GetNewRow(m_dtTableDet). Types 22 and 23 have IsValidControls_N for the file and range
 * checks and IsValidExcelData_N to run the row conversion. Type 23 also requires certain combo
 * boxes to be mapped. The methods share the fields m_fromIndex, m_toIndex, m_dbDet, m_dtRowDet and
 * m_dtTableDet.
 */
using System;
using System.Data.SqlClient;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Markup;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using DevExpress.Xpf.Grid;


namespace J3Main
{
	/// <summary>
	/// BramezaSaleStayImportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class BramezaSaleStayImportUC : MdiChildCommon
	{
		#region IsValidDataType_21
		/// <summary>
		/// Inflow type 21 uses a fixed site name and the current clock for the deal date and order
		/// time. Only the product name, quantity, recipient and delivery columns come from the
		/// grid. It returns false only when LoadBase fails; otherwise it returns true, because
		/// bReturn is never changed.
		/// </summary>
		private bool IsValidDataType_21()
		{
			bool bReturn = true;

			#region DB연결
			// When LoadBase fails, the method returns before the progress dialog opens and before
			// any row is built.
			if (!LoadBase())
			{
				return false;
			}
			#endregion

			#region 아래부터 작업환경
			// The dialog's maximum is m_toIndex, not the size of the range. For example, a range
			// from 5 to 10 makes 6 Increase calls against a maximum of 10.
			double toCount = double.Parse(m_toIndex.ToString());

			var ProgressDialog = new ProgressDialog();
			var toCounts = string.Empty;

			toCounts = "대기매출";
			toCounts += Properties.Resources.Str04407;

			ProgressDialog.Show(Owner, toCounts, toCount);
			#endregion

			// Grid rows are 0-based, so the loop starts at m_fromIndex - 1 and stops before
			// m_toIndex. For example, from 1 to 3 reads grid rows 0, 1 and 2.
			for (int iRow = m_fromIndex - 1; iRow < m_toIndex; iRow++)
			{
				ProgressDialog.Increase();

				#region 필드 변수
				string mk_dealdate = string.Empty;      // IF 딜리버리일자
				string mk_updatetime = string.Empty;    // IF 입수일자

				string mk_paytime = string.Empty;       // 라이브결제일자
				string mk_coltime = string.Empty;       // 고객결제일자

				string mk_site = string.Empty;          // 판매처
				string mk_pname = string.Empty;         // 판매명
				string mk_opname = string.Empty;        // 옵션명
				string mk_ordtime = string.Empty;       // 주문일시

				double mk_qnt = 0;				    	// 수량
				double mk_total = 0;		    		// 주문금액 (수량 * 상품의 개별가격)
				double mk_shipprice = 0;        		// 건기(별도배송비)

				string mk_buyid = string.Empty;         // 주문자(ID)

				string mk_buyname = string.Empty;       // 주문자명
				string mk_buytelno = string.Empty;      // 주문자 전화번호
				string mk_buyhpno = string.Empty;       // 주문자 HP
				string mk_receivname = string.Empty;    // 수령자명

				string mk_receivtelno = string.Empty;   // 수령자 전화번호
				string mk_receivhpno = string.Empty;    // 수령자 HP
				string mk_deltype = string.Empty;       // 주문등급

				string mk_delzip = string.Empty;        // 수도권 우편번호
				string mk_deladdr = string.Empty;       // 수도권 배송지
				string mk_deladdr_m = String.Empty;
				string mk_deladdr_d = String.Empty;

				string mk_delmsg = string.Empty;        // 수도권 배송메세지
				string mk_delname = string.Empty;

				string mk_invoice = string.Empty;       // 수도권 송장번호

				string mk_caution = string.Empty;   	// 상품별 요청사항
				string mk_ordno = string.Empty;         // 고유 주문번호
				string mk_pcode = string.Empty;			// 상품코드
				string mk_sitecode = string.Empty;      // 쇼핑몰 A코드
				string mk_siteordno = string.Empty;     // 쇼핑몰 주문번호
				string mk_sitepcode = string.Empty;     // 원공급망 상품코드

				string mk_add = string.Empty;			// 0: 본품, 1:추가상품, 2:옵션

				double mk_opprice = 0;                // 추가(옵션가격)
				double mk_addprice = 0;               // 가산
				double mk_price = 0;                  // 공급가격
				double mk_amount = 0;                 // 주문금액

				#endregion

				// A new MarsaSaleStayTable is created on every pass and stored in the shared
				// m_dbDet field, so the instance from the last row is the one left after the loop.
				m_dbDet = new MarsaSaleStayTable(GVar.Db);

				#region 엑셀데이터 가져오기
				mk_site = "안산선부동고객센터";
				// No date column is mapped for this type. DateTime.Now is read separately for each
				// row: the deal date keeps only the date part, and the update time keeps the
				// seconds.
				mk_dealdate = DateTime.Now.ToString("yyyy-MM-dd");
				mk_updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				// Unlike quantity, the selected index is used as-is. Every index, including 0,
				// picks the grid column at that position.
				mk_pname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_pname_21.SelectedIndex]).ToString();

				// Index 0 means no quantity column is mapped. In that case, and when the cell is
				// empty, the quantity stays 0. Otherwise GMod.ConvertToDouble turns the text into
				// a number.
				if (cmbMk_qnt_21.SelectedIndex > 0)
				{
					var mk_qnt_tmp = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_qnt_21.SelectedIndex]).ToString();

					if (mk_qnt_tmp != "")
					{
						mk_qnt = GMod.ConvertToDouble(mk_qnt_tmp);
					}
				}

				mk_receivname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivname_21.SelectedIndex]).ToString();
				mk_receivtelno = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivtelno_21.SelectedIndex]).ToString();
				mk_receivhpno = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivhpno_21.SelectedIndex]).ToString();

				// Hyphens are removed from the postcode, so "123-45" is stored as "12345".
				mk_delzip = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_delzip_21.SelectedIndex]).ToString().Replace("-", "");   // 사이트에 하이픈 제외하기로
				mk_deladdr = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_deladdr_21.SelectedIndex]).ToString();
				mk_delmsg = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_delmsg_21.SelectedIndex]).ToString();
				mk_delname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_delname_21.SelectedIndex]).ToString();

				mk_invoice = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_invoice_21.SelectedIndex]).ToString();
				#endregion

				#region row 추가

				m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

				// Every type writes into the same table. input_type and inflow_type record where
				// the row came from, and 21 marks this column layout.
				m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
				m_dtRowDet["inflow_type"] = 21;

				m_dtRowDet["dealdate"] = mk_dealdate;
				m_dtRowDet["mk_site"] = mk_site;
				m_dtRowDet["mk_pname"] = mk_pname;
				m_dtRowDet["mk_opname"] = mk_opname;
				// mk_ordtime receives mk_updatetime. The local mk_ordtime is never filled in any
				// of the three types, so the order time equals the value derived above.
				m_dtRowDet["mk_ordtime"] = mk_updatetime;
				// The payment and collection times are set only when non-empty; otherwise those
				// columns keep whatever GetNewRow gave them. Type 21 never assigns either value,
				// so both are skipped here.
				if (mk_paytime != "")
				{
					m_dtRowDet["mk_paytime"] = mk_paytime;
				}
				if (mk_coltime != "")
				{
					m_dtRowDet["mk_coltime"] = mk_coltime;
				}
				m_dtRowDet["mk_qnt"] = mk_qnt;
				m_dtRowDet["mk_total"] = mk_total;
				m_dtRowDet["mk_buyid"] = mk_buyid;

				m_dtRowDet["mk_buyname"] = mk_buyname;
				m_dtRowDet["mk_buytelno"] = mk_buytelno;
				m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
				m_dtRowDet["mk_receivname"] = mk_receivname;

				// Each recipient number falls back to the other. For example, an empty phone and a
				// mobile value M store M in both columns. If both are empty, both columns get
				// empty strings.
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
				m_dtRowDet["mk_delprice"] = mk_shipprice;

				// AddrSeparation2 splits the full delivery address into two parts. They are stored
				// in mk_deladdr_m and mk_deladdr_d alongside the unsplit address.
				AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);

				m_dtRowDet["mk_delzip"] = mk_delzip;
				m_dtRowDet["mk_deladdr"] = mk_deladdr;
				m_dtRowDet["mk_deladdr_m"] = mk_deladdr_m;
				m_dtRowDet["mk_deladdr_d"] = mk_deladdr_d;

				m_dtRowDet["mk_delmsg"] = mk_delmsg;
				m_dtRowDet["mk_delname"] = mk_delname;
				m_dtRowDet["mk_invoice"] = mk_invoice;

				// None of these fields is read from the grid for type 21, so they are written as
				// empty strings and zeros.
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

				#endregion
			}
			// The dialog is closed after the last row, and the result does not depend on any
			// cell's contents.
			ProgressDialog.Close();

			return bReturn;
		}

		#endregion

		#region IsValidControls_22
		/// <summary>
		/// Only the file and the range are checked. Unlike type 23, no column mapping is required,
		/// so any combo box may still be at index 0.
		/// </summary>
		private bool IsValidControls_22()
		{
			if (!IsValidExcelFile())
			{
				return false;
			}

			if (!IsValidRange())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns exactly what IsValidDataType_22 returns, so the row conversion runs here.
		/// </summary>
		private bool IsValidExcelData_22()
		{
			if (!IsValidDataType_22())
			{
				return false;
			}

			return true;
		}
		#endregion

		#region IsValidDataType_22

		/// <summary>
		/// Inflow type 22 has a fixed site name. It reads the payment time, order number, buyer,
		/// site product code, product name, quantity, total, recipient and delivery columns from
		/// the grid.
		/// </summary>
		private bool IsValidDataType_22()
		{
			bool bReturn = true;

			#region DB연결
			if (!LoadBase())
			{
				return false;
			}
			#endregion

			#region 아래부터 작업환경
			double toCount = double.Parse(m_toIndex.ToString());

			var ProgressDialog = new ProgressDialog();
			var toCounts = string.Empty;

			toCounts = "대기매출";
			toCounts += Properties.Resources.Str04407;

			ProgressDialog.Show(Owner, toCounts, toCount);
			#endregion

			for (int iRow = m_fromIndex - 1; iRow < m_toIndex; iRow++)
			{
				ProgressDialog.Increase();

				#region 필드 변수
				string mk_dealdate = string.Empty;      // IF 딜리버리일자
				string mk_updatetime = string.Empty;    // IF 입수일자

				string mk_paytime = string.Empty;       // 라이브결제일자
				string mk_coltime = string.Empty;       // 고객결제일자

				string mk_site = string.Empty;          // 판매처
				string mk_pname = string.Empty;         // 판매명
				string mk_opname = string.Empty;        // 옵션명
				string mk_ordtime = string.Empty;       // 주문일시

				double mk_qnt = 0;				    	// 수량
				double mk_total = 0;		    		// 주문금액 (수량 * 상품의 개별가격)
				double mk_shipprice = 0;        		// 건기(별도배송비)

				string mk_buyid = string.Empty;         // 주문자(ID)

				string mk_buyname = string.Empty;       // 주문자명
				string mk_buytelno = string.Empty;      // 주문자 전화번호
				string mk_buyhpno = string.Empty;       // 주문자 HP
				string mk_receivname = string.Empty;    // 수령자명

				string mk_receivtelno = string.Empty;   // 수령자 전화번호
				string mk_receivhpno = string.Empty;    // 수령자 HP
				string mk_deltype = string.Empty;       // 주문등급

				string mk_delzip = string.Empty;        // 수도권 우편번호
				string mk_deladdr = string.Empty;       // 수도권 배송지
				string mk_deladdr_m = String.Empty;
				string mk_deladdr_d = String.Empty;

				string mk_delmsg = string.Empty;        // 수도권 배송메세지
				string mk_delname = string.Empty;

				string mk_invoice = string.Empty;       // 수도권 송장번호

				string mk_caution = string.Empty;   	// 상품별 요청사항
				string mk_ordno = string.Empty;         // 고유 주문번호
				string mk_pcode = string.Empty;			// 상품코드
				string mk_sitecode = string.Empty;      // 쇼핑몰 A코드
				string mk_siteordno = string.Empty;     // 쇼핑몰 주문번호
				string mk_sitepcode = string.Empty;     // 원공급망 상품코드

				string mk_add = string.Empty;			// 0: 본품, 1:추가상품, 2:옵션

				double mk_opprice = 0;                // 추가(옵션가격)
				double mk_addprice = 0;               // 가산
				double mk_price = 0;                  // 공급가격
				double mk_amount = 0;                 // 주문금액

				#endregion

				m_dbDet = new MarsaSaleStayTable(GVar.Db);

				#region 엑셀데이터 가져오기

				mk_site = "라이블리";

				// One cell drives three values: the payment time, the deal date and the update
				// time.
				string mk_paytime_tmp = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_paytime_22.SelectedIndex]).ToString();

				// An empty cell, a whitespace-only cell or text that DateTime.TryParse (current
				// culture) rejects all fall back to the current clock. A parsed value is written
				// as "yyyy-MM-dd HH:mm:ss" for the payment and update times, and as its date part
				// only for the deal date.
				if (string.IsNullOrWhiteSpace(mk_paytime_tmp))
				{
					// 값이 비어 있는 경우 현재 시간을 사용
					mk_paytime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
					mk_dealdate = DateTime.Now.ToString("yyyy-MM-dd");
					mk_updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				}
				else
				{
					// 값이 있는 경우 파싱 시도
					DateTime parsedPaytime;

					if (DateTime.TryParse(mk_paytime_tmp, out parsedPaytime))
					{
						// 파싱이 성공하면 파싱된 시간을 사용
						mk_paytime = parsedPaytime.ToString("yyyy-MM-dd HH:mm:ss");
						mk_dealdate = parsedPaytime.ToString("yyyy-MM-dd");
						mk_updatetime = parsedPaytime.ToString("yyyy-MM-dd HH:mm:ss");
					}
					else
					{
						// 파싱 실패 시 기본값 사용
						mk_paytime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
						mk_dealdate = DateTime.Now.ToString("yyyy-MM-dd");
						mk_updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
					}
				}


				// The order number goes into mk_ordno here, while mk_siteordno stays empty. Type
				// 23 does the reverse.
				mk_ordno = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_ordno_22.SelectedIndex]).ToString();

				mk_buyname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_buyname_22.SelectedIndex]).ToString();
				mk_buyhpno = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_buyhpno_22.SelectedIndex]).ToString();

				mk_sitepcode = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_sitepcode_22.SelectedIndex]).ToString();

				mk_pname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_pname_22.SelectedIndex]).ToString();

				// Quantity and total are optional: index 0 or an empty cell leaves them at 0.
				if (cmbMk_qnt_22.SelectedIndex > 0)
				{
					var mk_qnt_tmp = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_qnt_22.SelectedIndex]).ToString();

					if (mk_qnt_tmp != "")
					{
						mk_qnt = GMod.ConvertToDouble(mk_qnt_tmp);
					}
				}
				// Only this type reads mk_total from the grid. In types 21 and 23 it is written as
				// 0.
				if (cmbMk_total_22.SelectedIndex > 0)
				{
					var mk_total_tmp = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_total_22.SelectedIndex]).ToString();

					if (mk_total_tmp != "")
					{
						mk_total = GMod.ConvertToDouble(mk_total_tmp);
					}
				}
				// The buyer ID is read without an index check, so index 0 reads the grid's first
				// column.
				mk_buyid = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_buyid_22.SelectedIndex]).ToString();

				mk_receivname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivname_22.SelectedIndex]).ToString();
				mk_receivtelno = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivtelno_22.SelectedIndex]).ToString();
				mk_receivhpno = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivhpno_22.SelectedIndex]).ToString();

				// The postcode is stripped of hyphens, as in type 21.
				mk_delzip = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_delzip_22.SelectedIndex]).ToString().Replace("-", "");// 사이트에 하이픈 제외하기로
				mk_deladdr = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_deladdr_22.SelectedIndex]).ToString();
				mk_delmsg = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_delmsg_22.SelectedIndex]).ToString();
				mk_delname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_delname_22.SelectedIndex]).ToString();

				mk_invoice = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_invoice_22.SelectedIndex]).ToString();
				#endregion

				#region row 추가

				m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

				m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
				// 22 marks the row as coming from this layout in the shared table.
				m_dtRowDet["inflow_type"] = 22;

				m_dtRowDet["dealdate"] = mk_dealdate;
				m_dtRowDet["mk_site"] = mk_site;
				m_dtRowDet["mk_pname"] = mk_pname;
				m_dtRowDet["mk_opname"] = mk_opname;
				m_dtRowDet["mk_ordtime"] = mk_updatetime;
				// The branches above always give mk_paytime a value, so it is always written for
				// type 22. mk_coltime is never assigned and is skipped.
				if (mk_paytime != "")
				{
					m_dtRowDet["mk_paytime"] = mk_paytime;
				}
				if (mk_coltime != "")
				{
					m_dtRowDet["mk_coltime"] = mk_coltime;
				}
				m_dtRowDet["mk_qnt"] = mk_qnt;
				m_dtRowDet["mk_total"] = mk_total;
				m_dtRowDet["mk_buyid"] = mk_buyid;

				m_dtRowDet["mk_buyname"] = mk_buyname;
				m_dtRowDet["mk_buytelno"] = mk_buytelno;
				m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
				m_dtRowDet["mk_receivname"] = mk_receivname;

				// Same recipient-number fallback as type 21: a missing phone takes the mobile
				// value, and a missing mobile takes the phone value.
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
				m_dtRowDet["mk_delprice"] = mk_shipprice;

				// The same two-part address split used by the other types.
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

				#endregion
			}
			ProgressDialog.Close();

			return bReturn;
		}

		#endregion

		/// <summary>
		/// 오웬푸드
		/// </summary>
		/// <returns></returns>
		#region IsValidControls_23
		private bool IsValidControls_23()
		{
			// The checks run in order: file, range, then the required-column mapping. The first
			// failing check ends validation, so a bad file is reported before any column problem.
			if (!IsValidExcelFile())
			{
				return false;
			}

			if (!IsValidRange())
			{
				return false;
			}

			// Type 23 cannot proceed without the columns checked in IsValidMustComboBox_23,
			// because IsValidDataType_23 reads them without its own guard.
			if (!IsValidMustComboBox_23())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns exactly what IsValidDataType_23 returns.
		/// </summary>
		private bool IsValidExcelData_23()
		{
			if (!IsValidDataType_23())
			{
				return false;
			}

			return true;
		}

		#region IsValidMustComboBox_23
		/// <summary>
		/// It checks recipient name, recipient mobile, address, product name and quantity, in that
		/// order. The first combo box found at index 0 shows its message and returns false, so only
		/// one message appears per attempt.
		/// </summary>
		private bool IsValidMustComboBox_23()
		{
			// The message names both the recipient name and the order number because
			// IsValidDataType_23 splits this single column into name, order number and date.
			if (cmbMk_receivname_23.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("수령자이름 / 주문번호은 필수 입니다." + "\n" + "[ * ]" + "이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}
			if (cmbMk_receivhpno_23.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("수령자휴대폰은 필수 입니다." + "\n" + "[ * ]" + "이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}
			if (cmbMk_deladdr_23.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("수령자주소는 필수 입니다." + "\n" + "[ * ]" + "이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}
			if (cmbMk_pname_23.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("상품명은 필수 입니다." + "\n" + "[ * ]" + "이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}
			if (cmbMk_qnt_23.SelectedIndex == 0)
			{
				MsgBox.ShowInformation("상품수량은 필수 입니다." + "\n" + "[ * ]" + "이 아닌 다른 필드를 선택해주십시오.", "");
				return false;
			}
			return true;
		}
		#endregion

		#region IsValidDataType_23

		/// <summary>
		/// Inflow type 23 has a fixed site name. One grid cell supplies the recipient name, site
		/// order number and date. Product name, quantity, recipient mobile, address and delivery
		/// message come from their own columns.
		/// </summary>
		private bool IsValidDataType_23()
		{
			bool bReturn = true;

			#region DB연결
			if (!LoadBase())
			{
				return false;
			}
			#endregion

			#region 아래부터 작업환경
			double toCount = double.Parse(m_toIndex.ToString());

			var ProgressDialog = new ProgressDialog();
			var toCounts = string.Empty;

			toCounts = "대기매출";
			toCounts += Properties.Resources.Str04407;

			ProgressDialog.Show(Owner, toCounts, toCount);
			#endregion

			for (int iRow = m_fromIndex - 1; iRow < m_toIndex; iRow++)
			{
				ProgressDialog.Increase();

				#region 필드 변수
				string mk_dealdate = string.Empty;      // IF 딜리버리일자
				string mk_updatetime = string.Empty;    // IF 입수일자

				string mk_paytime = string.Empty;       // 라이브결제일자
				string mk_coltime = string.Empty;       // 고객결제일자

				string mk_site = string.Empty;          // 판매처
				string mk_pname = string.Empty;         // 판매명
				string mk_opname = string.Empty;        // 옵션명
				string mk_ordtime = string.Empty;       // 주문일시

				double mk_qnt = 0;				    	// 수량
				double mk_total = 0;		    		// 주문금액 (수량 * 상품의 개별가격)
				double mk_shipprice = 0;        		// 건기(별도배송비)

				string mk_buyid = string.Empty;         // 주문자(ID)

				string mk_buyname = string.Empty;       // 주문자명
				string mk_buytelno = string.Empty;      // 주문자 전화번호
				string mk_buyhpno = string.Empty;       // 주문자 HP
				string mk_receivname = string.Empty;    // 수령자명

				string mk_receivtelno = string.Empty;   // 수령자 전화번호
				string mk_receivhpno = string.Empty;    // 수령자 HP
				string mk_deltype = string.Empty;       // 주문등급

				string mk_delzip = string.Empty;        // 수도권 우편번호
				string mk_deladdr = string.Empty;       // 수도권 배송지
				string mk_deladdr_m = String.Empty;
				string mk_deladdr_d = String.Empty;

				string mk_delmsg = string.Empty;        // 수도권 배송메세지
				string mk_delname = string.Empty;

				string mk_invoice = string.Empty;       // 수도권 송장번호

				string mk_caution = string.Empty;   	// 상품별 요청사항
				string mk_ordno = string.Empty;         // 고유 주문번호
				string mk_pcode = string.Empty;			// 상품코드
				string mk_sitecode = string.Empty;      // 쇼핑몰 A코드
				string mk_siteordno = string.Empty;     // 쇼핑몰 주문번호
				string mk_sitepcode = string.Empty;     // 원공급망 상품코드

				string mk_add = string.Empty;			// 0: 본품, 1:추가상품, 2:옵션

				double mk_opprice = 0;                // 추가(옵션가격)
				double mk_addprice = 0;               // 가산
				double mk_price = 0;                  // 공급가격
				double mk_amount = 0;                 // 주문금액

				#endregion

				m_dbDet = new MarsaSaleStayTable(GVar.Db);

				#region 엑셀데이터 가져오기

				mk_site = "오웬푸드";

				string yymmdd_tmp = string.Empty;
				// SplitNameAddr splits the cell at the recipient-name column into three outputs:
				// the name, the site order number and a date text. Only the date text is checked
				// further.
				SplitNameAddr(dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivname_23.SelectedIndex]).ToString(),
							  out mk_receivname,
							  out mk_siteordno,
							  out yymmdd_tmp);

				DateTime parsedDate;
				// The date text must be exactly eight digits in yyyyMMdd form, parsed with the
				// invariant culture. The format carries no time, so the update time always ends in
				// "00:00:00". An empty or malformed text falls back to the current clock instead.
				if (!string.IsNullOrEmpty(yymmdd_tmp) && DateTime.TryParseExact(yymmdd_tmp, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDate))
				{
					mk_dealdate = parsedDate.ToString("yyyy-MM-dd");
					mk_updatetime = parsedDate.ToString("yyyy-MM-dd HH:mm:ss");
				}
				else
				{
					// 날짜 변환에 실패하면 현재 날짜를 기본값으로 사용
					mk_dealdate = DateTime.Now.ToString("yyyy-MM-dd");
					mk_updatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
				}



				mk_pname = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_pname_23.SelectedIndex]).ToString();

				// When IsValidMustComboBox_23 has passed, the index is already above 0. An empty
				// cell still leaves the quantity at 0.
				if (cmbMk_qnt_23.SelectedIndex > 0)
				{
					var mk_qnt_tmp = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_qnt_23.SelectedIndex]).ToString();

					if (mk_qnt_tmp != "")
					{
						mk_qnt = GMod.ConvertToDouble(mk_qnt_tmp);
					}
				}

				// Only the mobile column is read. The phone stays empty, so the fallback below
				// copies the mobile into mk_receivtelno as well.
				mk_receivhpno = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_receivhpno_23.SelectedIndex]).ToString();

				// The address column is required by IsValidMustComboBox_23, while the delivery
				// message column has no such check.
				mk_deladdr = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_deladdr_23.SelectedIndex]).ToString();
				mk_delmsg = dataGridExcel.GetCellValue(iRow, dataGridExcel.Columns[cmbMk_delmsg_23.SelectedIndex]).ToString();
				#endregion

				#region row 추가

				m_dtRowDet = m_dbDet.GetNewRow(m_dtTableDet);

				m_dtRowDet["input_type"] = DataInputPath.BRAMEZA_EXCEL;
				// 23 marks the row as coming from this layout in the shared table.
				m_dtRowDet["inflow_type"] = 23;

				m_dtRowDet["dealdate"] = mk_dealdate;
				m_dtRowDet["mk_site"] = mk_site;
				m_dtRowDet["mk_pname"] = mk_pname;
				m_dtRowDet["mk_opname"] = mk_opname;
				m_dtRowDet["mk_ordtime"] = mk_updatetime;
				// No payment or collection time is set for type 23, so both columns keep their
				// new-row values.
				if (mk_paytime != "")
				{
					m_dtRowDet["mk_paytime"] = mk_paytime;
				}
				if (mk_coltime != "")
				{
					m_dtRowDet["mk_coltime"] = mk_coltime;
				}
				m_dtRowDet["mk_qnt"] = mk_qnt;
				m_dtRowDet["mk_total"] = mk_total;
				m_dtRowDet["mk_buyid"] = mk_buyid;

				m_dtRowDet["mk_buyname"] = mk_buyname;
				m_dtRowDet["mk_buytelno"] = mk_buytelno;
				m_dtRowDet["mk_buyhpno"] = mk_buyhpno;
				m_dtRowDet["mk_receivname"] = mk_receivname;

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
				m_dtRowDet["mk_delprice"] = mk_shipprice;

				AddrSeparation2(mk_deladdr, out mk_deladdr_m, out mk_deladdr_d);

				// Type 23 reads no postcode column, so mk_delzip is written empty. The address is
				// still split by AddrSeparation2.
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
				// This is the order number taken from the recipient-name cell by SplitNameAddr.
				// mk_ordno above stays empty for this type.
				m_dtRowDet["mk_siteordno"] = mk_siteordno;
				m_dtRowDet["mk_sitepcode"] = mk_sitepcode;

				m_dtRowDet["mk_add"] = mk_add;
				m_dtRowDet["mk_opprice"] = mk_opprice;
				m_dtRowDet["mk_addprice"] = mk_addprice;
				m_dtRowDet["mk_price"] = mk_price;
				m_dtRowDet["mk_amount"] = mk_amount;

				#endregion
			}
			// The dialog is closed after the last row, and the method then returns true, since
			// bReturn is never changed.
			ProgressDialog.Close();

			return bReturn;
		}

		#endregion
		#endregion
	}

}
