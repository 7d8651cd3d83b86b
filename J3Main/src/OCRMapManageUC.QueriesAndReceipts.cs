/*
 * Loads and edits the OCR mapping lists and the OCR deposit and withdrawal list of this user
 * control. RefreshSheetMain picks a loader by tab index. The two mapping loaders build a filter
 * from text boxes and bind a table keyed on midx. The receipt loader merges ocr_receive and
 * ocr_payment rows into one table keyed on receipt_key, fills zero amounts from raw_json, and
 * binds it to the grid. Registering opens a RecvPaySaveWindow and then writes the new slip number
 * back to the OCR row, deleting clears that link again, and each of these ends by reloading the
 * receipt list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using MjWpfForms.ZipCode;
using MjLib.Email;
using System.Text.RegularExpressions;
using System.Windows.Interop;
using WpfAnimatedGif;
using System.Windows.Automation.Provider;
using System.Runtime.Remoting.Proxies;
using System.Security.AccessControl;

namespace J3Main
{
	public partial class OCRMapManageUC : MdiChildCommon
	{
		#region OCR 입출금관리
		/// <summary>
		/// Tab 0 loads customer mappings, tab 1 product mappings, tab 2 OCR slips, and any other
		/// index the receipt list.
		/// </summary>
		private void RefreshSheetMain()
		{
			this.Cursor = System.Windows.Input.Cursors.Wait;
			try
			{
				if (myTabCtrl.SelectedIndex == 0)
				{
					RefreshSheet_CustMap();
				}
				else if (myTabCtrl.SelectedIndex == 1)
				{
					RefreshSheet_ProdMap();
				}
				else if (myTabCtrl.SelectedIndex == 2)
				{
					RefreshSheet_OcrSlip();
				}
				else
				{
					// The action methods below treat index 3 as this receipt tab, so the tab order
					// and these index checks must stay in step.
					RefreshSheet_Receive();
				}
			}
			finally
			{
				// This sits in finally so the wait cursor is cleared even when a query throws.
				this.Cursor = System.Windows.Input.Cursors.Arrow;
			}
		}

		/// <summary>
		/// Loads type 0 mapping rows, filtered by substring matches on OCR name and connected name.
		/// </summary>
		private void RefreshSheet_CustMap()
		{
			string strSqlSelect = GetSqlSelect_Map();
			string strSqlWhere = string.Empty;

			// Every clause starts with " AND", and this fixed type clause is always present, so
			// the filter is never empty and Substring(4) drops exactly the first " AND"; " AND
			// a.type = 0 AND a.ocr_name LIKE ..." becomes " WHERE a.type = 0 AND a.ocr_name LIKE
			// ...".
			strSqlWhere += string.Format(" AND a.type = {0}", 0);
			if (txtCustOcrName.Text.Trim() != string.Empty)
				strSqlWhere += " AND a.ocr_name LIKE '%" + this.SqlText(txtCustOcrName.Text.Trim()) + "%'";
			if (txtCustConnectName.Text.Trim() != string.Empty)
				strSqlWhere += " AND a.connect_name LIKE '%" + this.SqlText(txtCustConnectName.Text.Trim()) + "%'";
			strSqlWhere += GetMapStateWhere(cmbCustMapState.SelectedIndex);

			strSqlSelect += " WHERE" + strSqlWhere.Substring(4);
			strSqlSelect += " ORDER BY a.ocr_name, a.midx";

			// The old table is disposed before it is replaced, and the grid is pointed at the new
			// one below.
			if (m_dtTable_CustMap != null)
				m_dtTable_CustMap.Dispose();

			m_dtTable_CustMap = GVar.Db.GetDataTable(strSqlSelect, true, false);
			// The midx key lets rows of the bound table be found by their database id.
			GVar.Db.CreateTablePrimaryKey(m_dtTable_CustMap, new string[] { "midx" });
			dataGrid_CustMap.ItemsSource = m_dtTable_CustMap;
		}

		/// <summary>
		/// Same as the customer loader but for type 1 rows, with an extra ocr_norm filter and
		/// ocr_norm in the sort order.
		/// </summary>
		private void RefreshSheet_ProdMap()
		{
			string strSqlSelect = GetSqlSelect_Map();
			string strSqlWhere = string.Empty;

			// The fixed first clause keeps the Substring(4) trim below valid, as in the customer
			// loader.
			strSqlWhere += string.Format(" AND a.type = {0}", 1);
			if (txtProdOcrName.Text.Trim() != string.Empty)
				strSqlWhere += " AND a.ocr_name LIKE '%" + this.SqlText(txtProdOcrName.Text.Trim()) + "%'";
			if (txtProdOcrNorm.Text.Trim() != string.Empty)
				strSqlWhere += " AND a.ocr_norm LIKE '%" + this.SqlText(txtProdOcrNorm.Text.Trim()) + "%'";
			if (txtProdConnectName.Text.Trim() != string.Empty)
				strSqlWhere += " AND a.connect_name LIKE '%" + this.SqlText(txtProdConnectName.Text.Trim()) + "%'";
			strSqlWhere += GetMapStateWhere(cmbProdMapState.SelectedIndex);

			strSqlSelect += " WHERE" + strSqlWhere.Substring(4);
			strSqlSelect += " ORDER BY a.ocr_name, a.ocr_norm, a.midx";

			if (m_dtTable_ProdMap != null)
				m_dtTable_ProdMap.Dispose();

			m_dtTable_ProdMap = GVar.Db.GetDataTable(strSqlSelect, true, false);
			GVar.Db.CreateTablePrimaryKey(m_dtTable_ProdMap, new string[] { "midx" });
			dataGrid_ProdMap.ItemsSource = m_dtTable_ProdMap;
		}

		/// <summary>
		/// Builds one list from both OCR tables, filters it by office, date, customer name, status
		/// and deal type, then normalizes amounts and binds it.
		/// </summary>
		private void RefreshSheet_Receive()
		{
			DateTime sdate = dtpReceiveDate.SelectedDate1.Date;
			DateTime edate = dtpReceiveDate.SelectedDate2.Date;
			// A range picked end-first is swapped, so it still covers the same days instead of
			// matching nothing.
			if (sdate > edate)
			{
				DateTime swap = sdate;
				sdate = edate;
				edate = swap;
			}

			// UNION ALL matches columns by position, so this SELECT and the payment SELECT must
			// list the same columns in the same order; a column added to one must be added to the
			// other.
			string strBaseSelect = string.Empty;
			strBaseSelect += "SELECT";
			// The R- and P- prefixes keep ids distinct across the two tables: midx 12 becomes R-12
			// here and P-12 there. This key is the table's primary key later.
			strBaseSelect += " CONCAT('R-', r.midx) AS receipt_key";
			strBaseSelect += " , 'R' AS source_type";
			strBaseSelect += " , '입금' AS source_name";
			strBaseSelect += " , r.midx";
			strBaseSelect += " , r.ocr_type";
			strBaseSelect += " , CASE r.ocr_type WHEN 5 THEN '앱 즉시등록' WHEN 6 THEN 'PC 처리용' ELSE CAST(r.ocr_type AS CHAR) END AS ocr_type_name";
			strBaseSelect += " , r.process_status";
			strBaseSelect += " , CASE r.process_status WHEN 0 THEN '미처리' WHEN 1 THEN '등록완료' WHEN 2 THEN '처리제외' WHEN 9 THEN '오류' ELSE CAST(r.process_status AS CHAR) END AS process_status_name";
			strBaseSelect += " , r.process_source";
			strBaseSelect += " , CASE r.process_source WHEN 0 THEN '미처리' WHEN 1 THEN '안드로이드 앱' WHEN 2 THEN 'PC' ELSE CAST(r.process_source AS CHAR) END AS process_source_name";
			// ccode is read as text: null or empty becomes '0', then it is cast to a number.
			// ccode_inner is 0 for rows with no customer, and the customer join uses the same
			// expression.
			strBaseSelect += " , CAST(IFNULL(NULLIF(r.ccode,''), '0') AS UNSIGNED) AS ccode_inner";
			// Display code is the customer's code1 when set, else the number padded to six digits
			// (42 gives 000042), else empty.
			strBaseSelect += " , CASE WHEN IFNULL(c.code1, '') <> '' THEN c.code1 WHEN CAST(IFNULL(NULLIF(r.ccode,''), '0') AS UNSIGNED) > 0 THEN LPAD(CAST(IFNULL(NULLIF(r.ccode,''), '0') AS UNSIGNED), 6, '0') ELSE '' END AS ccode";
			strBaseSelect += " , IFNULL(c.comp_alias, IFNULL(c.comp_name, '')) AS comp_name";
			// Falls back to dealdate so rows that have only a deal date still have a value for the
			// date filter and the slip date.
			strBaseSelect += " , COALESCE(r.approval_datetime, r.dealdate) AS approval_datetime";
			strBaseSelect += " , DATE_FORMAT(COALESCE(r.approval_datetime, r.dealdate), '%Y-%m-%d') AS dealdate";
			strBaseSelect += " , CASE WHEN r.approval_datetime IS NOT NULL THEN DATE_FORMAT(r.approval_datetime, '%H:%i:%s') ELSE IFNULL(r.dealtime, '') END AS dealtime";
			// Two-line display text with a line feed between date and time, built from
			// approval_datetime first, then from dealdate and dealtime.
			strBaseSelect += " , CASE";
			strBaseSelect += " WHEN r.approval_datetime IS NOT NULL THEN CONCAT(DATE_FORMAT(r.approval_datetime, '%Y-%m-%d'), CHAR(10), DATE_FORMAT(r.approval_datetime, '%H:%i:%s'))";
			strBaseSelect += " WHEN r.dealdate IS NULL THEN ''";
			strBaseSelect += " WHEN IFNULL(r.dealtime, '') <> '' THEN CONCAT(DATE_FORMAT(r.dealdate, '%Y-%m-%d'), CHAR(10), r.dealtime)";
			strBaseSelect += " ELSE DATE_FORMAT(r.dealdate, '%Y-%m-%d') END AS approval_datetime_txt";
			strBaseSelect += " , r.receipt_type";
			strBaseSelect += " , CASE r.receipt_type WHEN 1 THEN '카드' WHEN 2 THEN '현금영수증' ELSE CAST(r.receipt_type AS CHAR) END AS receipt_type_name";
			strBaseSelect += " , r.dealtype";
			strBaseSelect += " , CASE r.dealtype WHEN 0 THEN '현금' WHEN 1 THEN '카드' WHEN 2 THEN '통장' ELSE CAST(r.dealtype AS CHAR) END AS dealtype_name";
			strBaseSelect += " , r.ocode";
			strBaseSelect += " , IFNULL(r.card_code, '') AS card_code";
			strBaseSelect += " , IFNULL(r.card_name, '') AS card_name";
			// Amount columns are read raw here. NormalizeOcrReceiveAmounts later overwrites
			// approval_amount, but stored_total keeps the database total it started from.
			strBaseSelect += " , IFNULL(r.amount, 0) AS supply_amount";
			strBaseSelect += " , IFNULL(r.vat, 0) AS vat_amount";
			strBaseSelect += " , IFNULL(r.discount_amount, 0) AS discount_amount";
			strBaseSelect += " , IFNULL(r.total, 0) AS approval_amount";
			strBaseSelect += " , IFNULL(r.total, 0) AS stored_total";
			strBaseSelect += " , IFNULL(r.amount, 0) AS amount";
			strBaseSelect += " , IFNULL(r.raw_json, '') AS raw_json";
			strBaseSelect += " , IFNULL(r.auth_number, '') AS auth_number";
			strBaseSelect += " , IFNULL(r.card_number, '') AS card_number";
			strBaseSelect += " , IFNULL(r.merchant_name, '') AS merchant_name";
			strBaseSelect += " , IFNULL(r.biz_num, '') AS biz_num";
			strBaseSelect += " , IFNULL(r.remarks, '') AS remarks";
			// linked_nidx is the one slip link the action methods read; here it comes from
			// receive_nidx, and in the payment branch from payment_nidx, while the other side's
			// column is a fixed 0.
			strBaseSelect += " , IFNULL(r.receive_nidx, 0) AS linked_nidx";
			strBaseSelect += " , IFNULL(r.receive_nidx, 0) AS receive_nidx";
			strBaseSelect += " , 0 AS payment_nidx";
			strBaseSelect += " , CASE WHEN IFNULL(r.receive_nidx, 0) > 0 THEN CONCAT('입금 ', r.receive_nidx) ELSE '' END AS linked_slip_text";
			strBaseSelect += " , IFNULL(r.error_message, '') AS error_message";
			strBaseSelect += " , r.data_created";
			strBaseSelect += " , r.data_updated";
			strBaseSelect += " , DATE_FORMAT(r.data_created, '%Y-%m-%d %H:%i') AS data_created_txt";
			strBaseSelect += " , DATE_FORMAT(r.data_updated, '%Y-%m-%d %H:%i') AS data_updated_txt";
			strBaseSelect += " FROM ocr_receive AS r";
			strBaseSelect += " LEFT JOIN customers AS c ON c.code = CAST(IFNULL(NULLIF(r.ccode,''), '0') AS UNSIGNED)";

			string strOcrPaymentSelect = string.Empty;
			strOcrPaymentSelect += "SELECT";
			strOcrPaymentSelect += " CONCAT('P-', p.midx) AS receipt_key";
			strOcrPaymentSelect += " , 'P' AS source_type";
			strOcrPaymentSelect += " , '출금' AS source_name";
			strOcrPaymentSelect += " , p.midx";
			strOcrPaymentSelect += " , p.ocr_type";
			strOcrPaymentSelect += " , CASE p.ocr_type WHEN 5 THEN '앱 즉시등록' WHEN 6 THEN 'PC 처리용' ELSE CAST(p.ocr_type AS CHAR) END AS ocr_type_name";
			strOcrPaymentSelect += " , p.process_status";
			strOcrPaymentSelect += " , CASE p.process_status WHEN 0 THEN '미처리' WHEN 1 THEN '등록완료' WHEN 2 THEN '처리제외' WHEN 9 THEN '오류' ELSE CAST(p.process_status AS CHAR) END AS process_status_name";
			strOcrPaymentSelect += " , p.process_source";
			strOcrPaymentSelect += " , CASE p.process_source WHEN 0 THEN '미처리' WHEN 1 THEN '안드로이드 앱' WHEN 2 THEN 'PC' ELSE CAST(p.process_source AS CHAR) END AS process_source_name";
			strOcrPaymentSelect += " , CAST(IFNULL(NULLIF(p.ccode,''), '0') AS UNSIGNED) AS ccode_inner";
			strOcrPaymentSelect += " , CASE WHEN IFNULL(c.code1, '') <> '' THEN c.code1 WHEN CAST(IFNULL(NULLIF(p.ccode,''), '0') AS UNSIGNED) > 0 THEN LPAD(CAST(IFNULL(NULLIF(p.ccode,''), '0') AS UNSIGNED), 6, '0') ELSE '' END AS ccode";
			strOcrPaymentSelect += " , IFNULL(c.comp_alias, IFNULL(c.comp_name, '')) AS comp_name";
			strOcrPaymentSelect += " , COALESCE(p.approval_datetime, p.dealdate) AS approval_datetime";
			strOcrPaymentSelect += " , DATE_FORMAT(COALESCE(p.approval_datetime, p.dealdate), '%Y-%m-%d') AS dealdate";
			// The payment SELECT reads no dealtime column, so time is empty when approval_datetime
			// is null, and the display text has no dealtime branch.
			strOcrPaymentSelect += " , CASE WHEN p.approval_datetime IS NOT NULL THEN DATE_FORMAT(p.approval_datetime, '%H:%i:%s') ELSE '' END AS dealtime";
			strOcrPaymentSelect += " , CASE";
			strOcrPaymentSelect += " WHEN p.approval_datetime IS NOT NULL THEN CONCAT(DATE_FORMAT(p.approval_datetime, '%Y-%m-%d'), CHAR(10), DATE_FORMAT(p.approval_datetime, '%H:%i:%s'))";
			strOcrPaymentSelect += " WHEN p.dealdate IS NULL THEN ''";
			strOcrPaymentSelect += " ELSE DATE_FORMAT(p.dealdate, '%Y-%m-%d') END AS approval_datetime_txt";
			strOcrPaymentSelect += " , p.receipt_type";
			strOcrPaymentSelect += " , CASE p.receipt_type WHEN 1 THEN '카드' WHEN 2 THEN '현금영수증' ELSE CAST(p.receipt_type AS CHAR) END AS receipt_type_name";
			strOcrPaymentSelect += " , p.dealtype";
			strOcrPaymentSelect += " , CASE p.dealtype WHEN 0 THEN '현금' WHEN 1 THEN '카드' WHEN 2 THEN '통장' ELSE CAST(p.dealtype AS CHAR) END AS dealtype_name";
			strOcrPaymentSelect += " , p.ocode";
			strOcrPaymentSelect += " , IFNULL(p.card_code, '') AS card_code";
			strOcrPaymentSelect += " , IFNULL(p.card_name, '') AS card_name";
			strOcrPaymentSelect += " , IFNULL(p.amount, 0) AS supply_amount";
			strOcrPaymentSelect += " , IFNULL(p.vat, 0) AS vat_amount";
			strOcrPaymentSelect += " , IFNULL(p.discount_amount, 0) AS discount_amount";
			strOcrPaymentSelect += " , IFNULL(p.total, 0) AS approval_amount";
			strOcrPaymentSelect += " , IFNULL(p.total, 0) AS stored_total";
			strOcrPaymentSelect += " , IFNULL(p.amount, 0) AS amount";
			strOcrPaymentSelect += " , IFNULL(p.raw_json, '') AS raw_json";
			strOcrPaymentSelect += " , IFNULL(p.auth_number, '') AS auth_number";
			strOcrPaymentSelect += " , IFNULL(p.card_number, '') AS card_number";
			strOcrPaymentSelect += " , IFNULL(p.merchant_name, '') AS merchant_name";
			strOcrPaymentSelect += " , IFNULL(p.biz_num, '') AS biz_num";
			strOcrPaymentSelect += " , IFNULL(p.remarks, '') AS remarks";
			strOcrPaymentSelect += " , IFNULL(p.payment_nidx, 0) AS linked_nidx";
			strOcrPaymentSelect += " , 0 AS receive_nidx";
			strOcrPaymentSelect += " , IFNULL(p.payment_nidx, 0) AS payment_nidx";
			strOcrPaymentSelect += " , CASE WHEN IFNULL(p.payment_nidx, 0) > 0 THEN CONCAT('출금 ', p.payment_nidx) ELSE '' END AS linked_slip_text";
			strOcrPaymentSelect += " , IFNULL(p.error_message, '') AS error_message";
			strOcrPaymentSelect += " , p.data_created";
			strOcrPaymentSelect += " , p.data_updated";
			strOcrPaymentSelect += " , DATE_FORMAT(p.data_created, '%Y-%m-%d %H:%i') AS data_created_txt";
			strOcrPaymentSelect += " , DATE_FORMAT(p.data_updated, '%Y-%m-%d %H:%i') AS data_updated_txt";
			strOcrPaymentSelect += " FROM ocr_payment AS p";
			strOcrPaymentSelect += " LEFT JOIN customers AS c ON c.code = CAST(IFNULL(NULLIF(p.ccode,''), '0') AS UNSIGNED)";

			// Wrapping the union in a derived table lets the filters and sort below use the alias
			// names, such as comp_name, for both sources at once.
			string strSqlSelect = string.Empty;
			strSqlSelect += "SELECT x.* FROM (";
			strSqlSelect += strBaseSelect;
			strSqlSelect += " UNION ALL ";
			strSqlSelect += strOcrPaymentSelect;
			strSqlSelect += ") AS x";

			// Only rows of the logged-in user's office are listed.
			strSqlSelect += " WHERE x.ocode = " + GVar.LoginUser.OfficeCode;
			// Index 1 filters on approval or deal time and other indexes on creation time; the
			// 00:00:00 and 23:59:59 bounds make both ends inclusive whole days.
			if (cmbReceiveDateType.SelectedIndex == 1)
			{
				strSqlSelect += string.Format(" AND ((x.approval_datetime >= '{0} 00:00:00' AND x.approval_datetime <= '{1} 23:59:59') OR (x.approval_datetime IS NULL AND x.dealdate BETWEEN '{0}' AND '{1}'))", sdate.ToString("yyyy-MM-dd"), edate.ToString("yyyy-MM-dd"));
			}
			else
			{
				strSqlSelect += string.Format(" AND x.data_created BETWEEN '{0} 00:00:00' AND '{1} 23:59:59'", sdate.ToString("yyyy-MM-dd"), edate.ToString("yyyy-MM-dd"));
			}

			if (txtReceiveCustomerName.Text.Trim() != string.Empty)
				strSqlSelect += " AND x.comp_name LIKE '%" + this.SqlText(txtReceiveCustomerName.Text.Trim()) + "%'";
			// Index 0 applies no status filter. Other items are KeyValuePair entries whose key is
			// the stored status code.
			if (cmbReceiveProcessStatus.SelectedIndex > 0)
			{
				KeyValuePair<int, string> kp = (KeyValuePair<int, string>)cmbReceiveProcessStatus.SelectedItem;
				strSqlSelect += " AND x.process_status = " + kp.Key;
			}
			if (cmbReceiveDealType.SelectedIndex > 0)
			{
				KeyValuePair<int, string> kp = (KeyValuePair<int, string>)cmbReceiveDealType.SelectedItem;
				strSqlSelect += " AND x.dealtype = " + kp.Key;
			}

			// Newest first. Ties are ordered by source letter, then by descending id.
			strSqlSelect += " ORDER BY x.data_created DESC, x.source_type, x.midx DESC";

			if (m_dtTable_Receive != null)
				m_dtTable_Receive.Dispose();

			m_dtTable_Receive = GVar.Db.GetDataTable(strSqlSelect, true, false);
			// Normalizing and keying happen only when a table came back; otherwise the grid is
			// bound to null.
			if (m_dtTable_Receive != null)
			{
				NormalizeOcrReceiveAmounts(m_dtTable_Receive);
				GVar.Db.CreateTablePrimaryKey(m_dtTable_Receive, new string[] { "receipt_key" });
			}
			dataGrid_Receive.ItemsSource = m_dtTable_Receive;

			// Focuses the first row so the register button state reflects a real selection.
			if (m_dtTable_Receive != null && m_dtTable_Receive.DefaultView != null && m_dtTable_Receive.DefaultView.Count > 0)
				dataGrid_Receive.CurrentItem = m_dtTable_Receive.DefaultView[0];

			SetOcrReceiptRegisterButtonState();
		}

		/// <summary>
		/// Fills zero amount columns of each loaded row. Supply and VAT come from raw_json keys
		/// when zero. Approval comes from the stored total, then from the JSON approval lookup,
		/// then from supply + VAT − discount. For example, total 0, no JSON total, supply 10000,
		/// VAT 1000 and discount 500 give 10500. Discount is never taken from JSON.
		/// </summary>
		private void NormalizeOcrReceiveAmounts(DataTable table)
		{
			if (table == null) return;

			foreach (DataRow row in table.Rows)
			{
				// Fields of a deleted DataRow can't be read, so those rows are skipped.
				if (row == null || row.RowState == DataRowState.Deleted) continue;

				string rawJson = GetRowValue(row, "raw_json");
				double supply = ToDouble(GetRowValue(row, "supply_amount"));
				double vat = ToDouble(GetRowValue(row, "vat_amount"));
				double discount = ToDouble(GetRowValue(row, "discount_amount"));
				double stored = ToDouble(GetRowValue(row, "stored_total"));

				// Keys are tried in the order listed, and the first key with a nonzero value wins.
				if (supply == 0)
					supply = GetOcrReceiveJsonNumber(rawJson, "supply_amount", "supplyAmount", "supply_value");
				if (vat == 0)
					vat = GetOcrReceiveJsonNumber(rawJson, "tax_amount", "vat_amount", "taxAmount", "vatAmount");

				double approval = stored;
				if (approval == 0)
					approval = GetOcrReceiveApprovalAmount(rawJson);
				// The computed total is used only when some component is nonzero.
				if (approval == 0)
				{
					if (supply != 0 || vat != 0 || discount != 0)
						approval = supply + vat - discount;
				}

				// These written values are what the grid shows and what
				// GetOcrReceiptRegisterAmount reads first.
				SetValueIfColumnExists(row, "supply_amount", supply);
				SetValueIfColumnExists(row, "vat_amount", vat);
				SetValueIfColumnExists(row, "discount_amount", discount);
				SetValueIfColumnExists(row, "approval_amount", approval);
			}
		}

		/// <summary>
		/// Escaped quotes are undone first so JSON stored as an escaped string still matches. The
		/// pattern finds the first "payment" or "payments" key that holds an object, or an array
		/// starting with one, and captures up to the first closing brace. That body is searched for
		/// amount keys, and only a zero result falls back to searching the whole text.
		/// {"payments":[{"amount":"12,000"}]} yields 12000.
		/// </summary>
		private double GetOcrReceiveApprovalAmount(string rawJson)
		{
			if (string.IsNullOrWhiteSpace(rawJson)) return 0;

			string text = rawJson.Replace("\\\"", "\"");
			string paymentPattern = "\"(?:payment|payments)\"\\s*:\\s*(?:\\[\\s*)?\\{(?<body>.*?)\\}";
			Match match = Regex.Match(text, paymentPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (match.Success)
			{
				double payAmount = GetOcrReceiveJsonNumber(match.Groups["body"].Value,
					"amount", "total_amount", "approval_amount", "paid_amount", "total");
				if (payAmount != 0) return payAmount;
			}

			return GetOcrReceiveJsonNumber(text,
				"total_amount", "payment_amount", "approval_amount", "approved_amount", "paid_amount", "totalAmount", "paymentAmount", "approvalAmount");
		}

		/// <summary>
		/// Finds "key": followed by a number, quoted or not, with optional minus sign, thousands
		/// commas and decimals; key matching ignores case. Only the first occurrence of each key is
		/// checked, and a value of 0 moves on to the next key. "supplyAmount":"9,091" yields 9091.
		/// </summary>
		private double GetOcrReceiveJsonNumber(string rawJson, params string[] keys)
		{
			if (string.IsNullOrWhiteSpace(rawJson) || keys == null) return 0;

			string text = rawJson.Replace("\\\"", "\"");
			foreach (string key in keys)
			{
				if (string.IsNullOrWhiteSpace(key)) continue;

				string pattern = "\"" + Regex.Escape(key) + "\"\\s*:\\s*\"?(-?[0-9][0-9,]*(?:\\.[0-9]+)?)\"?";
				Match match = Regex.Match(text, pattern, RegexOptions.IgnoreCase);
				if (match.Success && match.Groups.Count >= 2)
				{
					// Commas are removed before parsing so "12,000" reads as 12000.
					string numberText = match.Groups[1].Value.Replace(",", string.Empty);
					double value = ToDouble(numberText);
					if (value != 0) return value;
				}
			}

			return 0;
		}

		/// <summary>
		/// Finds a positive amount for a new slip. It tries the grid's approval amount, then grid
		/// supply + VAT − discount, then the stored total, the JSON approval amount and stored
		/// amount + VAT − discount. If none of those is positive it returns the stored amount,
		/// which can be zero or negative.
		/// </summary>
		private double GetOcrReceiptRegisterAmount(DataRow row, string sourceType, int ocrMidx)
		{
			double amount = ToDouble(GetRowValue(row, "approval_amount"));
			if (amount > 0) return amount;

			double supply = ToDouble(GetRowValue(row, "supply_amount"));
			double vat = ToDouble(GetRowValue(row, "vat_amount"));
			double discount = ToDouble(GetRowValue(row, "discount_amount"));
			amount = (supply + vat) - discount;
			if (amount > 0) return amount;

			// The database is queried only when the row has a valid id.
			if (ocrMidx <= 0) return 0;

			// Source P reads ocr_payment; any other source reads ocr_receive.
			string ocrTable = string.Equals(sourceType, "P", StringComparison.OrdinalIgnoreCase) ? "ocr_payment" : "ocr_receive";
			string sql = string.Empty;
			sql += "SELECT";
			sql += " IFNULL(total, 0) AS total";
			sql += " , IFNULL(amount, 0) AS amount";
			sql += " , IFNULL(vat, 0) AS vat";
			sql += " , IFNULL(discount_amount, 0) AS discount_amount";
			sql += " , IFNULL(raw_json, '') AS raw_json";
			sql += " FROM " + ocrTable;
			sql += " WHERE midx = " + ocrMidx;
			sql += " LIMIT 1";

			DataRow dbRow = GVar.Db.GetDataRow(sql);
			if (dbRow == null) return 0;

			double total = ToDouble(GetDataRowValue(dbRow, "total"));
			if (total > 0) return total;

			double jsonTotal = GetOcrReceiveApprovalAmount(GetDataRowValue(dbRow, "raw_json"));
			if (jsonTotal > 0) return jsonTotal;

			double dbAmount = ToDouble(GetDataRowValue(dbRow, "amount"));
			double dbVat = ToDouble(GetDataRowValue(dbRow, "vat"));
			double dbDiscount = ToDouble(GetDataRowValue(dbRow, "discount_amount"));
			amount = (dbAmount + dbVat) - dbDiscount;
			if (amount > 0) return amount;

			return dbAmount;
		}

		/// <summary>
		/// Works only on the receipt tab, needs input rights for the matching deposit or withdrawal
		/// screen, and accepts only an unregistered R row for SALE or P row for BUY. It then opens
		/// a new-slip window filled from the OCR row.
		/// </summary>
		private void RegisterSelectedOcrReceipt(BizMode bizMode)
		{
			if (myTabCtrl.SelectedIndex != 3)
			{
				MessageBox.Show("입출금자료 탭에서 사용할 수 있습니다.", Properties.Resources.Str01055);
				return;
			}

			string neededAuth = bizMode == BizMode.SALE ? "RecvPayManageUC_SALE" : "RecvPayManageUC_BUY";
			if (GVar.Auth.CheckAuth(neededAuth, AuthorityType.INPUT, false, true, true) == false) return;

			DataRow row = this.GetFocusedReceiveRow();
			if (row == null)
			{
				MessageBox.Show("전표로 등록할 OCR 입출금자료를 선택하여 주십시오.", Properties.Resources.Str01055);
				return;
			}

			string sourceType = this.GetRowValue(row, "source_type").Trim().ToUpperInvariant();
			string expectedSourceType = bizMode == BizMode.SALE ? "R" : "P";
			string expectedSlipName = bizMode == BizMode.SALE ? "입금전표" : "출금전표";
			string selectedDataName = sourceType == "P" ? "출금자료" : "입금자료";
			if (sourceType != expectedSourceType)
			{
				MessageBox.Show("선택한 자료는 " + selectedDataName + "입니다.\n"
					+ (bizMode == BizMode.SALE ? "입금자료를 선택한 뒤 입금전표등록을 눌러 주세요." : "출금자료를 선택한 뒤 출금전표등록을 눌러 주세요."), Properties.Resources.Str01055);
				return;
			}

			int ocrMidx = this.ToInt(this.GetRowValue(row, "midx"), 0);
			int linkedNidx = this.ToInt(this.GetRowValue(row, "linked_nidx"), 0);
			int processStatus = this.ToInt(this.GetRowValue(row, "process_status"), 0);
			if (ocrMidx <= 0)
			{
				MessageBox.Show("OCR 자료 번호를 확인할 수 없습니다.", Properties.Resources.Str01055);
				return;
			}

			// A row counts as registered when it has a slip link or status 1, which the loader
			// labels as registration complete.
			if (linkedNidx > 0 || processStatus == 1)
			{
				MessageBox.Show("이미 " + expectedSlipName + "로 등록된 OCR 자료입니다.", Properties.Resources.Str01055);
				return;
			}

			// Uses the row's office code, or the login office when that code is not positive.
			int ocode = this.ToInt(this.GetRowValue(row, "ocode"), GVar.LoginUser.OfficeCode);
			if (ocode <= 0) ocode = GVar.LoginUser.OfficeCode;

			int ccode = this.ToInt(this.GetRowValue(row, "ccode_inner"), 0);
			int dealType = this.ToInt(this.GetRowValue(row, "dealtype"), 0);
			double amount = this.GetOcrReceiptRegisterAmount(row, sourceType, ocrMidx);
			// Nested defaults give approval_datetime, then dealdate, then today's date.
			DateTime slipDate = this.ParseDateOrDefault(this.GetRowValue(row, "approval_datetime"), this.ParseDateOrDefault(this.GetRowValue(row, "dealdate"), DateTime.Today));

			RecvPaySaveWindow wnd = new RecvPaySaveWindow(SaveMode.ADDNEW, bizMode, ocode);
			wnd.Owner = Window.GetWindow(this);
			wnd.IsShowContinue = false;
			wnd.m_bSaleYn = false;
			// -1 is passed when the OCR row has no customer code.
			wnd.m_SaleBuyCode = ccode > 0 ? ccode : -1;
			wnd.m_bDealdateParam = slipDate;

			wnd.IsOcrReceiveRegister = true;
			wnd.OcrReceiveDealType = dealType;
			wnd.OcrReceiveAmount = amount;
			wnd.OcrReceiveCardCode = this.GetRowValue(row, "card_code");
			wnd.OcrReceiveCardName = this.GetRowValue(row, "card_name");
			wnd.OcrReceiveRemarks = this.BuildOcrReceiveRemarks(row);
			// The save callback and the check after the dialog both complete the link. The update
			// only touches a row whose link is 0 or already this slip, so a second call with the
			// same slip number rewrites the same values.
			wnd.CallerHandler = new SaveWindowDelegate(delegate(string slipNidx, SaveMode saveMode)
			{
				this.CompleteOcrReceiptRegistration(sourceType, ocrMidx, slipNidx, bizMode);
			});

			bool? blnDlgRes = wnd.ShowDialog();
			if (blnDlgRes == true && this.ToInt(wnd.Nidx, 0) > 0)
				this.CompleteOcrReceiptRegistration(sourceType, ocrMidx, wnd.Nidx, bizMode);

			// Reloads whatever the dialog result, so status and link columns show the database
			// state.
			this.RefreshSheet_Receive();
		}

		/// <summary>
		/// Opens the slip linked to the focused row in edit mode; a wrong tab or no focused row
		/// returns without a message.
		/// </summary>
		private void OpenLinkedOcrReceiptSlip()
		{
			if (myTabCtrl.SelectedIndex != 3)
				return;

			DataRow row = this.GetFocusedReceiveRow();
			if (row == null)
				return;

			string sourceType = this.GetRowValue(row, "source_type").Trim().ToUpperInvariant();
			int nidx = this.ToInt(this.GetRowValue(row, "linked_nidx"), 0);
			// Source P opens a withdrawal slip (BUY); anything else opens a deposit slip (SALE).
			BizMode bizMode = sourceType == "P" ? BizMode.BUY : BizMode.SALE;
			string slipName = bizMode == BizMode.SALE ? "입금전표" : "출금전표";
			if (nidx <= 0)
			{
				MessageBox.Show("아직 생성된 " + slipName + "가 없습니다.", Properties.Resources.Str01055);
				return;
			}

			int ocode = this.ToInt(this.GetRowValue(row, "ocode"), GVar.LoginUser.OfficeCode);
			if (ocode <= 0) ocode = GVar.LoginUser.OfficeCode;

			RecvPaySaveWindow wnd = new RecvPaySaveWindow(SaveMode.EDIT, bizMode, ocode);
			wnd.Owner = Window.GetWindow(this);
			wnd.Nidx = nidx.ToString();
			wnd.ShowDialog();

			this.RefreshSheet_Receive();
		}

		/// <summary>
		/// Builds the slip remark. Empty remarks get a default cash-receipt label for receipt type
		/// 2 and a card-receipt label otherwise. The approval number is appended unless the text
		/// already contains it, so "lunch" with number 12345678 becomes "lunch / 승인번호: 12345678".
		/// </summary>
		private string BuildOcrReceiveRemarks(DataRow row)
		{
			string remarks = this.GetRowValue(row, "remarks").Trim();
			int receiptType = this.ToInt(this.GetRowValue(row, "receipt_type"), 1);
			string authNumber = this.GetRowValue(row, "auth_number").Trim();

			if (remarks == string.Empty)
				remarks = receiptType == 2 ? "OCR현금영수증" : "OCR카드영수증";

			if (authNumber != string.Empty && remarks.IndexOf(authNumber, StringComparison.OrdinalIgnoreCase) < 0)
				remarks += " / 승인번호: " + authNumber;

			return remarks;
		}

		/// <summary>
		/// Reads customer, deal type and card code back from the saved slip, so the OCR row takes
		/// the values chosen in the window rather than the OCR ones. It then marks the row status 1
		/// (registered) and source 2 (PC) and stores the slip number in the link column.
		/// </summary>
		private void CompleteOcrReceiptRegistration(string sourceType, int ocrMidx, string slipNidxText, BizMode bizMode)
		{
			int slipNidx = this.ToInt(slipNidxText, 0);
			if (ocrMidx <= 0 || slipNidx <= 0)
				return;

			// Either a P source or BUY mode selects the payment tables.
			bool isPayment = sourceType == "P" || bizMode == BizMode.BUY;
			string slipTable = isPayment ? "payment" : "receive";
			string ocrTable = isPayment ? "ocr_payment" : "ocr_receive";
			string linkColumn = isPayment ? "payment_nidx" : "receive_nidx";

			string sqlGetSlip = string.Empty;
			sqlGetSlip += "SELECT";
			sqlGetSlip += " IFNULL(ccode, 0) AS ccode";
			sqlGetSlip += " , IFNULL(dealtype, 0) AS dealtype";
			sqlGetSlip += " , IFNULL(card_code, 0) AS card_code";
			sqlGetSlip += " FROM " + slipTable;
			sqlGetSlip += " WHERE nidx = " + slipNidx;

			DataRow slipRow = GVar.Db.GetDataRow(sqlGetSlip);
			// If the slip can't be read, the OCR row is left unregistered.
			if (slipRow == null) return;

			int ccode = this.ToInt(this.GetDataRowValue(slipRow, "ccode"), 0);
			int dealType = this.ToInt(this.GetDataRowValue(slipRow, "dealtype"), 0);
			string cardCode = this.GetDataRowValue(slipRow, "card_code").Trim();

			string sqlUpdateOcr = string.Empty;
			sqlUpdateOcr += "UPDATE " + ocrTable + " SET";
			// ccode is written as text, matching how the loaders read it as a string.
			sqlUpdateOcr += " ccode = '" + ccode.ToString() + "'";
			sqlUpdateOcr += " , dealtype = " + dealType;
			sqlUpdateOcr += " , card_code = '" + this.SqlText(cardCode) + "'";
			sqlUpdateOcr += " , process_status = 1";
			sqlUpdateOcr += " , process_source = 2";
			sqlUpdateOcr += " , " + linkColumn + " = " + slipNidx;
			sqlUpdateOcr += " , error_message = ''";
			sqlUpdateOcr += " , data_updated = NOW()";
			sqlUpdateOcr += " , data_updater = '" + this.SqlText(this.GetLoginUserCode()) + "'";
			sqlUpdateOcr += " WHERE midx = " + ocrMidx;
			// A row already linked to a different slip is left unchanged.
			sqlUpdateOcr += " AND IFNULL(" + linkColumn + ", 0) IN (0, " + slipNidx + ")";

			GVar.Db.ExecuteNonQuery(sqlUpdateOcr);
		}

		/// <summary>
		/// Deletes the slip linked to the focused row, then resets the OCR row so it can be
		/// registered again.
		/// </summary>
		private void DeleteSelectedOcrReceipt()
		{
			if (myTabCtrl.SelectedIndex != 3)
			{
				MessageBox.Show("입출금자료 탭에서 사용할 수 있습니다.", Properties.Resources.Str01055);
				return;
			}

			DataRow row = this.GetFocusedReceiveRow();
			if (row == null)
			{
				MessageBox.Show("삭제할 등록전표가 연결된 OCR 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
				return;
			}

			string sourceType = this.GetRowValue(row, "source_type").Trim().ToUpperInvariant();
			int ocrMidx = this.ToInt(this.GetRowValue(row, "midx"), 0);
			int nidx = this.ToInt(this.GetRowValue(row, "linked_nidx"), 0);
			// process_source 2 is the value that CompleteOcrReceiptRegistration writes.
			int processSource = this.ToInt(this.GetRowValue(row, "process_source"), 0);
			int ocode = this.ToInt(this.GetRowValue(row, "ocode"), GVar.LoginUser.OfficeCode);
			bool isPayment = sourceType == "P";
			BizMode bizMode = isPayment ? BizMode.BUY : BizMode.SALE;
			string slipName = isPayment ? "출금전표" : "입금전표";
			string ocrTable = isPayment ? "ocr_payment" : "ocr_receive";
			string linkColumn = isPayment ? "payment_nidx" : "receive_nidx";

			if (ocrMidx <= 0 || nidx <= 0)
			{
				MessageBox.Show("연결된 " + slipName + "가 없습니다.", Properties.Resources.Str01055);
				return;
			}

			// PC에서 만든 전표만 이 화면에서 삭제한다.
			if (processSource != 2)
			{
				MessageBox.Show("이 화면에서 PC로 생성한 " + slipName + "만 삭제할 수 있습니다.", Properties.Resources.Str01055);
				return;
			}

			RecvPaySaveWindow wnd = new RecvPaySaveWindow(SaveMode.EDIT, bizMode, ocode);
			wnd.Owner = Window.GetWindow(this);

			// The slip is deleted first; if that fails, the OCR link is kept, so it still points
			// at a slip that exists.
			bool deleted = wnd.DeleteSlipFromOcr(nidx.ToString());
			if (deleted == false)
				return;

			// Resets status, source and link to 0, which the loader shows as unprocessed.
			string sqlUpdateOcr = string.Empty;
			sqlUpdateOcr += "UPDATE " + ocrTable + " SET";
			sqlUpdateOcr += " process_status = 0";
			sqlUpdateOcr += " , process_source = 0";
			sqlUpdateOcr += " , " + linkColumn + " = 0";
			sqlUpdateOcr += " , error_message = ''";
			sqlUpdateOcr += " , data_updated = NOW()";
			sqlUpdateOcr += " , data_updater = '" + this.SqlText(this.GetLoginUserCode()) + "'";
			sqlUpdateOcr += " WHERE midx = " + ocrMidx;
			// The row is reset only while it is still linked to the slip that was just deleted.
			sqlUpdateOcr += " AND " + linkColumn + " = " + nidx;
			GVar.Db.ExecuteNonQuery(sqlUpdateOcr);

			MjWpfForms.FloatMsg.Show(slipName + "가 삭제되었습니다.", this, false, 1000);
			// Reloads so the cleared link and status appear in the grid.
			this.RefreshSheet_Receive();
		}
		#endregion
	}
}
