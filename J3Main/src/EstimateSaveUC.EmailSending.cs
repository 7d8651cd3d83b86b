/*
 * Builds an estimate, or a delivery note when the sale flag is set, as a printable report and
 * emails it as a PDF. SendEmail calls SetOfficeInfo to load the office row, then PrintSetting to
 * fill the shared m_Items settings and column widths. It then asks for an email login, works out
 * the amount-in-words line, previews the report, exports it to a PDF and opens the send window.
 * That order matters because PrintSetting reads m_dtRowOffice for the seal path, and the report
 * constructors read m_Items. GetFirstStoreHouse caches the first storehouse code in a field so the
 * lookup runs only until a code other than -1 is stored.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using System.Runtime.CompilerServices;
using System.Web.UI.WebControls;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.Zip;
using System.Web.UI;
using MjLib;
using DevExpress.Xpf.DocumentViewer;
using MjWpfForms;
using MjWpfForms.Email;
using DevExpress.Xpf.Charts;
using J3Main.BaseClasses.Report;
using J3Main.UserControls;
using DevExpress.Xpf.Docking;
using J3Main.Properties;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using J3Main.DbObject;
using DevExpress.XtraScheduler;
using MjWpfForms.ZipCode;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using CustomerContactTable = J3Main.DbObject.CustomerContactTable;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;
using Window = System.Windows.Window;
using J3Main.BaseClasses;

namespace J3Main
{
	public partial class EstimateSaveUC : MdiChildCommon
	{
		/// <summary>
		/// 이메일 보내기
		/// </summary>
		private void SendEmail(bool _bSaleYn = false)
		{
			//고객이메일 불러오기 추가하기
			if (fbCustomer.Text == string.Empty)
			{
				// With no customer picked there is no recipient or contact list to offer, so a
				// warning is shown and nothing is built.
				MsgBox.ShowExclamation(Properties.Resources.Str04110);
				return;
			}


			// The code is kept so the customer's contact rows can be loaded just before the send
			// window opens.
			string sCustomerCode = fbCustomer.Code;
			
			// A false result means the office query threw or found no row; the error was already
			// shown, so this just stops.
			if (!SetOfficeInfo())
			{
				return;
			}

			// Delivery-note mode overwrites the shared print fields before PrintSetting copies
			// them into m_Items. The later branches restore the configured estimate values only
			// after m_Items is filled, so the report keeps the delivery-note values.
			if (_bSaleYn)
			{
				m_isPrintDeliverydate = false;
				m_dtRowMst["paytype"] = string.Empty;
				m_dtRowMst["validate"] = string.Empty;

				m_PrintTitle = " 납   품   서";
				m_sEstimateMungu = "아래와 같이 납품합니다.";
				// The delivery date takes the estimate-date slot, formatted as yyyy-MM-dd. A
				// DBNull date formats to an empty string, because DBNull ignores the format
				// specifier.
				m_dtRowMst["estidate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
			}
			else
			{
				m_dtRowMst["estidate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["estidate"]);
			}


			// Runs after the sale-mode overrides so the title, wording and delivery-date flag
			// stored in m_Items match the document type.
			PrintSetting();






			string strTotal;
			string custName = fbCustomer.Text;
			// Port stays 0 and is passed unchanged to SendEmailWindow.
			int port = 0;

			//로그인 여부
			var w = new EmailLoginWindow();
			w.Owner = Window.GetWindow(this);
			// If the login dialog is cancelled, sale mode puts the title, wording and
			// delivery-date flag back from the form config. The cleared paytype and validate
			// columns are not restored here.
			if (w.ShowDialog() != true)
			{
				if (_bSaleYn)
				{
					this.m_isPrintDeliverydate = bool.Parse(m_cfgForm.GetValue("견적서인쇄_납품예정일인쇄", true.ToString()));
					if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") == "견적서")
					{
						m_PrintTitle = Properties.Resources.Str04051;
					}
					else
					{
						m_PrintTitle = m_cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty);
					}
					m_sEstimateMungu = m_cfgForm.GetValue("견적서인쇄_견적문구", Properties.Resources.Str04053);
				}
				return;
			}
			//고객 이메일 
			string strCustemail = String.Empty;
			if (m_dtRowCust != null)
			{
				// Without a loaded customer row the default address stays empty.
				strCustemail = m_dtRowCust["email_add"].ToString(); ;
			}
			else
			{
				strCustemail = "";
			}


			#region 합계부분 액수처리(화폐단위)

			string strCurrTemp = string.Empty;
			string strCurrUnit = string.Empty;

			// A missing currency code falls back to won. Otherwise the customer's currency_unit is
			// looked up and mapped to its Korean suffix.
			if (m_dtRowMst["ccode"] == DBNull.Value)
			{
				strCurrTemp = "원정";
				strCurrUnit = "₩";
			}
			else
			{
				long nCurrCode;
				// A code that fails to parse leaves 0, so the query then looks for customer code
				// 0.
				long.TryParse(m_dtRowMst["ccode"].ToString(), out nCurrCode);
				string strCurrSql = "SELECT currency_unit FROM customers where code=" + nCurrCode;
				strCurrUnit = GVar.Db.ExecuteScalar(strCurrSql);

				// A unit outside the six listed symbols leaves the suffix empty, so the line shows
				// the words with no unit word.
				if (strCurrUnit != null)
				{
					if (strCurrUnit == "₩") strCurrTemp = "원정";
					else if (strCurrUnit == "$") strCurrTemp = "달러정";
					else if (strCurrUnit == "¥") strCurrTemp = "엔화정";
					else if (strCurrUnit == "€") strCurrTemp = "유로정";
					else if (strCurrUnit == "£") strCurrTemp = "파운드정";
					else if (strCurrUnit == "元") strCurrTemp = "위안정";
				}
			}
			#endregion

			if (chkTotAmt_Self.IsChecked == true)
			{
				// A manually entered total takes priority. For example, "1,234,567.8" loses its
				// commas, truncates to 1234567 and becomes Hangul words. The result reads "일금" +
				// words + "원정  (₩ 1,234,567.8)", keeping the typed text in the brackets.
				strTotal = MjLib.StringUtil.GetNumberToHangul(Math.Truncate(GMod.ConvertToDecimal(txtTotAmt.Text.Replace(",", ""))).ToString());
				strTotal = "일금" + strTotal + strCurrTemp + "  (";
				strTotal = strTotal + strCurrUnit;
				strTotal = strTotal + " " + txtTotAmt.Text.ToString() + ")";
			}
			else
			{
				// With VAT printing on, the words come from m_total[2] and the brackets show
				// txtTotAmt. Otherwise they come from m_total[0] and the brackets show the
				// txtTotSupl content.
				if (m_isPrintVat == true)
				{
					strTotal = MjLib.StringUtil.GetNumberToHangul(Math.Truncate(m_total[2]).ToString());
					strTotal = "일금" + strTotal + strCurrTemp + "  (";
					strTotal = strTotal + strCurrUnit;
					strTotal = strTotal + " " + txtTotAmt.Text.ToString() + ")";
				}
				else
				{
					strTotal = MjLib.StringUtil.GetNumberToHangul(Math.Truncate(m_total[0]).ToString());
					strTotal = "일금" + strTotal + strCurrTemp + "  (";
					strTotal = strTotal + strCurrUnit;
					strTotal = strTotal + " " + txtTotSupl.Content.ToString() + ")";
				}
			}
			//표시규칙 2014-07-01
			//일금 영일이삼사오육칠팔구
			//$ 0.0.0
			m_dtRowMst["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
			m_dtRowMst["estidate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["estidate"]);

			#region 인쇄상호명 - 고객약칭/고객상호 (프로젝트 추가일 경우만)

			// The printed customer name comes from the customers table: the full company name, or
			// the alias when m_IsPrintComplias is set. Any exception in this block leaves
			// comp_name as it was.
			string custColumn = "";
			try
			{
				if (!string.IsNullOrEmpty(fbCustomer.Code))
				{
					if (!m_IsPrintComplias)
						custColumn = "c.comp_name";
					else
						custColumn = "c.comp_alias";

					long nCustCode;
					long.TryParse(fbCustomer.Code, out nCustCode);
					string query = string.Format(@"SELECT {0} AS name FROM customers AS c WHERE c.code = {1}", custColumn, nCustCode);
					DataRow dr = GVar.Db.GetDataRow(query);
					if (dr != null)
					{
						m_dtRowMst["comp_name"] = dr["name"];
						// The "견적서_인쇄상호명" item was just stored by PrintSetting with default "0".
						// The project name is appended in brackets only when it is "1" and the
						// project add-on is on.
						if (GVar.ConfigDB.AddonProjectManage && m_Items["견적서_인쇄상호명"].ToString() == "1")
						{
							m_dtRowMst["comp_name"] = dr["name"] + "(" + fbProject.Text + ")";
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
			#endregion

            // The custom-form setting picks EstimateReport_New with the custom grid width.
            // Otherwise EstimateReport is used with the standard width. Both get the same row
            // data, total line and m_Items.
            if (bool.Parse(m_cfgForm.GetValue("견적서인쇄_커스텀양식사용",false.ToString())))
			{
				CustomDocumentPreviewControl sc = new CustomDocumentPreviewControl();
				EstimateReport_New report = new EstimateReport_New(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, strTotal, columnWidth, m_DataGridPrintWith_Custom, m_Items, "");
				if(_bSaleYn)
				{
					this.m_isPrintDeliverydate = bool.Parse(m_cfgForm.GetValue("견적서인쇄_납품예정일인쇄", true.ToString()));
					if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서")== "견적서")
					{
						m_PrintTitle = Properties.Resources.Str04051;
					}
					else
					{
						m_PrintTitle = m_cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty);
					}
					m_sEstimateMungu = m_cfgForm.GetValue("견적서인쇄_견적문구", Properties.Resources.Str04053);
				}
				// The document is generated only after m_Items and the rows are final; the preview
				// then shows this generated document.
				report.CreateDocument();
				sc.CommandBarStyle = CommandBarStyle.Toolbar;
				sc.DocumentSource = report;
				Window show_win = new Window()
				{
					Content = sc,
					WindowState = WindowState.Maximized,
					Title = Properties.Resources.Str00248
				};
				// The preview is modal. The PDF export and the send window only follow once it is
				// closed, however it was closed.
				show_win.ShowDialog();

				/////////// 임시보관 폴더에 저장
				string strDir = AppDomain.CurrentDomain.BaseDirectory + "ExpBillPrint";

				// The ExpBillPrint folder beside the executable is created on first use and then
				// reused for every export.
				if (!Directory.Exists(strDir))
					Directory.CreateDirectory(strDir);
				//파일명
				string strSaveAs = string.Empty;
				if (_bSaleYn)
				{
					strSaveAs = "납품서";
				}
				else
				{
					strSaveAs = "견적서";
				}
				// The name is built as type_customer followed directly by a yyMMdd_HHmmss
				// timestamp. SpecialCharChange is applied to the customer name, and sends in
				// different seconds get distinct files.
				string strFileName = strDir + "\\" + strSaveAs + "_" + GMod.SpecialCharChange(custName) + DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
				report.ExportToPdf(strFileName);


				string[] strPdfFile = new string[] { strFileName };

				if (strPdfFile[0] != string.Empty)
				{
                    bool isAllSend = true;
                    // With the AddonToolSmart option on, isAllSend is passed to the send window as
                    // false.
                    if (GVar.ConfigDB.AddonToolSmart)
                    {
                        isAllSend = false;
                    }
                    // 거래처 담당자 정보 불러오기
                    DataTable dtCustContact = CustomerContactTable.GetDataTableWithCustomerCode(sCustomerCode);

					// Point balance, fixed-point flag, expiry and user values from the login
					// window are handed to the send window. The subject is "[office name]"
					// followed by the document type.
					if (new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, custName, txtEstiEmail.address, strPdfFile[0], GVar.CRYPT_KEY, port,
                                        string.Format("[{0}]" + strSaveAs, GVar.LoginUser.OfficeName), isAllSend, strCustemail, dtCustContact, m_cfgGridMail, GVar.ConfigDB.OptMailCap)
					{
						Owner = Window.GetWindow(this),
						m_nCurPoint = w.m_nCurPoint,
						m_bFixedPoint = w.m_bFixedPoint,
						m_sExprieDate = w.m_sExprieDate,
						m_sPtUserID = w.m_sPtUserID,
						m_sPtUserName = w.m_sPtUserName,
					}.ShowDialog() == true)
					{
						var sql = string.Empty;

						// The mail timestamp on the master row is stamped only when the send
						// window returns true. Cancelling leaves mail_dttime untouched.
						sql = string.Format("UPDATE {0} SET mail_dttime = NOW() WHERE midx = {1}", MST_TABLE_NAME, MasterIndex);
						GVar.Db.ExecuteNonQuery(sql);
					}
				}
			}
			else
			{
				CustomDocumentPreviewControl sc = new CustomDocumentPreviewControl();
				// Same flow as the custom branch, but with the standard report class and
				// m_DataGridPrintWith.
				EstimateReport report = new EstimateReport(m_dtRowMst, m_dtTableDet, null, m_dtRowOffice, strTotal, columnWidth, m_DataGridPrintWith, m_Items, "");

				// Restored after the report object is built but before CreateDocument. m_Items,
				// already passed in, still holds the delivery-note values.
				if (_bSaleYn)
				{
					this.m_isPrintDeliverydate = bool.Parse(m_cfgForm.GetValue("견적서인쇄_납품예정일인쇄", true.ToString()));
					if (m_cfgForm.GetValue("견적서인쇄_제목설정", "견적서") == "견적서")
					{
						m_PrintTitle = Properties.Resources.Str04051;
					}
					else
					{
						m_PrintTitle = m_cfgForm.GetValue("견적서인쇄_제목텍스트", string.Empty);
					}
					m_sEstimateMungu = m_cfgForm.GetValue("견적서인쇄_견적문구", Properties.Resources.Str04053);
				}
				report.CreateDocument();
				sc.CommandBarStyle = CommandBarStyle.Toolbar;
				sc.DocumentSource = report;
				Window show_win = new Window()
				{
					Content = sc,
					WindowState = WindowState.Maximized,
					Title = Properties.Resources.Str00248
				};
				show_win.ShowDialog();

				/////////// 임시보관 폴더에 저장
				string strDir = AppDomain.CurrentDomain.BaseDirectory + "ExpBillPrint";

				if (!Directory.Exists(strDir))
					Directory.CreateDirectory(strDir);
				//파일명
				string strSaveAs = string.Empty;
				if (_bSaleYn)
				{
					strSaveAs = "납품서";
				}
				else
				{
					strSaveAs = "견적서";
				}
				string strFileName = strDir + "\\" + strSaveAs + "_" + GMod.SpecialCharChange(custName) + DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
				report.ExportToPdf(strFileName);

				string[] strPdfFile = new string[] { strFileName };
				if (strPdfFile[0] != string.Empty)
				{
					bool isAllSend = true;
					if (GVar.ConfigDB.AddonToolSmart)
					{
						isAllSend = false;
					}
					// 거래처 담당자 정보 불러오기
					DataTable dtCustContact = CustomerContactTable.GetDataTableWithCustomerCode(sCustomerCode);
					if (new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, custName, txtEstiEmail.address, strPdfFile[0], GVar.CRYPT_KEY, port
                                        , string.Format("[{0}]" + strSaveAs, GVar.LoginUser.OfficeName), isAllSend
										, strCustemail, dtCustContact
											, m_cfgGridMail, GVar.ConfigDB.OptMailCap)
					{
						Owner = Window.GetWindow(this),
						m_nCurPoint = w.m_nCurPoint,
						m_bFixedPoint = w.m_bFixedPoint,
						m_sExprieDate = w.m_sExprieDate,
						m_sPtUserID = w.m_sPtUserID,
						m_sPtUserName = w.m_sPtUserName,
					}.ShowDialog() == true)
					{
						var sql = string.Empty;

						// MasterIndex picks the saved master row in MST_TABLE_NAME that gets the
						// send time.
						sql = string.Format("UPDATE {0} SET mail_dttime = NOW() WHERE midx = {1}", MST_TABLE_NAME, MasterIndex);
						GVar.Db.ExecuteNonQuery(sql);
					}
				}
			}
		}
		/// <summary>
		/// 첫번째 창고 코드 구하기 (우선순위: 기본값 -> 배열의 1번)
		/// </summary>
		/// <returns></returns>
		private int GetFirstStoreHouse()
		{
			// -1 marks "not loaded yet". The first call fills both the code and, through the out
			// argument, m_firstStoreHouseName. If the lookup itself returns -1, it is repeated on
			// the next call.
			if (m_firstStoreHouseCode == -1)
			{
				m_firstStoreHouseCode = StoreHousesTable.GetFirstData(GVar.Db, GVar.LoginUser.OfficeCode, out m_firstStoreHouseName, false);
			}
			return m_firstStoreHouseCode;
		}
		/// <summary>
		/// 견적서 사업장 정보 셋팅
		/// </summary>
		/// <returns></returns>
		private bool SetOfficeInfo()
		{
			string query = string.Empty;
			long nOfficeCode;
			// An unparsable office code becomes 0, which normally finds no row and takes the
			// not-found path below.
			long.TryParse(m_PrintOfficeCode, out nOfficeCode);
			query = " SELECT * FROM offices WHERE code = " + nOfficeCode;
			try
			{
				m_dtRowOffice = GVar.Db.GetDataRow(query);
			}
			catch (Exception ex)
			{
				// Query failures are reported through the shared exception handler and stop the
				// email flow through the false return.
				GMod.ExceptionCommon(ex, true);
				return false;
			}
			if (m_dtRowOffice == null)
			{
				// A missing office row is shown as an error, because the report needs the supplier
				// block and the seal path from it.
				MsgBox.ShowError(Properties.Resources.Str04092);
				return false;
			}

			return true;
		}
		/// <summary>
		/// 견적서 인쇄 셋팅 값 설정
		/// </summary>
		private void PrintSetting()
		{
			//칼럼 길이 초기화
			for (int i = 0; i < columnWidth.Length - 1; i++)
			{
				// Widths are reset so values from an earlier run do not carry into the sums below.
				columnWidth[i] = 0;
			}

			m_DataGridPrintWith = 0;

			m_DataGridPrintWith_Custom = 0;

			// Clearing first lets every Add below start from an empty collection on repeat calls.
			m_Items.Clear();

			#region 고객 마다 견적서 다르게 보여지게 추가
			// For these two database users, the seal entries are added only when the form flag
			// read below is false.
			if (GVar.Db.DbUser.Equals("customer_a01") || GVar.Db.DbUser.Equals("customer_b02"))
			{
				
				// This is true only when the stored flag parses as false; the missing-key default
				// is also false.
				if (!bool.Parse(m_cfgForm.GetValue("하스스튜디오_견적서", false.ToString())) == true)
				{
					// 도장
					m_Items.Add("견적서인쇄_도장인쇄", m_isPrintSeal);
					
					if (m_PrintSealKInd == 0)
					{
						// Seal kind 0 takes the seal file from the office row loaded by
						// SetOfficeInfo, so that call has to come first.
						m_Items.Add("견적서인쇄_도장파일경로", J3Main.DbObject.OfficesTable.GetSealFilePath(GVar.Db, m_dtRowOffice)); // 사업장 도장인 경우 사업장 정보 테이블에서 가져옴

					}
					else
					{
						if (!string.IsNullOrEmpty(m_PrintSealPath))
						{
							// The first eight characters of the stored path are dropped. A
							// non-empty path shorter than eight characters makes Substring throw.
							m_Items.Add("견적서인쇄_도장파일경로", m_PrintSealPath.Substring(8));
						}
						else
						{
							m_Items.Add("견적서인쇄_도장파일경로", m_PrintSealPath);
						}
					}
					m_Items.Add("견적서인쇄_도장종류", m_PrintSealKInd);
					m_Items.Add("견적서인쇄_도장사이즈", m_PrintSealSize);
				}
			}
			else
			{
				// 도장
				m_Items.Add("견적서인쇄_도장인쇄", m_isPrintSeal);
                if (m_PrintSealKInd == 0)
				{
					m_Items.Add("견적서인쇄_도장파일경로", J3Main.DbObject.OfficesTable.GetSealFilePath(GVar.Db, m_dtRowOffice)); // 사업장 도장인 경우 사업장 정보 테이블에서 가져옴
				}
				else
				{
					if (!string.IsNullOrEmpty(m_PrintSealPath))
					{
						m_Items.Add("견적서인쇄_도장파일경로", m_PrintSealPath.Substring(8));
					}
					else
					{
						m_Items.Add("견적서인쇄_도장파일경로", m_PrintSealPath);
					}
				}
				m_Items.Add("견적서인쇄_도장종류", m_PrintSealKInd);
				m_Items.Add("견적서인쇄_도장사이즈", m_PrintSealSize);
			}
			#endregion

			m_Items.Add("견적서인쇄_일자설정", m_PrintDateFormat);
			m_Items.Add("견적서인쇄_제목텍스트", m_PrintTitle);
			m_Items.Add("견적서인쇄_사업장코드", m_PrintOfficeCode);
			m_Items.Add("견적서인쇄_사업장", m_PrintOfficeName);
            m_Items.Add("견적서인쇄_견적번호인쇄", m_isPrintEstiNum);
            m_Items.Add("견적서인쇄_규격인쇄", m_isPrintNorm);
            m_Items.Add("견적서인쇄_바코드인쇄", m_isPrintBarcode);
			m_Items.Add("견적서인쇄_견적약칭인쇄", m_IsPrintComplias);
			m_Items.Add("견적서인쇄_바코드인쇄Type", m_PrintBarcodeType);
			m_Items.Add("견적서인쇄_공급자정보인쇄", m_isPrintProvider);
			m_Items.Add("견적서인쇄_합계인쇄", m_isPrintTotal);
			m_Items.Add("견적서인쇄_거래처명굵게", m_isPrintCustNameBold);
			m_Items.Add("견적서인쇄_납품예정일인쇄", m_isPrintDeliverydate);
			m_Items.Add("견적서인쇄_수량을박스낱개로", m_isPrintConvertBox);
			m_Items.Add("견적서인쇄_수량표시type", m_PrintConvertBox);
			m_Items.Add("견적서인쇄_폰트크기", m_PrintFontSize);
			m_Items.Add("견적서인쇄_부가세설정", m_isPrintSetVat);
			m_Items.Add("견적서인쇄_견적문구", m_sEstimateMungu);
            // The line count is stored as the raw config string, defaulting to "20".
            m_Items.Add("견적서인쇄_상품라인수", m_cfgForm.GetValue("견적서인쇄_상품라인수", "20"));
            m_Items.Add("견적서인쇄_담당자인쇄", m_isPrintfbEmployee);

			m_Items.Add("견적서인쇄_합계금액인쇄제외", m_isDelPrintTotal);



			

			if(m_isPrintSetVat==3)
            {
				// 칼럼
				columnWidth[0] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이1", "100"));
				columnWidth[1] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이2", "100"));
				columnWidth[2] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이3", "100"));
				columnWidth[3] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이4", "100"));
				columnWidth[4] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이5", "100"));
				columnWidth[5] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이6", "100"));
				columnWidth[6] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이7", "100"));
				columnWidth[7] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이8", "100"));
				columnWidth[8] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이9", "100"));
				columnWidth[9] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이10", "100"));
				columnWidth[10] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이11", "100"));
				columnWidth[11] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이12", "100"));
			}
            else
            {
				columnWidth[0] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이1","100"));
				columnWidth[1] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이2", "100"));
				columnWidth[2] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이3", "100"));
				columnWidth[3] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이4", "100"));
				columnWidth[4] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이5", "100"));
				columnWidth[5] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이6", "100"));
				columnWidth[6] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이7", "100"));
				columnWidth[7] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이8", "100"));
				columnWidth[8] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이9", "100"));
				columnWidth[9] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이10", "100"));
				columnWidth[10] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이11", "100"));
				columnWidth[11] = double.Parse(m_cfgForm.GetValue("견적서_칼럼길이12", "100"));
			}
			

			// Twenty-five custom widths are read. Columns 1 to 14 default to 100 and 15 to 25
			// default to 0, so the extra columns stay hidden unless configured.
			columnWidth_Custom[0] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이1", "100"));
			columnWidth_Custom[1] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이2", "100"));
			columnWidth_Custom[2] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이3", "100"));
			columnWidth_Custom[3] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이4", "100"));
			columnWidth_Custom[4] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이5", "100"));
			columnWidth_Custom[5] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이6", "100"));
			columnWidth_Custom[6] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이7", "100"));
			columnWidth_Custom[7] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이8", "100"));
			columnWidth_Custom[8] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이9", "100"));
			columnWidth_Custom[9] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이10", "100"));
			columnWidth_Custom[10] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이11", "100"));
			columnWidth_Custom[11] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이12", "100"));
			columnWidth_Custom[12] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이13", "100"));
			columnWidth_Custom[13] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이14", "100"));
			columnWidth_Custom[14] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이15", "0"));
			columnWidth_Custom[15] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이16", "0"));
			columnWidth_Custom[16] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이17", "0"));
			columnWidth_Custom[17] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이18", "0"));
			columnWidth_Custom[18] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이19", "0"));
			columnWidth_Custom[19] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이20", "0"));
			columnWidth_Custom[20] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이21", "0"));
			columnWidth_Custom[21] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이22", "0"));
			columnWidth_Custom[22] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이23", "0"));
			columnWidth_Custom[23] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이24", "0"));
			columnWidth_Custom[24] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이25", "0"));

			// The standard grid width is the sum of every element except the last, plus a fixed
			// 50.
			for (int i = 0; i < columnWidth.Length - 1; i++)
			{
				m_DataGridPrintWith += columnWidth[i];
			}

			m_DataGridPrintWith += 50;

			// If the custom array holds just the 25 entries read above, the defaults give 14 × 100
			// + 30 = 1430.
			for (int i = 0; i < columnWidth_Custom.Length; i++)
			{
				m_DataGridPrintWith_Custom += columnWidth_Custom[i];
			}

			m_DataGridPrintWith_Custom += 30;
			
			m_Items.Add("견적서인쇄_페이지마다합계인쇄", m_isPrintPageSumView);
			m_Items.Add("견적서인쇄_계좌번호인쇄", m_IsPrintBankbook);
			m_Items.Add("견적서인쇄_계좌번호", m_sBankbook);
			// Stored as a raw string, because SendEmail compares it with "1" when deciding on the
			// project suffix.
			m_Items.Add("견적서_인쇄상호명", m_cfgForm.GetValue("견적서_인쇄상호명", "0"));
			// These flags are parsed from strings that default to "False"; any other stored text
			// besides true or false makes bool.Parse throw.
			m_Items.Add("견적서인쇄_라인수고정", bool.Parse(m_cfgForm.GetValue("견적서인쇄_라인수고정", false.ToString())));
			m_Items.Add("견적서인쇄_구양식사용", bool.Parse(m_cfgForm.GetValue("견적서인쇄_구양식사용", false.ToString())));
            m_Items.Add("견적서인쇄_번호종류", m_PrintNoType);
			m_Items.Add("견적서인쇄_이하여백생략", bool.Parse(m_cfgForm.GetValue("견적서인쇄_이하여백생략", false.ToString())));
			m_Items.Add("견적서인쇄_프로젝트정보인쇄", m_isProjectInfoView);
			m_Items.Add("견적서인쇄_프로젝트주소인쇄", m_isProjectAddrView);
			// Top and left margins are parsed as floats with default "0".
			m_Items.Add("견적서인쇄_위쪽여백", float.Parse(m_cfgForm.GetValue("견적서인쇄_위쪽여백", "0")));
			m_Items.Add("견적서인쇄_왼쪽여백", float.Parse(m_cfgForm.GetValue("견적서인쇄_왼쪽여백", "0")));
            m_Items.Add("견적서인쇄_금액0인쇄", m_IsPrintZeroAmount);
            m_Items.Add("견적서인쇄_금액0표시", m_IsShowZeroAmount);
            m_Items.Add("견적서인쇄_수량0발행제한", m_IsPrintZeroQty);
			m_Items.Add("견적서인쇄_견적비고인쇄", m_IsPrintRemarks);
			m_Items.Add("견적서인쇄_마지막장총합계", m_IsLastPageReportFooter);
			m_Items.Add("견적서인쇄_비고길면_비고높이_자동", m_bLongRemarkAutoHeight);	// 표준 견적서 비고 길 때 비고 높이 자동 줄바꿈 (2023.10.26 v2299)
			m_Items.Add("견적서인쇄_단가/금액인쇄", m_IsPrintPriceAmount);

			bool watermarkFlag = bool.Parse(m_cfgForm.GetValue("견적서인쇄_워터마크인쇄",false.ToString()));
			m_Items.Add("워터마크인쇄", watermarkFlag);
			// The watermark path is looked up by the print office code converted to an int,
			// independently of m_dtRowOffice.
			m_Items.Add("워터마크파일경로", OfficesTable.GetWatermarkFilePath(GVar.Db, GMod.ConvertToInt(m_PrintOfficeCode)));
		}
	}
}
