/*
 * Maintains per-office fee percentages for products and lets the user push those fees into
 * purchase prices. It works in one of two modes: mode 0 lists every visible product for one chosen
 * office, and mode 1 lists every office for one chosen product. RefreshSheet builds the matching
 * SQL, loads it into m_dtTable and adds a client-side calcvprice column worked out from buyprice
 * and fee. Fees are stored through m_dbObject either from grid edits or from the bulk buttons, and
 * each successful write updates calcvprice and calls AcceptChanges so the grid row matches the
 * database. Any change to the filters clears the grid, so the user has to query again.
 */
#nullable disable
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace J3Main
{
    /// <summary>
    /// OfficeXProductFeeUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OfficeXProductFeeUC : MdiChildCommon
    {
        /// <summary>
        /// Per-form user settings, keyed by this type's name. They hold the mode, the filter index
        /// and the ask-on-edit flag, and they are saved again when the form closes.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, found through the form config's ID. They are applied in Loaded and
        /// used again when the layout is saved on close.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Decides which query RefreshSheet runs and which panels ModChangeView shows. The
        /// rdoOffices button sets it to 0 and rdoProduct sets it to 1.
        /// </summary>
        private int m_mode = 0; //판매상품별(0), 사업장별(1)
        /// <summary>
        /// Result of the last query and the grid's ItemsSource. Its DataRows are edited in place by
        /// the buttons and the cell handler, and the buttons check it first to see whether any data
        /// has been loaded.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Data access for the office_x_product_fee rows. It is used for insert, update, delete and
        /// the purchase-price update.
        /// </summary>
        private OfficeXProductFeeTable m_dbObject;

        public OfficeXProductFeeUC()
        {
            InitializeComponent();

            // The grid config below takes this form config's ID, so this line has to come first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dbObject = new OfficeXProductFeeTable(GVar.Db);
        }

        #region 템플릿

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadedCommon decides whether the form may open at all, and a false result closes it
            // before any control is set up.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // The saved mode is read before the radio buttons, find boxes and view are set up, so
            // all of them start in the same mode.
            m_mode = GMod.ConvertToInt(m_cfgForm.GetValue("사업장별상품수수료_그룹", "0"));
            rdoOffices.IsChecked = m_mode == 0;
            rdoProduct.IsChecked = m_mode == 1;

            // The add-on flag only chooses the second argument passed to the office list query. In
            // both cases office code 1 is left out of the combo, which matches the office queries
            // that leave code 1 out.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, "code <> 1"), FillComboBoxUtil.TopItemType.NONE);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, "code <> 1"), FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);

            ProductFindBoxSetting(m_mode);
            // The purchase-customer finder is scoped to whatever office the combo selected after
            // filling.
            BuyCustomerFindBoxSetting(GMod.ConvertToInt(cmbOffice.SelectedValue));

            // isFirst leaves the column visibility as it is after SetMjStyle restored the saved
            // grid layout.
            ModChangeView(m_mode, isFirst: true);

            cmbFilter.SelectedIndex = GMod.ConvertToInt(m_cfgForm.GetValue("사업장별상품수수료_수수료분류", "0"));
            chkAskWhenEdit.IsChecked = bool.Parse(m_cfgForm.GetValue("사업장별상품수수료_수정시묻기", false.ToString()));

            // Price columns use the configured number of price decimals, while fee is shown with
            // none.
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("fee", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("calcvprice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout(); 
        }
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // A second permission check runs after rendering, and the form closes itself if the
            // user may not view it.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, _isShowMsg: true) == false)
            {
                Close();
                return;
            }
        }
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut only fires with no modifier keys and clicks the matching button, so
            // the button's own checks still apply. Setting Handled stops the key from reaching the
            // grid.
            switch (e.Key)
            {
                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion 템플릿

        #region 버튼
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A null table means nothing has been queried yet. A table with zero rows means the
            // query found nothing.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
				MsgBox.ShowExclamation(Properties.Resources.Str04998);
				return;
            }

            var selectRows = dataGrid1.GetSelectedRowHandles();
            var saveRows = new List<DataRow>();

            foreach (var selectRow in selectRows)
            {
                var viewRow = dataGrid1.GetRow(selectRow) as DataRowView;
                if (viewRow != null)
                {
                    var rows = viewRow.Row;
                    // Only selected rows that already hold a fee are collected. Rows with no fee
                    // have nothing to apply and are skipped without a message.
                    if (rows != null && rows["fee"] != null && rows["fee"] != DBNull.Value && rows["fee"].ToString() != string.Empty)
                    {
                        saveRows.Add(rows);
                    }
                }
            }

            if (saveRows.Count == 0)
            {
                MsgBox.ShowInformation("적용할 수수료 자료가 없습니다.");
                return;
            }

            // Answering No stops here and nothing is written.
            if (MessageBox.Show(string.Format("선택한 {0}건의 매입단가를 수수료 기준으로 갱신하시겠습니까?", saveRows.Count), GMod.GetApplicationProductName(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            int cnt = 0;
            // BeginDataUpdate and EndDataUpdate pause grid refreshes during the loop, and the
            // finally block makes sure updates resume even if a database call throws.
            dataGrid1.BeginDataUpdate();
            try
            {
                foreach (var row in saveRows)
                {
                    var ocode = GMod.ConvertToInt(row["ocode"]);
                    var pcode = GMod.ConvertToInt(row["pcode"]);
                    var buyprice = GMod.ConvertToDouble(row["buyprice"]);
                    var fee = GMod.ConvertToDouble(row["fee"]);

                    // Each row is sent with its office code, product code, current buyprice and
                    // fee, and only successful calls are counted. The grid rows are not changed
                    // here, so the new purchase prices only show after another query.
                    if (m_dbObject.UpdateBuypriceByFee(ocode, pcode, buyprice, fee))
                    {
                        cnt += 1;
                    }
                }
            }
            finally
            {
                dataGrid1.EndDataUpdate();
            }

            // Clearing the selection after the run stops a second click from applying the same
            // rows again.
            dataGrid1.UnselectAll();
            MsgBox.ShowInformation(String.Format("{0}건이 갱신되었습니다.", cnt));
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
				MsgBox.ShowExclamation(Properties.Resources.Str04998);
				return;
            }

            var selectRows = dataGrid1.GetSelectedRowHandles();
            var modRows = new List<DataRow>();

            foreach (var selectRow in selectRows)
            {
                var viewRow = dataGrid1.GetRow(selectRow) as DataRowView;
                if (viewRow != null)
                {
                    // Unlike save and delete, every selected row is taken whether or not it
                    // already has a fee, because this action creates fees as well as replacing
                    // them.
                    modRows.Add(viewRow.Row);
                }
            }

            if (modRows.Count == 0)
            {
                MsgBox.ShowInformation("등록할 행을 선택해주세요.");
                return;
            }

            var fee = InputBox.Show(Owner, "수수료를 입력하세요.", string.Empty, "수수료 일괄등록");
            // An empty or blank entry, or cancelling the input box, ends the action quietly.
            if (string.IsNullOrWhiteSpace(fee))
                return;

            // Parsing uses the current culture. Any value that parses is accepted, including zero
            // and negative numbers.
            if (!double.TryParse(fee, out double fnum))
            {
                MsgBox.ShowExclamation("올바른 수수료 값을 입력해주세요.");
                return;
            }

            if (MessageBox.Show(string.Format("선택한 {0}건의 수수료를 {1}%(으)로 등록하시겠습니까?", modRows.Count, fnum), GMod.GetApplicationProductName(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            int cnt = 0;
            dataGrid1.BeginDataUpdate();
            try
            {
                foreach (var row in modRows)
                {
                    row["fee"] = fnum;
                    row["data_updater"] = GVar.LoginUser.UserCode;

                    bool succ;

                    // A missing data_created means the LEFT JOIN found no stored fee row, so a new
                    // record is inserted and the creator is stamped. Otherwise the existing record
                    // is updated.
                    if (row["data_created"] == null || row["data_created"] == DBNull.Value)
                    {
                        row["data_creator"] = GVar.LoginUser.UserCode;
                        succ = m_dbObject.InsertRow(row);
                    }
                    else
                    {
                        succ = m_dbObject.UpdateRow(row);
                    }

                    if (!succ)
                    {
                        // On failure, RejectChanges puts fee, updater and creator back to their
                        // values at the last AcceptChanges. That point is the load or the last
                        // successful write.
                        row.RejectChanges();
                    }
                    else
                    {
                        // calcvprice is worked out again from buyprice and the new fee before
                        // AcceptChanges, so the grid shows the derived price and the row counts as
                        // unchanged.
                        row["calcvprice"] = FnPrice.GetAddPercentPrice(GMod.ConvertToDouble(row["buyprice"]), fnum);
                        row.AcceptChanges();
                        cnt += 1;
                    }
                }
            }
            finally
            {
                dataGrid1.EndDataUpdate();
            }

            MsgBox.ShowInformation($"{cnt}건이 등록되었습니다.");
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
				MsgBox.ShowExclamation(Properties.Resources.Str04998);
				return;
            }

            var selectRows = dataGrid1.GetSelectedRowHandles();
            var delRows = new List<DataRow>();

            foreach (var selectRow in selectRows)
            {
                var viewRow = dataGrid1.GetRow(selectRow) as DataRowView;
                if (viewRow != null)
                {
                    var rows = viewRow.Row;
                    // Only rows that have a stored fee are deleted. Selected rows with an empty
                    // fee are skipped.
                    if (rows != null && rows["fee"] != null && rows["fee"] != DBNull.Value && rows["fee"].ToString() != string.Empty)
                    {
                        delRows.Add(viewRow.Row);
                    }
                }
            }

            if (delRows.Count == 0)
            {
                MsgBox.ShowInformation("삭제할 수수료 자료가 없습니다.");
                return;
            }

            if (MessageBox.Show(string.Format("선택한 {0}건의 수수료를 삭제하시겠습니까?", delRows.Count), GMod.GetApplicationProductName(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return;

            int cnt = 0;
            dataGrid1.BeginDataUpdate();
            try
            {
                foreach (var row in delRows)
                {
                    // The codes are sent to DeleteRow as strings, while the save path sends them
                    // as ints.
                    var ocode = row["ocode"].ToString();
                    var pcode = row["pcode"].ToString();

                    if (m_dbObject.DeleteRow(ocode, pcode))
                    {
                        // After a successful delete, every fee-related field is cleared. Because
                        // data_created becomes null, a later registration on this row takes the
                        // insert path.
                        row["fee"] = DBNull.Value;
                        row["calcvprice"] = DBNull.Value;
                        row["data_created"] = DBNull.Value;
                        row["data_creator"] = DBNull.Value;
                        row["data_updated"] = DBNull.Value;
                        row["data_updater"] = DBNull.Value;
                        row.AcceptChanges();
                        cnt += 1;
                    }
                }
            }
            finally
            {
                dataGrid1.EndDataUpdate();
            }

            dataGrid1.UnselectAll();
            MsgBox.ShowInformation(String.Format("{0}건이 삭제되었습니다.", cnt));
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Print permission is checked before checking for data, so a user without the right
            // never reaches the print dialog.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
            }

            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
				MsgBox.ShowExclamation(Properties.Resources.Str05210);
				return;
            }

            MjDataGridPrintContent header = new MjDataGridPrintContent();
            header.Header.Title = Title;
            header.IsLandscape = true;

            dataGrid1.PrintDialog(header);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion 버튼

        #region 컨트롤
        private void dataGridView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // A change event with the same value as before is ignored.
            if (e.Value == e.OldValue)
                return;

            var fieldName = e.Column.FieldName;
            var dr = (e.Row as DataRowView).Row;

            switch (fieldName)
            {
                case "fee":
                    // When ask-on-edit is checked, answering No puts the old value back.
                    // AcceptChanges then stops the restored value from counting as a pending
                    // change.
                    if (chkAskWhenEdit.IsChecked == true)
                    {
                        if (MessageBox.Show(Properties.Resources.Str05258, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        {
                            dr[fieldName] = e.OldValue; //원래 값으로
                            dr.AcceptChanges();
                            return;
                        }
                    }

                    // An empty fee is not treated as a delete. The old value is put back, and fees
                    // can only be removed with the delete button.
                    if (dr["fee"] == null || dr["fee"] == DBNull.Value || dr["fee"].ToString() == string.Empty)
                    {
                        dr[fieldName] = e.OldValue; //원래 값으로
                        dr.AcceptChanges();
                        return;
                    }

                    //수수료를 입력했으니.. 테이블에 무조건 업데이트시킨다.
                    bool bret;

                    // The insert-or-update choice follows the same data_created rule as the bulk
                    // register button. An insert stamps both creator and updater.
                    if (dr["data_created"] == null || dr["data_created"] == DBNull.Value)
                    {
                        dr["data_creator"] = GVar.LoginUser.UserCode;
                        dr["data_updater"] = GVar.LoginUser.UserCode;
                        bret = m_dbObject.InsertRow(dr);
                    }
                    else
                    {
                        dr["data_updater"] = GVar.LoginUser.UserCode;
                        bret = m_dbObject.UpdateRow(dr);
                    }

                    if (!bret)
                    {
                        // If the write fails, the cell goes back to the last accepted value, so
                        // the grid never shows a fee that was not stored.
                        dr.RejectChanges();
                    }
                    else
                    {
                        // The new fee is taken from e.Value, the value just written to the cell,
                        // to work out calcvprice again.
                        dr["calcvprice"] = FnPrice.GetAddPercentPrice(GMod.ConvertToDouble(dr["buyprice"]), GMod.ConvertToDouble(e.Value));
                        dr.AcceptChanges();
                    }
                    break;
            }
        }

        private void rdoOffices_Click(object sender, RoutedEventArgs e)
        {
            // Changing mode clears the chosen product, because the finder's multi-select setting
            // changes with the mode. The mode is saved and the grid is emptied until the next
            // query.
            m_mode = 0;
            fbProduct.SetTextCode(string.Empty, string.Empty);
            ProductFindBoxSetting(m_mode);
            ModChangeView(m_mode);
            m_cfgForm.SetValue("사업장별상품수수료_그룹", m_mode.ToString());
            dataGrid1.ItemsSource = null;
        }

        private void rdoProduct_Click(object sender, RoutedEventArgs e)
        {
            // Mode 1 needs exactly one product, so the product finder is reset and set up for
            // single selection here.
            m_mode = 1;
            fbProduct.SetTextCode(string.Empty, string.Empty);
            ProductFindBoxSetting(m_mode);
            ModChangeView(m_mode);
            m_cfgForm.SetValue("사업장별상품수수료_그룹", m_mode.ToString());
            dataGrid1.ItemsSource = null;
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection when the combo is filled has no removed items. That event is
            // skipped so the customer finder set up in Loaded stays as it is.
            if (e.RemovedItems.Count == 0) 
                return;
            // Purchase customers belong to an office, so when the office changes the current
            // customer choice is cleared and the finder is scoped to the new office.
            fbBuyCustomers.SetTextCode(string.Empty, string.Empty);
            BuyCustomerFindBoxSetting(GMod.ConvertToInt(cmbOffice.SelectedValue));
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The filling-time selection is skipped here as well, so loading does not clear the
            // grid.
            if (e.RemovedItems.Count == 0)
                return;
            dataGrid1.ItemsSource = null;
        }

        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH)
            {
                Owner = this.Owner
            };

            if (dlg.ShowDialog() == true)
            {
                // The category chosen in the popup is selected by value, which raises the combo's
                // SelectionChanged and clears the grid.
                cmbProdCate.SelectedValue = dlg.Code2_Sub_Result;
            }
        }

        private void chkAskWhenEdit_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("사업장별상품수수료_수정시묻기", chkAskWhenEdit.IsChecked.ToString());
        }

        private void cmbFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipping the initial selection keeps Loaded's restored index from being saved again
            // as a user change.
            if (e.RemovedItems.Count == 0)
                return;
            // The index is stored for later sessions: 0 means no fee filter, 1 means only rows
            // with a fee, and 2 means only rows without one.
            m_cfgForm.SetValue("사업장별상품수수료_수수료분류", cmbFilter.SelectedIndex.ToString());
            dataGrid1.ItemsSource = null;
        }
        #endregion 컨트롤

        private void ModChangeView(int _mode, bool isFirst = false)
        {
            // Mode 0 shows the office, category and purchase-customer filters and labels the name
            // column as product name. Mode 1 hides those filters and relabels the same column as
            // office name, because that query returns comp_name into it.
            switch (_mode)
            {
                case 0:
                    dpOffice.Visibility = Visibility.Visible;
                    // The filter icon changes with the mode. In mode 1 the product box carries the
                    // image used for a required filter, since RefreshSheet refuses to run without
                    // a product there.
                    imageProduct.Source = new BitmapImage(new Uri("/Images/필터_선택_16.png", UriKind.Relative));
                    dpProductCate.Visibility = Visibility.Visible;
                    dplCustBuy.Visibility = Visibility.Visible;
                    fbProduct.IsBtnHidden = false;
                    dataGrid1.Columns["name"].Header = "상품명";
                    // Product-only columns (code2, pnorm) are hidden in mode 1, whose query does
                    // not return them. On the first call they are left as the saved layout has
                    // them.
                    if (isFirst == false)
                    {
                        dataGrid1.SetColumnHidden("code2", false);
                        dataGrid1.SetColumnHidden("pnorm", false);
                    }
                    break;
                case 1:
                    dpOffice.Visibility = Visibility.Collapsed;
                    imageProduct.Source = new BitmapImage(new Uri("/Images/필터_필수_16.png", UriKind.Relative));
                    dpProductCate.Visibility = Visibility.Collapsed;
                    dplCustBuy.Visibility = Visibility.Collapsed;
                    fbProduct.IsBtnHidden = false;
                    dataGrid1.Columns["name"].Header = "사업장명";
                    if (isFirst == false)
                    {
                        dataGrid1.SetColumnHidden("code2", true);
                        dataGrid1.SetColumnHidden("pnorm", true);
                    }
                    break;
            }
        }

        private void ProductFindBoxSetting(int _mode)
        {
            // Multi-select is only allowed in mode 0. Mode 1 reads fbProduct.Code as a single
            // product code in GetProductQuery.
            var isMulti = _mode == 0;

            // A PC-level setting picks one of three product finder windows. All three get the same
            // options: the chosen multi-select setting with adding new products and box, set and
            // multi-quantity views turned off.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                var prParam = new ProductDalvazoFindWindow.Params("");
                prParam.IsAllowMultiSelect = isMulti;
                prParam.IsAllowAddNew = false;
                prParam.IsAllowProdAddNew = false;
                prParam.IsShowBoxData = false;
                prParam.IsShowSetData = false;
                prParam.IsMultiQtyView = false;
                fbProduct.Parms = prParam;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                var prParam = new ProductFindWindow.Params("");
                prParam.IsAllowMultiSelect = isMulti;
                prParam.IsAllowAddNew = false;
                prParam.IsAllowProdAddNew = false;
                prParam.IsShowBoxData = false;
                prParam.IsShowSetData = false;
                prParam.IsMultiQtyView = false;
                fbProduct.Parms = prParam;
            }
            else
            {
                var prParam = new ProductInformalFindWindow.Params("");
                prParam.IsAllowMultiSelect = isMulti;
                prParam.IsAllowAddNew = false;
                prParam.IsAllowProdAddNew = false;
                prParam.IsShowBoxData = false;
                prParam.IsShowSetData = false;
                prParam.IsMultiQtyView = false;
                fbProduct.Parms = prParam;
            }
        }
        private void BuyCustomerFindBoxSetting(int _ocode)
        {
            // The purchase-customer finder allows several picks, is limited to the given office
            // and runs in buy mode. Several picks show up as ResultMutiCode in GetOfficeQuery.
            var para = new CustomersFindWindow.Params("");
            para.IsAllowMultiSelect = true;
            para.Ocode = _ocode;
            para.BizMode = BizMode.BUY;
            fbBuyCustomers.Parms = para;
        }

        private void RefreshSheet()
        {
            // The previous table is disposed before the checks below. If a check fails and returns
            // early, m_dtTable still points to that disposed table.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            string query = string.Empty;

            if (m_mode == 0) //판매상품별
            {
                // Mode 0 needs an office, since its code is written straight into the query as the
                // fixed ocode column.
                if (cmbOffice.SelectedIndex < 0)
                {
                    MsgBox.ShowInformation("사업장을 선택해주세요.");
                    return;
                }
                query = GetOfficeQuery();
            }
            else
            {
                if (string.IsNullOrEmpty(fbProduct.Code))
                {
                    MsgBox.ShowInformation("상품을 선택해주세요.");
                    return;
                }
                query = GetProductQuery();
            }

            // calcvprice is not a database column. It is added after loading and filled only for
            // rows that have a fee, so rows without a fee keep a null derived price.
            m_dtTable = GVar.Db.GetDataTable(query);
            m_dtTable.Columns.Add("calcvprice", typeof(double));

            foreach (DataRow row in m_dtTable.Rows)
            {
                if (row["fee"] != DBNull.Value)
                {
                    row["calcvprice"] = FnPrice.GetAddPercentPrice(GMod.ConvertToDouble(row["buyprice"]), GMod.ConvertToDouble(row["fee"]));
                }
            }

            // AcceptChanges marks the calcvprice values as original, so a later RejectChanges
            // after a failed write goes back to the loaded state.
            m_dtTable.AcceptChanges();
            dataGrid1.ItemsSource = m_dtTable;
        }

        private string GetOfficeQuery()
        {
            var query = string.Empty;
            // The selected office code is written into the SELECT as a constant ocode. Every row
            // therefore carries that office, even when the LEFT JOIN found no fee record.
            var ocode = GMod.ConvertToInt(cmbOffice.SelectedValue);

            query += "SELECT " + ocode.ToString() + " as ocode, p.code as pcode, p.code1 as code, p.name, p.code2, p.norm as pnorm, pd.buyprice, pd.saleprice, oxf.fee, oxf.data_created, oxf.data_creator, oxf.data_updated, oxf.data_updater";
            query += " FROM product_m p";
            // Purchase and sale prices come from the product_d rows of office code 1, while the
            // fee comes from the selected office's record, or null when it has none.
            query += " INNER JOIN product_d pd ON p.code = pd.pcode AND pd.ocode = 1";
            query += " INNER JOIN product_category pc ON p.prod_cate_code = pc.code";
            query += " LEFT JOIN office_x_product_fee oxf ON oxf.pcode = pd.pcode AND oxf.ocode = " + ocode.ToString();

            string strWhere = string.Empty;
            // Each condition starts with " AND". Substring(4) later removes the first " AND", so "
            // AND p.code <> 1 AND p.hidden = 0" becomes "WHERE p.code <> 1 AND p.hidden = 0".
            strWhere += " AND p.code <> 1 AND p.hidden = 0";

            switch (cmbFilter.SelectedIndex)
            {
                case 1:
                    strWhere += " AND oxf.fee IS NOT NULL";
                    break;
                case 2:
                    strWhere += " AND oxf.fee IS NULL";
                    break;
            }

            // A single product code is converted to int before it is written in. A multi-selection
            // string is added as it is after the column name, so it has to carry its own
            // comparison, such as an IN list.
            if (String.IsNullOrEmpty(fbProduct.ResultMutiCode))
            {
                if (!string.IsNullOrEmpty(fbProduct.Code))
                {
                    strWhere += string.Format(" AND p.code = {0}", GMod.ConvertToInt(fbProduct.Code));
                }
            }
            else
            {
                strWhere += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }

            // Index 0 is the "all" item added when filling the combo. Any other selection matches
            // the category code2 as a prefix, with single quotes doubled for the SQL literal.
            if (cmbProdCate.SelectedIndex > 0) //전체 선택아닌 경우
            {
                strWhere += " AND pc.code2 LIKE '" + cmbProdCate.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }

            // The purchase-customer filter follows the same single-code or multi-code pattern,
            // applied to the purchase customer on the office-1 product detail row.
            if (String.IsNullOrEmpty(fbBuyCustomers.ResultMutiCode))
            {
                if (!string.IsNullOrEmpty(fbBuyCustomers.Code))
                {
                    strWhere += string.Format(" AND pd.cust_buy_code_d = {0}", GMod.ConvertToInt(fbBuyCustomers.Code));
                }
            }
            else
            {
                strWhere += string.Format(" AND pd.cust_buy_code_d {0}", fbBuyCustomers.ResultMutiCode);
            }

            if (strWhere != string.Empty)
            {
                query += " WHERE" + strWhere.Substring(4);
            }

            return query;
        }

        private string GetProductQuery()
        {
            var query = string.Empty;

            // Each office becomes one row for the chosen product. The code column is filled from
            // o.code so the grid's code column shows the office code in this mode.
            query += "SELECT o.code as ocode, pd.pcode, o.code, o.comp_name as name, pd.buyprice, pd.saleprice, oxf.fee, oxf.data_created, oxf.data_creator, oxf.data_updated, oxf.data_updater";
            query += " FROM offices o";
            // The product code from the finder is converted to int and placed in the join, so
            // every office row is joined to the same office-1 price row for that product.
            query += " INNER JOIN product_d pd ON pd.pcode = " + GMod.ConvertToInt(fbProduct.Code).ToString() + " AND pd.ocode = 1";
            query += " INNER JOIN product_m p ON pd.pcode = p.code";
            query += " LEFT JOIN office_x_product_fee oxf ON oxf.ocode = o.code AND oxf.pcode = pd.pcode";

            string strWhere = string.Empty;
            // Office code 1 and hidden products are left out. The fee filter below is the same as
            // in GetOfficeQuery.
            strWhere += " AND o.code <> 1  AND p.hidden = 0";

            switch (cmbFilter.SelectedIndex)
            {
                case 1:
                    strWhere += " AND oxf.fee IS NOT NULL";
                    break;
                case 2:
                    strWhere += " AND oxf.fee IS NULL";
                    break;
            }

            if (strWhere != string.Empty)
            {
                query += " WHERE" + strWhere.Substring(4);
            }

            return query;
        }
    }
}
