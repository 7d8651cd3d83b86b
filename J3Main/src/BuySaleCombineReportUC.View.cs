/*
 * Builds a report screen of buy and sale figures in code and handles its events.
 * InitializeComponent creates the button bar, the search filters and a tab control of six sheets.
 * BuildSheet makes each sheet from an options strip, an optional company header and a grid whose
 * columns SetFieldNames binds by position. Double-clicking a row on sheet 1 uses its nidx to
 * reopen a receipt or payment slip, then its midx to open or reload a voucher panel; both steps
 * share the m_bizMode field, which each sets before opening a window. The column chooser handler
 * writes two flags into m_cfgGrid, and TabSizeConverter splits the tab control width evenly among
 * the tabs.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Web;
using System.Windows.Data;

using DevExpress.Xpf.Grid;
using DevExpress.Data;

using J3Main.UserControls;
using J3Main.Modules;
using MjLib.DB;
using WindowsFormsIntegration = System.Windows.Forms.Integration;
using Microsoft.Win32;

namespace J3Main
{
	/// <summary>
	/// 매입매출합산보고서
	/// </summary>
	public partial class BuySaleCombineReportUC : MdiChildCommon
	{
		/// <summary>
		/// Opens the option dialog modally on the shared m_cfgForm; the dialog result is ignored
		/// and nothing is queried again here.
		/// </summary>
		private void btnOption_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			BuySaleCombineOptionWindow window = new BuySaleCombineOptionWindow(m_cfgForm);
			window.Owner = Window.GetWindow(this);
			window.ShowDialog();
		}

		/// <summary>
		/// Only sheet 1's view is wired to this handler. A row is handled in two stages: a
		/// non-empty nidx reopens a receipt or payment slip, then a non-empty midx with a click on
		/// the pname column opens a voucher panel.
		/// </summary>
		private void dataview1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			/// <summary>
			/// 왼쪽 버튼으로 더블클릭했을 때만 매출전표로 이동.
			/// </summary>

			#region
			if (e.ChangedButton != MouseButton.Left)
				return;
			#endregion

			// 그리드에서 현재 선택된 행을 가져온다.
			var row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
			// GetRow gives null when the focused handle holds no DataRowView, and then nothing is
			// opened.
			if (row == null)
				return;

            if(row["nidx"].ToString() != string.Empty)
            {
                string recvStr = string.Empty;
                string nidx = row["nidx"].ToString();
                long nidxNo;
                // A non-numeric nidx ends the whole handler, so the voucher stage below is skipped
                // too.
                if (!long.TryParse(nidx, out nidxNo))
                    return;
                
                // The type value picks the table: 입금 queries receive and 출금 queries payment. The
                // m_bizMode set here is also the mode handed to the slip windows below.
                if(row["type"].ToString() == "입금")
                {
                    m_bizMode = BizMode.SALE;

                    recvStr = "SELECT dealdate, dealtype, ccode FROM receive WHERE nidx = " + nidxNo;
                }
				else if(row["type"].ToString() == "출금")
				{
					m_bizMode = BizMode.BUY;

                    recvStr = "SELECT dealdate, dealtype, ccode FROM payment WHERE nidx = " + nidxNo;
				}

                DataRow recvRow = GVar.Db.GetDataRow(recvStr); 

                // Dealtype "4" rows are reopened in the note-receipt popup; for receipts the
                // popup's nidx is looked up again by date, customer and dealtype 4, and it stays
                // as the clicked row's nidx for payments.
                if(recvRow["dealtype"].ToString() == "4") //기초경리인경우 어음입금팝업으로 보여줌.
                {
                    RecvPaySlipSaveWindow recvWindow = new RecvPaySlipSaveWindow(SaveMode.EDIT);
                    recvWindow.Owner = this.Owner;

                    if (m_bizMode == BizMode.SALE)
                    {
                        long ccode;
                        if (!long.TryParse(recvRow["ccode"].ToString(), out ccode))
                            return;

                        recvStr = "";
                        recvStr += "SELECT nidx FROM receive WHERE " +
                                string.Format("dealdate = '{0:yyyy-MM-dd}' AND ccode = {1} AND dealtype =4", recvRow["dealdate"], ccode);
                        // The scalar result replaces nidx, so the popup opens the receipt this
                        // query returns rather than the clicked row.
                        nidx = GVar.Db.ExecuteScalar(recvStr);
                    }

                    // ExecuteScalar returning empty means no matching dealtype 4 receipt, so
                    // nothing is opened and the sheet is not refreshed.
                    if (nidx == "")
                        return; 

                    recvWindow.Nidx = nidx;

					if (recvWindow.ShowDialog() != true)
						return;

                }
                else
                {
					// With the modeless setting, at most one modeless receipt/payment window
					// exists: an open one is closed first, and if it is still found after Close
					// the double-click does nothing.
					if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
					{
						Window ewin = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
						if (ewin != null)
						{
							ewin.Close();
							ewin = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
						}

						if (ewin != null)
						{
							return;
						}


						var window1 = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.EDIT, m_bizMode, -1);
						window1.Owner = this.Owner;
						// The raw nidx text is passed, not nidxNo; it has already been shown above
						// to parse as a long.
						window1.Nidx = row["nidx"].ToString();
						window1.Show();
					}
					else
					{
						var window1 = new RecvPaySaveWindow(SaveMode.EDIT, m_bizMode, -1);
						window1.Owner = this.Owner;
						window1.Nidx = row["nidx"].ToString();

						if (window1.ShowDialog() != true)
							return;
					}
                }
				// Reached only after a modal popup returns true or the modeless window is shown; a
				// cancelled dialog returns early and leaves the sheet as it was.
				RefreshSheet1(false);
			}


			// A row with both nidx and midx falls through to the voucher branch after the
			// receipt/payment handling above.
			if (row["midx"].ToString() == String.Empty)
				return;

			// 클릭한 열이 FieldName "pname" 과 일치할 때만
			if (dataGrid1.CurrentColumn.FieldName != "pname")
				return;

            //매입/매출 구분
            if(row["type"].ToString() == "매입")
                m_bizMode = BizMode.BUY;
            else if(row["type"].ToString() == "매출")
                m_bizMode = BizMode.SALE;
            else
                return;

            string tagName = string.Empty;

            // "0" (also the default) opens SaleSaveUC; any other value opens SaleSaveUC2. The tag
            // name includes the mode, so buy and sale panels are looked up separately.
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                // m_bizMode.ToString() gives the enum name, so a 매입 row looks for the tag
                // SaleSaveUC_BUY and a 매출 row for SaleSaveUC_SALE.
                tagName = "SaleSaveUC_" + m_bizMode.ToString();
                
                if (row != null)
                {
                    SaleSaveUC saleSaveUC = null;

                    saleSaveUC = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName, true)) as SaleSaveUC;
                    // No open panel for this mode creates one for midx; an existing panel is
                    // reloaded with midx and seq instead, so seq must parse as an int on that
                    // path.
                    if (saleSaveUC == null)
                    {
                        // midx goes through int.Parse on both paths, so it must fit an int even
                        // though nidx above was parsed as a long.
                        saleSaveUC = new SaleSaveUC(m_bizMode, int.Parse(row["midx"].ToString()));

						((MainWindow)Application.Current.MainWindow).MdiChildShow(saleSaveUC, false, true);
                    }
                    else
                        saleSaveUC.RefreshDataTable(int.Parse(row["midx"].ToString()), int.Parse(row["seq"].ToString()));
                }
            }
            else
            {
                tagName = "SaleSaveUC2_" + m_bizMode.ToString();

                if (row != null)
                {
                    SaleSaveUC2 saleSaveUC2 = null;

                    saleSaveUC2 = (((MainWindow)Application.Current.MainWindow).GetPanelByTagName(tagName, true)) as SaleSaveUC2;
                    if (saleSaveUC2 == null)
                    {
                        // This is the same lookup as for SaleSaveUC, keyed by SaleSaveUC2_ plus
                        // the mode, and here RefreshDataTable takes an extra -1 argument.
                        saleSaveUC2 = new SaleSaveUC2(m_bizMode, int.Parse(row["midx"].ToString()));

                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(saleSaveUC2, false, true);
                    }
                    else
                        saleSaveUC2.RefreshDataTable(int.Parse(row["midx"].ToString()),
                                                                int.Parse(row["seq"].ToString()), -1);
                } 
            }
        }

		#region 컨트롤 이벤트

		private void TI_Sheet3_PreviewDrop(object sender, DragEventArgs e)
		{
			// The product finder is hidden while sheet 3 is selected and shown otherwise.
			if(TI_Sheet3.IsSelected == true)
			{
				dp_Product.Visibility = Visibility.Collapsed;
				return;
			}
			dp_Product.Visibility = Visibility.Visible;
		}


		//인쇄 조건 저장 
		private void dataview_HiddenColumnChooser(object sender, RoutedEventArgs e)
		{
			// Both flags are reset first so that only a column currently in the column chooser is
			// saved as True; the loop stops at the first of the two it finds.
			m_cfgGrid.SetValue("dealnum", "False");
			m_cfgGrid.SetValue("dealdate_recv", "False");

			foreach (var item in dataGrid1.View.ColumnChooserColumns)
			{
                if (item == col_dealnum)
				{
					m_cfgGrid.SetValue("dealnum", "True");
					break;
				}

                if (item == col_dealdate_recv)
				{
					m_cfgGrid.SetValue("dealdate_recv", "True");
					break;
				}
			}
		}

		private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An empty RemovedItems means an initial selection rather than a user change, so the
			// grid keeps its data; otherwise the old result is cleared because it no longer
			// matches the storehouse.
			if (e.RemovedItems.Count == 0)
				return;
			
			// A null ItemsSource leaves the grid empty until the next query fills it.
			dataGrid1.ItemsSource = null;
		}

        #endregion

		#region 화면 구성

		// 화면 구성 요소 (InitializeComponent에서 생성)
		internal DockPanel backPanel, dp_Storehouse, dp_Product, dp_ProductCategory, dp_ProductGroup, pnlFbProject;
		internal Button btnQuery, btnClose, btnOption, btnPrint, btnExcel, btnNewPage, btnProduct;
		internal MjWpfControls.MjDateTerm dtpDate;
		internal MjWpfControls.MjComboBox cmbOrderBY, cmbStoreHouses, cmbProductCategory, cmbProductGroup1, cmbProductGroup2,
			cmbCustomerCategory, cmbCustomerCategory2, cmbCustomerCategory3, CmbUserType, cmbDealType, cmbGroupBy;
		internal FindBox fbProduct, fbCustomersBuy, fbProject, fbEmployees;
		internal CheckBox checkbox1, checkbox1_1, checkbox1_2, checkbox1_3, chkReceiveOnly, chkVatInclude0, chkByDealNum, chkVatInclude1,
			checkbox3_1, chkVatInclude2, checkbox3_2, chkVatInclude3, checkbox5_1, chkVatInclude4, chkVatInclude5;
		internal TabControl myTabCtrl;
		internal TextBlock txtCompName1, txtTelFax1, txtCeoName1, txtAddress1, txtCompName2, txtTelFax2, txtCeoName2, txtAddress2, txtCompName3,
			txtTelFax3, txtCeoName3, txtAddress3;
		internal MjWpfControls.MjDataGrid dataGrid1, dataGrid2, dataGrid3, dataGrid4, dataGridTab5, dataGridTab6;
		/// <summary>
		/// Each grid's columns are declared and added in the same order as the names later passed
		/// to SetFieldNames. A column inserted here needs its field name inserted at the same
		/// position there.
		/// </summary>
		internal GridColumn col_code1, col_code2, col_comp_name, col_comp_alias, col_comp_const_name, col_dealdate, col_dealdate_recv, col_type,
			col_pname, col_pnorm, col_box_qty, col_bowl_qty, col_pce_qty, col_qty, col_price, col_box_price, col_buy_sup_amt, col_buy_vat,
			col_sale_sup_amt, col_sale_vat, col_dc, col_buy_tot, col_sale_tot, col_receive, col_payment, col_remainAmount, col_remarks,
			col_ceo_name, col_telno, col_address, col_code, col_result, col_comp_sn, col_dealnum, col_code1_2, col_code2_2, col_comp_name2,
			col_comp_alias2, col_dealdate2, col_type2, col_buy_price, col_pay_price, col_buy_balance, col_sale_price, col_recv_price,
			col_sale_balance, col_setoff_balance, col_ceo_name2, col_telno2, col_address2, col_ccode2, col_comp_sn2, col_code3, col_code2_3,
			col_comp_name3, col_comp_alias3, col_buy_pre_balance, col_buy_price3, col_pay_price3, col_buy_balance3, col_sale_pre_balance,
			col_sale_price3, col_recv_price3, col_sale_balance3, col_setoff_balance3, col_ceo_name3, col_telno3, col_address3, col_recv_cash,
			col_recv_card, col_ccode3, col_comp_sn3, col_code4, col_prod_name, col_norm, col_buy_qty4, col_buy_price4, col_sale_qty4,
			col_sale_price4, col_diff_price, col_sname, col_pce_bcode1, col_pce_bcode2, col_pce_bcode3, col_box_bcode1, col_box_bcode2,
			col_box_bcode3, col_ccode4, col_dealdate5, col_buy_price5, col_sale_price5, col_diff_price5, col_code5, col_dealdate6, col_buy_price6,
			col_sale_price6, col_diff_price6, col_code6;
		internal TableView dataview1, dataview2, dataview3, dataview4, dataviewTab5, dataviewTab6;
		internal TabItem TI_Sheet3, TI_Sheet4;

		/// <summary>
		/// Steps run in this order: controls are created with their handlers, columns are added,
		/// the sheets are put into myTabCtrl, and only then are field names set, because
		/// SetFieldNames indexes columns that must already exist. Lifecycle handlers and Content
		/// come last.
		/// </summary>
		public void InitializeComponent()
		{
			backPanel = new DockPanel();

			// 상단 버튼
			WrapPanel buttonPanel = new WrapPanel();
			DockPanel.SetDock(buttonPanel, Dock.Top);

			btnQuery = new Button();
			btnQuery.Click += btnQuery_Click;
			btnClose = new Button();
			btnClose.Click += btnClose_Click;
			btnOption = new Button();
			btnOption.Click += btnOption_Click;
			btnPrint = new Button();
			btnPrint.Click += btnPrint_Click;
			btnExcel = new Button();
			btnExcel.Click += btnExcel_Click;
			btnNewPage = new Button();
			btnNewPage.Click += btnNewPage_Click;
			AddChildren(buttonPanel, btnQuery, btnClose, btnOption, btnPrint, btnExcel, btnNewPage);

			// 조회 조건
			WrapPanel searchPanel = new WrapPanel();
			DockPanel.SetDock(searchPanel, Dock.Top);

			dtpDate = new MjWpfControls.MjDateTerm();

			cmbOrderBY = new MjWpfControls.MjComboBox();
			cmbOrderBY.SelectionChanged += cmbOrderBY_SelectionChanged;

			dp_Storehouse = new DockPanel();
			cmbStoreHouses = new MjWpfControls.MjComboBox();
			cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;
			dp_Storehouse.Children.Add(cmbStoreHouses);

			dp_Product = new DockPanel();
			fbProduct = new FindBox { FindTypes = FindBox.FindBoxFindType.Product };
			fbProduct.AfterFind += fbProduct_AfterFind;
			fbProduct.GotFocus += fbProduct_GotFocus;
			dp_Product.Children.Add(fbProduct);

			dp_ProductCategory = new DockPanel();
			cmbProductCategory = new MjWpfControls.MjComboBox();
			cmbProductCategory.SelectionChanged += cmbProductCategory_SelectionChanged;
			btnProduct = new Button();
			btnProduct.Click += btnProduct_Click;
			AddChildren(dp_ProductCategory, cmbProductCategory, btnProduct);

			dp_ProductGroup = new DockPanel();
			cmbProductGroup1 = new MjWpfControls.MjComboBox();
			cmbProductGroup1.SelectionChanged += cmbProductGroup1_SelectionChanged;
			cmbProductGroup2 = new MjWpfControls.MjComboBox();
			cmbProductGroup2.SelectionChanged += cmbProductGroup2_SelectionChanged;
			AddChildren(dp_ProductGroup, cmbProductGroup1, cmbProductGroup2);

			fbCustomersBuy = new FindBox { FindTypes = FindBox.FindBoxFindType.Customers };
			fbCustomersBuy.AfterFind += fbCustomersBuy_AfterFind;

			pnlFbProject = new DockPanel();
			fbProject = new FindBox { FindTypes = FindBox.FindBoxFindType.Project };
			pnlFbProject.Children.Add(fbProject);

			cmbCustomerCategory = new MjWpfControls.MjComboBox();
			cmbCustomerCategory.SelectionChanged += cmbCustomerCategory_SelectionChanged;
			cmbCustomerCategory2 = new MjWpfControls.MjComboBox();
			cmbCustomerCategory2.SelectionChanged += cmbCustomerCategory2_SelectionChanged;
			cmbCustomerCategory3 = new MjWpfControls.MjComboBox();
			cmbCustomerCategory3.SelectionChanged += cmbCustomerCategory3_SelectionChanged;

			CmbUserType = new MjWpfControls.MjComboBox();
			CmbUserType.SelectionChanged += CmbUserType_SelectionChanged;

			fbEmployees = new FindBox { FindTypes = FindBox.FindBoxFindType.Employees };
			fbEmployees.AfterFind += fbEmployees_AfterFind;

			checkbox1 = new CheckBox();
			checkbox1.Click += Checkbox_Click;

			AddChildren(searchPanel, dtpDate, cmbOrderBY, dp_Storehouse, dp_Product, dp_ProductCategory, dp_ProductGroup,
				fbCustomersBuy, pnlFbProject, cmbCustomerCategory, cmbCustomerCategory2, cmbCustomerCategory3,
				CmbUserType, fbEmployees, checkbox1);

			myTabCtrl = new TabControl();
			myTabCtrl.SelectionChanged += myTabCtrl_SelectionChanged;

			// 1번 시트
			WrapPanel options1 = new WrapPanel();
			checkbox1_1 = new CheckBox();
			checkbox1_1.Click += Checkbox_Click;
			checkbox1_2 = new CheckBox();
			checkbox1_2.Click += Checkbox_Click;
			checkbox1_3 = new CheckBox();
			checkbox1_3.Click += Checkbox_Click;
			chkReceiveOnly = new CheckBox();
			cmbDealType = new MjWpfControls.MjComboBox();
			chkVatInclude0 = new CheckBox();
			chkVatInclude0.Click += Checkbox_Click;
			chkByDealNum = new CheckBox();
			chkByDealNum.Click += Checkbox_Click;
			AddChildren(options1, checkbox1_1, checkbox1_2, checkbox1_3, chkReceiveOnly, cmbDealType, chkVatInclude0, chkByDealNum);

			StackPanel header1 = new StackPanel();
			txtCompName1 = new TextBlock();
			txtTelFax1 = new TextBlock();
			txtCeoName1 = new TextBlock();
			txtAddress1 = new TextBlock();
			AddChildren(header1, txtCompName1, txtTelFax1, txtCeoName1, txtAddress1);

			dataGrid1 = new MjWpfControls.MjDataGrid();
			dataGrid1.CurrentItemChanged += dataGrid_CurrentItemChanged;
			dataGrid1.Columns.Add(col_code1 = new GridColumn());
			dataGrid1.Columns.Add(col_code2 = new GridColumn());
			dataGrid1.Columns.Add(col_comp_name = new GridColumn());
			dataGrid1.Columns.Add(col_comp_alias = new GridColumn());
			dataGrid1.Columns.Add(col_comp_const_name = new GridColumn());
			dataGrid1.Columns.Add(col_dealdate = new GridColumn());
			dataGrid1.Columns.Add(col_dealdate_recv = new GridColumn());
			dataGrid1.Columns.Add(col_type = new GridColumn());
			dataGrid1.Columns.Add(col_pname = new GridColumn());
			dataGrid1.Columns.Add(col_pnorm = new GridColumn());
			dataGrid1.Columns.Add(col_box_qty = new GridColumn());
			dataGrid1.Columns.Add(col_bowl_qty = new GridColumn());
			dataGrid1.Columns.Add(col_pce_qty = new GridColumn());
			dataGrid1.Columns.Add(col_qty = new GridColumn());
			dataGrid1.Columns.Add(col_price = new GridColumn());
			dataGrid1.Columns.Add(col_box_price = new GridColumn());
			dataGrid1.Columns.Add(col_buy_sup_amt = new GridColumn());
			dataGrid1.Columns.Add(col_buy_vat = new GridColumn());
			dataGrid1.Columns.Add(col_sale_sup_amt = new GridColumn());
			dataGrid1.Columns.Add(col_sale_vat = new GridColumn());
			dataGrid1.Columns.Add(col_dc = new GridColumn());
			dataGrid1.Columns.Add(col_buy_tot = new GridColumn());
			dataGrid1.Columns.Add(col_sale_tot = new GridColumn());
			dataGrid1.Columns.Add(col_receive = new GridColumn());
			dataGrid1.Columns.Add(col_payment = new GridColumn());
			dataGrid1.Columns.Add(col_remainAmount = new GridColumn());
			dataGrid1.Columns.Add(col_remarks = new GridColumn());
			dataGrid1.Columns.Add(col_ceo_name = new GridColumn());
			dataGrid1.Columns.Add(col_telno = new GridColumn());
			dataGrid1.Columns.Add(col_address = new GridColumn());
			dataGrid1.Columns.Add(col_code = new GridColumn());
			dataGrid1.Columns.Add(col_result = new GridColumn());
			dataGrid1.Columns.Add(col_comp_sn = new GridColumn());
			dataGrid1.Columns.Add(col_dealnum = new GridColumn());
			dataview1 = new TableView();
			dataview1.RowDoubleClick += dataview1_RowDoubleClick;
			dataview1.HiddenColumnChooser += dataview_HiddenColumnChooser;
			dataGrid1.View = dataview1;

			myTabCtrl.Items.Add(BuildSheet(new TabItem(), options1, header1, dataGrid1));

			// 2번 시트
			WrapPanel options2 = new WrapPanel();
			cmbGroupBy = new MjWpfControls.MjComboBox();
			cmbGroupBy.SelectionChanged += cmbGroupBy_SelectionChanged;
			chkVatInclude1 = new CheckBox();
			chkVatInclude1.Click += Checkbox_Click;
			AddChildren(options2, cmbGroupBy, chkVatInclude1);

			StackPanel header2 = new StackPanel();
			txtCompName2 = new TextBlock();
			txtTelFax2 = new TextBlock();
			txtCeoName2 = new TextBlock();
			txtAddress2 = new TextBlock();
			AddChildren(header2, txtCompName2, txtTelFax2, txtCeoName2, txtAddress2);

			dataGrid2 = new MjWpfControls.MjDataGrid();
			dataGrid2.CurrentItemChanged += dataGrid_CurrentItemChanged;
			dataGrid2.Columns.Add(col_code1_2 = new GridColumn());
			dataGrid2.Columns.Add(col_code2_2 = new GridColumn());
			dataGrid2.Columns.Add(col_comp_name2 = new GridColumn());
			dataGrid2.Columns.Add(col_comp_alias2 = new GridColumn());
			dataGrid2.Columns.Add(col_dealdate2 = new GridColumn());
			dataGrid2.Columns.Add(col_type2 = new GridColumn());
			dataGrid2.Columns.Add(col_buy_price = new GridColumn());
			dataGrid2.Columns.Add(col_pay_price = new GridColumn());
			dataGrid2.Columns.Add(col_buy_balance = new GridColumn());
			dataGrid2.Columns.Add(col_sale_price = new GridColumn());
			dataGrid2.Columns.Add(col_recv_price = new GridColumn());
			dataGrid2.Columns.Add(col_sale_balance = new GridColumn());
			dataGrid2.Columns.Add(col_setoff_balance = new GridColumn());
			dataGrid2.Columns.Add(col_ceo_name2 = new GridColumn());
			dataGrid2.Columns.Add(col_telno2 = new GridColumn());
			dataGrid2.Columns.Add(col_address2 = new GridColumn());
			dataGrid2.Columns.Add(col_ccode2 = new GridColumn());
			dataGrid2.Columns.Add(col_comp_sn2 = new GridColumn());
			dataview2 = new TableView();
			dataGrid2.View = dataview2;

			myTabCtrl.Items.Add(BuildSheet(new TabItem(), options2, header2, dataGrid2));

			// 3번 시트
			TI_Sheet3 = new TabItem();
			TI_Sheet3.PreviewDrop += TI_Sheet3_PreviewDrop;

			WrapPanel options3 = new WrapPanel();
			checkbox3_1 = new CheckBox();
			checkbox3_1.Click += Checkbox_Click;
			chkVatInclude2 = new CheckBox();
			chkVatInclude2.Click += Checkbox_Click;
			checkbox3_2 = new CheckBox();
			checkbox3_2.Click += Checkbox_Click;
			AddChildren(options3, checkbox3_1, chkVatInclude2, checkbox3_2);

			StackPanel header3 = new StackPanel();
			txtCompName3 = new TextBlock();
			txtTelFax3 = new TextBlock();
			txtCeoName3 = new TextBlock();
			txtAddress3 = new TextBlock();
			AddChildren(header3, txtCompName3, txtTelFax3, txtCeoName3, txtAddress3);

			dataGrid3 = new MjWpfControls.MjDataGrid();
			dataGrid3.CurrentItemChanged += dataGrid_CurrentItemChanged;
			dataGrid3.Columns.Add(col_code3 = new GridColumn());
			dataGrid3.Columns.Add(col_code2_3 = new GridColumn());
			dataGrid3.Columns.Add(col_comp_name3 = new GridColumn());
			dataGrid3.Columns.Add(col_comp_alias3 = new GridColumn());
			dataGrid3.Columns.Add(col_buy_pre_balance = new GridColumn());
			dataGrid3.Columns.Add(col_buy_price3 = new GridColumn());
			dataGrid3.Columns.Add(col_pay_price3 = new GridColumn());
			dataGrid3.Columns.Add(col_buy_balance3 = new GridColumn());
			dataGrid3.Columns.Add(col_sale_pre_balance = new GridColumn());
			dataGrid3.Columns.Add(col_sale_price3 = new GridColumn());
			dataGrid3.Columns.Add(col_recv_price3 = new GridColumn());
			dataGrid3.Columns.Add(col_sale_balance3 = new GridColumn());
			dataGrid3.Columns.Add(col_setoff_balance3 = new GridColumn());
			dataGrid3.Columns.Add(col_ceo_name3 = new GridColumn());
			dataGrid3.Columns.Add(col_telno3 = new GridColumn());
			dataGrid3.Columns.Add(col_address3 = new GridColumn());
			dataGrid3.Columns.Add(col_recv_cash = new GridColumn());
			dataGrid3.Columns.Add(col_recv_card = new GridColumn());
			dataGrid3.Columns.Add(col_ccode3 = new GridColumn());
			dataGrid3.Columns.Add(col_comp_sn3 = new GridColumn());
			dataview3 = new TableView();
			dataview3.RowDoubleClick += dataviewTab3_RowDoubleClick;
			dataGrid3.View = dataview3;

			myTabCtrl.Items.Add(BuildSheet(TI_Sheet3, options3, header3, dataGrid3));

			// 4번 시트
			TI_Sheet4 = new TabItem();

			WrapPanel options4 = new WrapPanel();
			chkVatInclude3 = new CheckBox();
			chkVatInclude3.Click += Checkbox_Click;
			options4.Children.Add(chkVatInclude3);

			dataGrid4 = new MjWpfControls.MjDataGrid();
			dataGrid4.Columns.Add(col_code4 = new GridColumn());
			dataGrid4.Columns.Add(col_prod_name = new GridColumn());
			dataGrid4.Columns.Add(col_norm = new GridColumn());
			dataGrid4.Columns.Add(col_buy_qty4 = new GridColumn());
			dataGrid4.Columns.Add(col_buy_price4 = new GridColumn());
			dataGrid4.Columns.Add(col_sale_qty4 = new GridColumn());
			dataGrid4.Columns.Add(col_sale_price4 = new GridColumn());
			dataGrid4.Columns.Add(col_diff_price = new GridColumn());
			dataGrid4.Columns.Add(col_sname = new GridColumn());
			dataGrid4.Columns.Add(col_pce_bcode1 = new GridColumn());
			dataGrid4.Columns.Add(col_pce_bcode2 = new GridColumn());
			dataGrid4.Columns.Add(col_pce_bcode3 = new GridColumn());
			dataGrid4.Columns.Add(col_box_bcode1 = new GridColumn());
			dataGrid4.Columns.Add(col_box_bcode2 = new GridColumn());
			dataGrid4.Columns.Add(col_box_bcode3 = new GridColumn());
			dataGrid4.Columns.Add(col_ccode4 = new GridColumn());
			dataview4 = new TableView();
			dataGrid4.View = dataview4;

			myTabCtrl.Items.Add(BuildSheet(TI_Sheet4, options4, null, dataGrid4));

			// 5번 시트
			WrapPanel options5 = new WrapPanel();
			checkbox5_1 = new CheckBox();
			checkbox5_1.Click += Checkbox_Click;
			chkVatInclude4 = new CheckBox();
			chkVatInclude4.Click += Checkbox_Click;
			AddChildren(options5, checkbox5_1, chkVatInclude4);

			dataGridTab5 = new MjWpfControls.MjDataGrid();
			dataGridTab5.Columns.Add(col_dealdate5 = new GridColumn());
			dataGridTab5.Columns.Add(col_buy_price5 = new GridColumn());
			dataGridTab5.Columns.Add(col_sale_price5 = new GridColumn());
			dataGridTab5.Columns.Add(col_diff_price5 = new GridColumn());
			dataGridTab5.Columns.Add(col_code5 = new GridColumn());
			dataviewTab5 = new TableView();
			dataGridTab5.View = dataviewTab5;

			myTabCtrl.Items.Add(BuildSheet(new TabItem(), options5, null, dataGridTab5));

			// 6번 시트
			WrapPanel options6 = new WrapPanel();
			chkVatInclude5 = new CheckBox();
			chkVatInclude5.Click += Checkbox_Click;
			options6.Children.Add(chkVatInclude5);

			dataGridTab6 = new MjWpfControls.MjDataGrid();
			dataGridTab6.Columns.Add(col_dealdate6 = new GridColumn());
			dataGridTab6.Columns.Add(col_buy_price6 = new GridColumn());
			dataGridTab6.Columns.Add(col_sale_price6 = new GridColumn());
			dataGridTab6.Columns.Add(col_diff_price6 = new GridColumn());
			dataGridTab6.Columns.Add(col_code6 = new GridColumn());
			dataviewTab6 = new TableView();
			dataGridTab6.View = dataviewTab6;

			myTabCtrl.Items.Add(BuildSheet(new TabItem(), options6, null, dataGridTab6));

			AddChildren(backPanel, buttonPanel, searchPanel, myTabCtrl);
			// 열 col_X(시트 번호)의 필드는 그 시트의 쿼리가 돌려주는 X다 (추가한 순서대로).
			SetFieldNames(dataGrid1, "code1", "code2", "comp_name", "comp_alias", "const_name", "dealdate", "dealdate_recv", "type", "pname", "pnorm", "box_qty", "bowl_qty", "pce_qty", "qty", "price", "box_price", "buy_amt", "buy_vat", "sale_amt", "sale_vat", "dc", "buy_tot", "sale_tot", "receive", "payment", "remainAmount", "remarks", "ceo_name", "telno", "address", "code", "result", "comp_sn", "dealnum");
			SetFieldNames(dataGrid2, "code1", "code2", "comp_name", "comp_alias", "dealdate", "type", "buy_price", "pay_price", "buy_balance", "sale_price", "recv_price", "sale_balance", "setoff_balance", "ceo_name", "telno", "address", "ccode", "comp_sn");
			SetFieldNames(dataGrid3, "code", "code2", "comp_name", "comp_alias", "buy_pre_balance", "buy_price", "pay_price", "buy_balance", "sale_pre_balance", "sale_price", "recv_price", "sale_balance", "setoff_balance", "ceo_name", "telno", "address", "recv_cash", "recv_card", "ccode", "comp_sn");
			SetFieldNames(dataGrid4, "code", "prod_name", "norm", "buy_qty", "buy_price", "sale_qty", "sale_price", "diff_price", "sname", "pce_bcode1", "pce_bcode2", "pce_bcode3", "box_bcode1", "box_bcode2", "box_bcode3", "ccode");
			SetFieldNames(dataGridTab5, "dealdate", "buy_price", "sale_price", "diff_price", "code");
			SetFieldNames(dataGridTab6, "dealdate", "buy_price", "sale_price", "diff_price", "code");
			Loaded += MdiChildCommon_Loaded;
			ContentRendered += MdiChildCommon_ContentRendered;
			Closing += MdiChildCommon_Closing;
			PreviewKeyDown += MdiChildCommon_PreviewKeyDown;
			Content = backPanel;
		}

		/// <summary>
		/// Names go to columns by index. For dataGridTab5, column 0 (col_dealdate5) gets dealdate
		/// and column 4 (col_code5) gets code. With fewer names, the remaining columns keep their
		/// field names; with more names than columns, the loop indexes past the end.
		/// </summary>
		private static void SetFieldNames(GridControl grid, params string[] fields)
		{
			for (int i = 0; i < fields.Length; i++)
				grid.Columns[i].FieldName = fields[i];
		}

		/// <summary>
		/// Children are appended in argument order, which for a DockPanel is also the docking
		/// order. Top-docked panels stack in that order, and the last child fills the rest, as
		/// myTabCtrl does in backPanel.
		/// </summary>
		private static void AddChildren(Panel panel, params UIElement[] children)
		{
			foreach (UIElement child in children)
				panel.Children.Add(child);
		}

		/// <summary>
		/// Returns the same tab it is given, so the TI_Sheet3 and TI_Sheet4 fields refer to the
		/// tabs that sit in myTabCtrl.
		/// </summary>
		private static TabItem BuildSheet(TabItem tab, Panel options, Panel header, UIElement grid)
		{
			DockPanel sheet = new DockPanel();

			// Options are docked first, so they sit above the header.
			DockPanel.SetDock(options, Dock.Top);
			sheet.Children.Add(options);

			// Sheets 4 to 6 pass no header, so only options and grid are docked; the grid is added
			// last and fills the remaining space.
			if (header != null)
			{
				DockPanel.SetDock(header, Dock.Top);
				sheet.Children.Add(header);
			}

			sheet.Children.Add(grid);
			tab.Content = sheet;
			return tab;
		}

		#endregion
    }

    /// <summary>
    /// 탭에서 각 탭의 넓이를 구하기 위한 컨버터
    /// </summary>
    public class TabSizeConverter : IMultiValueConverter
    {

        /// <summary>
        /// values[0] must be a TabControl; anything else leaves tabControl null, and the next line
        /// then throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TabControl tabControl = values[0] as TabControl;    // 넘겨받은 tabControl
            // Each tab gets an equal share of the control width, e.g. 600 wide with 6 tabs gives
            // 100, returned as 98. Zero items give infinity or NaN.
            double tabSize = tabControl.ActualWidth / tabControl.Items.Count;   // tabControl의 넓이 / tab수 -> tab의 넓이 계산
            // The conditional converts the literal 0 to double, so a boxed double is always
            // returned. For example, a width of 5 with 6 tabs gives about 0.83, which returns 0.
            return (tabSize <= 1) ? 0 : tabSize - 2;    // 넓이가 1 이하면 0을, 그렇지 않으면 계산된 값을 -2하여 리턴한다 (2픽셀의 여유공간)
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one way only; converting back always throws.
            throw new NotSupportedException();
        }

    }
}
