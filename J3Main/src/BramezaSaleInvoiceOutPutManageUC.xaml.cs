/*
 * A DevExpress-grid MDI child window that lists sale shipments and manages their delivery-invoice
 * output. The constructor reads the per-user form and grid settings. The Loaded handler then runs
 * InitControls once, and closes the window if that fails. InitControls restores saved filter
 * choices, builds the search items, combo sources and the empty PlayAuto and error tables, and
 * limits the office list to offices with a CJ invoice key. The toolbar buttons and the F5/F7/F8
 * keys query, print and export the grid. Enter-key handling moves focus between the printer
 * columns and the search box. Closing saves the form settings and the grid layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using J3Main.UserControls;
using DevExpress.Xpf.Grid;
using System.Security.Cryptography;

using MjLib;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.DbObject;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using J3Main.Properties;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// MarsaSaleInvoiceOutPutManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BramezaSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        #region 변수 선언...
        private int m_lastCjKeyOcode = -1;

        /// <summary>
        /// Main result table for the grid; SetFirstGridFocus only acts when it holds at least one
        /// row.
        /// </summary>
        System.Data.DataTable m_dtTable;

        /// <summary>
        /// Per-user form settings; InitControls reads saved selections from it and the Closing
        /// handler passes it back to ClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Per-user grid settings, looked up by the form config's ID and applied to dataGrid1 in
        /// InitSpread.
        /// </summary>
        IConfigManager m_cfgGrid;

        private CustomersFindWindow.Params m_CustParams;

        private bool m_bAutoInvoicePrint;
        private string m_sPrintinvoice;

        /// <summary>
        /// Starts as null and gets its columns in InitControls, from a copy of ModShopLinker's
        /// empty error-table layout.
        /// </summary>
        private System.Data.DataTable m_dtTable_Err;            // Error Table..
        private System.Data.DataTable m_dtTable_CjKey;
        private System.Data.DataTable m_dtTable_Cj_Base;


        private ModPlayAuto20 m_ModPlayAuto; //Playauto
        /// <summary>
        /// Null until InitControls gives it three string columns: bundle_no, invc_no and msg.
        /// </summary>
        private System.Data.DataTable m_dtTable_PlayAuto;
        private System.Data.DataTable m_dtTable_Err_PlayAuto;

        private SaleOpenMarketTable m_saleMkDbObject;

        private EmployeesFindWindow.Params m_employeesParams;       // 작성자

        private bool m_bPaginatorExYn;

        /// <summary>
        /// Grid field names filled in the constructor: invoice number, shipping charge, freight and
        /// box codes, both printers, inspection type, and the consignee phone, zipcode and address
        /// fields.
        /// </summary>
        private List<string> m_changeFields;

        private System.Data.DataTable m_dtInvoiceProd_Sale;     // CJ의 상품구분을 위한 데이터테이블
        private System.Data.DataTable m_dtMappingProd_Sale;
        private System.Data.DataTable m_dtSaleStay_Sale;


        /// <summary>
        /// Cleared at the start of InitControls and set to true only after every setup step has
        /// run.
        /// </summary>
        private bool m_bIsInitControls;


        private ReceiptOptionWindow m_receiptOptions;   // 출력시 옵션
        #endregion

        #region 생성자... MarsaSaleInvoiceOutPutManageUC()
        public BramezaSaleInvoiceOutPutManageUC()
        {
            InitializeComponent();
            m_dtTable_Err = null;

            // 사용자 설정 파일 읽기..
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so m_cfgForm has to be read first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The shared ModPlayAuto20 instance is reused rather than a new object being created.
            m_ModPlayAuto = ModPlayAuto20.Instance;
            m_dtTable_PlayAuto = null;
            m_dtTable_Err_PlayAuto = null;

            // The open-market sale table object is bound to the global database in SALE mode.
            m_saleMkDbObject = new SaleOpenMarketTable(GVar.Db, BizMode.SALE);
            m_changeFields = new List<string>();
            m_changeFields.Add("invoiceno_det_moto");
            m_changeFields.Add("shipcharge");
            m_changeFields.Add("invoiceno_frt_dv_cd");
            m_changeFields.Add("invoiceno_box_type_cd");
            m_changeFields.Add("invoiceprinter");
            m_changeFields.Add("shipprinter");
            m_changeFields.Add("inspection_type");

            m_changeFields.Add("consignee_telno");
            m_changeFields.Add("consignee_hpno");
            m_changeFields.Add("consignee_zipcode");
            m_changeFields.Add("consignee_address");





        }


        #endregion

        /// <summary>
        /// 폼 최초 로딩되었을 때 호출.. Loaded 이벤트 핸들러 안에서 한번만 호출되게
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls means setup did not finish, so the window closes
            // instead of showing half-built controls.
            if (InitControls() == false)
            {
                this.Close();       // 폼 종료..
            }
        }

        /// <summary>
        /// 폼 종료할 때 호출
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The form settings are handed to the common closing logic before the grid layout is
            // saved.
            base.ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each shortcut only fires with no modifier keys held, so Shift+F5 or Ctrl+F7 pass
            // through untouched.
            switch (e.Key)
            {
                case Key.F5:       // 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F7:       // 인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:       // 엑셀내보내기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }


        /// <summary>
        /// 인쇄.. 툴바 버튼 클릭시 호출..
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without print permission the user gets an information message and no print dialog
            // opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;

            // The centre header is built as the label, then "start ~ end" in short date form, then
            // the customer label and text only when a customer code is chosen, and finally " )".
            printContent.Header.CenterText = Properties.Resources.Str04545 + " " +
                dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();

            if (fbCustomersBuy.Code != string.Empty)
                printContent.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;

            printContent.Header.CenterText += " )";

            // Printing is forced to landscape.
            printContent.IsLandscape = true;

            // Sends the assembled header content to the grid's print dialog.
            dataGrid1.PrintDialog(printContent, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the current grid to Excel.
            GMod.ExportToExcel(dataGrid1, false);
        }



        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the grid data.
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// 조회 버튼..
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // After a search-box query, focus moves into the grid if rows came back.
            this.SetFirstGridFocus();
        }

        /// <summary>
        /// 첫번째 그리드로 포커스 이동
        /// </summary>
        private void SetFirstGridFocus()
        {
            // With rows present, the search box is emptied and row 0 is focused. The
            // invoice-printer column is chosen if visible, otherwise the ship-printer column, and
            // its editor is opened for direct input.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                searchManageBox.SetEmpty();

                dataGrid1.Focus();
                dataGrid1.View.FocusedRowHandle = 0;

                if (col_invoiceprinter.Visible == true)
                {
                    dataGrid1.CurrentColumn = col_invoiceprinter;
                }
                else if (col_shipprinter.Visible == true)
                {
                    dataGrid1.CurrentColumn = col_shipprinter;
                }

                dataview.ShowEditor();
            }
        }


        private void btnSaleLink_Click(object sender, RoutedEventArgs e)
        {
            // 쇼핑몰 매출 등록된 정보는 배치로 등록하지 않고 즉시등록한다.
            if (!GVar.Auth.CheckAuth("SaleSaveUC", BizMode.SALE.ToString(),
                    AuthorityType.INPUT, false, true, true))
                return;

            SaleTrans();
        }

        /// <summary>
        /// 메모판에서 쎌 이동시 현재 위치에서 다음 Edit 가능한 위치로 이동
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // This uses the WPF IsInitialized property, not m_bIsInitControls, to ignore column
            // changes raised during construction.
            if (this.IsInitialized == false)
            {
                return;
            }

            // Only moves caused by Enter are redirected, so mouse clicks and other navigation keep
            // the column the user picked.
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid1.IsEnterKeyPressed == false)
                return;

            // Enter leaving the invoice-printer column goes to the ship-printer column when
            // visible. Otherwise focus returns to the search box text for the next entry.
            if (e.OldColumn.FieldName == "invoiceprinter")
            {
                if (col_shipprinter.Visible == true)
                {
                    dataGrid1.CurrentColumn = col_shipprinter;
                }
                else
                {
                    searchManageBox.SetFocusTxt();
                    return;
                }
            }

            // Enter leaving the ship-printer column always returns focus to the search box.
            if (e.OldColumn.FieldName == "shipprinter")
            {
                searchManageBox.SetFocusTxt();
                return;
            }

            // If Enter lands on a column that is not editable, the view steps to the next cell.
            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                dataview.MoveNextCell();
            }

        }

        /// <summary>
        /// Tab Focus를 받는 Column..
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bTab = true;

            // An unknown field name is never a tab stop.
            if (dataGrid1.Columns[_fieldName] == null)
                return false;

            // Only an explicit AllowEditing of False excludes a column; Default and True both
            // leave it as a tab stop.
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                bTab = false;
            }


            return bTab;
        }

        #region InitControls..
        private bool InitControls()
        {
            // If common loading fails, setup stops here and the caller closes the window.
            if (LoadedCommon(m_cfgForm) == false)
            {
                return false;
            }

            m_bIsInitControls = false;

            // Saved combo indexes default to "0" when no value is stored; the sale-type index goes
            // through GMod.ConvertToInt instead of int.Parse.
            cmbEdiType.SelectedIndex = int.Parse(m_cfgForm.GetValue("송장출력여부", "0"));
            cmbInspectionType.SelectedIndex = int.Parse(m_cfgForm.GetValue("패킹검수여부", "0"));
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬조건", "0"));
            cmbIsSaleType.SelectedIndex = GMod.ConvertToInt(m_cfgForm.GetValue("매출처리여부", "0"));
            // The "change sender to orderer" option is stored as a bool string and defaults to
            // false.
            chkSenderChanged.IsChecked = bool.Parse(m_cfgForm.GetValue("송장출력_발송자를주문자로변경", false.ToString()));
            cmbInvoiceType.SelectedIndex = int.Parse(m_cfgForm.GetValue("송장구분", "0"));

            // 출력시 바로가기
            SetEdiState();

            // 검색 조건 설정...
            ArrayList list = new ArrayList();
            // Search fields use the "m." alias in their column names, paired with Korean display
            // labels.
            list.Add(new SearchManageBox.SearchItem("m.invoiceno_det_moto", "송장번호"));
            list.Add(new SearchManageBox.SearchItem("m.consignee_name", "수화인명"));
            list.Add(new SearchManageBox.SearchItem("m.consignee_zipcode", "우편번호"));
            list.Add(new SearchManageBox.SearchItem("m.consignee_addr_m", "주소일반"));
            list.Add(new SearchManageBox.SearchItem("m.consignee_addr_d", "주소상세"));
            list.Add(new SearchManageBox.SearchItem("m.p_clsfcd", "도착지서브"));
            searchManageBox.Setting(list, 2, m_cfgForm);

            InitFormConfig();
            InitSpread();

            // The checkbox setting is compared with "False". That value, or a missing key, selects
            // multiple-row selection that survives clicks outside the checkbox selector; any other
            // stored value switches to single-row selection.
            string strCheckYN = m_cfgForm.GetValue("chkShowRectangle", false.ToString());

            if (strCheckYN == false.ToString())
            {
                chkShowRectangle.IsChecked = false;
                dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
            else
            {
                chkShowRectangle.IsChecked = true;
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }




            // The date range becomes yesterday through today: ToDay sets both ends, then the start
            // moves back one day.
            dtpDate.ToDay();
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);   // 최근 하루전 날자로 셋팅한다.

            // 플레이 Auto가 체크된 상태만 가져온다.
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsPlayAutoYn = true;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = BizMode.SALE;

            fbCustomersBuy.Parms = m_CustParams;

            // Each error table gets its own copy of the empty layout, so rows added to one do not
            // appear in the other.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();      // 오류 테이블..
            m_dtTable_Err_PlayAuto = ModShopLinker.GetSLErrEmptyTable().Copy();     // playautoo

            m_dtTable_PlayAuto = new DataTable();

            DataColumn colBundle_No = new DataColumn("bundle_no", typeof(string));
            m_dtTable_PlayAuto.Columns.Add(colBundle_No);

            DataColumn colInvc_No = new DataColumn("invc_no", typeof(string));
            m_dtTable_PlayAuto.Columns.Add(colInvc_No);

            DataColumn colMsg = new DataColumn("msg", typeof(string));
            m_dtTable_PlayAuto.Columns.Add(colMsg);

            // 송장 공급자 설정 추가
            var offCboData = new FillComboBoxUtil.FillComboBoxData();
            // 송장 공급자의 전체 데이터
            string testDataSQl = "SELECT o.code, o.comp_name" +
                " FROM offices AS o";

            // CJ 송장키가 등록된 오피스만 조회되게
            string strDataSql2 = " INNER JOIN cj_invoice_key AS cj ON o.code = cj.ocode";

            string strDataSql5 = " GROUP BY o.code, o.comp_name";

            testDataSQl += strDataSql2;
            testDataSQl += strDataSql5;

            offCboData.FullSql = testDataSQl;
            offCboData.ValueField = "code";
            offCboData.DisplayField = "comp_name";
            // No top item is added, and the login user's office is preselected.
            FillComboBoxUtil.Fill(cmbOffices, offCboData, FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            m_employeesParams = new EmployeesFindWindow.Params("");
            // Employee search allows several authors to be picked at once.
            m_employeesParams.IsAllowMultiSelect = true;
            m_employeesParams.Ocode = -1;
            fbEmployees.Parms = m_employeesParams;

            // The grid's author column shows employee names from the employee table's combo items.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 송장 처리 여부 셋팅
            InitInvoiceSender();


            // Reached only when every setup step above has completed.
            m_bIsInitControls = true;
            return true;
        }

        /// <summary>
        /// 스프레드 컨트롤 초기화..
        /// </summary>
        private void InitSpread()
        {
            // Applies the saved grid style, then number formats: quantity uses the configured
            // decimal count and shipcharge the default number format.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum); // 수량 설정
            dataGrid1.SetColumnTypeNumber("shipcharge");    // 자동 정수.

            // 배송구분 Set..
            cmbColFrtDvCD.ItemsSource = SetComboBox_Cj(0);
            cmbColBoxTypeCd.ItemsSource = SetComboBox_Cj(1);
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            #region 송장검수 콤보박스 항목셋팅
            // Packing-inspection options map the PackingInspection NOT_DONE and DONE values, cast
            // to sbyte, to their Korean labels.
            var boolCbData = new List<KeyValuePair<sbyte, string>>();
            boolCbData.Add(new KeyValuePair<sbyte, string>((sbyte)PackingInspection.NOT_DONE, "미완료"));
            boolCbData.Add(new KeyValuePair<sbyte, string>((sbyte)PackingInspection.DONE, "완료"));
            cmbInspectionType_Grid.ItemsSource = boolCbData;
            #endregion
        }

        #endregion

        #region SetComboBox_Cj.. 박스타입, 배송사항 Set...


        /// <summary>
        /// Builds a small code/name lookup table for the grid combo columns. Type 0 gives three
        /// freight rows coded 1–3, type 1 gives five box sizes coded 1–5, and any other value
        /// returns the two columns with no rows.
        /// </summary>
        private System.Data.DataTable SetComboBox_Cj(int _iType)
        {
            string sCjType = string.Empty;
            DataTable dtTable = new DataTable();
            DataColumn col = new DataColumn("code", typeof(int));
            dtTable.Columns.Add(col);
            col = new DataColumn("name", typeof(string));
            dtTable.Columns.Add(col);

            if (_iType == 0)
            {
                DataRow row;
                row = dtTable.NewRow();
                row["code"] = 1;
                row["name"] = "선불";

                dtTable.Rows.Add(row);

                row = dtTable.NewRow();
                row["code"] = 2;
                row["name"] = "착불";

                dtTable.Rows.Add(row);

                row = dtTable.NewRow();
                row["code"] = 3;
                row["name"] = "신용";
                dtTable.Rows.Add(row);
            }
            else if (_iType == 1)
            {
                DataRow row;
                row = dtTable.NewRow();
                row["code"] = 1;
                row["name"] = "극소";
                dtTable.Rows.Add(row);
                row = dtTable.NewRow();
                row["code"] = 2;
                row["name"] = "소";
                dtTable.Rows.Add(row);
                row = dtTable.NewRow();
                row["code"] = 3;
                row["name"] = "중";
                dtTable.Rows.Add(row);
                row = dtTable.NewRow();
                row["code"] = 4;
                row["name"] = "대";
                dtTable.Rows.Add(row);
                row = dtTable.NewRow();
                row["code"] = 5;
                row["name"] = "특대";
                dtTable.Rows.Add(row);
            }

            // AcceptChanges marks the added rows as unchanged, so the lookup table carries no
            // pending row state.
            dtTable.AcceptChanges();

            return dtTable;

        }
        #endregion
    }
}
