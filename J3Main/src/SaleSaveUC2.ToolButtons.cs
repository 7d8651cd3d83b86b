/*
 * Handles the toolbar, date and sort controls of a sales-entry grid screen, and the collapsible
 * product-detail panel under the grid. The date handlers set the month text on btnDate and the
 * value of dtpDate, then reload through RefreshSheet. When no customer is entered, they also
 * refresh the sum grids. The row insert and move handlers share one guard chain: resolve the
 * office, require the first sort order, confirm the rows belong to one slip of that office, reload
 * the sheet for that slip if needed, check editability, then act and reset
 * m_InsertedSeq1/m_InsertedSeq2. The detail panel creates its child views on first use, tracks the
 * visible one in m_detailPanelTabIndex, and fills it from the focused grid row.
 */
namespace J3Main;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using Settings = global::J3Main.Properties.Settings;
using J3Main.Properties;


/// <summary>
/// SaleSaveUC2.xaml에 대한 상호 작용 논리
/// </summary>
public partial class SaleSaveUC2 : MdiChildCommon
{
    /// <summary>
    /// Opens the sale finder in account-management mode; the sheet reload and the data-changed
    /// message with 1 happen only when that dialog returns true.
    /// </summary>
    private void btnSaleToAcnt_Click(object sender, RoutedEventArgs e)
    {
        // GetValueOrDefault turns a null dialog result into false, so a window closed without a
        // result returns early, the same as a cancel.
        if (!new SaleFindWindow(m_bizMode, 0, SaleFindWindow.WinModeTypes.ACNT_MANAGE)
        {
            Owner = Owner
        }.ShowDialog().GetValueOrDefault())
        {
            return;
        }

        // Passes -1 where the row-editing handlers pass a slip's midx and seq, so no particular
        // slip is targeted.
        RefreshSheet(-1, -1, -1, false);
        AcntBookManageUC.SendDataChangedMsg(1);
    }

    private void btnExcel_Click(object sender, RoutedEventArgs e)
    {
        GMod.ExportToExcel(dataGrid1, false);
    }

    private void btnExcelMultySheet_Click(object sender, RoutedEventArgs e)
    {
        // The titles must match the grid array on the next line index by index: the first title
        // goes with dataGrid1, the second with dataGridSum.
        string[] sheetTitles = new string[2] { "전표", "합계" };
        GMod.ExportToExcel_Multy(new MjDataGrid[2] { dataGrid1, dataGridSum }, sheetTitles, "");
    }

    private void btnOption_Click(object sender, RoutedEventArgs e)
    {
        Window optionWindow = new SaleSaveOptionWindow2(m_cfgForm, m_bizMode);
        optionWindow.Owner = Owner;
        // The stored config value is read as text, with GVar.IsDefaultCostSelfValue as the
        // default, and parsed by bool.Parse, which throws unless the text is "True" or "False" in
        // any letter case.
        if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())))
        {
            // Only the cost columns that are currently visible in the grid are handed to the
            // option window.
            List<string> cursorColumns = new List<string>();
            if (col_buyprice.Visible)
            {
                cursorColumns.Add("buyprice");
            }

            if (col_cost_self.Visible)
            {
                cursorColumns.Add("cost_self");
            }

            // When neither column is visible, the option window gets no column list at all.
            if (cursorColumns.Count > 0)
            {
                ((SaleSaveOptionWindow2)optionWindow).SetAddCursorMoveSettingColumn(cursorColumns.ToArray());
            }
        }

        if (!optionWindow.ShowDialog().GetValueOrDefault())
        {
            return;
        }

        // Runs only after the dialog is accepted; a cancelled dialog leaves the current form
        // configuration and date division untouched.
        InitFormConfig();
        SetDateDivision();
    }

    private void btnCopy_Click(object sender, RoutedEventArgs e)
    {
        // Shared by two buttons; a sender that is not a Button does nothing, btnCopy runs DataCopy
        // and any other button runs DataCopyToOffice.
        Button button = sender as Button;
        if (button == null)
        {
            return;
        }

        if (button.Name == btnCopy.Name)
        {
            DataCopy();
        }
        else
        {
            DataCopyToOffice();
        }
    }

    private void btnCalcProfit_Click(object sender, RoutedEventArgs e)
    {
        new ProfitCalcWindow
        {
            Owner = Window.GetWindow(this)
        }.ShowDialog();
        // The calculator's dialog result is ignored; the reload after it closes depends only on
        // the detail table holding more than one row, so a table with a single row is not
        // reloaded.
        if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1)
        {
            RefreshSheet(-1, -1, -1, false);
        }
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void cmbDateKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Index 0 shows pnlDateKind0, and every other index shows pnlDateKind1.
        if (cmbDateKind.SelectedIndex == 0)
        {
            pnlDateKind0.Visibility = Visibility.Visible;
            pnlDateKind1.Visibility = Visibility.Collapsed;
        }
        else
        {
            pnlDateKind1.Visibility = Visibility.Visible;
            pnlDateKind0.Visibility = Visibility.Collapsed;
        }

        // RemovedItems is empty when the first selection is made, so the panels switch but no
        // query runs.
        if (e.RemovedItems.Count == 0)
        {
            return;
        }

        RefreshSheet(-1, -1, -1, false);
    }

    private void dtpDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
    {
        // Changes to the date editor only matter in month mode (index 1).
        if (cmbDateKind.SelectedIndex != 1)
        {
            return;
        }

        btnDate.Content = dtpDate.DateTime.ToString("yyyy-MM");
        // The reload is skipped during the first query and while dtpDate.Tag holds a value, so
        // code that sets Tag can change the date without a reload.
        if (!m_isFirstQuery && dtpDate.Tag == null)
        {
            RefreshSheet(-1, -1, -1, false);
        }
    }

    private void btnDate_Click(object sender, RoutedEventArgs e)
    {
        DateTime shownDate = GetDate1();
        DateTime? pickedDate = InputBox.ShowDate(Owner, Properties.Resources.Str04219, shownDate, Properties.Resources.Str00448);
        if (!pickedDate.HasValue)
        {
            return;
        }

        // Only the year and month are compared. Picking another day in the shown month returns
        // here without a reload.
        if (shownDate.Year == pickedDate.Value.Year && shownDate.Month == pickedDate.Value.Month)
        {
            return;
        }

        btnDate.Content = pickedDate.Value.ToString("yyyy-MM");
        dtpDate.DateTime = pickedDate.Value;
        // m_sPrevDate is kept in step with the editor so the picked date is remembered.
        m_sPrevDate = pickedDate.Value;
        RefreshSheet(-1, -1, -1, false);
        // The sum grids are refreshed only when no customer is entered; with a customer, only the
        // sheet is reloaded.
        if (fbCustomer.Text == string.Empty)
        {
            RefreshSumGridAll(false);
        }
    }

    private void btnMonthMove_Click(object sender, RoutedEventArgs e)
    {
        // btnMonthPrev steps back one month, and any other sender steps forward one.
        int monthOffset = (sender == btnMonthPrev) ? (-1) : 1;
        // AddMonths clamps the day to the target month's length; for example, the 31st moved into
        // a 30-day month becomes the 30th.
        btnDate.Content = GetDate1().AddMonths(monthOffset).ToString("yyyy-MM");
        dtpDate.DateTime = GetDate1();
        RefreshSheet(-1, -1, -1, false);
        if (fbCustomer.Text == string.Empty)
        {
            RefreshSumGridAll(false);
        }
    }

    private void btnMemo_Click(object sender, RoutedEventArgs e)
    {
        RefreshCustomerMemoWindow(true, fbCustomer.GetCodeToInt(), fbCustomer.Text);
    }

    private void btnRefreshSum_Click(object sender, RoutedEventArgs e)
    {
        // The wait cursor covers both the sum-grid refresh and the balance refresh, in that order.
        base.Cursor = Cursors.Wait;
        RefreshSumGridAll(true);
        RefreshBalance();
        base.Cursor = Cursors.Arrow;
    }

    private void btnSms_Click(object sender, RoutedEventArgs e)
    {
        // Sends the phone-number text and customer name, with an empty third argument.
        ModSMSLink.TransSms(txtHpNo.Text, fbCustomer.Text, "");
    }

    private void btnToday_Click(object sender, RoutedEventArgs e)
    {
        // The early return applies only in month mode when the editor already holds today; in any
        // other mode the date is set and the sheet reloaded.
        if (cmbDateKind.SelectedIndex == 1 && dtpDate.DateTime == DateTime.Today)
        {
            return;
        }

        btnDate.Content = DateTime.Today.ToString("yyyy-MM");
        dtpDate.DateTime = DateTime.Today;
        m_sPrevDate = DateTime.Today;
        RefreshSheet(-1, -1, -1, false);
        if (fbCustomer.Text == string.Empty)
        {
            RefreshSumGridAll(false);
        }
    }

    private void btnTomorrow_Click(object sender, RoutedEventArgs e)
    {
        // Same as the today button, but one day ahead. On the last day of a month, btnDate shows
        // the next month.
        if (cmbDateKind.SelectedIndex == 1 && dtpDate.DateTime == DateTime.Today.AddDays(1.0))
        {
            return;
        }

        btnDate.Content = DateTime.Today.AddDays(1.0).ToString("yyyy-MM");
        dtpDate.DateTime = DateTime.Today.AddDays(1.0);
        m_sPrevDate = DateTime.Today.AddDays(1.0);
        RefreshSheet(-1, -1, -1, false);
        if (fbCustomer.Text == string.Empty)
        {
            RefreshSumGridAll(false);
        }
    }

    private void btnRowInsert_Click(object sender, RoutedEventArgs e)
    {
        // The office defaults to the login user's office. With the AddonMarsaYn option on, the
        // office chosen in cmbOffice is used instead, cast directly to int.
        int officeCode = GVar.LoginUser.OfficeCode;
        if (GVar.ConfigDB.AddonMarsaYn)
        {
            officeCode = (int)cmbOffice.SelectedValue;
        }

        // Inserting is allowed only in the first sort order; otherwise the user is told and focus
        // moves to cmbSort.
        if (cmbSort.SelectedIndex != 0)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00117, Properties.Resources.Str00052));
            cmbSort.Focus();
            return;
        }

        // A negative index means no valid insert position at the focused row.
        int validInsertRow = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, dataGrid1, tableView1.FocusedRowHandle);
        if (validInsertRow < 0)
        {
            return;
        }

        DataRow row = ((DataRowView)dataGrid1.GetFocusedRow()).Row;
        // A focused row with no midx does not belong to a saved slip, so nothing is inserted.
        if (row["midx"] == DBNull.Value)
        {
            return;
        }

        int midx = (int)row["midx"];
        int seq = (int)row["seq"];
        // The row must belong to the resolved office; rows of another office cannot be changed
        // here.
        if ((int)row["ocode"] != officeCode)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, Properties.Resources.Str00052));
            return;
        }

        // When IsOneMidx reports false, the sheet is reloaded for this midx and seq. The insert
        // position is then recomputed, because the row handles from before the reload no longer
        // apply.
        if (!IsOneMidx())
        {
            RefreshSheet(midx, seq, -1, false);
            validInsertRow = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, dataGrid1, tableView1.FocusedRowHandle);
            if (validInsertRow < 0)
            {
                return;
            }
        }

        // Rows.Find looks up midx through the master table's primary key; CheckEditable decides
        // whether the slip may be changed.
        DataRow masterRow = m_dtTableMst.Rows.Find(midx);
        if (!CheckEditable(masterRow))
        {
            return;
        }

        // AddNewRow and IsTabStopColumn are passed as callbacks. Only a successful insert resets
        // the two inserted-sequence fields.
        if (m_dbDet.InsertEmptyRow(validInsertRow, dataGrid1, AddNewRow, IsTabStopColumn))
        {
            m_InsertedSeq1 = 0;
            m_InsertedSeq2 = 0;
        }
    }

    private void btnRowUp_Click(object sender, RoutedEventArgs e)
    {
        int officeCode = GVar.LoginUser.OfficeCode;
        if (GVar.ConfigDB.AddonMarsaYn)
        {
            officeCode = (int)cmbOffice.SelectedValue;
        }

        if (cmbSort.SelectedIndex != 0)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00117, Properties.Resources.Str00054));
            cmbSort.Focus();
            return;
        }

        // Every selected row must belong to the same slip before any move; otherwise a message is
        // shown.
        if (!IsOneMidxSelectedRows())
        {
            MsgBox.ShowInformation(Properties.Resources.Str07043);
            return;
        }

        // The first validity check runs before SelectedItems[0] is read.
        if (!m_dbDet.IsValidMoveRows1(m_dtTableDet, dataGrid1))
        {
            return;
        }

        // The first selected row supplies the slip's midx, seq and office for the checks below.
        DataRowView dataRowView = (DataRowView)dataGrid1.SelectedItems[0];
        if (dataRowView["midx"] == DBNull.Value)
        {
            return;
        }

        int midx = (int)dataRowView["midx"];
        int seq = (int)dataRowView["seq"];
        if ((int)dataRowView["ocode"] != officeCode)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, Properties.Resources.Str00054));
            return;
        }

        if (!IsOneMidx())
        {
            // Reloads with the last argument true, where the insert handler passes false, then
            // checks the selection again against the reloaded grid.
            RefreshSheet(midx, seq, -1, true);
            if (!m_dbDet.IsValidMoveRows1(m_dtTableDet, dataGrid1))
            {
                return;
            }
        }

        if (!CheckEditableSelectedRows())
        {
            return;
        }

        // IsValidMoveRows2 supplies firstRowHandle for MoveRows. Because && short-circuits,
        // nothing moves unless the check passes.
        if (m_dbDet.IsValidMoveRows2(m_dtTableDet, dataGrid1, TableBase.MoveRowDirection.UP, out var firstRowHandle) && m_dbDet.MoveRows(m_dtTableDet, dataGrid1, TableBase.MoveRowDirection.UP, firstRowHandle))
        {
            m_InsertedSeq1 = 0;
            m_InsertedSeq2 = 0;
        }
    }

    private void btnRowDown_Click(object sender, RoutedEventArgs e)
    {
        int officeCode = GVar.LoginUser.OfficeCode;
        if (GVar.ConfigDB.AddonMarsaYn)
        {
            officeCode = (int)cmbOffice.SelectedValue;
        }

        if (cmbSort.SelectedIndex != 0)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00117, Properties.Resources.Str00054));
            cmbSort.Focus();
            return;
        }

        if (!IsOneMidxSelectedRows())
        {
            MsgBox.ShowInformation(Properties.Resources.Str07043);
            return;
        }

        if (!m_dbDet.IsValidMoveRows1(m_dtTableDet, dataGrid1))
        {
            return;
        }

        DataRow row = ((DataRowView)dataGrid1.SelectedItems[0]).Row;
        if (row["midx"] == DBNull.Value)
        {
            return;
        }

        int midx = (int)row["midx"];
        int seq = (int)row["seq"];
        if ((int)row["ocode"] != officeCode)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, Properties.Resources.Str00054));
            return;
        }

        if (!IsOneMidx())
        {
            RefreshSheet(midx, seq, -1, true);
            if (!m_dbDet.IsValidMoveRows1(m_dtTableDet, dataGrid1))
            {
                return;
            }
        }

        if (!CheckEditableSelectedRows())
        {
            return;
        }

        // Same guard chain as moving up, with the DOWN direction.
        if (m_dbDet.IsValidMoveRows2(m_dtTableDet, dataGrid1, TableBase.MoveRowDirection.DOWN, out var firstRowHandle) && m_dbDet.MoveRows(m_dtTableDet, dataGrid1, TableBase.MoveRowDirection.DOWN, firstRowHandle))
        {
            m_InsertedSeq1 = 0;
            m_InsertedSeq2 = 0;
        }
    }

    private void btnRowMove_Click(object sender, RoutedEventArgs e)
    {
        int officeCode = GVar.LoginUser.OfficeCode;
        if (GVar.ConfigDB.AddonMarsaYn)
        {
            officeCode = (int)cmbOffice.SelectedValue;
        }

        if (cmbSort.SelectedIndex != 0)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str07021, Properties.Resources.Str00117, Properties.Resources.Str00054));
            cmbSort.Focus();
            return;
        }

        if (!IsOneMidxSelectedRows())
        {
            MsgBox.ShowInformation(Properties.Resources.Str07043);
            return;
        }

        if (!m_dbDet.IsValidMoveRows1(m_dtTableDet, dataGrid1))
        {
            return;
        }

        DataRow row = ((DataRowView)dataGrid1.SelectedItems[0]).Row;
        if (row["midx"] == DBNull.Value)
        {
            return;
        }

        int midx = (int)row["midx"];
        int seq = (int)row["seq"];
        if ((int)row["ocode"] != officeCode)
        {
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04366, Properties.Resources.Str00054));
            return;
        }

        if (!IsOneMidx())
        {
            RefreshSheet(midx, seq, -1, true);
            if (!m_dbDet.IsValidMoveRows1(m_dtTableDet, dataGrid1))
            {
                return;
            }
        }

        if (!CheckEditableSelectedRows())
        {
            return;
        }

        // Same guard chain, with the DIRECT direction passed to both the check and the move.
        if (m_dbDet.IsValidMoveRows2(m_dtTableDet, dataGrid1, TableBase.MoveRowDirection.DIRECT, out var firstRowHandle) && m_dbDet.MoveRows(m_dtTableDet, dataGrid1, TableBase.MoveRowDirection.DIRECT, firstRowHandle))
        {
            m_InsertedSeq1 = 0;
            m_InsertedSeq2 = 0;
        }
    }

    private void btnMultiEdit_Click(object sender, RoutedEventArgs e)
    {
        MutilEdit();
    }

    private void btnSplit_Click(object sender, RoutedEventArgs e)
    {
        DetailsSplit();
    }

    private void btnDateChange_Click(object sender, RoutedEventArgs e)
    {
        DetailsDateChange();
    }

    private void btnCustChange_Click(object sender, RoutedEventArgs e)
    {
        // When the customer change returns false, the grid selection is cleared.
        if (!DetailsCutomerChange())
        {
            dataGrid1.UnselectAll();
        }
    }

    private void btnProdFilter_Click(object sender, RoutedEventArgs e)
    {
        // The filter is offered only when the detail table has more than one row.
        if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1)
        {
            MsgBox.ShowInformation(Properties.Resources.Str04326);
            return;
        }

        // The last filter text saved in the form config is offered as the default input.
        string filterText = InputBox.Show(Owner, Properties.Resources.Str04221, m_cfgForm.GetValue("상품필터_TEXT", string.Empty), Properties.Resources.Str00058);
        // Blank or whitespace input clears the filter instead of saving it.
        if (!string.IsNullOrWhiteSpace(filterText))
        {
            m_cfgForm.SetValue("상품필터_TEXT", filterText);
            // Single quotes are doubled for the filter expression, and the text is matched
            // anywhere in pname; for example, ab'c becomes [pname] LIKE '%ab''c%'.
            dataGrid1.FilterString = "[pname] LIKE '%" + filterText.Replace("'", "''") + "%'";
            // When nothing matches, the user is told and the filter is removed, but the text stays
            // saved in the config.
            if (dataGrid1.VisibleRowCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04220 + " " + filterText);
                dataGrid1.FilterString = string.Empty;
            }
        }
        else
        {
            dataGrid1.FilterString = string.Empty;
        }
    }

    private void btnPriceList_Click(object sender, RoutedEventArgs e)
    {
        int rowProductCode = GetRowProductCode(tableView1.FocusedRowHandle);
        // Only a positive product code opens the price window; zero or negative codes do nothing.
        if (rowProductCode > 0)
        {
            PriceFluctuationWindow priceFluctuationWindow = new PriceFluctuationWindow(m_bizMode, rowProductCode, fbCustomer.GetCodeToInt());
            priceFluctuationWindow.Owner = Owner;
            priceFluctuationWindow.ShowDialog();
            // On OK, the chosen price is written to the focused row and the price type is recorded
            // with 3 and the window's return number. UpdateDetail then receives the row with the
            // column name price.
            if (priceFluctuationWindow.DialogResult == true)
            {
                DataRowView dataRowView = dataGrid1.GetRow(tableView1.FocusedRowHandle) as DataRowView;
                dataRowView["price"] = priceFluctuationWindow.price;
                ProductTable.inputPriceType(dataRowView.Row, 3, "", priceFluctuationWindow.m_iReturnNo, m_bizMode);
                UpdateDetail(dataRowView.Row, "price", tableView1.FocusedRowHandle);
            }
        }
    }

    private void btnProdInfo_Click(object sender, RoutedEventArgs e)
    {
        int rowProductCode = GetRowProductCode(tableView1.FocusedRowHandle);
        if (rowProductCode <= 0)
        {
            return;
        }

        // GetSetYn returns 1 or 2 for products that get a message instead of the editor. Only 0
        // opens the product editor, and any other value does nothing.
        int setYn = ProductTable.GetSetYn(rowProductCode, GVar.Db);
        if (setYn == 1)
        {
            MessageBox.Show(Properties.Resources.Str07036, Properties.Resources.Str01055);
        }
        else if (setYn == 2)
        {
            MessageBox.Show(Properties.Resources.Str07037, Properties.Resources.Str01055);
        }
        else if (setYn == 0)
        {
            new ProductSaveWindow(SaveMode.EDIT)
            {
                Owner = Owner,
                Code = rowProductCode.ToString()
            }.ShowDialog();
        }
    }

    private void btnCustInfo_Click(object sender, RoutedEventArgs e)
    {
        // An empty customer code shows a message instead of the info window.
        if (fbCustomer.Code == "")
        {
            MessageBox.Show(Properties.Resources.Str05026);
        }
        else
        {
            ShowCustomerInfoWindow(fbCustomer.GetCodeToInt());
        }
    }

    private void cmbSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Runs only on a real change after the items are loaded, so the initial selection neither
        // saves the index nor reloads.
        if (e.RemovedItems.Count != 0 && cmbSort.Items.Count != 0)
        {
            m_cfgForm.SetValue("cmbSort", cmbSort.SelectedIndex.ToString());
            if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1)
            {
                // The reload keeps the slip from the last refresh, and only happens when the table
                // holds more than one row.
                RefreshSheet(m_iLastRefreshMidx, -1, -1, false);
            }
        }
    }

    private void btnDetInfo_Click(object sender, RoutedEventArgs e)
    {
        ToggleButton toggleButton = (ToggleButton)sender;
        ClearCheckOtherButtons(toggleButton);
        // Each toggle's Tag holds its tab index as text; int.Parse throws if the Tag is missing or
        // not numeric.
        int tabIndex = int.Parse(toggleButton.Tag.ToString());
        // A null IsChecked counts as unchecked, which hides the panel.
        bool isShow = toggleButton.IsChecked.GetValueOrDefault();
        ShowDetailPanel(tabIndex, isShow);
    }

    /// <summary>
    /// Unchecks every detail toggle except btn, so only one stays checked. Toggles tied to an
    /// add-on are touched only when that add-on is enabled.
    /// </summary>
    private void ClearCheckOtherButtons(ToggleButton btn)
    {
        if (btn != btnPriceInfo)
        {
            btnPriceInfo.IsChecked = false;
        }

        if (btn != btnReturnInfo)
        {
            btnReturnInfo.IsChecked = false;
        }

        if (GVar.ConfigDB.AddonAnimalTrace && btn != btnAnimalInfo)
        {
            btnAnimalInfo.IsChecked = false;
        }

        if (GVar.ConfigDB.AddonRenlevik && btn != btnRenlevikInfo)
        {
            btnRenlevikInfo.IsChecked = false;
        }

        if (GVar.ConfigDB.AddonSerialManager && btn != btnSerialInfo)
        {
            btnSerialInfo.IsChecked = false;
        }
    }

    /// <summary>
    /// Each view is created collapsed and added to pnlProdDetail; ShowDetailPanel later makes one
    /// of them visible. Callers test ucPriceFluctuation for null to decide whether all five views
    /// exist yet.
    /// </summary>
    private void CreateDetailPanelChildren()
    {
        ucPriceFluctuation = new PriceFluctuation(m_bizMode, GetType().Name)
        {
            Visibility = Visibility.Collapsed
        };
        pnlProdDetail.Children.Add(ucPriceFluctuation);
        ucReturnSlip = new ReturnSlip
        {
            Visibility = Visibility.Collapsed
        };
        pnlProdDetail.Children.Add(ucReturnSlip);
        ucSerialInfo = new SerialInfo
        {
            Visibility = Visibility.Collapsed
        };
        pnlProdDetail.Children.Add(ucSerialInfo);
        ucAnimalTraceInfo = new AnimalTraceInfo(m_bizMode)
        {
            Visibility = Visibility.Collapsed
        };
        pnlProdDetail.Children.Add(ucAnimalTraceInfo);
        ucRenlevikListInfo = new RenlevikListInfo(m_bizMode)
        {
            Visibility = Visibility.Collapsed
        };
        pnlProdDetail.Children.Add(ucRenlevikListInfo);
    }

    private void ShowDetailPanel(int tabIndex, bool _isShow)
    {
        if (!_isShow)
        {
            // The row height is saved before it is collapsed to 0, so showing the panel again
            // restores the same height.
            m_oldGridLen = rowDef1.Height;
            rowDef1.Height = new GridLength(0.0);
            gdSplit1.Visibility = Visibility.Collapsed;
            pnlProdDetail.Visibility = Visibility.Collapsed;
            return;
        }

        if (ucPriceFluctuation == null)
        {
            CreateDetailPanelChildren();
        }

        // Tab indexes map to views as 0 price, 1 return slip, 2 animal trace, 3 Renlevik, 4
        // serial. The previous view is hidden and the new one shown; with the previous index at
        // -1, nothing is hidden.
        if (m_detailPanelTabIndex != tabIndex)
        {
            switch (m_detailPanelTabIndex)
            {
                case 0:
                    ucPriceFluctuation.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    ucReturnSlip.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    ucAnimalTraceInfo.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    ucRenlevikListInfo.Visibility = Visibility.Collapsed;
                    break;
                case 4:
                    ucSerialInfo.Visibility = Visibility.Collapsed;
                    break;
            }

            switch (tabIndex)
            {
                case 0:
                    ucPriceFluctuation.Visibility = Visibility.Visible;
                    break;
                case 1:
                    ucReturnSlip.Visibility = Visibility.Visible;
                    break;
                case 2:
                    ucAnimalTraceInfo.Visibility = Visibility.Visible;
                    break;
                case 3:
                    ucRenlevikListInfo.Visibility = Visibility.Visible;
                    break;
                case 4:
                    ucSerialInfo.Visibility = Visibility.Visible;
                    break;
            }

            m_detailPanelTabIndex = tabIndex;
        }

        rowDef1.Height = m_oldGridLen;
        gdSplit1.Visibility = Visibility.Visible;
        pnlProdDetail.Visibility = Visibility.Visible;
        // The newly shown view is filled from the focused row at once.
        RefreshDetailPanel(tableView1.FocusedRowHandle);
    }

    private void RefreshDetailPanel(int _rowHandle)
    {
        // Nothing is done for a negative row handle, for a hidden panel, or when no tab has been
        // chosen (-1).
        if (_rowHandle < 0 || pnlProdDetail.Visibility != Visibility.Visible || m_detailPanelTabIndex == -1)
        {
            return;
        }

        DataRowView rowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
        int pcode = (int)rowView["pcode"];
        // The Renlevik branch runs before the product-code check below, so its view is refreshed
        // even for product codes 0 and 1.
        if (GVar.ConfigDB.AddonRenlevik)
        {
            if (ucPriceFluctuation == null)
            {
                CreateDetailPanelChildren();
            }

            if (m_detailPanelTabIndex == 3)
            {
                _ = ((m_bizMode != BizMode.SALE) ? rowView["udi"].ToString() : rowView["mdeqsuply"].ToString().Split(new char[1] { '외' })[0]);
                int pCode = (int)rowView["pcode"];
                ucRenlevikListInfo.Refresh(m_bizMode, pCode, Udi);
            }
        }
        else if (m_detailPanelTabIndex == 3)
        {
            m_detailPanelTabIndex = 0;
        }

        // Product codes 0 and 1 stop here, before any of the other detail views are refreshed.
        if (pcode == 0 || pcode == 1)
        {
            return;
        }

        if (ucPriceFluctuation == null)
        {
            CreateDetailPanelChildren();
        }

        switch (m_detailPanelTabIndex)
        {
            case 0:
                // The global g_iSpPriceTermMsgDC is reset to 0 before the price view is refreshed.
                GVar.ConfigDB.g_iSpPriceTermMsgDC = 0;
                ucPriceFluctuation.Refresh(m_bizMode, pcode, fbCustomer.GetCodeToInt());
                break;
            case 1:
                {
                    SaleType saleTypes = (SaleType)Convert.ToSByte(rowView["slip_type"]);
                    SaleTypesCategory saleTypesCategory = GMod.GetSaleTypesCategory(saleTypes);
                    int originMidx;
                    int originSeq = 0;
                    int returnMidx = 0;
                    int returnSeq = 0;
                    // For a return-category slip, the origin keys come from origin_midx and
                    // origin_seq, and the return keys from the row itself. Otherwise the row is
                    // the origin, and both return keys stay 0.
                    if (saleTypesCategory == SaleTypesCategory.ReturnCategory)
                    {
                        originMidx = (int)rowView["origin_midx"];
                        originSeq = (int)rowView["origin_seq"];
                        returnMidx = (int)rowView["midx"];
                        returnSeq = (int)rowView["seq"];
                    }
                    else
                    {
                        originMidx = (int)rowView["midx"];
                        originSeq = (int)rowView["seq"];
                    }

                    ucReturnSlip.Refresh(m_bizMode, saleTypes, originMidx, originSeq, returnMidx, returnSeq);
                    break;
                }
            case 2:
                {
                    int midx = (int)rowView["midx"];
                    int seq = (int)rowView["seq"];
                    string return_yn = rowView["return_yn"].ToString();
                    ucAnimalTraceInfo.Refresh(m_bizMode, midx, seq, return_yn, pcode);
                    break;
                }
            case 3:
                {
                    if (!GVar.ConfigDB.AddonRenlevik)
                    {
                        break;
                    }

                    // In SALE mode the text comes from mdeqsuply, cut before its first '외'; for
                    // example, X외Y gives X. Other modes use the udi column.
                    string udi = ((m_bizMode != BizMode.SALE) ? rowView["udi"].ToString() : rowView["mdeqsuply"].ToString().Split(new char[1] { '외' })[0]);
                    int pCode = (int)rowView["pcode"];
                    ucRenlevikListInfo.Refresh(m_bizMode, pCode, udi);
                    break;
                }
            case 4:
                {
                    int midx = (int)rowView["midx"];
                    int seq = (int)rowView["seq"];
                    // The serial view is keyed by product, customer code, midx and seq.
                    ucSerialInfo.Refresh(pcode, fbCustomer.GetCodeToInt(), midx, seq);
                    break;
                }
        }
    }

    private void ClearDetailPanel()
    {
        // Does nothing while the panel is hidden or no tab is chosen; otherwise it clears only the
        // view of the current tab.
        if (pnlProdDetail.Visibility != Visibility.Visible || m_detailPanelTabIndex == -1)
        {
            return;
        }

        if (ucPriceFluctuation == null)
        {
            CreateDetailPanelChildren();
        }

        switch (m_detailPanelTabIndex)
        {
            case 0:
                {
                    ucPriceFluctuation.Refresh_Clear();
                    return;
                }
            case 1:
                {
                    ucReturnSlip.Refresh_Clear();
                    return;
                }
            case 2:
                {
                    ucAnimalTraceInfo.Refresh_Clear();
                    return;
                }
            case 3:
                {
                    ucRenlevikListInfo.Refresh_Clear();
                    return;
                }
            case 4:
                {
                    ucSerialInfo.Refresh_Clear();
                    return;
                }
            default:
                {
                    return;
                }
        }
    }

    /// <summary>
    /// Returns the row's m_dbDet.KeyField2 value and hands back its KeyField value through _midx.
    /// For a negative handle both are -1.
    /// </summary>
    private int GetRowKey(int _rowHandle, out int _midx)
    {
        _midx = -1;
        if (_rowHandle < 0)
        {
            return -1;
        }

        DataRowView dataRowView = dataGrid1.GetRow(_rowHandle) as DataRowView;
        _midx = (int)dataRowView.Row[m_dbDet.KeyField];
        return (int)dataRowView.Row[m_dbDet.KeyField2];
    }

    private int GetRowMidx(int _rowHandle)
    {
        if (_rowHandle < 0)
        {
            return -1;
        }

        // Returns -1 when the handle does not yield a DataRowView or when the key field is null.
        if (!(dataGrid1.GetRow(_rowHandle) is DataRowView dataRowView) || dataRowView.Row[m_dbDet.KeyField] == DBNull.Value)
        {
            return -1;
        }

        return (int)dataRowView.Row[m_dbDet.KeyField];
    }

    /// <summary>
    /// Returns the focused row's midx and hands back its seq through _seq. Both are -1 when nothing
    /// is focused or midx is null.
    /// </summary>
    public int GetFocusedRowMidxSeq(out int _seq)
    {
        _seq = -1;
        DataRowView dataRowView = (DataRowView)dataGrid1.GetFocusedRow();
        if (dataRowView == null || dataRowView.Row["midx"] == DBNull.Value)
        {
            return -1;
        }

        _seq = (int)dataRowView.Row["seq"];
        return (int)dataRowView.Row["midx"];
    }

    /// <summary>
    /// Same lookup as GetFocusedRowMidxSeq without the seq; -1 when no row is focused or midx is
    /// null.
    /// </summary>
    public int GetFocusedRowMidx()
    {
        DataRowView dataRowView = (DataRowView)dataGrid1.GetFocusedRow();
        if (dataRowView == null || dataRowView.Row["midx"] == DBNull.Value)
        {
            return -1;
        }

        return (int)dataRowView.Row["midx"];
    }
}
