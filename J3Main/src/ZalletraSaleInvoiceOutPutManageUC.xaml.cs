/*
 * Shows sales records grouped by delivery box so shipping invoices can be printed, with query,
 * print and Excel export, and F5, F7 and F8 as shortcuts for those three buttons. The constructor
 * loads the per-user form config and then the grid config keyed by that form config's ID. The
 * Loaded handler then runs InitControls, which restores combo selections, search fields, selection
 * mode and the option panel from that config. If common loading fails, the screen closes. Grid
 * handlers fill two computed columns from row fields and steer Enter-key movement between the two
 * printer columns and the search box. Closing saves the form config and the grid layout.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Printing;
using System.Windows.Controls;

using MjLib;
using MjWpfControls;
using MjWpfForms.ZipCode;

using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Scheduler;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;


namespace J3Main
{
    /// <summary>
    /// 송장출력 매출자료조회
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        #region ================================= 폼 전역변수 선언 =================================
        /// <summary>
        /// Row source read by SetFirstGridFocus; it only moves focus when this holds at least one
        /// row.
        /// </summary>
        private System.Data.DataTable m_dtTable = null;
        private BizMode m_BizMode = BizMode.SALE;
        private MjLib.IConfigManager m_cfgForm = null;
        private MjLib.IConfigManager m_cfgGrid = null;
        private ProjectFindWindow.Params m_parm = null;
        private CustomersFindWindow.Params m_CustParams = null;

        private int m_iOcode = 0;
        private string m_sInvoiceCompanySno = string.Empty;
        private bool m_bAutoInvoicePrint = false;						//송장출력창 열리자마자 프린트 옵션
        private bool m_bPrintProdSetComponent = false;
        private string m_sPrintinvoice = string.Empty;

        private string m_sPartner_key = string.Empty;
        private string m_sApi_key = string.Empty;

        private System.Data.DataTable m_dtTable_Err = null;

        private System.Data.DataTable m_dtTable_CjKey = null;
        private System.Data.DataTable m_dtTable_Cj_Base = null;

        private System.Data.DataTable m_dtTable_KdexpKey = null;
        private System.Data.DataTable m_dtTable_Kdexp_Base = null;

        private OptionWindowHelper m_helper;
        #endregion

        /// <summary>
        /// The form config is loaded before the grid config because the grid config is looked up by
        /// the form config's ID. The control's Name is the BizMode text, for example "SALE" for the
        /// default mode.
        /// </summary>
        public ZalletraSaleInvoiceOutPutManageUC(BizMode _bizmode)
        {
            this.InitializeComponent();

            m_dtTable_Err = null;

            this.m_BizMode = _bizmode;
            this.Name = this.m_BizMode.ToString();
            this.Title = "매출자료 배송박스별 송장출력";

            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_helper = new OptionWindowHelper(this.m_cfgForm);
        }
        #region ================================= Private Events =================================
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or any of the init steps fails, the screen closes instead of
            // staying half set up.
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // The form config is saved before the grid layout.
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Each shortcut fires only with no modifier held, so Shift+F5 or Ctrl+F7 does nothing
            // here. PerformClick goes through the button, so its Click handler runs as if the user
            // had clicked it.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnExcel);
                    }
                    break;


            }

        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without the print permission the user only gets an information message and no print
            // dialog opens.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent header = new MjDataGridPrintContent();

            header.Header.Title = this.Title;
            header.Header.LeftText = GVar.LoginUser.OfficeName;

            //조회기간
            header.Header.CenterText = J3Main.Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString();

            //거래처별
            if (fbCustomersBuy.Code != string.Empty)
            {
                header.Header.CenterText += J3Main.Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
            }
            header.Header.CenterText += " )";

            header.IsLandscape = true;

            this.dataGrid1.PrintDialog(header);
        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Both arguments are passed as false for a plain query.
            this.RefreshSheet(false, false);
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);

            // The focus jump only runs with the Zalletra563 add-on enabled. It runs after the
            // query so that it sees the table the query produced.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                SetFirstGridFocus();
            }
        }

        private void SetFirstGridFocus()
        {
            // Nothing happens on an empty result, so the search box keeps its text and focus.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                // The search text is cleared before focus moves to the grid, so the next scan or
                // typed entry starts fresh.
                searchManageBox.SetEmpty();

                this.dataGrid1.Focus();
                this.dataGrid1.View.FocusedRowHandle = 0;

                // The invoice printer column is preferred. If neither printer column is visible,
                // the current column stays as it was.
                if (col_invoiceprinter.Visible)
                {
                    this.dataGrid1.CurrentColumn = col_invoiceprinter;
                }
                else if (col_shipprinter.Visible)
                {
                    this.dataGrid1.CurrentColumn = col_shipprinter;
                }

                // Opens the editor right away so the first row's cell can be changed without
                // another click or key press.
                this.dataview.ShowEditor();
            }
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes raised while the control is still initializing are ignored.
            if (!this.IsInitialized)
            {
                return;
            }

            // Only column moves caused by Enter count. Moves made with Tab, arrow keys or the
            // mouse pass through unchanged.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
            {
                return;
            }

            //송장인쇄열에서 엔터키로 넘어왔을때
            if (e.OldColumn.FieldName == "invoiceprinter")
            {
                // The sequence is invoice printer, then ship printer, then the search box. If the
                // ship printer column is hidden, Enter goes straight back to the search box.
                if (col_shipprinter.Visible)
                {
                    dataGrid1.CurrentColumn = col_shipprinter;
                }
                else
                {
                    //다음 열이 없으면 검색에 포커스 호출
                    this.searchManageBox.SetFocusTxt();
                    return;
                }
            }

            //송품장인쇄열에서 엔터키로 넘어왔을때
            if (e.OldColumn.FieldName == "shipprinter")
            {
                //다음 열이 없으면 검색에 포커스 호출
                this.searchManageBox.SetFocusTxt();
                return;
            }

            // For any other column, a cell the user cannot edit is skipped with MoveNextCell, so
            // Enter does not stop on a read-only column.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview.MoveNextCell();
            }
        }

        /// <summary>
        /// A column is a stop unless it is missing from the grid or has AllowEditing explicitly set
        /// to False. Both Default and True count as stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bResult = true;

            if (dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bResult = false;
            }

            return bResult;
        }
        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                //배송비 항목
                if (e.Column == col_shipcharge_name)
                {
                    String sShipChargeName = string.Empty;

                    // The label is built only when all three price fields are present. If any one
                    // is DBNull, the cell shows an empty string.
                    if (e.GetListSourceFieldValue("deli_price") != DBNull.Value && e.GetListSourceFieldValue("add_price") != DBNull.Value && e.GetListSourceFieldValue("island_price") != DBNull.Value)
                    {
                        double dDeliPrice = Convert.ToDouble(e.GetListSourceFieldValue("deli_price").ToString());
                        double dAddPrice = Convert.ToDouble(e.GetListSourceFieldValue("add_price").ToString());
                        double dIslandPrice = Convert.ToDouble(e.GetListSourceFieldValue("island_price").ToString());

                        // Each price above zero adds its label in a fixed order. For example,
                        // deli_price 3000, add_price 0 and island_price 2000 give "기본배송비 +
                        // 도서산간배송비". If all three are zero, the label is empty.
                        if (dDeliPrice > 0)
                        {
                            sShipChargeName = "기본배송비";
                        }

                        if (dAddPrice > 0)
                        {
                            if (sShipChargeName == "")
                            {
                                sShipChargeName = "냉동배송비";
                            }
                            else
                            {
                                sShipChargeName += " + 냉동배송비";
                            }
                        }

                        if (dIslandPrice > 0)
                        {
                            if (sShipChargeName == "")
                            {
                                sShipChargeName = "도서산간배송비";
                            }
                            else
                            {
                                sShipChargeName += " + 도서산간배송비";
                            }
                        }
                    }

                    e.Value = sShipChargeName;
                }
                //공급가액
                else if (e.Column == col_shipcharge_novat)
                {
                    if (e.GetListSourceFieldValue("shipcharge") != DBNull.Value)
                    {
                        // The ship charge is treated as VAT-inclusive at 10%, and the amount
                        // before VAT is rounded to a whole number. For example, 3300 / 1.1 gives
                        // 3000. Math.Round rounds midpoints to the even number.
                        double dShipChargeSum = Convert.ToDouble(e.GetListSourceFieldValue("shipcharge"));
                        double dVat = 0.10;
                        e.Value = Math.Round(dShipChargeSum / (1 + dVat));
                    }
                }
            }
        }
        #endregion

        #region ================================= Private Methods ================================

        /// <summary>
        /// 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // LoadedCommon must succeed before any config value is read. A false result makes the
            // Loaded handler close the screen.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            InitFormConfig();

            // Both indexes come from saved strings with "0" as the default. int.Parse throws if
            // the stored text is not a number. SetEdiState runs after the two combos are set so it
            // sees the restored selections.
            this.cmbDeliveryType.SelectedIndex = int.Parse(m_cfgForm.GetValue("택배사여부", "0"));
            this.cmbEdiType.SelectedIndex = int.Parse(m_cfgForm.GetValue("송장출력여부", "0"));
            SetEdiState();

            System.Collections.ArrayList sClist = new System.Collections.ArrayList();
            // Each item pairs a query field expression with its caption. The first five fields
            // come from the sales and address tables, and the last two are consignee addresses on
            // the invoice table.
            sClist.Add(new J3Main.UserControls.SearchManageBox.SearchItem("c.addr_m", J3Main.Properties.Resources.Str05083, false));
            sClist.Add(new J3Main.UserControls.SearchManageBox.SearchItem("c.addr_d", J3Main.Properties.Resources.Str05084, false));
            sClist.Add(new J3Main.UserControls.SearchManageBox.SearchItem("m.remarks", "매출비고", false));
            sClist.Add(new J3Main.UserControls.SearchManageBox.SearchItem("m.dealnum", "거래번호", false));
            sClist.Add(new J3Main.UserControls.SearchManageBox.SearchItem("h.invoiceno_det_moto", "송장번호", false));
            sClist.Add(new J3Main.UserControls.SearchManageBox.SearchItem("h.consignee_addr_m", "배송주소일반", false));
            sClist.Add(new J3Main.UserControls.SearchManageBox.SearchItem("h.consignee_addr_d", "배송주수상세", false));

            this.searchManageBox.Setting(sClist, 2, m_cfgForm);

            // The grid is styled after the search box is set up and before the selection mode
            // below is applied.
            this.InitSpread();

            // The checkbox state is stored as bool text. Only "False" or a missing value turns it
            // off; any other text counts as checked.
            string visitTake = m_cfgForm.GetValue("chkShowRectangle", false.ToString());
            if (visitTake == false.ToString())
            {
                chkShowRectangle.IsChecked = false;

                // Unchecked means cell selection, and the selection is kept when the user clicks
                // outside the checkbox selector. Checked means row selection, and that selection
                // is not kept.
                dataGrid1.SelectionMode = MultiSelectMode.Cell;

                this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
            else
            {
                chkShowRectangle.IsChecked = true;

                dataGrid1.SelectionMode = MultiSelectMode.Row;

                this.dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }

            visitTake = m_cfgForm.GetValue("chkShowExpand", false.ToString());
            if (visitTake == false.ToString())
            {
                chkShowExpand.IsChecked = false;
            }
            else
            {
                chkShowExpand.IsChecked = true;
            }

            dtpDate.ToDay();
            // SelectedDate1 is set after ToDay, so the range starts one day before the current
            // moment.
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1.0);

            // The customer finder allows picking several customers and is limited to the login
            // office and this screen's BizMode.
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = this.m_BizMode;

            fbCustomersBuy.Parms = m_CustParams;

            // The warehouse combo gets an ALL item at the top and restores the saved choice; the
            // default "-1" is used when nothing was saved.
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("배송박스별송장출력_창고", "-1"));

            // Copy gives this screen its own error table with the shared empty table's columns, so
            // rows added here do not change the source table.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            // The panel is hidden first, so it shows only when the add-on check below turns it on.
            dpPrintOptionZalletra.Visibility = Visibility.Collapsed;

            // The print option panel stays collapsed unless the Zalletra563 add-on is on. Only
            // then is the load place sort order restored.
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {
                dpPrintOptionZalletra.Visibility = Visibility.Visible;
                m_helper.LoadSettingComboBoxIndex(cmbOrderByLoadPlace, "송장인쇄_적재위치정렬_Position", "0");
            }

            return true;
        }

        private void InitSpread()
        {
            // The view style is applied first, and then the number columns get their formats.
            // Quantity uses the configured quantity decimals, weight and volume use the weight
            // decimals, and both charge columns show no decimals.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this
                , MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None
                );

            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("sum_weight_box", GVar.ConfigDB.OptWgtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("sum_volume", GVar.ConfigDB.OptWgtDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("shipcharge", 0, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("shipcharge_novat", 0, false, false, true, false);

            // The three combo columns take their lists from SetComboBox_Cj: 0 gives freight type,
            // 1 gives box size, and 2 gives the destination base.
            cmbColFrtDvCD.ItemsSource = SetComboBox_Cj(0);
            cmbColBoxTypeCd.ItemsSource = SetComboBox_Cj(1);
            cmbColShipBaseType.ItemsSource = SetComboBox_Cj(2);

            J3Main.Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);
        }

        /// <summary>
        /// Builds a small code/name table for a combo column. Any _iType other than 0, 1 or 2
        /// returns the table with its two columns and no rows.
        /// </summary>
        private System.Data.DataTable SetComboBox_Cj(int _iType)
        {
            string sSubQuery = string.Empty;

            //--------------------------------------------------------------
            //운임구분
            //--------------------------------------------------------------
            //1.선불
            //2.착불
            //3.신용
            //--------------------------------------------------------------
            //박스종류
            //--------------------------------------------------------------
            //1.극소
            //2.소
            //3.중
            //4.대
            //5.특대
            //--------------------------------------------------------------
            //도착지 기준 구분
            //--------------------------------------------------------------
            //0.기본배송처
            //1.배송처1
            //2.배송처2
            //3.배송처3
            //4.배송처4
            //5.배송처5
            //--------------------------------------------------------------

            DataTable dtTable = new DataTable();
            dtTable.Columns.Add(new System.Data.DataColumn("code", typeof(int)));
            dtTable.Columns.Add(new System.Data.DataColumn("name", typeof(string)));

            // Freight type codes run from 1 to 3.
            if (_iType == 0)   //운임구분
            {
                DataRow drNewRow = dtTable.NewRow();
                drNewRow["code"] = 1;
                drNewRow["name"] = "선불";
                dtTable.Rows.Add(drNewRow);

                DataRow drNewRow1 = dtTable.NewRow();
                drNewRow1["code"] = 2;
                drNewRow1["name"] = "착불";
                dtTable.Rows.Add(drNewRow1);

                DataRow drNewRow2 = dtTable.NewRow();
                drNewRow2["code"] = 3;
                drNewRow2["name"] = "신용";
                dtTable.Rows.Add(drNewRow2);
            }
            else if (_iType == 1)  //박스종류
            {
                DataRow drNewRow0 = dtTable.NewRow();
                drNewRow0["code"] = 1;
                drNewRow0["name"] = "극소";
                dtTable.Rows.Add(drNewRow0);

                DataRow drNewRow1 = dtTable.NewRow();
                drNewRow1["code"] = 2;
                drNewRow1["name"] = "소";
                dtTable.Rows.Add(drNewRow1);

                DataRow drNewRow2 = dtTable.NewRow();
                drNewRow2["code"] = 3;
                drNewRow2["name"] = "중";
                dtTable.Rows.Add(drNewRow2);

                DataRow drNewRow3 = dtTable.NewRow();
                drNewRow3["code"] = 4;
                drNewRow3["name"] = "대";
                dtTable.Rows.Add(drNewRow3);

                DataRow drNewRow4 = dtTable.NewRow();
                drNewRow4["code"] = 5;
                drNewRow4["name"] = "특대";
                dtTable.Rows.Add(drNewRow4);
            }
            else if (_iType == 2)     //도착지 기준 구분
            {
                DataRow drNewRow0 = dtTable.NewRow();
                drNewRow0["code"] = 0;
                drNewRow0["name"] = "기본배송처";
                dtTable.Rows.Add(drNewRow0);

                DataRow drNewRow1 = dtTable.NewRow();
                drNewRow1["code"] = 1;
                drNewRow1["name"] = "배송처1";
                dtTable.Rows.Add(drNewRow1);

                DataRow drNewRow2 = dtTable.NewRow();
                drNewRow2["code"] = 2;
                drNewRow2["name"] = "배송처2";
                dtTable.Rows.Add(drNewRow2);

                DataRow drNewRow3 = dtTable.NewRow();
                drNewRow3["code"] = 3;
                drNewRow3["name"] = "배송처3";
                dtTable.Rows.Add(drNewRow3);

                DataRow drNewRow4 = dtTable.NewRow();
                drNewRow4["code"] = 4;
                drNewRow4["name"] = "배송처4";
                dtTable.Rows.Add(drNewRow4);

                DataRow drNewRow5 = dtTable.NewRow();
                drNewRow5["code"] = 5;
                drNewRow5["name"] = "배송처5";
                dtTable.Rows.Add(drNewRow5);
            }

            // AcceptChanges marks the added rows as Unchanged, so the list does not show up as
            // pending inserts.
            dtTable.AcceptChanges();

            return dtTable;
        }
        #endregion      //  private Methods End//
    }
}
