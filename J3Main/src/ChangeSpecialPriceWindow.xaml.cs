/*
 * Changes special_price prices in bulk for one biz mode, buy or sale, after the user picks
 * customers, products, a period type and a price method. btnOK_Click stores any changed rounding
 * settings and then calls DataUpdateMain, which runs IsValid, LoadSpecialPrice (target pairs,
 * existing prices, a count and a confirmation), WriteStartLog and ChangeSalesPrice in that order.
 * ChangeSalesPrice computes and saves one price for each target customer/product pair. Each run is
 * appended to a daily log file. The price method and percent are remembered per user and biz mode,
 * while the rounding type and place are kept in the shared ConfigDB.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using WinForms = System.Windows.Forms;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;


namespace J3Main
{
	/// <summary>
	/// ChangeSpecialPriceWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ChangeSpecialPriceWindow : Window
	{
		IConfigManager m_cfgForm;
		RadioButton[] m_rdoCustTypes;
		RadioButton[] m_rdoProdTypes;
		RadioButton[] m_rdoDateTypes;
		RadioButton[] m_rdoPriceTypes;

		BizMode m_bizMode;

		string m_sLogFilePath;
		/// <summary>
		/// Last rounding type and place read from or written to ConfigDB. Comparing the combos
		/// against them means only changed values are written, and a field is updated only after a
		/// successful write, so a failed write is tried again on the next OK or close.
		/// </summary>
		int m_iRoundType = 0;
		int m_iRoundPlace = 0;
		//적용할 거래처 가격건수
		int m_CountSpecialPrice = 0;

		//////#############################################################################

		//생성자
		public ChangeSpecialPriceWindow(BizMode _bizMode)
		{
			InitializeComponent();

			m_bizMode = _bizMode;
			// The config key includes the biz mode, so buy and sale keep separate remembered
			// choices.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString(), 1);
		}

		//창 닫힘
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Read back by InitControls the next time the window opens.
			m_cfgForm.SetValue("PriceTypeIndex_특별단가", ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes).ToString());
			m_cfgForm.SetValue("PricePercent_특별단가", txtPercent.Value.ToString());

			// The rounding settings are saved both here and on 적용, whichever comes first; an
			// unchanged value is not written again.
			if (cmbRoundType.SelectedIndex != m_iRoundType)
			{
				if (GVar.ConfigDB.SetValue("원단위처리_특별단가", cmbRoundType.SelectedIndex.ToString()))
				{
					m_iRoundType = cmbRoundType.SelectedIndex;
				}
			}

			if (cmbRoundPlace.SelectedIndex != m_iRoundPlace)
			{
				if (GVar.ConfigDB.SetValue("원단위자리수_특별단가", cmbRoundPlace.SelectedIndex.ToString()))
				{
					m_iRoundPlace = cmbRoundPlace.SelectedIndex;
				}
			}

			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		//창 열림
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (false == GMod.WindowLoadedCommon(this, m_cfgForm))
			{
				this.Close();
				return;
			}

			InitControls();	//초기화
		}

		//윈도우 창이 활성화되면서 포커스를 받음
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Authority is checked for this biz mode after the window is shown; without it the
			// window closes.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
			{
				this.Close();
				return;
			}
		}

		//[적용]
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			if (cmbRoundType.SelectedIndex != m_iRoundType)
			{
				if (GVar.ConfigDB.SetValue("원단위처리_특별단가", cmbRoundType.SelectedIndex.ToString()))
				{
					m_iRoundType = cmbRoundType.SelectedIndex;
				}
			}

			if (cmbRoundPlace.SelectedIndex != m_iRoundPlace)
			{
				if (GVar.ConfigDB.SetValue("원단위자리수_특별단가", cmbRoundPlace.SelectedIndex.ToString()))
				{
					m_iRoundPlace = cmbRoundPlace.SelectedIndex;
				}
			}

			DataUpdateMain();
		}

		//[제품 검색]
		private void btnProdCateFind_Click(object sender, RoutedEventArgs e)
		{
			ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			popup.Owner = this;
			if (true == popup.ShowDialog())
			{
				// The popup's sub-category code2 becomes the selected category value.
				cmbProdCate.SelectedValue = popup.Code2_Sub_Result;
			}
		}

		//(내장)initcontrols/////////////////////
		private bool InitControls()
		{
			string sLogFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Log";
			MjLib.FileDir.CreateDirectoryIfNotExist(sLogFilePath);
			// One log file per biz-mode label and day, in a Log folder under the application
			// directory, named with the yyyy-MM-dd date, so later runs on the same day append to
			// it.
			m_sLogFilePath = sLogFilePath + "\\" + (m_bizMode == BizMode.BUY ? Properties.Resources.Str01035 : Properties.Resources.Str01036) + "특별단가일괄변경_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";

			// Only BUY changes the title and background; sale keeps the window's own.
			if (BizMode.BUY == m_bizMode)
			{
				this.Title = Properties.Resources.Str11025;
				ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
			}

			//거래처 라디오버튼 그룹
			m_rdoCustTypes = new RadioButton[] { rdoCustType1, rdoCustType2, rdoCustType3 };


			//거래처 찾기
			CustomersFindWindow.Params oParams = new CustomersFindWindow.Params("");
			oParams.BizMode = m_bizMode;
			oParams.Ocode = GVar.LoginUser.OfficeCode;
			// With multi-select on, fbCustomer may return ResultMutiCode, which the filters and
			// the log use instead of the single Code.
			oParams.IsAllowMultiSelect = true;
			fbCustomer.Parms = oParams;
			//거래처분류
			FillComboBoxUtil.Fill(cmbCustCate1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str04118, null);
			FillComboBoxUtil.Fill(cmbCustCate2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str04121, null);
			FillComboBoxUtil.Fill(cmbCustCate3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str04120, null);

			//제품 라디오버튼그룹
			m_rdoProdTypes = new RadioButton[] { rdoProdType1, rdoProdType2, rdoProdType3 };

			//제품분류			
			FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), Properties.Resources.Str04119, null); 
			FillComboBoxUtil.Fill(cmbProdGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str04117, null);
			FillComboBoxUtil.Fill(cmbProdGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str04154, null); 

			//특별단가적용기간 라디오버튼 그룹
			m_rdoDateTypes = new RadioButton[] { rdoDateType1, rdoDateType2 };

			//단가방식 라디오버튼 그룹
			m_rdoPriceTypes = new RadioButton[] { rdoPriceType1, rdoPriceType2, rdoPriceType3 };

			int index;
			if (int.TryParse(m_cfgForm.GetValue("PriceTypeIndex_특별단가", "0"), out index))
			{
				// A stored index of 0 or an out-of-range index leaves the radio group as the
				// window sets it.
				if ((index > 0) && (index < m_rdoPriceTypes.Length))
				{
					ControlsUtil.SetRadioButtonCheckedIndex(m_rdoPriceTypes, index);
				}
			}

			txtPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;

			int val;
			if (int.TryParse(m_cfgForm.GetValue("PricePercent_특별단가", "100"), out val))
			{
				// A stored 100 leaves the box at its initial value.
				if (val != 100)
				{
					txtPercent.Text = val.ToString();
				}
			}

			//원단위처리
			if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리_특별단가", "0"), out val) == false)
			{
				// A stored value that does not parse falls back to 0, for both rounding settings.
				val = 0;
			}
			m_iRoundType = val;
			cmbRoundType.SelectedIndex = m_iRoundType;

			//원단위자리수
			if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수_특별단가", "0"), out val) == false)
			{
				val = 0;
			}
			m_iRoundPlace = val;
			cmbRoundPlace.SelectedIndex = m_iRoundPlace;

			return true;
		}

		// toolbar:작업
		private bool DataUpdateMain()
		{
			// Nothing is logged or saved unless validation passes and the user confirms the target
			// count in LoadSpecialPrice.
			if (!IsValid())
			{
				return false;
			}

			DataTable dtSpecialM;
			DataTable dtSpecialD;

			if (!LoadSpecialPrice(out dtSpecialM, out dtSpecialD))
			{
				return false;
			}

			WriteStartLog();

			int count = ChangeSalesPrice(dtSpecialM, dtSpecialD);

			WriteLog("-------------------------------");
			// The summary sets the number of targets beside the number of prices passed to saving;
			// pairs skipped in ChangeSalesPrice make the second number smaller.
			WriteLog(string.Format(Properties.Resources.Str04155, m_CountSpecialPrice));
			WriteLog(string.Format(Properties.Resources.Str04167, count));
			WriteLog("-------------------------------");

			MsgBox.ShowInformation(string.Format(Properties.Resources.Str04169, m_CountSpecialPrice, count));

			return true;
		}

		/// <summary>시작로그 기록</summary>
		private void WriteStartLog()
		{
			WriteLog("[START]");
			WriteLog("-------------------------------");
			WriteLog(string.Format(Properties.Resources.Str04170, GVar.LoginUser.UserID, GVar.LoginUser.UserName));
			WriteLog(string.Format("C/S ID: {0}", GVar.Db.DbUser));

			string condition = ControlsUtil.GetRadioButtonCheckedText(m_rdoCustTypes);

			if (rdoCustType2.IsChecked == true)
			{
				// A multi-selection logs the text together with the code list; a single customer
				// is logged as "[code] name".
				if (fbCustomer.ResultMutiCode != string.Empty)
				{
					condition += string.Format(" {0} ({1})", fbCustomer.Text, fbCustomer.ResultMutiCode);
				}
				else
				{
					condition += string.Format(" [{0}] {1}", fbCustomer.Code, fbCustomer.Text);
				}
			}
			else if (rdoCustType3.IsChecked == true)
			{
				condition += string.Format(" {0}, {1}, {2}", cmbCustCate1.Text, cmbCustCate2.Text, cmbCustCate3.Text);
			}

			WriteLog(string.Format(Properties.Resources.Str04159, condition));

			condition = ControlsUtil.GetRadioButtonCheckedText(m_rdoProdTypes);

			if (rdoProdType2.IsChecked == true)
			{
				condition += string.Format(" [{0}] {1}", fbProduct.Code, fbProduct.Text);
			}
			else if (rdoProdType3.IsChecked == true)
			{
				condition += string.Format(" {0}, {1}, {2}", cmbProdCate.Text, cmbProdGroup1.Text, cmbProdGroup2.Text);
			}

			WriteLog(string.Format(Properties.Resources.Str04156, condition));

			condition = ControlsUtil.GetRadioButtonCheckedText(m_rdoDateTypes);

			if (rdoDateType1.IsChecked == true)
			{
				condition += string.Format(" [{0}]", rdoDateType1.Content.ToString());
			}
			else
			{
				condition += string.Format(" {0},{1},{2}", rdoDateType2.Content.ToString(), dtpDate.Text1, dtpDate.Text2);
			}

			WriteLog(string.Format("[기간]: {0} ", condition));

			condition = ControlsUtil.GetRadioButtonCheckedText(m_rdoPriceTypes);

			if (rdoPriceType1.IsChecked == true)
			{
				condition += txtPrice.Text;
			}
			else if (rdoPriceType2.IsChecked == true)
			{
				condition += txtPercent.Text + "%";
			}
			else if (rdoPriceType3.IsChecked == true)
			{
				// A positive amount gets an explicit plus sign; a negative one already shows its
				// minus.
				if (txtPlusMinus.Value > 0)
				{
					condition += "+";
				}

				condition += txtPlusMinus.Text;
			}

			WriteLog(string.Format(Properties.Resources.Str04157, condition));
			WriteLog(Properties.Resources.Str04158);
			WriteLog("-------------------------------");
		}

		/// <summary>유효성 체크</summary>
		private bool IsValid()
		{
			int index;

			if (rdoCustType2.IsChecked == true)
			{
				if (fbCustomer.Code == string.Empty)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04056);
					fbCustomer.Focus();
					return false;
				}
			}
			else if (rdoCustType3.IsChecked == true)
			{
				// Category mode needs at least one category chosen; index 0 is the leading item
				// the combo is filled with.
				if (cmbCustCate1.SelectedIndex <= 0 && cmbCustCate2.SelectedIndex <= 0 && cmbCustCate3.SelectedIndex <= 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04161);
					cmbCustCate1.Focus();
					return false;
				}
			}

			if (rdoProdType2.IsChecked == true)
			{
				if (fbProduct.Code == string.Empty)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04164);
					fbProduct.Focus();
					return false;
				}
			}
			else if (rdoProdType3.IsChecked == true)
			{
				if (cmbProdCate.SelectedIndex <= 0 && cmbProdGroup1.SelectedIndex <= 0 && cmbProdGroup2.SelectedIndex <= 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04168);
					cmbProdCate.Focus();
					return false;
				}
			}

			index = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);

			if (index == 0)	// 고정단가
			{
				// A fixed price needs a single product, because the fixed-price target list pairs
				// fbProduct.Code with every chosen customer; a price of 0 is allowed only after
				// the user confirms.
				if (rdoProdType2.IsChecked == false)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04162);
					return false;
				}
				else if (txtPrice.Value == 0)
				{
					if (MsgBox.ShowYesNo(Properties.Resources.Str04165) == MessageBoxResult.No)
					{
						txtPrice.Focus();
						return false;
					}
				}
			}
			else if (index == 1)	// 백분율
			{
				// The new price is price × (100 + percent) / 100, so a percent of 0 would leave
				// prices unchanged and is rejected.
				if (txtPercent.Value == 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str04166);
					txtPercent.Focus();
					return false;
				}
			}
			else if (index == 2) // 적용금액 더하기
			{
				if (txtPlusMinus.Value == 0)
				{
					MsgBox.ShowInformation(Properties.Resources.Str09209);
					txtPlusMinus.Focus();
					return false;
				}
			}

			return true;
		}

		/// <summary>조건에 맞는 적용대상의 거래처, 제품 목록 DataTable과 기존 특별단가 DataTable 반환</summary>
		/// <param name="_dtSpecialM">거래처, 제품별 기존 특별단가 DataTable</param>
		/// <param name="_dtSpecialD">적용대상의 거래처, 제품 정보</param>
		private bool LoadSpecialPrice(out DataTable _dtSpecialM, out DataTable _dtSpecialD)
		{
			StringBuilder sbSql = new StringBuilder();
			StringBuilder sbSqlSalesPrice = new StringBuilder();
			StringBuilder sb = new StringBuilder();

			_dtSpecialM = null;
			_dtSpecialD = null;

			int type = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);

			//쿼리 sbSql
			sbSql.Clear();
			// Shared FROM part: each customer is joined to its special prices and, through pcode,
			// to product_d.
			sbSql.Append(" FROM customers AS c");
			sbSql.Append(" LEFT JOIN special_price AS s on s.ccode = c.code");
			sbSql.Append(" LEFT JOIN product_d AS pd ON pd.pcode = s.pcode");


			//cate
			if (rdoProdType3.IsChecked == true)
			{
				// product_m, and product_category when a category is chosen, are joined only in
				// category mode, because only those filters refer to pm and pc.
				sbSql.Append(" LEFT JOIN product_m AS pm ON pd.pcode = pm.code");

				if (cmbProdCate.SelectedIndex > 0)
				{
					sbSql.Append(" LEFT JOIN product_category AS pc ON pm.prod_cate_code = pc.code");
				}
			}

			string sComSql = sbSql.ToString();

			//필터

			sbSql.Clear();

			if (m_bizMode == BizMode.SALE)
			{
				// special_price.biztype is 1 for SALE and 0 for BUY.
				sbSql.AppendFormat(" WHERE s.biztype = 1", GVar.LoginUser.OfficeCode);
			}
			else
			{
				sbSql.AppendFormat(" WHERE s.biztype = 0", GVar.LoginUser.OfficeCode);
			}

			sbSql.AppendFormat(" AND c.ocode = {0}", GVar.LoginUser.OfficeCode);



			//거래처
			if (rdoCustType2.IsChecked == true)
			{
				if (fbCustomer.ResultMutiCode != string.Empty)
				{
					// ResultMutiCode follows c.code directly, so it carries its own comparison,
					// while a single customer uses "=".
					sbSql.AppendFormat(" AND c.code {0}", fbCustomer.ResultMutiCode);
				}
				else
				{
					sbSql.AppendFormat(" AND c.code = {0}", fbCustomer.Code);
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


			//제품
			if (rdoProdType2.IsChecked == true)
			{
				sbSql.AppendFormat(" AND pd.pcode = {0}", fbProduct.Code);
			}
			else if (rdoProdType3.IsChecked == true)
			{
				if (cmbProdCate.SelectedIndex > 0)
				{
					// Prefix match: every category whose code2 starts with the chosen value is
					// included; for example, a chosen "01" also matches "0103".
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

			string sFilter = sbSql.ToString();

			int iBizMode = 0;

			if (m_bizMode == BizMode.BUY)
			{
				iBizMode = 0;
			}
			else
			{
				iBizMode = 1;
			}

			//고정단가는 적용대상의 거래처, 제품 목록을 기준으로 일괄 업데이트 함.
			if (type == 0)
			{
				// A fixed price targets every customer of the office whose customers.biztype is
				// this mode or 2, each paired with the one chosen product, whether or not a
				// special price already exists; product filters do not apply here.
				sbSql.Clear();
				sbSql.AppendFormat("SELECT c.code AS ccode, {0} AS pcode, c.biztype", fbProduct.Code);
				sbSql.Append(" FROM customers AS c");
				sbSql.AppendFormat(" WHERE c.biztype IN ({0},2)  ", iBizMode);
				sbSql.AppendFormat(" AND c.ocode = {0}", GVar.LoginUser.OfficeCode);

				if (rdoCustType2.IsChecked == true)
				{
					if (fbCustomer.ResultMutiCode != string.Empty)
					{
						sbSql.AppendFormat(" AND c.code {0}", fbCustomer.ResultMutiCode);
					}
					else
					{
						sbSql.AppendFormat(" AND c.code = {0}", fbCustomer.Code);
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
			}
			else
			{
				sbSql.Clear();
				// The other methods target only existing special prices, grouped into distinct
				// customer, product and biztype triples.
				sbSql.Append("SELECT s.pcode AS pcode, c.code AS ccode, s.biztype");
				sbSql.Append(sComSql);
				sbSql.Append(sFilter);
				sbSql.Append(" GROUP BY c.code, s.pcode, s.biztype");
			}

			_dtSpecialD = GVar.Db.GetDataTable(sbSql.ToString(), true, false);

			sb.Clear();
			sb.Append("SELECT * from");
			sb.Append(" special_price");
			sb.AppendFormat(" WHERE biztype = {0}", iBizMode);
			// Loads all special prices of this biz mode, not filtered by office, keyed on pcode,
			// ccode and biztype for Rows.Find.
			_dtSpecialM = GVar.Db.GetDataTable(sb.ToString(), true, false);
			GVar.Db.CreateTablePrimaryKey(_dtSpecialM, "pcode", "ccode", "biztype");

			if (type == 0)
			{
				// For a fixed price, the count is the row count of the target table.
				m_CountSpecialPrice = _dtSpecialD.Rows.Count;
			}
			else
			{
				sbSqlSalesPrice.Clear();

				// Counts the same target query by wrapping it as a subquery: SELECT COUNT(*) FROM
				// (SELECT ... GROUP BY ...) AS a.
				sbSqlSalesPrice.Append("SELECT COUNT(*) AS count_sp FROM (");
				sbSqlSalesPrice.Append(sbSql.ToString());
				sbSqlSalesPrice.Append(" ) AS a");

				DataRow dr = GVar.Db.GetDataRow(sbSqlSalesPrice.ToString());
				m_CountSpecialPrice = Int32.Parse(dr["count_sp"].ToString());
			}

			// If there are no targets, the run stops with a message; otherwise the user must
			// confirm the count before anything is written.
			if ((_dtSpecialD == null) || (m_CountSpecialPrice < 1))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11031);
				return false;
			}

			if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str11027, m_CountSpecialPrice)) == MessageBoxResult.No)
			{
				return false;
			}

			return true;
		}

		/// <summary>적용대상 거래처, 제품별로 새 특별단가를 계산하여 저장하고 저장건수 반환</summary>
		/// <param name="_dtSpecialM">거래처, 제품별 기존 특별단가 DataTable</param>
		/// <param name="_dtSpecialD">적용대상의 거래처, 제품 정보</param>
		/// <returns></returns>
		private int ChangeSalesPrice(DataTable _dtSpecialM, DataTable _dtSpecialD)
		{
			int count = 0;

			// The progress maximum is the target count, and each target row is one step.
			ProgressDialog progress = new ProgressDialog();
			progress.Show(this, "특별" + Properties.Resources.Str04175, m_CountSpecialPrice);
			WriteLog(string.Format("{0}\t{1}", Properties.Resources.Str06637, Properties.Resources.Str06638));

			int type = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoPriceTypes);
			// Read once before the loop, so every pair uses the same method and period type.
			int dateType = ControlsUtil.GetRadioButtonCheckedIndex(m_rdoDateTypes);

			DataRow drSpecial = null;

			foreach (DataRow dr in _dtSpecialD.Rows)
			{
				progress.Increase();

				if ((drSpecial == null) || (drSpecial["pcode"] != dr["pcode"]))
				{
					// The existing price is looked up by product, customer and biztype. The
					// percent and amount methods skip pairs without one, since they change an
					// existing price, while a fixed price is saved regardless.
					drSpecial = _dtSpecialM.Rows.Find(new object[] { dr["pcode"], dr["ccode"], dr["biztype"] });
					// 고정단가가 아닌 경우만 업로드
					// 원단가가 없는 제품에 적용할 수가 없으니까 건너뜀.
					if ((type != 0) && (drSpecial == null))
					{
						continue;
					}
				}

				// Worked example on an existing price of 1000: percent 10 gives 1000 × 110 / 100 =
				// 1100, and amount -50 gives 950; both are then passed through GetRoundedPrice,
				// while a fixed price is saved as typed, without rounding.
				double price = 0;		// 매출자료갱신시 계산 단가

				switch (type)
				{
					case 0:		// 단가 고정
						price = (double)txtPrice.Value;
						break;
					case 1:		// 현재단가 %
						price = (double)drSpecial["price"];
						price = price * (100 + (double)txtPercent.Value) / 100;
						price = FnPrice.GetRoundedPrice(GVar.Db, price, m_bizMode, this.GetType().Name);
						break;
					case 2:		// 단가 ± 금액
						price = (double)drSpecial["price"];
						price = price + (double)txtPlusMinus.Value;
						price = FnPrice.GetRoundedPrice(GVar.Db, price, m_bizMode, this.GetType().Name);
						break;
				}

				int iProductCode = Int32.Parse(dr["pcode"].ToString());
				int iCustCode = Int32.Parse(dr["ccode"].ToString());

				// Period type 0 saves without dates; type 1 saves with dtpDate's range.
				if (dateType == 0)
				{
					SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, iProductCode, iCustCode, m_bizMode);
				}
				else
				{
					SpecialpriceTable.SaveSpecialPrice(GVar.Db, price, iProductCode, iCustCode, m_bizMode, dtpDate.SelectedDate1, dtpDate.SelectedDate2);
				}

				// Counts every pair handed to SaveSpecialPrice; skipped pairs are not counted.
				count++;
			}

			progress.Close();

			return count;
		}

		/// <summary>로그작성</summary>
		/// <param name="msg"></param>
		private void WriteLog(string msg)
		{
			// Each line is stamped with HH:mm:ss and a tab; if a write fails, its message is shown
			// for that line and the run goes on.
			string log = string.Format("{0}\t{1}{2}", DateTime.Now.ToString("HH:mm:ss"), msg, Environment.NewLine);

			try
			{
				File.AppendAllText(m_sLogFilePath, log);
			}
			catch (Exception ex)
			{
				MsgBox.ShowInformation(ex.Message);
			}
		}
	}
}
