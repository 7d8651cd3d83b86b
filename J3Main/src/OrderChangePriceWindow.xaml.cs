/*
 * Applies a bulk unit-price change to the order lines of one business mode over a chosen date
 * range, filtered by customer and by product, and writes a daily log file of what changed.
 * Pressing OK runs a fixed sequence: validate the inputs, query the target lines and their parent
 * orders, log the criteria, reprice each line, recompute its amounts, and save it. The parent
 * order is saved each time the loop moves on to a new order. The form settings are saved on close
 * and read back when the controls are set up. Every step reads the radio-button arrays built
 * during setup.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
	/// <summary>
	/// OrderChangePriceWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OrderChangePriceWindow : Window
	{
		/// <summary>
		/// Per-user form settings, keyed by window type and mode. They are read in InitControls and
		/// written in Window_Closing, so both sides must use the same key strings.
		/// </summary>
		IConfigManager m_cfgForm;
		/// <summary>
		/// Built in InitControls. Until then these arrays are null, so any method that reads a
		/// checked index must run after the window has loaded.
		/// </summary>
		RadioButton[] m_rdoCustTypes;
		RadioButton[] m_rdoProdTypes;
		RadioButton[] m_rdoPriceTypes;

		// 생성자 인자
		BizMode m_bizMode;

		// 클래스 내 사용 변수
		SaleOrderMstTable m_dbSaleOrderMst;
		/// <summary>
		/// Detail table helper. It supplies the table name for the SQL joins and saves each
		/// repriced line.
		/// </summary>
		SaleOrderDetTable m_dbSaleOrderDet;
		/// <summary>
		/// Set once per window in InitControls. The date in the file name is today's date, so every
		/// run on the same day appends to the same file.
		/// </summary>
		string m_sLogFilePath;

		public OrderChangePriceWindow(BizMode _bizMode)
		{
			// Resolve the helpers and the settings store here, before Loaded fires. Window_Loaded
			// and InitControls depend on m_cfgForm.
			InitializeComponent();

			// 인자를 변수에 대입
			m_bizMode = _bizMode;

			// constructor에서 초기화되는 DB 클래스 목록
			m_dbSaleOrderMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
			m_dbSaleOrderDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

			// 폼 설정 관리자 생성
			m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
		}

		/// <summary>
		/// Settings are saved on every close, including one forced by a failed authority check. The
		/// keys written here must match the keys and "True"/"False" strings that InitControls
		/// reads.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// 폼 설정 저장
			m_cfgForm.SetValue("PriceTypeIndex", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes).ToString());
			// The value is stored as text. InitControls parses it back as an int, so a fractional
			// value fails to parse and leaves the percent box at its default.
			m_cfgForm.SetValue("PricePercent", txtPercent.Value.ToString());
			m_cfgForm.SetValue("오늘포함시알림", chkTodayMsg.IsChecked.ToString());
			m_cfgForm.SetValue("특별단가저장", chkSaveSpecialPrice.IsChecked.ToString());
			m_cfgForm.SetValue("기초단가저장", chkSaveBasicPrice.IsChecked.ToString());

			// 윈도우 일반 종료 작업
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Window가 닫혀야 하는 상황이면 리턴
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
			{
				// When the common load check fails, the window closes before InitControls runs.
				// The radio arrays and the log path therefore stay unset.
				this.Close();
				return;
			}

			// 컨트롤 초기화
			InitControls();
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// The authority check runs only after the first render. A denied user briefly sees the
			// window before it closes.
			if (GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true) == false)
			{
				this.Close();
				return;
			}
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// 선택된 조건으로 자료를 갱신한다.
			DataUpdateMain();
		}

		private void btnProdCateFind_Click(object sender, RoutedEventArgs e)
		{
			ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			win.Owner = this;
			if (win.ShowDialog() == true)
			{
				// The popup returns a code that becomes the category combo's selected value.
				// LoadSales later filters on this value as a prefix.
				cmbProdCate.SelectedValue = win.Code2_Sub_Result;
			}
		}

		#region 컨트롤 초기화 함수 ******************************************************************************************************************
		/// <summary>
		/// 컨트롤과 로그 파일 경로를 초기화한다.
		/// </summary>
		private bool InitControls()
		{
			int iPriceTypeIndex;
			int iPercent;

			// 로그 폴더 확인 및 생성
			string sLogDir = AppDomain.CurrentDomain.BaseDirectory + "Log";
			// Ensure the Log folder exists under the application base directory before any append.
			// File.AppendAllText creates files but not folders.
			FileDir.CreateDirectoryIfNotExist(sLogDir);
			m_sLogFilePath = sLogDir + "\\";
			// A mode-specific resource prefix keeps the buy log separate from the sale log.
			// Example file name: prefix + "전표단가일괄변경_Log_" + "2024-03-05" + ".dat".
			m_sLogFilePath += (m_bizMode == BizMode.BUY ? Properties.Resources.Str01924 : Properties.Resources.Str01923);
			m_sLogFilePath += "전표단가일괄변경_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";

			// 매입 모드 화면 설정
			if (m_bizMode == BizMode.BUY)
			{
				Title = Properties.Resources.Str09167;
				ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
			}

			// 작업기간
			termDate.ToDay();

			// 대상거래처
			m_rdoCustTypes = new RadioButton[] { rdoCustType1, rdoCustType2, rdoCustType3 };
			CustomersFindWindow.Params custParams = new CustomersFindWindow.Params("");
			custParams.BizMode = m_bizMode;
			custParams.Ocode = GVar.LoginUser.OfficeCode;
			custParams.IsAllowMultiSelect = true;
			fbCustomer.Parms = custParams;
			FillComboBoxUtil.Fill(cmbCustCate1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str04118, null);
			FillComboBoxUtil.Fill(cmbCustCate2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str04121, null);
			FillComboBoxUtil.Fill(cmbCustCate3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str04120, null);

			// 대상품목
			m_rdoProdTypes = new RadioButton[] { rdoProdType1, rdoProdType2, rdoProdType3 };
			FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), Properties.Resources.Str04119, null);
			FillComboBoxUtil.Fill(cmbProdGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str04117, null);
			FillComboBoxUtil.Fill(cmbProdGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str04154, null);

			// 변경내용
			m_rdoPriceTypes = new RadioButton[] { rdoPriceType1, rdoPriceType2, rdoPriceType3, rdoPriceType4, rdoPriceType5 };
			// Index 0 is the XAML default and is never set again here. Only indexes 1 to 4 are
			// restored, so a stale or out-of-range stored value is ignored.
			if (int.TryParse(m_cfgForm.GetValue("PriceTypeIndex", "0"), out iPriceTypeIndex) && iPriceTypeIndex > 0 && iPriceTypeIndex < m_rdoPriceTypes.Length)
			{
				ControlsUtil.SetRadioButtonCheckedIndex(m_rdoPriceTypes, iPriceTypeIndex);
			}
			// The price box uses the configured price precision, so a fixed price is entered at
			// the same scale that rounding uses later.
			txtPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			// The percent box is written only when the stored value is a valid int other than the
			// default 100.
			if (int.TryParse(m_cfgForm.GetValue("PricePercent", "100"), out iPercent) && iPercent != 100)
			{
				txtPercent.Text = iPercent.ToString();
			}

			// 추가처리
			chkTodayMsg.IsChecked = m_cfgForm.GetValue("오늘포함시알림", "False") == "True";
			chkSaveSpecialPrice.IsChecked = m_cfgForm.GetValue("특별단가저장", "False") == "True";
			chkSaveBasicPrice.IsChecked = m_cfgForm.GetValue("기초단가저장", "False") == "True";

			return true;
		}
		#endregion
		#region 데이터 갱신 함수 ********************************************************************************************************************
		/// <summary>
		/// 전표 단가 일괄 변경 본문
		/// </summary>
		private bool DataUpdateMain()
		{
			int iChangeCnt;
			DataTable dtSaleM, dtSaleD;

			// 값 입력 검증
			if (IsValid() == false)
			{
				// Each guard returns false before anything is logged or changed. A cancelled or
				// empty run leaves no trace in the log file.
				return false;
			}

			// 대상자료 조회 후 가져오기
			if (LoadSales(out dtSaleM, out dtSaleD) == false)
			{
				// LoadSales also returns false when the user declines the count confirmation or
				// when no lines match.
				return false;
			}

			// 로그 작성 - 작업 개요
			WriteStartLog();

			// 단가 변경처리
			iChangeCnt = ChangeSalesPrice(dtSaleM, dtSaleD);

			// 로그 작성 - 작업 결과
			WriteLog("-------------------------------");
			// Totals: the first figure counts every line loaded; the second counts only lines
			// whose price changed and saved.
			WriteLog(string.Format(Properties.Resources.Str04155, dtSaleD.Rows.Count));
			WriteLog(string.Format(Properties.Resources.Str04167, iChangeCnt));
			WriteLog("-------------------------------");

			// 수정건수 보여줌
			MsgBox.ShowInformation(string.Format(Properties.Resources.Str04169, dtSaleD.Rows.Count, iChangeCnt));

			return true;
		}
		/// <summary>
		/// 로그에 작업 개요를 작성한다.
		/// </summary>
		private void WriteStartLog()
		{
			// 로그 작성 - 작업 개요
			WriteLog("[START]");
			// The header records the user, the database login and every criterion, so each logged
			// change can be traced back to the settings that produced it.
			WriteLog("-------------------------------");
			WriteLog(string.Format(Properties.Resources.Str04170, GVar.LoginUser.UserID, GVar.LoginUser.UserName));
			WriteLog(string.Format("C/S ID: {0}", GVar.Db.DbUser));
			WriteLog(string.Format(Properties.Resources.Str04171, termDate.Text1, termDate.Text2));
			string condi = ControlsUtil.GetRadioButtonCheckedText(m_rdoCustTypes);
			if (rdoCustType2.IsChecked == true)
			{
				// A multi-selection is logged as the combined code string. A single customer is
				// logged as its code and name.
				if (fbCustomer.ResultMutiCode != string.Empty)
				{
					condi += string.Format(" {0} ({1})", fbCustomer.Text, fbCustomer.ResultMutiCode);
				}
				else
				{
					condi += string.Format(" [{0}] {1}", fbCustomer.Code, fbCustomer.Text);
				}
			}
			else if (rdoCustType3.IsChecked == true)
			{
				condi += string.Format(" {0}, {1}, {2}", cmbCustCate1.Text, cmbCustCate2.Text, cmbCustCate3.Text);
			}
			WriteLog(string.Format(Properties.Resources.Str04159, condi));
			condi = ControlsUtil.GetRadioButtonCheckedText(m_rdoProdTypes);
			if (rdoProdType2.IsChecked == true)
			{
				condi += string.Format(" [{0}] {1}", fbProduct.Code, fbProduct.Text);
			}
			else if (rdoProdType3.IsChecked == true)
			{
				condi += string.Format(" {0}, {1}, {2}", cmbProdCate.Text, cmbProdGroup1.Text, cmbProdGroup2.Text);
			}
			WriteLog(string.Format(Properties.Resources.Str04156, condi));
			condi = ControlsUtil.GetRadioButtonCheckedText(m_rdoPriceTypes);
			// The value is added only for the price types that take input. For type 5, a positive
			// amount gets an explicit "+" prefix, because negative text already carries its minus
			// sign.
			if (rdoPriceType1.IsChecked == true) condi += txtPrice.Text;
			else if (rdoPriceType2.IsChecked == true) condi += txtPercent.Text + "%";
			else if (rdoPriceType5.IsChecked == true) condi += (txtPlusMinus.Value > 0 ? "+" : "") + txtPlusMinus.Text;
			WriteLog(string.Format(Properties.Resources.Str04157, condi));
			WriteLog(Properties.Resources.Str04158);
			// Records whether each save option was checked, followed by the check box's own
			// caption.
			WriteLog(string.Format("  ({0}) {1}", chkSaveSpecialPrice.IsChecked, chkSaveSpecialPrice.Content));
			WriteLog(string.Format("  ({0}) {1}", chkSaveBasicPrice.IsChecked, chkSaveBasicPrice.Content));
			WriteLog("-------------------------------");
		}
        #endregion
		#region 입력자료 점검 함수 ******************************************************************************************************************
		/// <summary>
		/// 입력된 값들의 유효성을 판별
		/// </summary>
		private bool IsValid()
		{
			int iPriceType;

			// 마감일보다 적은 일자인지 확인
			if (termDate.SelectedDate1.CompareTo(GVar.ConfigDB.LastClosingDate) <= 0)
			{
				MsgBox.ShowInformation(string.Format(Properties.Resources.Str04160, DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate)));
				return false;
			}

			// 오늘 포함시 알림
			if (chkTodayMsg.IsChecked == true)
			{
				// 오늘이 기간에 포함된 경우
				if (termDate.SelectedDate1.CompareTo(DateTime.Today) <= 0 && termDate.SelectedDate2.CompareTo(DateTime.Today) >= 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04163);
					termDate.Focus();
					return false;
				}
			}

			// 대상거래처
			if (rdoCustType2.IsChecked == true)
			{
				if (fbCustomer.Code == string.Empty)											// 거래처 미선택 체크
				{
					MsgBox.ShowInformation(Properties.Resources.Str04056);
					fbCustomer.Focus();
					return false;
				}
			}
			else if (rdoCustType3.IsChecked == true)
			{
				// Index 0 is the placeholder item. At least one real category must be chosen,
				// matching the "> 0" filters in LoadSales.
				if (cmbCustCate1.SelectedIndex <= 0 && cmbCustCate2.SelectedIndex <= 0 && cmbCustCate3.SelectedIndex <= 0)	// 하나라도 값이 대입됐나
				{
					MsgBox.ShowInformation(Properties.Resources.Str04161);
					cmbCustCate1.Focus();
					return false;
				}
			}

			// 대상품목
			if (rdoProdType2.IsChecked == true)
			{
				if (fbProduct.Code == string.Empty)												// 품목 미선택 체크
				{
					MsgBox.ShowInformation(Properties.Resources.Str04164);
					fbProduct.Focus();
					return false;
				}
			}
			else if (rdoProdType3.IsChecked == true)
			{
				if (cmbProdCate.SelectedIndex <= 0 && cmbProdGroup1.SelectedIndex <= 0 && cmbProdGroup2.SelectedIndex <= 0)		// 하나라도 값이 대입됐나
				{
					MsgBox.ShowInformation(Properties.Resources.Str04168);
					cmbProdCate.Focus();
					return false;
				}
			}

			// 변경내용
			iPriceType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);
			switch (iPriceType)
			{
				// A fixed price is allowed only when a single product is targeted, so one price
				// never overwrites many different products.
				case 0:						// 단가 설정
					if (rdoProdType2.IsChecked == false)
					{
						MsgBox.ShowInformation(Properties.Resources.Str04162);
						return false;
					}
					// A zero price is allowed only after the user confirms. Choosing No returns
					// focus to the price box.
					if (txtPrice.Value == 0 && MsgBox.ShowYesNo(Properties.Resources.Str04165, "", false) == MessageBoxResult.No)
					{
						txtPrice.Focus();
						return false;
					}
					break;
				case 1:						// 기존 단가에 %
					// A zero percent would leave every price unchanged, so it is rejected. The
					// other two types (customer price and basic price) take no input and always
					// pass.
					if (txtPercent.Value == 0)
					{
						MsgBox.ShowInformation(Properties.Resources.Str04166);
						txtPercent.Focus();
						return false;
					}
					break;
				case 4:						// 기존 단가에 +-
					if (txtPlusMinus.Value == 0)
					{
						MsgBox.ShowInformation(Properties.Resources.Str09209);
						txtPlusMinus.Focus();
						return false;
					}
					break;
			}

			return true;
		}
		#endregion
		#region 작업 처리 함수 **********************************************************************************************************************
		/// <summary>
		/// 변경대상이 된 자료목록(매출m, 매출d)을 가져옴
		/// </summary>
		private bool LoadSales(out System.Data.DataTable _dtSaleM, out System.Data.DataTable _dtSaleD)
		{
			// One builder is reused for the FROM, WHERE and SELECT parts. It is cleared before
			// each part.
			StringBuilder sbSql = new StringBuilder();
			string sValue1;
			string sTableSaleD;
			string sColPriceNo, sColDcRate;
			_dtSaleM = null;
			_dtSaleD = null;

			// 단가변경방법
			int iPriceType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);

			// bizMode별 설정
			if (m_bizMode == BizMode.BUY)
			{
				// The buy and sale modes read different customer columns for price number and
				// discount rate. They also read a different product_d column for the basic price.
				sTableSaleD = "buyprice";
				sColPriceNo = "buy_price_no";
				sColDcRate = "buy_dcrate";
			}
			else
			{
				sTableSaleD = "saleprice";
				sColPriceNo = "sale_price_no";
				sColDcRate = "sale_dcrate";
			}
			sValue1 = "";

			// SQL FROM 절
			sbSql.Clear();
			sbSql.AppendFormat(" FROM {0} AS m", m_dbSaleOrderMst.TableName);
			sbSql.AppendFormat(" INNER JOIN {0} AS d ON m.midx = d.midx", m_dbSaleOrderDet.TableName);
			sbSql.Append(" INNER JOIN customers AS c ON m.ccode = c.code");
			if (rdoProdType3.IsChecked == true)
			{
				// The product master is joined only when filtering by product category or group,
				// because only those filters use pm columns.
				sbSql.Append(" INNER JOIN product_m AS pm ON d.pcode = pm.code");
			}
			if (rdoProdType3.IsChecked == true && cmbProdCate.SelectedIndex > 0)
			{
				// The category table is needed only for the category-code prefix filter, and that
				// filter is added only when a category is selected.
				sbSql.Append(" INNER JOIN product_category AS pc ON pm.prod_cate_code = pc.code");
			}
			// This join is always inner. Lines whose product has no product_d row for the order's
			// office never appear in the results.
			sbSql.Append(" INNER JOIN product_d AS pd ON d.pcode = pd.pcode AND m.ocode = pd.ocode");
			sValue1 = sbSql.ToString();

			// SQL WHERE 절
			sbSql.Clear();
			// Only orders inside the date range and belonging to the logged-in user's office are
			// selected.
			sbSql.AppendFormat(" WHERE m.orddate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
			sbSql.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
			if (rdoCustType2.IsChecked == true)
			{
				if (fbCustomer.ResultMutiCode != string.Empty)
				{
					// The multi-select string is appended directly after the column name, so it
					// has to supply the whole comparison itself.
					sbSql.AppendFormat(" AND m.ccode {0}", fbCustomer.ResultMutiCode);
				}
				else
				{
					sbSql.AppendFormat(" AND m.ccode = {0}", fbCustomer.Code);
				}
			}
			else if (rdoCustType3.IsChecked == true)
			{
				if (cmbCustCate1.SelectedIndex > 0)
				{
					sbSql.AppendFormat(" AND c.cust_cate_code = {0}", cmbCustCate1.SelectedValue);
				}
				if (cmbCustCate2.SelectedIndex > 0)
				{
					sbSql.AppendFormat(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
				}
				if (cmbCustCate3.SelectedIndex > 0)
				{
					sbSql.AppendFormat(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
				}
			}
			if (rdoProdType2.IsChecked == true)
			{
				sbSql.AppendFormat(" AND d.pcode = {0}", fbProduct.Code);
			}
			else if (rdoProdType3.IsChecked == true)
			{
				if (cmbProdCate.SelectedIndex > 0)
				{
					// The category match uses a prefix, so a selected category also matches every
					// sub-category whose code2 starts with that value.
					sbSql.AppendFormat(" AND pc.code2 LIKE '{0}%'", cmbProdCate.SelectedValue);
				}
				if (cmbProdGroup1.SelectedIndex > 0)
				{
					sbSql.AppendFormat(" AND pm.prod_cate_code2 = {0}", cmbProdGroup1.SelectedValue);
				}
				if (cmbProdGroup2.SelectedIndex > 0)
				{
					sbSql.AppendFormat(" AND pm.prod_cate_code3 = {0}", cmbProdGroup2.SelectedValue);
				}
			}
			// sValue1 now holds the full FROM+WHERE text. Both the detail query and the master
			// query reuse it, so they always cover the same orders.
			sValue1 += sbSql.ToString();

			// 상세자료 조회
			sbSql.Clear();
			sbSql.Append("SELECT d.*");
			// Extra product_d columns are fetched only for the price types that read them in
			// ChangeSalesPrice: buyprice, saleprice and baseprice for type 2, and basic_price for
			// type 3.
			if (iPriceType == 2)						// 거래처 특별단가
			{
				sbSql.Append(", pd.buyprice, pd.saleprice, pd.baseprice");
			}
			else if (iPriceType == 3)					// 기준단가 적용
			{
				sbSql.AppendFormat(", pd.{0} AS basic_price", sTableSaleD);
			}
			sbSql.Append(sValue1);
			// The ordering by midx is required. ChangeSalesPrice saves a master only when midx
			// changes, so lines of one order must sit next to each other.
			sbSql.Append(" ORDER BY d.midx, d.seq");
			_dtSaleD = GVar.Db.GetDataTable(sbSql.ToString(), true);

			// 조회된 자료 수 확인
			if (_dtSaleD == null || _dtSaleD.Rows.Count < 1)
			{
				MsgBox.ShowInformation(Properties.Resources.Str04172);
				return false;
			}
			// A Yes/No prompt with the line count. Declining stops the run before anything is
			// written.
			if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04173, _dtSaleD.Rows.Count), "", false) == MessageBoxResult.No)
			{
				return false;
			}

			// 매출전체 자료 조회 및 주키 만들기
			sbSql.Clear();
			sbSql.Append(" SELECT * FROM");
			sbSql.Append(" (");
			sbSql.Append(" SELECT");
			// The inner query groups by midx and the customer columns, which leaves one row per
			// order. The outer join then brings in every master column for that order.
			sbSql.Append(" m.midx AS distinct_midx");
			sbSql.Append(", c.code, c.vattype");
			sbSql.AppendFormat(", c.{0} AS price_no, c.{1} AS dcrate", sColPriceNo, sColDcRate);
			sbSql.Append(sValue1);
			sbSql.AppendFormat(" GROUP BY m.midx, c.code, c.vattype, c.{0}, c.{1}", sColPriceNo, sColDcRate);
			sbSql.Append(") AS a");
			sbSql.AppendFormat(" INNER JOIN {0} AS m ON a.distinct_midx = m.midx", m_dbSaleOrderMst.TableName);
			_dtSaleM = GVar.Db.GetDataTable(sbSql.ToString(), true);
			// The midx primary key lets ChangeSalesPrice look up each line's order with Rows.Find.
			GVar.Db.CreateTablePrimaryKey(_dtSaleM, new string[] { "midx" });

			return true;
		}
		/// <summary>
		/// 작업대상 자료의 단가를 변경처리한다.
		/// </summary>
		private int ChangeSalesPrice(System.Data.DataTable _dtSaleM, System.Data.DataTable _dtSaleD)
		{
			// Tracks the order currently being processed and whether any of its lines were saved.
			// This lets each master be updated once, after its last line.
			int iChangeCnt = 0;
			int iPriceNo;
			double dOldPrice, dNewPrice;

			// 매출전체 갱신 여부
			bool bChangedSales = false;

			// 진행바 윈도우 생성
			ProgressDialog pd = new ProgressDialog();
			// The progress maximum is the detail row count. Increase runs once for every row,
			// including rows that are skipped.
			pd.Show(this, Properties.Resources.Str04175, _dtSaleD.Rows.Count);

			// 로그파일 작성 - 변경건 제목
			WriteLog(string.Format("{0}\t{1}\t{2}\t{3}",
				Properties.Resources.Str00116, Properties.Resources.Str00117,
				Properties.Resources.Str06637, Properties.Resources.Str06638));

			// 변경 전 초기화
			int iPriceType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);
			DataRow rowSaleM = null;

			// 단가 변경
			foreach (DataRow dr in _dtSaleD.Rows)
			{
				// 작업자에게 건수 증가를 보여줌
				pd.Increase();

				// 매출전체 열 조회
				if (rowSaleM == null || !rowSaleM["midx"].Equals(dr["midx"]))
				{
					// 매출전체 자료 갱신
					if (rowSaleM != null && bChangedSales == true)
					{
						UpdateSaleMst(rowSaleM);
					}
					// If no master row is found, the line is skipped. rowSaleM stays null, so the
					// next line runs the lookup again.
					rowSaleM = _dtSaleM.Rows.Find(dr["midx"]);
					bChangedSales = false;
					if (rowSaleM == null)
					{
						continue;
					}
				}

				// 생성되는 값들
				dOldPrice = (double)dr["price"];
				dNewPrice = dOldPrice;

				// 각 레코드 단가 변경 본문
				switch (iPriceType)
				{
					case 0:						// 단가 설정
						dNewPrice = (double)txtPrice.Value;
						// The type tag is written on the line before the price is compared. It
						// only persists if the price actually changes and the line is saved.
						ProductTable.inputPriceType(dr, 0, "일괄변경", 0, BizMode.BOTH);
						break;

					case 1:						// 기존 단가에 %
						// Percent change example: old price 1000 with 10 gives 1000 × 110 / 100 =
						// 1100, and -20 gives 800. The result then goes through the mode's
						// rounding.
						dNewPrice = dOldPrice * (100 + (double)txtPercent.Value) / 100;
						dNewPrice = FnPrice.GetRoundedPrice(GVar.Db, dNewPrice, m_bizMode);
						if (txtPercent.Value > 0)
						{
							ProductTable.inputPriceType(dr, 0, ((double)txtPercent.Value).ToString() + "% 인상(일괄변경)", 0, BizMode.BOTH);
						}
						else if (txtPercent.Value < 0)
						{
							ProductTable.inputPriceType(dr, 0, ((double)txtPercent.Value * -1).ToString() + "% 인하(일괄변경)", 0, BizMode.BOTH);
						}
						else
						{
							ProductTable.inputPriceType(dr, 0, "일괄변경", 0, BizMode.BOTH);
						}
						break;

					case 2:						// 거래처 특별단가 적용
						// 단가번호가 설정되어 있다면 계산 처리
						iPriceNo = (int)rowSaleM["price_no"];
						// A customer without a price number (0 or less) keeps the old price. The
						// later comparison then sees no change and skips the line.
						if (iPriceNo > 0)
						{
							int ocode = (int)rowSaleM["ocode"];
							int pcode = (int)dr["pcode"];
							double dBuyPrice = (double)dr["buyprice"];
							double dSalePrice = (double)dr["saleprice"];
							double dOldPrice2 = (double)dr["baseprice"];
							dNewPrice = FnPrice.GetMultiPrice(GVar.Db, pcode, iPriceNo, m_bizMode, ocode, dBuyPrice, dSalePrice, dOldPrice2, false, false);
						}
						// The tag's price number comes from configuration when g_iMPriceSelection
						// is 1. Otherwise it is the customer's own price number.
						if (GVar.ConfigDB.g_iMPriceSelection == 1)
						{
							ProductTable.inputPriceType(dr, 3, "일괄변경", GVar.ConfigDB.g_iMultiPriceNo, m_bizMode);
						}
						else
						{
							ProductTable.inputPriceType(dr, 3, "일괄변경", iPriceNo, m_bizMode);
						}
						break;

					case 3:						// 품목상세에 등록된 기준단가 적용
						dNewPrice = (double)dr["basic_price"];
						ProductTable.inputPriceType(dr, 1, "일괄변경", 0, BizMode.BOTH);
						break;

					case 4:						// 기존 단가에 +-
						// Plus/minus example: old price 1000 with -150 gives 850, then rounded
						// like the percent case.
						dNewPrice = dOldPrice + (double)txtPlusMinus.Value;
						dNewPrice = FnPrice.GetRoundedPrice(GVar.Db, dNewPrice, m_bizMode);
						if (txtPlusMinus.Value > 0)
						{
							ProductTable.inputPriceType(dr, 0, ((double)txtPlusMinus.Value).ToString() + "원 인상(일괄변경)", 0, BizMode.BOTH);
						}
						else if (txtPlusMinus.Value < 0)
						{
							ProductTable.inputPriceType(dr, 0, ((double)txtPlusMinus.Value * -1).ToString() + "원 인하(일괄변경)", 0, BizMode.BOTH);
						}
						else
						{
							ProductTable.inputPriceType(dr, 0, "일괄변경", 0, BizMode.BOTH);
						}
						break;
				}

				// 단가가 바뀌었을 경우
				if (dOldPrice != dNewPrice)
				{
					// 단가를 계산된 자료에 대입
					dr["price"] = dNewPrice;

					// 단가를 대입하여 금액 계산 후 갱신 시작
					if (CalcAmount(rowSaleM, dr) && UpdateSaleDet(rowSaleM, dr))
					{
						// 각 수정이 성공했을 경우 로그 작성과 전표 수정사항 추가
						bChangedSales = true;
						WriteLog(string.Format("{0}\t{1}\t{2}\t{3}", rowSaleM["midx"], dr["seq"], dOldPrice, dNewPrice));

						// 수정완료 건수 추가
						iChangeCnt++;
					}
				}
			}

			// 진행바 창 닫기
			pd.Close();

			// 마지막 전표의 매출전체 갱신
			if (rowSaleM != null && bChangedSales == true)
			{
				// The loop saves a master only when it reaches a new midx, so the last order needs
				// this final save after the loop ends.
				UpdateSaleMst(rowSaleM);
			}

			return iChangeCnt;
		}
		/// <summary>
		/// 매출상세 자료의 금액을 계산한다.
		/// </summary>
		private bool CalcAmount(DataRow _rowSaleM, DataRow _rowSaleD)
		{
			// A zero price leaves every amount and the discount at 0, and those zeros are written
			// back to the line.
			double d = 0, e = 0, t = 0, dc = 0;

			double dPrice = (double)_rowSaleD["price"];
			if (dPrice != 0)
			{
				int iCCode = (int)_rowSaleM["ccode"];
				int iPCode = (int)_rowSaleD["pcode"];
				double dQty = (double)_rowSaleD["qty"];

				// 상세-공급가액
				double dSupAmt = Math.Round(dQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
				TaxType nTaxType = (TaxType)Convert.ToSByte(_rowSaleD["tax_type"]);
				TaxCalculateType nVatType = (TaxCalculateType)Convert.ToSByte(_rowSaleM["vattype"]);

				// 부가세와 합계액 산출
				FnPrice.GetAmtVatTot(dSupAmt, nTaxType, nVatType, out d, out e, out t, 0, m_bizMode);

				// 할인액 산출 후 할인이 있으면 다시 계산
				DateTime dtTarget = (DateTime)_rowSaleM["orddate"];
				bool b;
				// The discount is worked out from the order's discount rate and the undiscounted
				// total t. Amounts are recomputed with it only when b is false and the discount is
				// not zero.
				double dc2 = FnPrice.GetAllDiscount(GVar.Db, m_bizMode, dtTarget, iCCode, iPCode, (double)_rowSaleM["dcrate"], dQty, dPrice, false, t, out b);
				if (b == false && dc2 != 0)
				{
					dc = dc2;
					FnPrice.GetAmtVatTot(dSupAmt, nTaxType, nVatType, out d, out e, out t, dc, m_bizMode);
				}
			}

			// 계산된 값들을 각 열에 갱신
			_rowSaleD["sup_amt"] = d;
			_rowSaleD["vat"] = e;
			_rowSaleD["dc"] = dc;
			_rowSaleD["tot_amt"] = t;

			// Always returns true, so the && in ChangeSalesPrice never skips UpdateSaleDet because
			// of this method.
			return true;
		}
		/// <summary>
		/// 매출전체의 변경사항을 반영한다.
		/// </summary>
		private bool UpdateSaleMst(DataRow _dtRowMst)
		{
			// 작업자 정보 대입
			TableBase.ChangedAssign(_dtRowMst, "data_updater", GVar.LoginUser.UserCode);

			// 자료 갱신
			if (m_dbSaleOrderMst.UpdateField(_dtRowMst, "data_updated", true) == false)
			{
				// The return value is not read by ChangeSalesPrice, so a failed master save does
				// not change the count or the log.
				return false;
			}

			return true;
		}
		/// <summary>
		/// 매출상세의 변경사항을 반영한다.
		/// </summary>
		private bool UpdateSaleDet(DataRow _rowSaleM, DataRow _rowSaleD)
		{
			// 작업자 정보 대입
			_rowSaleD["data_updater"] = GVar.LoginUser.UserCode;

			// 단가 구분 정보 갱신
			if (chkSaveSpecialPrice.IsChecked == true)
			{
				// With the add-on enabled, a zero price is neither tagged nor saved as a special
				// price. Without the add-on, every changed line is tagged.
				if (GVar.ConfigDB.AddonMarsaYn == true)
				{
					if ((double)_rowSaleD["price"] != 0)
					{
						ProductTable.inputPriceType(_rowSaleD, 2, "일괄변경", 0, BizMode.BOTH);
					}
				}
				else
				{
					ProductTable.inputPriceType(_rowSaleD, 2, "일괄변경", 0, BizMode.BOTH);
				}
			}
			if (chkSaveBasicPrice.IsChecked == true)
			{
				ProductTable.inputPriceType(_rowSaleD, 1, "일괄변경", 0, BizMode.BOTH);
			}

			// 상세 갱신
			if (m_dbSaleOrderDet.UpdateRow(_rowSaleD, _rowSaleM, true) == false)
			{
				return false;
			}

			// 특별단가 및 기준단가 갱신은 제일 마지막에 처리함
			double dPrice = (double)_rowSaleD["price"];
			int iPCode = (int)_rowSaleD["pcode"];
			int iCCode = (int)_rowSaleM["ccode"];
			if (chkSaveSpecialPrice.IsChecked == true)
			{
				if (GVar.ConfigDB.AddonMarsaYn == true)
				{
					if (dPrice != 0)
					{
						SpecialpriceTable.SaveSpecialPrice(GVar.Db, dPrice, iPCode, iCCode, m_bizMode);
					}
				}
				else
				{
					SpecialpriceTable.SaveSpecialPrice(GVar.Db, dPrice, iPCode, iCCode, m_bizMode);
				}
			}
			if (chkSaveBasicPrice.IsChecked == true)
			{
				ProductTable.SaveBasePrice(GVar.Db, dPrice, iPCode, m_bizMode);
			}

			return true;
		}
		#endregion
		#region 기타 사용자 정의 함수 ***************************************************************************************************************
		/// <summary>
		/// 로그를 파일에 추가한다.
		/// </summary>
		/// <param name="msg"></param>
		private void WriteLog(string msg)
		{
			// Each entry is time (HH:mm:ss), a tab, and the message, ending with a platform
			// newline.
			string newMsg = string.Format("{0}\t{1}{2}", DateTime.Now.ToString("HH:mm:ss"), msg, Environment.NewLine);
			try
			{
				File.AppendAllText(m_sLogFilePath, newMsg);
			}
			catch (Exception e)
			{
				// A failed write shows the error and returns. Processing continues, so one message
				// box can appear for every log line that fails.
				MsgBox.ShowInformation(e.Message);
			}
		}
        #endregion
	}
}
