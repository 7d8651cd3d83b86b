/*
 * Backs a WPF MDI screen that lists sales-order invoice lines for orders that have
 * playauto20_ord_m bundle numbers. From that list the user can edit invoice fields inline, add or
 * delete extra invoice rows, register invoices with the courier through ModCjDelivery, print
 * labels, and push invoice numbers to ModPlayAuto20. RefreshSheet builds one large SQL query from
 * the filter controls and fills m_dtTable, which every other action reads and updates in place.
 * Grid edits go through dataview_CellValueChanged into ChangeFrtAndBox, which copies the change to
 * sibling rows and writes it to sale_ord_d_invoice. The EDI button runs GetOrderTable,
 * CheckSnderInfoYn, the courier key lookup and Edi_Cj_Print, whose per-row Edi_Cj_After stores
 * results, fills m_sPrintinvoice for CjInvoicePrint and queues bundle numbers in
 * m_dtTable_PlayAuto for PlayAuto_Trans_Invoice_Multi. Filters and options persist through
 * m_cfgForm, so InitControls must succeed before any query or action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using MjWpfForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// GoldenOrdInvoiceOutputManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class GoldenOrdInvoiceOutputManageUC : MdiChildCommon
    {
        /// <summary>
        /// Rows of the current query result, keyed by midx, seq and subseq. RefreshSheet sets it to
        /// null before querying, so it stays null after a failed query, and every action checks it
        /// first. Edits, additions and deletions update this table in place instead of re-querying.
        /// </summary>
        System.Data.DataTable m_dtTable;
        /// <summary>
        /// Handed to CustomersFindWindow.Params in InitControls and to SetDocumentPanelBackground
        /// in InitSpread.
        /// </summary>
        BizMode m_BizMode;

        /// <summary>
        /// Table names for order master, order detail and per-invoice rows. They are set once in
        /// the constructor and spliced into the SQL built by RefreshSheet, CjInvoicePrint,
        /// Edi_Cj_After and CellButtonClick_Invoiceno.
        /// </summary>
        string m_TableName_M;
        string m_TableName_D;
        string m_TableName_I;

        /// <summary>
        /// Per-user form settings: filter indexes, checkbox states, product groups and auto-print
        /// options. InitControls reads them and the selection handlers write them back as the user
        /// changes a control.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;

        ProjectFindWindow.Params m_parm;
        /// <summary>
        /// Customer finder settings built in InitControls: limited to the login office, with
        /// multi-select allowed. Because of multi-select, RefreshSheet checks ResultMutiCode before
        /// falling back to the single Code.
        /// </summary>
        CustomersFindWindow.Params m_CustParams;

        /// <summary>
        /// Filled from the godo5_key table by SetApiCodeSetting and SetApiCodeSetting_Each. Both
        /// reset these to empty first, so a missing or unmatched key leaves them empty rather than
        /// holding a previous key.
        /// </summary>
        string m_sPartner_key = string.Empty;
        string m_sApi_key = string.Empty;

        /// <summary>
        /// Office code paired with those keys. It starts as the login office and is replaced by the
        /// ocode of the matching godo5_key row when one is found.
        /// </summary>
        int m_iOcode;

        /// <summary>
        /// Set to a fixed value by Edi_Ilogen_Print before it builds its label rows.
        /// </summary>
        string m_sInvoiceCompanySno;
        /// <summary>
        /// Auto-print and auto-transfer switches loaded by InitFormConfig from m_cfgForm. They stay
        /// false until InitFormConfig runs after the options window closes. Edi_Cj_Print reads both
        /// after a batch; Edi_Cj_After reads the transfer switch before queueing bundle numbers.
        /// </summary>
        bool m_bAutoInvoicePrint;
        bool m_bAutoTrans_PLTO;
        /// <summary>
        /// Invoice numbers in quoted, escaped, comma-separated form, for example '1001', '1002'.
        /// They are pasted verbatim inside SQL IN (...) lists by CjInvoicePrint and
        /// IlogenInvoicePrint. An empty string means there is nothing to print, and both print
        /// methods return at once.
        /// </summary>
        string m_sPrintinvoice;

        /// <summary>
        /// Error rows (midx, msg) collected by SetErrDataTable during an EDI batch and shown by
        /// ShowErrDataTable. The table is cleared at the start of each batch, so it only ever holds
        /// the current batch's failures.
        /// </summary>
        System.Data.DataTable m_dtTable_Err;

        /// <summary>
        /// Courier key settings from GetCjDeliveryKeySetting; row 0 supplies custid and comp_sn for
        /// every courier call. btnEdi_ilogen_Click always reloads it, while CheckCjKeySetting
        /// reuses a table that is already loaded.
        /// </summary>
        System.Data.DataTable m_dtTable_CjKey;
        /// <summary>
        /// Holds the cj_invoice column layout, fetched with WHERE invc_no = -1. Edi_Cj_After clears
        /// it and uses it as a one-row buffer for CjInvoiceTable.InsertRow or UpdateRow.
        /// </summary>
        System.Data.DataTable m_dtTable_Cj_Base;

        /// <summary>
        /// Shared ModPlayAuto20 instance used for bundle lookups and for sending invoice numbers.
        /// </summary>
        BaseClasses.ModPlayAuto20 m_ModPlayAuto;
        /// <summary>
        /// Queue of bundle_no, invc_no and msg rows waiting to be sent. Edi_Cj_After or
        /// TransPlayAuto_Invoice fills it, and PlayAuto_Trans_Invoice_Multi reads it in slices of
        /// 500.
        /// </summary>
        System.Data.DataTable m_dtTable_PlayAuto;
        /// <summary>
        /// Errors from the transfer step, stored with the bundle number in the midx column.
        /// </summary>
        System.Data.DataTable m_dtTable_Err_PlayAuto;

        /// <summary>
        /// Only sets fixed values here; database-backed controls, the error tables and the PlayAuto
        /// tables are prepared later in InitControls, which runs from the Loaded event.
        /// </summary>
        public GoldenOrdInvoiceOutputManageUC()
        {
            InitializeComponent();

            m_dtTable_Err = null;

            /* 해당화면에서 사용하는 DB테이블에 대한 정보 설정 시작 
             */
            m_TableName_M = "sale_ord_m";
            m_TableName_D = "sale_ord_d";
            m_TableName_I = "sale_ord_d_invoice";
            /* 해당화면에서 사용하는 DB테이블에 대한 정보 설정 끝 
             */

            Title = "플레이오토 주문자료 송장출력";      //제목 
            // The grid configuration is looked up by the form configuration's ID, so the form
            // configuration must be loaded first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtTable_Err_PlayAuto = BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();

            m_ModPlayAuto = BaseClasses.ModPlayAuto20.Instance;
            // Both PlayAuto tables end the constructor as null. InitControls allocates them, and
            // Edi_Cj_Print and TransPlayAuto_Invoice call Clear on them, so those paths rely on
            // InitControls having returned true.
            m_dtTable_PlayAuto = null;
            m_dtTable_Err_PlayAuto = null;
        }

        /* F4 : 추가송장 삭제 */
        /* F5 : 조회 */
        /* F7 : 인쇄 */
        /* F8 : 엑셀 */

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon rejects the form settings; the
            // screen then closes instead of staying open with unfilled controls.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Saves the form settings through ClosingCommon and the grid layout through MjSaveLayout
        /// when the document closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Maps plain F4, F5, F7 and F8 to the delete, query, print and Excel buttons through
        /// PerformClick, so each button's own checks run exactly as on a mouse click. Any modifier
        /// such as Ctrl, Shift or Alt leaves the key to other handlers.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    Modules.ControlsUtil.PerformClick(btnDel);
                    return;
                case Key.F5:       //조회 
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    Modules.ControlsUtil.PerformClick(btnQuery);
                    return;
                case Key.F7:      //인쇄 
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    Modules.ControlsUtil.PerformClick(btnPrint);
                    return;
                case Key.F8:      // 엑셀 
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    Modules.ControlsUtil.PerformClick(btnExcel);
                    return;
            }
        }

        /// <summary>
        /// Requires the (GV)PrintYn right, otherwise shows a message and stops. It then prints the
        /// grid in landscape with a header made from the office name, the date range and, when set,
        /// the customer.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjWpfControls.MjDataGridPrintContent dataGridPrintContent = new MjWpfControls.MjDataGridPrintContent();
            dataGridPrintContent.Header.Title = Title;
            dataGridPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre text is a resource string, then the two selected dates joined by ' ~ ',
            // then the customer name when a customer code is set, and finally ' )'.
            dataGridPrintContent.Header.CenterText = Properties.Resources.Str04545 + " " +
                                                     dtpDate.SelectedDate1.ToShortDateString() + " " +
                                                     "~" + " " + dtpDate.SelectedDate2.ToShortDateString();
            if (fbCustomersBuy.Code != string.Empty)
            {
                dataGridPrintContent.Header.CenterText += Properties.Resources.Str05450 + " " +
                                                          fbCustomersBuy.Text;
            }
            dataGridPrintContent.Header.CenterText += " )";

            dataGridPrintContent.IsLandscape = true;

            dataGrid1.PrintDialog(dataGridPrintContent, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// The query button always uses the filter controls: no skipped message, the editable
        /// column layout and no single-order restriction.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(false, false, "");
        }

        /// <summary>
        /// Deletes selected extra-invoice rows that have no invoice number yet. InvoiceDelValid
        /// first guarantees at least one such row. The wait cursor covers both the database deletes
        /// and the table updates.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            int iDelCount = 0;

            if (!InvoiceDelValid())
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            iDelCount = DelInvoiceMain();

            this.Cursor = Cursors.Arrow;

            if (iDelCount > 0)
            {
                FloatMsg.Show("[추가송장] 삭제처리가 완료되었습니다.", this);
            }
        }

        /// <summary>
        /// Counts selected rows with inv_type 1 and an empty invoiceno_det_moto, the only rows this
        /// screen deletes. A selection made only of base rows (inv_type 0) or of rows that already
        /// hold an invoice number is rejected with a message.
        /// </summary>
        private bool InvoiceDelValid()
        {
            int i = 0;
            if (m_dtTable == null)
            {
                MessageBox.Show("삭제할 [추가송장] 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 [추가송장] 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            i = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    System.Data.DataRow r = drv.Row;

                    // inv_type 1 rows are the extra invoices created by
                    // CellButtonClick_Invoiceno_Add. Rows that already carry an invoice number are
                    // passed over, which the empty branch above expresses.
                    if (r["inv_type"].ToString() == "1")
                    {
                        if (r["invoiceno_det_moto"].ToString() != "")
                        {
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
            // With three selected rows where one is a base row and two already have numbers, i
            // stays 0 and the user sees the "nothing to delete" message.
            if (i == 0)
            {
                MessageBox.Show("[추가송장] 삭제할 자료가 없습니다.\n송장번호가 생성된 자료는 삭제가 불가합니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the keys of deletable rows into arrays, then deletes them. Because the keys are
        /// copied first, the loop that deletes never reads from the grid's selection. Returns how
        /// many rows were removed from the database.
        /// </summary>
        private int DelInvoiceMain()
        {
            int[] iArrMidx;
            int[] iArrSeq;
            int[] iArrSubSeq;

            int iCount = 0;
            int iSubSeq = 0;
            // First pass sizes the arrays, using the same filter as InvoiceDelValid.
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    System.Data.DataRow r = drv.Row;

                    if (r["inv_type"].ToString() == "1")
                    {
                        if (r["invoiceno_det_moto"].ToString() != "")
                        {
                        }
                        else
                        {
                            iCount++;
                        }
                    }
                }
            }

            iArrMidx = new int[iCount];
            iArrSeq = new int[iCount];
            iArrSubSeq = new int[iCount];

            // iSubSeq starts at -1 and is incremented before each store, so the first match goes
            // to index 0 and the last to iCount-1. This pass must apply the identical filter as
            // the counting pass, or the indexes would not fit the arrays.
            iSubSeq = -1;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView drv in dataGrid1.SelectedItems)
                {
                    System.Data.DataRow r = drv.Row;

                    if (r["inv_type"].ToString() == "1")
                    {
                        if (r["invoiceno_det_moto"].ToString() != "")
                        {
                        }
                        else
                        {
                            iSubSeq++;
                            iArrMidx[iSubSeq] = (int)drv["midx"];
                            iArrSeq[iSubSeq] = (int)drv["seq"];
                            iArrSubSeq[iSubSeq] = int.Parse(drv["subseq"].ToString());
                        }
                    }
                }
            }

            MjWpfForms.ProgressDialog progress = null;
            // The progress dialog appears only when more than one row will be deleted; a single
            // delete runs without it.
            if (iArrSubSeq.Length > 1)
            {
                progress = new MjWpfForms.ProgressDialog();
                progress.Show(this.Owner, "[추가송장] 삭제중...", iArrSubSeq.Length);
            }
            
            iCount = 0;
            // Deletes one row at a time. The first failed DELETE returns the count so far, and
            // later rows stay in both the database and the grid.
            for (int i = 0; i < iArrSubSeq.Length; i++)
            {
                if (!DelInvoiceDet(int.Parse(iArrMidx[i].ToString()), int.Parse(iArrSeq[i].ToString()), int.Parse(iArrSubSeq[i].ToString())))
                {
                    return iCount;
                }

                iCount++;
                // Passes the same three-part key that RefreshSheet set as primary key to
                // GVar.Db.DataRowDelete, so the in-memory row matches the deleted database row.
                GVar.Db.DataRowDelete(m_dtTable
                                , iArrMidx[i]
                                , iArrSeq[i]
                                , iArrSubSeq[i]
                                    );

                if (progress != null) { progress.Increase(); }
            }

            if (progress != null) { progress.Close(); }
            return iCount;
        }

        /// <summary>
        /// Builds a DELETE for exactly one sale_ord_d_invoice row, identified by midx, seq and
        /// subseq.
        /// </summary>
        private bool DelInvoiceDet(int _iMidx, int _iSeq, int _iSubSeq)
        {
            string sql = string.Empty;

            sql = "DELETE FROM sale_ord_d_invoice";
            sql += " WHERE";
            sql += " midx = " + _iMidx.ToString();
            sql += " AND seq = " + _iSeq.ToString();
            sql += " AND subseq = " + _iSubSeq.ToString();

            // Only a negative result from ExecuteNonQuerySilent counts as failure; zero affected
            // rows still returns true.
            if (GVar.Db.ExecuteNonQuerySilent(sql) < 0)
            {
                return false;
            }

            return true;
        }

        //로딩후 처리할것이 있는 경우 !
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The view or use authority is checked once the content has rendered; without it the
            // screen closes. Otherwise it runs an initial query with default arguments and puts
            // focus on the date picker.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            RefreshSheet();
            dtpDate.Focus();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Runs the query through the button. With AddonZalletra563Yn it then moves the cursor to
        /// the first row's printer column.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            Modules.ControlsUtil.PerformClick(btnQuery);
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                SetFirstGridFocus();
            }
        }

        /// <summary>
        /// Acts only when the last query returned rows. It clears the search box, focuses row 0 and
        /// opens an editor on col_invoiceprinter, or on col_shipprinter when the first is hidden.
        /// If both are hidden, the editor opens on whichever column is current.
        /// </summary>
        private void SetFirstGridFocus()
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    searchManageBox.SetEmpty();
                    dataGrid1.Focus();
                    dataGrid1.View.FocusedRowHandle = 0;

                    // The column's Visible flag decides the target, so hiding a column in the
                    // layout changes where the cursor lands.
                    if (col_invoiceprinter.Visible == true)
                    {
                        dataGrid1.CurrentColumn = col_invoiceprinter;
                    }
                    else
                    {
                        if (col_shipprinter.Visible == true)
                        {
                            dataGrid1.CurrentColumn = col_shipprinter;
                        }
                    }

                    dataview.ShowEditor();
                }
            }
        }

        /// <summary>
        /// Returns false when the field has no column, and false when the column's AllowEditing is
        /// explicitly False. Default and True both count as tab stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bResult = true;
            if (dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }
            else
            {
                // AllowEditing is read through GetValue on the dependency property and compared
                // only against False.
                if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                {
                    bResult = false;
                }
            }

            return bResult;
        }

        /* 해당화면 각 컨트롤을 초기화하는 폼 (Edit)
        */
        private bool InitControls()
        {
            /* 해당화면에 대한 전반적인 formSetting 정보를 불러온다.
            */
            if (!LoadedCommon(m_cfgForm)) return false;

            //조건 SET
            if (GVar.ConfigDB.AddonGodo5)
            {
                // The godo5 key combo is filled only when AddonGodo5 is on; SetApiCodeSetting
                // reads its SelectedValue.
                Modules.FillComboBoxUtil.Fill(cmbGodo5_Key, Godo5KeyTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.NONE, null);
            }

            // Restores the saved EDI filter index before SetEdiState colours the panel.
            // RefreshSheet reads the index as follows: 0 adds no condition, 1 keeps rows with no
            // invoice number and no cj_invoice row, 2 keeps numbered rows with printcnt 0, and 3
            // keeps rows with printcnt above 0.
            cmbEdiType.SelectedIndex = int.Parse(m_cfgForm.GetValue("송장출력여부", "0"));
            SetEdiState();

            // Each search item maps a SQL column with alias c., d., m. or i. to a label. These
            // aliases must match RefreshSheet's FROM clause, because searchManageBox.GetSQL output
            // is pasted into its WHERE.
            System.Collections.ArrayList searchItemTable = new System.Collections.ArrayList();
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("c.addr_m", "거래처 주소", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("c.addr_d", "거래처 주소상세", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("d.pname", Properties.Resources.Str00086, false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("d.pnorm", Properties.Resources.Str00083, false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("m.remarks", "주문비고", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("d.remarks", "주문상세비고", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("m.midx", "주문번호", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("i.invoiceno_det_moto", "송장번호", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("m.consignee_addr_m", "배송주소", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("m.consignee_addr_d", "배송주소상세", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("m.consignee_name", "수화인", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("m.consignee_telno", "수화인 전화번호", false));
            searchItemTable.Add(new UserControls.SearchManageBox.SearchItem("m.consignee_hpno", "수화인 휴대전화", false));

            // Setting gets the item list, the number 2 and the form configuration, so the search
            // box can store its own state with the screen.
            searchManageBox.Setting(searchItemTable, 2, m_cfgForm);

            InitSpread();

            // The product group combos restore their last value from m_cfgForm, with -1 when
            // nothing was saved; their SelectionChanged handlers write the value back.
            Modules.FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), Modules.FillComboBoxUtil.TopItemType.ALL, null);
            Modules.FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("매출송장출력_상품그룹1", "-1"));
            Modules.FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("매출송장출력_상품그룹2", "-1"));

            #region 체크박스
            // chkShowRectangle switches between cell and row multi-select. The stored value is a
            // bool's string form, so any value other than "False" selects row mode and drops
            // selection on clicks outside the checkbox selector.
            if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
            {
                chkShowRectangle.IsChecked = false;

                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Cell;

                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
            else
            {
                chkShowRectangle.IsChecked = true;

                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;

                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }

            if (m_cfgForm.GetValue("chkShowExpand", false.ToString()) == false.ToString())
            {
                chkShowExpand.IsChecked = false;
            }
            else
            {
                chkShowExpand.IsChecked = true;
            }
            #endregion

            // ToDay runs first and SelectedDate1 is then set to one day before now, so the default
            // range starts yesterday.
            dtpDate.ToDay();
            dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);

            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = m_BizMode;
            fbCustomersBuy.Parms = m_CustParams;

            // The product finder variant depends on two PC settings, checked in this order.
            // fbProduct_GotFocus makes the same choice on every focus, so a changed setting is
            // picked up without reopening the screen.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                ProductDalvazoFindWindow.Params parm = new ProductDalvazoFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parm = new ProductFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }
            else
            {
                ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params("");
                parm.IsAllowMultiSelect = true;
                parm.IsMultiQtyView = false;
                fbProduct.Parms = parm;
            }

            // Error tables start from ModShopLinker's empty template; Copy gives this screen its
            // own instance, which it clears and fills freely.
            m_dtTable_Err = BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();

            m_dtTable_Err_PlayAuto = BaseClasses.ModShopLinker.GetSLErrEmptyTable().Copy();
            // Queue layout: bundle_no and invc_no say what to send, and msg carries a status note
            // written by PlayAuto_Trans_Invoice_Multi.
            m_dtTable_PlayAuto = new DataTable();
            m_dtTable_PlayAuto.Columns.Add(new DataColumn("bundle_no", typeof(string)));
            m_dtTable_PlayAuto.Columns.Add(new DataColumn("invc_no", typeof(string)));
            m_dtTable_PlayAuto.Columns.Add(new DataColumn("msg", typeof(string)));

            // The cmbIsToDay index maps directly onto RefreshSheet's switch: 1 adds d.istoday = 1,
            // 2 adds d.istoday = 0, and 0 adds nothing.
            List<KeyValuePair<sbyte, string>> pairList = new List<KeyValuePair<sbyte, string>>()
            {
                new KeyValuePair<sbyte, string>(0, "모두보기"),
                new KeyValuePair<sbyte, string>(1, "오늘출발만"),
                new KeyValuePair<sbyte, string>(2, "오늘출발 제외"),
            };
            cmbIsToDay.ItemsSource = pairList;
            cmbIsToDay.SelectedIndex = int.Parse(m_cfgForm.GetValue("오늘출발여부", "0"));

            // The cmbInsp_Stat index is one above the stored insp_stat value. Index 2 ("출고대기")
            // filters insp_stat = 1, and index 0 means no filter.
            List<KeyValuePair<sbyte, string>> pairList2 = new List<KeyValuePair<sbyte, string>>()
            {
                new KeyValuePair<sbyte, string>(0, "모두보기"),
                new KeyValuePair<sbyte, string>(1, "송장미부여"),
                new KeyValuePair<sbyte, string>(2, "출고대기"),
                new KeyValuePair<sbyte, string>(3, "확정"),
                new KeyValuePair<sbyte, string>(4, "취소"),
            };
            cmbInsp_Stat.ItemsSource = pairList2;
            cmbInsp_Stat.SelectedIndex = int.Parse(m_cfgForm.GetValue("송장출력_송장상태", "0"));

            return true;
        }

        /* 해당화면 각 그리드을 초기화하는 폼 (Edit)
        */
        private void InitSpread()
        {
            // Applies the grid style. Quantity, price and amount columns use the decimal places
            // configured in GVar.ConfigDB, while shipcharge and the box and piece counts use none.
            dataGrid1.SetMjStyle(m_cfgGrid, this
                                , MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW
                                , MjWpfControls.MjDataGrid.CustomSummaryType.None
                                , true
                                );

            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("shipcharge", 0, false, false, true, false);

            dataGrid1.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);

            // The box and piece columns are shown only when GVar.IsBoxUse is set.
            if (GVar.IsBoxUse)
            {
                dataGrid1.SetColumnHidden("box_qty", false);
                dataGrid1.SetColumnHidden("pce_qty", false);
            }
            else
            {
                dataGrid1.SetColumnHidden("box_qty", true);
                dataGrid1.SetColumnHidden("pce_qty", true);
            }

            // The creator and updater columns display employee names through combo lookups.
            cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Without AddonDeliveryCj, the freight-type, box-type and trace columns are hidden and
            // their combos get no items.
            if (GVar.ConfigDB.AddonDeliveryCj == true)
            {
                cmbColFrtDvCD.ItemsSource = SetComboBox_Cj(0);      //배송종류
                cmbColBoxTypeCd.ItemsSource = SetComboBox_Cj(1);    //박스크기
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_frt_dv_cd").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_box_type_cd").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_trace").Visible = false;
            }

            // Lookup tables from SetComboBox_Cj: 3 gives names for insp_stat 0-3, and 2 gives the
            // six delivery address choices that GetCustShipInfo understands.
            cmbInsp_Stat_Grid.ItemsSource = SetComboBox_Cj(3);

            cmbColShipBaseType.ItemsSource = SetComboBox_Cj(2);     //배송지선택(무조건 5개까지)

            Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, m_BizMode, true);
        }

        /// <summary>
        /// Builds an in-memory code and name table for grid combo columns. Type 0 gives freight
        /// terms 1-3, type 1 box sizes 1-5, type 2 delivery addresses 0-5, and type 3 invoice
        /// states 0-3. Any other type returns an empty table with just the two columns.
        /// </summary>
        private DataTable SetComboBox_Cj(int _iType)
        {
            string sql = string.Empty;
            DataTable dtTable = new DataTable();
            dtTable.Columns.Add(new DataColumn("code", typeof(int)));
            dtTable.Columns.Add(new DataColumn("name", typeof(string)));

            if (_iType == 0)     //배송종류
            {
                DataRow r = dtTable.NewRow();
                r["code"] = 1;
                r["name"] = "선불";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 2;
                r["name"] = "착불";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 3;
                r["name"] = "신용";
                dtTable.Rows.Add(r);
            }
            else if (_iType == 1)   //박스크기
            {
                DataRow r = dtTable.NewRow();
                r["code"] = 1;
                r["name"] = "극소";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 2;
                r["name"] = "소";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 3;
                r["name"] = "중";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 4;
                r["name"] = "대";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 5;
                r["name"] = "특대";
                dtTable.Rows.Add(r);
            }
            else if (_iType == 2)
            {
                DataRow r = dtTable.NewRow();
                r["code"] = 0;
                r["name"] = "기본배송처";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 1;
                r["name"] = "배송처1";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 2;
                r["name"] = "배송처2";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 3;
                r["name"] = "배송처3";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 4;
                r["name"] = "배송처4";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 5;
                r["name"] = "배송처5";
                dtTable.Rows.Add(r);
            }
            else if (_iType == 3)
            {
                DataRow r = dtTable.NewRow();
                r["code"] = 0;
                r["name"] = "미부여";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 1;
                r["name"] = "출고대기";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 2;
                r["name"] = "확정";
                dtTable.Rows.Add(r);

                r = dtTable.NewRow();
                r["code"] = 3;
                r["name"] = "취소";
                dtTable.Rows.Add(r);
            }

            // AcceptChanges marks every row Unchanged, so the lookup table carries no pending
            // edits.
            dtTable.AcceptChanges();

            return dtTable;
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can be placed inside a single-quoted
        /// SQL literal. For example, a'b\c becomes a''b\\c. A null value becomes an empty string.
        /// </summary>
        private static string SqlEscape(string _sValue)
        {
            if (_sValue == null)
            {
                return string.Empty;
            }

            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the grid from the database. The SQL is the SELECT list from GetSqlSelect, a
        /// FROM clause opening with a run of '(' characters, a chain of joins each closed by ')',
        /// and a WHERE clause from the filters. Results are grouped per order and invoice subseq,
        /// then bound to the grid. With _sMidx set, the date, customer, product and search filters
        /// are replaced by that single order number.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false, bool _bConfirmYn = false, string _sMidx = "")
        {
            // Format conditions are cleared first so repeated queries do not stack duplicate
            // rules. Rows with inv_type 1, the extra invoices, are then painted light pink.
            dataview.FormatConditions.Clear();
            DevExpress.Xpf.Grid.FormatCondition formatCondition1 = new DevExpress.Xpf.Grid.FormatCondition();
            formatCondition1.FieldName = null;
            formatCondition1.Expression = "[inv_type] = '1'";
            DevExpress.Xpf.Core.ConditionalFormatting.Format format1 = new DevExpress.Xpf.Core.ConditionalFormatting.Format();
            format1.Background = new SolidColorBrush(Colors.LightPink);
            formatCondition1.Format = format1;
            dataview.FormatConditions.Add(formatCondition1);

            SetConfirmSpread(_bConfirmYn);

            string sql = string.Empty;
            string sql2;
            string sql3;
            string sqlmulti;
            string sqlParen = string.Empty;

            // Each optional product-group join adds one more ')' below, so a matching '(' is
            // prepended here. The nine fixed '(' in sql2 pair with the nine fixed joins: d, i, c,
            // p, pd, pc, cj, z and the pom subquery.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sqlParen += "(";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sqlParen += "(";
            }

            // The grid is unbound and m_dtTable nulled before the query, so a failed query leaves
            // an empty grid and every action sees no data.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            this.Cursor = Cursors.Wait;

            sql = GetSqlSelect(0);
            // With group 1 selected, the clause starts FROM ((((((((((sale_ord_m AS m: ten '(' for
            // ten closing ')'.
            sql2 = " FROM " + sqlParen + "(((((((((" + m_TableName_M + " AS m";

            sql3 = " INNER JOIN " + m_TableName_D + " AS d ON (m.midx = d.midx))";
            sql3 += " INNER JOIN " + m_TableName_I + " AS i ON (d.midx = i.midx AND d.seq = i.seq))";
            sql3 += " INNER JOIN customers AS c ON (m.ccode = c.code))";
            sql3 += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            // product_d is joined for the login office only, so an order line whose product has no
            // product_d row for this office is dropped.
            sql3 += " INNER JOIN product_d AS pd ON (pd.pcode = d.pcode AND pd.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            sql3 += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            // cj_invoice is a LEFT JOIN, so lines whose invoice was never registered still appear.
            // cmbEdiType then filters on cj.invc_no and cj.printcnt.
            sql3 += " LEFT JOIN cj_invoice AS cj ON (i.invoiceno_det_moto = cj.invc_no))";
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sql3 += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sql3 += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
            }

            // Alias z is the original invoice row that an extra invoice points to through
            // subseq_org. GetSqlSelect uses z.invoiceno_det_moto to label extra rows.
            sql3 += " LEFT JOIN sale_ord_d_invoice AS z ON (i.midx=z.midx AND i.subseq_org=z.subseq AND i.inv_type=1))";

            // The pom subquery keeps only orders that have playauto20_ord_m rows and supplies
            // their bundle_no. It repeats the office, date, customer and manager filters of the
            // outer WHERE, or the single midx, and groups by midx and bundle_no.
            sql3 += " INNER JOIN (";
            sql3 += " select pt.midx, pt.bundle_no";
            sql3 += " from playauto20_ord_m as pt";
            sql3 += " inner join sale_ord_m AS m on pt.midx=m.midx";
            sql3 += " inner join customers AS c ON m.ccode = c.code";
            sql3 += " where";
            sql3 += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            if(_sMidx == "")
            {
                sql3 += " AND m.orddate";
                sql3 += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                // ResultMutiCode is a SQL fragment placed directly after m.ccode, so it brings its
                // own operator. Only when it is empty does a single Code give an equality test.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sql3 += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sql3 += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                // The sales-manager filter applies only when no customer is chosen. It matches
                // either charge_code or charge_code2 of the customer.
                if (fbCustomersBuy.Code == string.Empty && (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null) && fbEmployees_cust.Code != string.Empty)
                {
                    sql3 += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
                }
            }
            else
            {
                sql3 += " AND m.midx  = " + _sMidx;
            }
            sql3 += " group by pt.midx, pt.bundle_no) AS pom ON m.midx=pom.midx";
            sql3 += ")";

            // The outer WHERE repeats the office, date and customer conditions, then adds product,
            // search, today, EDI and status filters.
            sqlmulti = " WHERE ";
            sqlmulti += " m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            if(_sMidx == "")
            {
                //DEAL TABLE
                sqlmulti += " AND m.orddate";
                sqlmulti += string.Format(" BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        sqlmulti += string.Format(" AND m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sqlmulti += string.Format(" AND m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                // 거래처 담당자
                if (fbCustomersBuy.Code == string.Empty)
                {
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbEmployees_cust.Code != string.Empty)
                        {
                            sqlmulti += " AND (c.charge_code = " + fbEmployees_cust.Code + " OR c.charge_code2 = " + fbEmployees_cust.Code + ")";
                        }
                    }
                }

                //DEAL_DETAL TABLE
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    // A positive single product code takes priority. Otherwise the name, category
                    // prefix and two group filters are combined. A product pick that produced
                    // ResultMutiCode replaces all of them.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sqlmulti += " AND p.code = " + fbProduct.Code;
                    }
                    else
                    {
                        // LIKE gets the escaped text with no added wildcards, so it matches the
                        // whole name unless the user types % or _.
                        if (fbProduct.Text != string.Empty)
                        {
                            sqlmulti += " AND p.name LIKE '" + SqlEscape(fbProduct.Text) + "'";
                        }

                        if (cmbProductCategory.SelectedIndex > 0)
                        {
                            // LIKE 'value%' keeps the chosen category and every category whose
                            // code2 starts with that value.
                            sqlmulti += " AND pc.code2 LIKE '" + ((cmbProductCategory.SelectedValue!=null)?cmbProductCategory.SelectedValue.ToString():"") + "%'";
                        }

                        if (cmbProductGroup1.SelectedIndex > 0)
                        {
                            // The pc2 and pc3 conditions use the same SelectedIndex tests as the
                            // optional joins above, so their aliases are present whenever these
                            // conditions are added.
                            sqlmulti += " AND pc2.code = " + ((cmbProductGroup1.SelectedValue != null) ? cmbProductGroup1.SelectedValue.ToString() : "");
                        }

                        if (cmbProductGroup2.SelectedIndex > 0)
                        {
                            sqlmulti += " AND pc3.code = " + ((cmbProductGroup2.SelectedValue != null) ? cmbProductGroup2.SelectedValue.ToString() : "");
                        }
                    }
                }
                else
                {
                    sqlmulti += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
                }

                // The search box's SQL is wrapped in parentheses so an OR inside it cannot widen
                // the AND conditions around it.
                if (searchManageBox.IsEmpty() == false)
                {
                    sqlmulti += " AND (" + searchManageBox.GetSQL() + ")";
                }
            }
            else
            {
                sqlmulti += " AND m.midx  = " + _sMidx;
            }

            // Index 0 ("모두보기") leaves istoday unfiltered.
            switch(cmbIsToDay.SelectedIndex)
            {
                case 1:
                    sqlmulti += " AND d.istoday = 1";
                    break;
                case 2:
                    sqlmulti += " AND d.istoday = 0";
                    break;
            }

            // Filters 2 and 3 compare cj.printcnt, which is NULL when no cj_invoice row joined. A
            // numbered invoice without a cj_invoice row therefore appears only under filter 0.
            if (cmbEdiType.SelectedIndex == 0)
            {
                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
            else if (cmbEdiType.SelectedIndex == 1)
            {
                sqlmulti += " AND i.invoiceno_det_moto = '' ";
                sqlmulti += " AND cj.invc_no is null";
                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
            else if (cmbEdiType.SelectedIndex == 2)
            {
                sqlmulti += " AND i.invoiceno_det_moto <> '' ";
                sqlmulti += " AND cj.printcnt = 0 ";
                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
            else if (cmbEdiType.SelectedIndex == 3)
            {
                sqlmulti += " AND i.invoiceno_det_moto <> '' ";
                sqlmulti += " AND cj.printcnt > 0 ";
            }

            // SelectedIndex minus one equals insp_stat. For example, index 3 ("확정") gives
            // insp_stat = 2.
            if(cmbInsp_Stat.SelectedIndex > 0)
            {
                sqlmulti += " AND i.insp_stat = " + (cmbInsp_Stat.SelectedIndex -1).ToString();
            }

            sql = sql + sql2 + sql3 + sqlmulti;

            // Grouping by m.midx and i.subseq folds the detail lines of one invoice into a single
            // grid row. GetSqlSelect joins their product names with GROUP_CONCAT.
            sql += " GROUP BY m.midx, i.subseq";

            // Rows whose smallest box count is at least 1 come first, then rows are ordered by
            // product name, larger box counts first, and finally by invoice number compared as an
            // unsigned number. CjInvoicePrint sorts labels with the same keys.
            sql += " ORDER BY (MIN(d.box_qty) >= 1) DESC, MIN(d.pname), MIN(d.box_qty) DESC, CAST(MIN(i.invoiceno_det_moto) AS UNSIGNED)";

            try
            {
                // On an exception the error goes to GMod.ExceptionCommon and the method returns,
                // leaving m_dtTable null and the grid unbound.
                m_dtTable = GVar.Db.GetDataTable(sql, true);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

            this.Cursor = Cursors.Arrow;

            // With AddonGoldentr, a writable insp_stat column is added and seeded from
            // insp_stat_real; the grid's status column and ChangeFrtAndBox work on this copy.
            // AcceptChanges keeps the seeding from looking like user edits.
            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                m_dtTable.Columns.Add(new DataColumn("insp_stat", typeof(int)));
                foreach (DataRow row in m_dtTable.Rows)
                {
                    row["insp_stat"] = row["insp_stat_real"];
                }
                m_dtTable.AcceptChanges();
            }

            // The midx, seq, subseq key is what DelInvoiceMain passes to DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx", "seq", "subseq");

            dataGrid1.ItemsSource = m_dtTable;

            // The float message reports either success or zero rows.
            if (m_dtTable.Rows.Count > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }
        }

        /// <summary>
        /// Adds a print_datetime column and fills it from cj_invoice for every distinct non-empty
        /// invoice number, using a single IN query. Columns.Add throws if print_datetime already
        /// exists, so this runs once per loaded table. Returns early when the lookup gives nothing.
        /// </summary>
        private void AddPrintDateTimeCol()
        {
            string sql = string.Empty;
            string invoice_no = string.Empty;

            System.Data.DataColumn col = new System.Data.DataColumn("print_datetime", typeof(DateTime));
            m_dtTable.Columns.Add(col);

            // GroupBy yields each invoice number once. For keys 1001 and 1002, invoice_no becomes
            // '1001', '1002'.
            foreach (var list in m_dtTable.AsEnumerable().GroupBy(row => row.Field<string>("invoiceno_det_moto")))
            {
                if (list.Key.ToString() != "")
                {
                    if (invoice_no == "")
                    {
                        invoice_no = "'" + SqlEscape(list.Key.ToString()) + "'";
                    }
                    else
                    {
                        invoice_no += ", '" + SqlEscape(list.Key.ToString()) + "'";
                    }
                }
            }

            // An empty list means no row has an invoice number, and no query runs.
            if (invoice_no != "")
            {
                sql = "SELECT a.invc_no, a.print_datetime FROM cj_invoice AS a";
                sql += " WHERE";
                sql += " a.invc_no IN (" + invoice_no + ")";

                DataTable dtInvoice = null;
                dtInvoice = GVar.Db.GetDataTable(sql, true);
                if (dtInvoice == null)
                {
                    return;
                }
                if (dtInvoice.Rows.Count == 0)
                {
                    return;
                }

                foreach (DataRow row in dtInvoice.Rows)
                {
                    // Each cj_invoice row's print time is copied to every grid row carrying that
                    // number, so the lines of one invoice all show it.
                    System.Data.DataRow[] orderRows = m_dtTable.Select(" invoiceno_det_moto = '" + row["invc_no"].ToString() + "'");
                    if (orderRows.Length > 0)
                    {
                        for (int i = 0; i < orderRows.Length; i++)
                        {
                            orderRows[i]["print_datetime"] = row["print_datetime"];
                        }
                    }
                }

                m_dtTable.AcceptChanges();
            }
        }

        /// <summary>
        /// Returns only the SELECT list. The aliases m, d, i, c, p, pd, pc, cj, z and pom that it
        /// references come from RefreshSheet's FROM clause. Columns outside aggregates are read per
        /// group of m.midx and i.subseq.
        /// </summary>
        private string GetSqlSelect(int _inv_type = 0)
        {
            string sql = string.Empty;

            sql = "SELECT";
            sql += " DATE_FORMAT(m.orddate, '%Y-%m-%d') AS orddate";
            sql += ", m.midx, d.seq, MIN(i.subseq) AS subseq";
            // For base rows, pname lists every product as 'name qty' followed by ea,
            // comma-separated in seq order, e.g. 'Apple 2ea, Pear 1ea'. For extra rows it shows
            // the original invoice number in brackets, or a not-issued marker when the original
            // has none.
            sql += ", CASE WHEN i.inv_type = 0 THEN GROUP_CONCAT(pname, ' ', i.qty, 'ea' ORDER BY d.seq SEPARATOR ', ') ELSE CONCAT('추가송장: [',";
            sql += " CASE WHEN z.invoiceno_det_moto <> '' THEN z.invoiceno_det_moto ELSE '원 송장 미발행' END,']') END AS pname";
            sql += ", i.inv_type";
            // invoiceno_add is the button caption: '[n] 송장' with the subseq for extra rows, and
            // '송장추가' for base rows.
            sql += ", CASE WHEN i.inv_type = 1 THEN CONCAT('[', MIN(i.subseq), '] 송장') ELSE '송장추가' END AS invoiceno_add";

            sql += " , c.comp_name, c.comp_alias,  m.remarks AS master_remarks ";
            // dealnum_view combines the order number and company name, e.g. '1234 [Name]'.
            sql += " , CONCAT(m.midx,' [',c.comp_name,']') as dealnum_view";
            sql += " , m.ccode";
            sql += " , c.code2 AS ccode2, c.code1 AS ccode1";
            sql += " , d.qty, d.box_qty, d.pce_qty, d.bowl_qty";
            sql += " , d.price";
            sql += " , d.istoday";
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                sql += ", d.box_price";
            }
            sql += " , d.sup_amt, d.vat, d.dc, d.tot_amt";

            sql += " , d.remarks AS detail_remarks";
            sql += " , pd.loadplace, m.ocode, p.code AS pcode";
            sql += " , p.code1 AS pcode1, p.code2 AS pcode2";

            sql += " , p.pce_bcode1, pd.buyprice AS buy_price";
            sql += " , pd.saleprice AS sale_price, d.data_created, d.data_creator";
            sql += " , d.data_updated, d.data_updater, d.input_type";
            sql += " , p.unit";
            // invoicenum repeats MIN(i.subseq). ChangeFrtAndBox finds sibling rows by matching on
            // it together with the invoice number and midx.
            sql += " , MIN(i.subseq) AS invoicenum";
            // Read under the name insp_stat_real, so that RefreshSheet can add its own writable
            // insp_stat column.
            sql += " , i.insp_stat AS insp_stat_real";
            sql += " , i.invoiceno_det_moto";
            // qtycheck is a constant 0 column.
            sql += " , 0 qtycheck";
            sql += " , i.invoiceno_frt_dv_cd";
            sql += " , i.invoiceno_box_type_cd";
            sql += " , i.shipcharge";
            sql += " , m.consignee_name";
            sql += " , m.consignee_telno";
            sql += " , m.consignee_hpno";
            sql += " , CONCAT(m.consignee_zipcode, ' ', m.consignee_addr_m, ' ', m.consignee_addr_d) AS consignee_address";
            sql += " , m.consignee_zipcode";
            sql += " , m.consignee_addr_m";
            sql += " , m.consignee_addr_d";
            sql += " , m.transport_msg";
            sql += " , m.tracking_number";
            // bundle_no comes from the pom subquery; Edi_Cj_After and TransPlayAuto_Invoice split
            // it on commas.
            sql += " , pom.bundle_no";
            sql += " , i.invoiceprinter_date";
            sql += " , cj.printcnt";

            return sql;
        }

        /// <summary>
        /// True hides invoicenum, locks the invoice number column, borrows midx's cell style and
        /// switches the theme to VS2010. False reverses all of it. RefreshSheet passes its
        /// _bConfirmYn, which defaults to false.
        /// </summary>
        private void SetConfirmSpread(bool _bYn)
        {
            if (_bYn == true)
            {
                dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                // The locked look is borrowed from midx's CellStyle and the editable look from
                // invoicenum's, so both states match existing columns.
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("midx").CellStyle;
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "VS2010");
            }
            else
            {
                dataGrid1.Columns.GetColumnByFieldName("invoicenum").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                dataGrid1.Columns.GetColumnByFieldName("invoiceno_det_moto").CellStyle = dataGrid1.Columns.GetColumnByFieldName("invoicenum").CellStyle;
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(dataGrid1, "Default");
            }
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }

        /// <summary>
        /// RemovedItems is empty when no item was previously selected, as during setup, so only a
        /// real change re-queries.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the chosen group without re-querying. The new filter applies on the next query.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbProductGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("매출송장출력_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                // A null selection writes the stored value back unchanged.
                m_cfgForm.SetValue("매출송장출력_상품그룹1", m_cfgForm.GetValue("매출송장출력_상품그룹1", "-1"));
            }
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbProductGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("매출송장출력_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("매출송장출력_상품그룹2", m_cfgForm.GetValue("매출송장출력_상품그룹2", "-1"));
            }
        }

        /// <summary>
        /// After a category is chosen in the popup, the category combo is set and the grid is
        /// unbound, so no rows from the old filter stay visible before the next query.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = Owner;

            var iResult = win.ShowDialog();

            if (iResult == true)
            {
                cmbProductCategory.SelectedValue = win.Code2_Sub_Result;

                dataGrid1.ItemsSource = null;
            }
        }

        /* DataGridControl
            */
        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks on the editable and button columns return at once, leaving the click
            // to the cell editor.
            if (dataGrid1.CurrentColumn == col_invoicenum
                || dataGrid1.CurrentColumn == col_invoiceno_det_moto
                || dataGrid1.CurrentColumn == col_shipcharge
                || dataGrid1.CurrentColumn == col_invoiceno_frt_dv_cd
                || dataGrid1.CurrentColumn == col_invoiceno_box_type_cd
                || dataGrid1.CurrentColumn == col_ship_base_type
                || dataGrid1.CurrentColumn == col_invoiceprinter
                || dataGrid1.CurrentColumn == col_shipprinter)
            {
                return;
            }

            // Only the left button goes on to the focused-row checks.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            System.Data.DataRowView rowView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;
            if (rowView == null)
            {
                return;
            }

            if (rowView["midx"].ToString() == string.Empty)
            {
                return;
            }
        }

        /// <summary>
        /// A product pick unbinds the grid; rows return on the next query with the new filter.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            dataGrid1.ItemsSource = null;
        }

        /* 해당 템플릿은 GOTFOCUS일때 코파스라면 약식코파스는 약식 !
         */
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Compares the Params type through ToString, which without an override is the full
            // type name with '+' before a nested class. It swaps in the finder chosen by the
            // current PC settings only when a different variant is set; a matching one is kept,
            // along with its earlier settings.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                  || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params parm = new ProductDalvazoFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                    return;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
                   || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params parm = new ProductFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                    return;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"
                    || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parm = new ProductInformalFindWindow.Params("");
                    parm.IsAllowMultiSelect = true;
                    parm.IsMultiQtyView = false;
                    fbProduct.Parms = parm;
                    return;
                }
            }
        }

        /// <summary>
        /// Handles inline edits of invoice fields. Unchanged values return early. For the seven
        /// invoice fields, an edit to a row whose invoice number already has a cj_invoice row is
        /// rolled back with a message. insp_stat can only move to 3, and only after confirmation.
        /// Accepted changes are committed locally and passed to ChangeFrtAndBox with saving on.
        /// </summary>
        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            bool bFrtEdiScanYn = false;

            object objInputValue = e.Value;
            // Re-selecting the same value, by reference or by Equals, does nothing.
            if (e.OldValue == objInputValue || e.OldValue.Equals(objInputValue))
            {
                return;
            }

            System.Data.DataRowView drv = (System.Data.DataRowView)dataGrid1.GetRow(e.RowHandle);
            System.Data.DataRow r = ((System.Data.DataRowView)e.Row).Row;

            // The seven invoice-field branches share one pattern: check cj_invoice for the row's
            // invoice number, roll back if it is registered, otherwise allow saving.
            if (e.Column.FieldName == "invoiceno_det_moto")
            {
                // For the invoice number itself the old value is checked, so a number already in
                // cj_invoice cannot be replaced. An empty old value skips the check.
                if (e.OldValue.ToString() != "")
                {
                    /* 이행전 EDI전송 여부 체크 */
                    if (GetInvoiceEdiYn(e.OldValue.ToString()))
                    {
                        System.Windows.MessageBox.Show("이미 EDI전송한 송장번호입니다." + "\n\n" + "EDI전송된 송장자료는 수정이 불가 합니다.");

                        r[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
                bFrtEdiScanYn = true;
            }
            else if (e.Column.FieldName == "shipcharge")
            {
                if (r["invoiceno_det_moto"].ToString() != "")
                {
                    /* 이행전 EDI전송 여부 체크 */
                    if (GetInvoiceEdiYn(r["invoiceno_det_moto"].ToString()))
                    {
                        System.Windows.MessageBox.Show("이미 EDI전송한 송장번호입니다." + "\n\n" + "EDI전송된 송장자료는 수정이 불가 합니다.");

                        r[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
                bFrtEdiScanYn = true;
            }
            else if (e.Column.FieldName == "invoiceno_frt_dv_cd")
            {
                if (r["invoiceno_det_moto"].ToString() != "")
                {
                    /* 이행전 EDI전송 여부 체크 */
                    if (GetInvoiceEdiYn(r["invoiceno_det_moto"].ToString()))
                    {
                        System.Windows.MessageBox.Show("이미 EDI전송한 송장번호입니다." + "\n\n" + "EDI전송된 송장자료는 수정이 불가 합니다.");

                        r[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
                bFrtEdiScanYn = true;
            }
            else if (e.Column.FieldName == "invoiceno_box_type_cd")
            {
                if (r["invoiceno_det_moto"].ToString() != "")
                {
                    /* 이행전 EDI전송 여부 체크 */
                    if (GetInvoiceEdiYn(r["invoiceno_det_moto"].ToString()))
                    {
                        System.Windows.MessageBox.Show("이미 EDI전송한 송장번호입니다." + "\n\n" + "EDI전송된 송장자료는 수정이 불가 합니다.");

                        r[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
                bFrtEdiScanYn = true;
            }
            else if (e.Column.FieldName == "ship_base_type")
            {
                if (r["invoiceno_det_moto"].ToString() != "")
                {
                    /* 이행전 EDI전송 여부 체크 */
                    if (GetInvoiceEdiYn(r["invoiceno_det_moto"].ToString()))
                    {
                        System.Windows.MessageBox.Show("이미 EDI전송한 송장번호입니다." + "\n\n" + "EDI전송된 송장자료는 수정이 불가 합니다.");

                        r[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
                bFrtEdiScanYn = true;
            }
            else if (e.Column.FieldName == "invoiceprinter")
            {
                if (r["invoiceno_det_moto"].ToString() != "")
                {
                    /* 이행전 EDI전송 여부 체크 */
                    if (GetInvoiceEdiYn(r["invoiceno_det_moto"].ToString()))
                    {
                        System.Windows.MessageBox.Show("이미 EDI전송한 송장번호입니다." + "\n\n" + "EDI전송된 송장자료는 수정이 불가 합니다.");

                        r[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
                bFrtEdiScanYn = true;
            }
            else if (e.Column.FieldName == "shipprinter")
            {
                if (r["invoiceno_det_moto"].ToString() != "")
                {
                    /* 이행전 EDI전송 여부 체크 */
                    if (GetInvoiceEdiYn(r["invoiceno_det_moto"].ToString()))
                    {
                        System.Windows.MessageBox.Show("이미 EDI전송한 송장번호입니다." + "\n\n" + "EDI전송된 송장자료는 수정이 불가 합니다.");

                        r[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
                bFrtEdiScanYn = true;
            }
            else if (e.Column.FieldName == "insp_stat")
            {
                // Per SetComboBox_Cj(3), 3 is the cancelled state. A cancelled row cannot change,
                // and from any other state the only allowed new value is 3.
                if (e.OldValue.ToString() == "3")
                {
                    System.Windows.MessageBox.Show("이미 취소된 송장번호입니다. " + "\n\n" + "취소된 송장은 변경이 불가 합니다.");

                    r[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // Any target other than 3 is refused, including moves between 0, 1 and 2.
                if(objInputValue.ToString() != "3")
                {
                    System.Windows.MessageBox.Show("송장상태 변경은 취소처리만 가능합니다.");

                    r[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // A confirmed cancel reaches ChangeFrtAndBox, which for insp_stat 3 also reverses
                // the order-line quantities through SaleOrderDetTable.OrderDelivery.
                if (MsgBox.ShowYesNo("정말 선택한 송장을 취소하시겠습니까?" + "\n" + 
                    string.Format("(송장번호: {0})", r["invoiceno_det_moto"].ToString())
                                     , "송장취소") == MessageBoxResult.No)
                {
                    r[e.Column.FieldName] = e.OldValue;
                    return;
                }

                bFrtEdiScanYn = true;
            }

            /* Row RowState 값 상태에 따른 분기점 */
            if (r.RowState == DataRowState.Unchanged && r.HasVersion(DataRowVersion.Proposed))
            {
                r.EndEdit();
            }

            // AcceptChanges makes the new value the row's original, so the row is not left
            // Modified.
            r.AcceptChanges();


            //송장번호에 대한 처리 
            if (e.Column.FieldName == "invoiceno_det_moto"
                || e.Column.FieldName == "shipcharge"
                || e.Column.FieldName == "insp_stat"
                || e.Column.FieldName == "invoiceno_frt_dv_cd"
                || e.Column.FieldName == "invoiceno_box_type_cd"
                || e.Column.FieldName == "ship_base_type"
                || e.Column.FieldName == "invoiceprinter"
                || e.Column.FieldName == "shipprinter")
            {
                // Only these eight fields are copied to sibling rows and saved. Edits to other
                // fields end after the local commit above.
                ChangeFrtAndBox(r, e.Column.FieldName, bFrtEdiScanYn);
            }
        }

        /// <summary>
        /// Returns true when cj_invoice has any row with this invoice number, the test used to
        /// freeze registered invoices.
        /// </summary>
        private bool GetInvoiceEdiYn(string _sInvoice)
        {
            string sql = string.Empty;

            sql = "SELECT COUNT(*) AS cnt FROM cj_invoice AS a";
            sql += " WHERE";
            sql += " a.invc_no = '" + SqlEscape(_sInvoice) + "'";

            if (int.Parse(GVar.Db.ExecuteScalar(sql, true)) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies one field change to every m_dtTable row that shares the edited row's invoicenum,
        /// invoice number and midx. When bSaveYn is true, it then writes the change to
        /// sale_ord_d_invoice for those rows' seq and subseq values. For ship_base_type with
        /// AddonZalletra563Yn, the consignee fields are refilled from the chosen customer address.
        /// Saving insp_stat 3 also reverses order quantities.
        /// </summary>
        private void ChangeFrtAndBox(System.Data.DataRow _dtRow, string _sFieldName, bool bSaveYn = false)
        {
            string sql = string.Empty;
            string seqWhere = string.Empty;
            string subseqWhere = string.Empty;
            // One timestamp serves both the in-memory printer dates and the UPDATE, so the two
            // match.
            string sInvoiceprinter_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // The edited row always matches its own filter, so the row array holds at least that
            // row.
            System.Data.DataRow[] row = m_dtTable.Select("invoicenum = " + _dtRow["invoicenum"].ToString() + " AND invoiceno_det_moto = '" + _dtRow["invoiceno_det_moto"].ToString() + "' " + "AND midx = " + _dtRow["midx"].ToString());
            if (row.Length > 0)
            {
                System.Data.DataTable dtCustShipInfo = null;

                // The customer address lookup runs only for ship_base_type edits with
                // AddonZalletra563Yn.
                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    if (_sFieldName == "ship_base_type")
                    {
                        GetCustShipInfo(int.Parse(_dtRow["ccode"].ToString()), _dtRow["ship_base_type"].ToString(), out dtCustShipInfo);
                    }
                }

                // seqWhere and subseqWhere collect values in step. For rows (seq 1, subseq 1) and
                // (seq 2, subseq 3) they become '1,2' and '1,3', used in the UPDATE's IN lists and
                // in the cancel query.
                for (int i = 0; i < row.Length; i++)
                {
                    if (seqWhere == "")
                    {
                        seqWhere = row[i]["seq"].ToString();
                        subseqWhere = row[i]["subseq"].ToString();
                    }
                    else
                    {
                        seqWhere = seqWhere + "," + row[i]["seq"].ToString();
                        subseqWhere = subseqWhere + "," + row[i]["subseq"].ToString();
                    }

                    switch (_sFieldName)
                    {
                        case "invoiceno_frt_dv_cd":
                            row[i]["invoiceno_frt_dv_cd"] = _dtRow["invoiceno_frt_dv_cd"].ToString();
                            break;
                        case "invoiceno_box_type_cd":
                            row[i]["invoiceno_box_type_cd"] = _dtRow["invoiceno_box_type_cd"].ToString();
                            break;
                        case "invoiceno_det_moto":
                            row[i]["invoiceno_det_moto"] = _dtRow["invoiceno_det_moto"].ToString();
                            break;
                        case "shipcharge":
                            row[i]["shipcharge"] = _dtRow["shipcharge"].ToString();
                            break;
                        case "ship_base_type":
                            row[i]["ship_base_type"] = _dtRow["ship_base_type"].ToString();

                            // The consignee fields are copied only when the customer lookup
                            // returned exactly one row.
                            if(dtCustShipInfo != null)
                            {
                                if(dtCustShipInfo.Rows.Count == 1)
                                {
                                    row[i]["consignee_name"] = dtCustShipInfo.Rows[0]["consignee_name"].ToString();
                                    row[i]["consignee_telno"] = dtCustShipInfo.Rows[0]["consignee_telno"].ToString();
                                    row[i]["consignee_hpno"] = dtCustShipInfo.Rows[0]["consignee_hpno"].ToString();
                                    row[i]["consignee_address"] = dtCustShipInfo.Rows[0]["consignee_address"].ToString();
                                    row[i]["consignee_zipcode"] = dtCustShipInfo.Rows[0]["consignee_zipcode"].ToString();
                                    row[i]["consignee_addr_m"] = dtCustShipInfo.Rows[0]["consignee_addr_m"].ToString();
                                    row[i]["consignee_addr_d"] = dtCustShipInfo.Rows[0]["consignee_addr_d"].ToString();
                                }
                            }
                            break;
                        case "invoiceprinter":
                            row[i]["invoiceprinter"] = _dtRow["invoiceprinter"].ToString();
                            row[i]["invoiceprinter_date"] = sInvoiceprinter_date;
                            break;
                        case "shipprinter":
                            row[i]["shipprinter"] = _dtRow["shipprinter"].ToString();
                            row[i]["shipprinter_date"] = sInvoiceprinter_date;
                            break;
                    }

                    // AcceptChanges on each sibling keeps the copied values from counting as
                    // pending edits.
                    row[i].AcceptChanges();
                }

                // dataview_CellValueChanged passes true for every handled field.
                // TransPlayAuto_Invoice passes false, so that call writes nothing to the database.
                if (bSaveYn == true)
                {
                    sql = string.Empty;

                    if (_dtRow["inv_type"].ToString() == "1")
                    {
                        sql = "UPDATE sale_ord_d_invoice SET";
                    }
                    else
                    {
                        sql = "UPDATE sale_ord_d_invoice SET";
                    }

                    switch (_sFieldName)
                    {
                        case "invoiceno_frt_dv_cd":
                            sql += " invoiceno_frt_dv_cd = " + _dtRow["invoiceno_frt_dv_cd"].ToString();
                            break;
                        case "invoiceno_box_type_cd":
                            sql += " invoiceno_box_type_cd = " + _dtRow["invoiceno_box_type_cd"].ToString();
                            break;
                        case "invoiceno_det_moto":
                            sql += " invoiceno_det_moto = '" + SqlEscape(_dtRow["invoiceno_det_moto"].ToString()) + "'";
                            break;
                        case "shipcharge":
                            sql += " shipcharge = " + _dtRow["shipcharge"].ToString();
                            break;
                        case "ship_base_type":
                            sql += " ship_base_type = " + _dtRow["ship_base_type"].ToString();
                            break;
                        case "invoiceprinter":
                            sql += " invoiceprinter = '" + SqlEscape(_dtRow["invoiceprinter"].ToString()) + "'";
                            sql += " , invoiceprinter_date = '" + sInvoiceprinter_date + "'";
                            break;
                        case "shipprinter":
                            sql += " shipprinter = '" + SqlEscape(_dtRow["shipprinter"].ToString()) + "'";
                            sql += " , shipprinter_date = '" + sInvoiceprinter_date + "'";
                            break;
                        case "insp_stat":
                            sql += " insp_stat = " + _dtRow["insp_stat"].ToString();
                            break;
                    }

                    // In MySQL, assigning a column to itself keeps an automatic on-update
                    // timestamp on that column from changing.
                    sql += " , data_updated = data_updated";
                    sql += " WHERE";
                    sql += " midx = " + _dtRow["midx"].ToString();
                    sql += " AND seq IN (" + seqWhere + ")";
                    sql += " AND subseq IN (" + subseqWhere + ")";

                    // When the field is insp_stat with value 3 and the UPDATE affects at least one
                    // row, the order lines are re-read and reversed. Every other case ends in the
                    // else branch with ExecuteNonQuerySilent.
                    if (_sFieldName == "insp_stat" && GMod.ConvertToInt(_dtRow["insp_stat"]) == 3 && GVar.Db.ExecuteNonQuery(sql) > 0)
                    {
                        // Sums the invoice quantities per order line for the affected seq and
                        // subseq values. Each line's total is then passed to OrderDelivery as an
                        // OrderCancel.
                        sql = " SELECT m.midx, d.seq, sum(i.qty) as qty, d.pcode";
                        sql += " , d.out_tot_qty, d.delivery_qty, d.cancel_qty, d.keep_qty, d.delay_qty, d.out_zero_qty, d.data_updated";
                        sql += " FROM sale_ord_m as m";
                        sql += " INNER JOIN sale_ord_d as d on m.midx = d.midx";
                        sql += " INNER JOIN sale_ord_d_invoice as i on d.midx = i.midx and d.seq = i.seq";
                        sql += " WHERE m.midx = " + _dtRow["midx"].ToString();
                        sql += " AND d.seq IN (" + seqWhere + ")";
                        sql += " AND i.subseq IN (" + subseqWhere + ")";
                        sql += " GROUP BY m.midx, d.seq, d.pcode, d.delivery_qty, d.cancel_qty, d.keep_qty, d.delay_qty, d.out_zero_qty";

                        DataTable dtOrderTable = GVar.Db.GetDataTable(sql, true);
                        if (dtOrderTable != null && dtOrderTable.Rows.Count > 0)
                        {
                            // One SaleOrderDetTable instance, in SALE mode with BASIC make type,
                            // handles every returned line.
                            DbObject.SaleOrderDetTable tblOrderDet = new DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
                            foreach (DataRow _dtRow_Det in dtOrderTable.Rows)
                            {
                                tblOrderDet.OrderDelivery(_dtRow_Det
                                                        , GMod.ConvertToDouble(_dtRow_Det["qty"])
                                                        , OrderProceedType.OrderCancel
                                                        , DateTime.Now
                                                        , string.Empty
                                                        , 0
                                                        , 0
                                                        , false
                                                        , true
                                                        );
                            }
                        }
                    }
                    else
                    {
                        GVar.Db.ExecuteNonQuerySilent(sql);
                    }
                }
            }
        }

        /// <summary>
        /// Reads one customer's consignee fields for the chosen address slot. Slot 0 uses the
        /// customer's own name, phones and address, and slots 1-5 use the ship_*_n columns. The
        /// slot value is placed in every CASE, so '2' picks each _2 column. A value outside 0-5
        /// yields NULL fields, because the CASEs have no ELSE.
        /// </summary>
        private void GetCustShipInfo(int _iCcode, string _sShipBaseType, out System.Data.DataTable _dtTable)
        {
            _dtTable = null;

            string sql = string.Empty;
            sql = "SELECT";
            // The slot text is spliced into SQL as a number.
            sql += " CASE WHEN " + _sShipBaseType + " = 0 THEN c.comp_name";
            sql += " WHEN " + _sShipBaseType + " = 1 THEN c.ship_name_1";
            sql += " WHEN " + _sShipBaseType + " = 2 THEN c.ship_name_2";
            sql += " WHEN " + _sShipBaseType + " = 3 THEN c.ship_name_3";
            sql += " WHEN " + _sShipBaseType + " = 4 THEN c.ship_name_4";
            sql += " WHEN " + _sShipBaseType + " = 5 THEN c.ship_name_5";
            sql += " END AS consignee_name,";
            sql += " CASE WHEN " + _sShipBaseType + " = 0 THEN c.telno";
            sql += " WHEN " + _sShipBaseType + " = 1 THEN c.ship_telno_1";
            sql += " WHEN " + _sShipBaseType + " = 2 THEN c.ship_telno_2";
            sql += " WHEN " + _sShipBaseType + " = 3 THEN c.ship_telno_3";
            sql += " WHEN " + _sShipBaseType + " = 4 THEN c.ship_telno_4";
            sql += " WHEN " + _sShipBaseType + " = 5 THEN c.ship_telno_5";
            sql += " END AS consignee_telno,";
            sql += " CASE WHEN " + _sShipBaseType + " = 0 THEN c.hpno";
            sql += " WHEN " + _sShipBaseType + " = 1 THEN c.ship_hpno_1";
            sql += " WHEN " + _sShipBaseType + " = 2 THEN c.ship_hpno_2";
            sql += " WHEN " + _sShipBaseType + " = 3 THEN c.ship_hpno_3";
            sql += " WHEN " + _sShipBaseType + " = 4 THEN c.ship_hpno_4";
            sql += " WHEN " + _sShipBaseType + " = 5 THEN c.ship_hpno_5";
            sql += " END AS consignee_hpno,";
            sql += " CASE WHEN " + _sShipBaseType + " = 0 THEN CONCAT(c.zipcode, ' ', c.addr_m, ' ', c.addr_d)";
            sql += " WHEN " + _sShipBaseType + " = 1 THEN CONCAT(c.ship_zipcode_1, ' ', c.ship_addr_m_1, ' ', c.ship_addr_d_1)";
            sql += " WHEN " + _sShipBaseType + " = 2 THEN CONCAT(c.ship_zipcode_2, ' ', c.ship_addr_m_2, ' ', c.ship_addr_d_2)";
            sql += " WHEN " + _sShipBaseType + " = 3 THEN CONCAT(c.ship_zipcode_3, ' ', c.ship_addr_m_3, ' ', c.ship_addr_d_3)";
            sql += " WHEN " + _sShipBaseType + " = 4 THEN CONCAT(c.ship_zipcode_4, ' ', c.ship_addr_m_4, ' ', c.ship_addr_d_4)";
            sql += " WHEN " + _sShipBaseType + " = 5 THEN CONCAT(c.ship_zipcode_5, ' ', c.ship_addr_m_5, ' ', c.ship_addr_d_5)";
            sql += " END AS consignee_address,";
            sql += " CASE WHEN " + _sShipBaseType + " = 0 THEN c.zipcode";
            sql += " WHEN " + _sShipBaseType + " = 1 THEN c.ship_zipcode_1";
            sql += " WHEN " + _sShipBaseType + " = 2 THEN c.ship_zipcode_2";
            sql += " WHEN " + _sShipBaseType + " = 3 THEN c.ship_zipcode_3";
            sql += " WHEN " + _sShipBaseType + " = 4 THEN c.ship_zipcode_4";
            sql += " WHEN " + _sShipBaseType + " = 5 THEN c.ship_zipcode_5";
            sql += " END AS consignee_zipcode,";
            sql += " CASE WHEN " + _sShipBaseType + " = 0 THEN c.addr_m";
            sql += " WHEN " + _sShipBaseType + " = 1 THEN c.ship_addr_m_1";
            sql += " WHEN " + _sShipBaseType + " = 2 THEN c.ship_addr_m_2";
            sql += " WHEN " + _sShipBaseType + " = 3 THEN c.ship_addr_m_3";
            sql += " WHEN " + _sShipBaseType + " = 4 THEN c.ship_addr_m_4";
            sql += " WHEN " + _sShipBaseType + " = 5 THEN c.ship_addr_m_5";
            sql += " END AS consignee_addr_m,";
            sql += " CASE WHEN " + _sShipBaseType + " = 0 THEN c.addr_d";
            sql += " WHEN " + _sShipBaseType + " = 1 THEN c.ship_addr_d_1";
            sql += " WHEN " + _sShipBaseType + " = 2 THEN c.ship_addr_d_2";
            sql += " WHEN " + _sShipBaseType + " = 3 THEN c.ship_addr_d_3";
            sql += " WHEN " + _sShipBaseType + " = 4 THEN c.ship_addr_d_4";
            sql += " WHEN " + _sShipBaseType + " = 5 THEN c.ship_addr_d_5";
            sql += " END AS consignee_addr_d";
            sql += " FROM customers AS c";
            sql += " WHERE";
            sql += " c.code = " + _iCcode.ToString();

            // The result goes back through the out parameter; ChangeFrtAndBox uses it only when it
            // has exactly one row.
            _dtTable = GVar.Db.GetDataTable(sql, true);
        }

        /// <summary>
        /// With exactly one row loaded, focusing the grid opens the editor at once.
        /// </summary>
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count == 1)
                {
                    if (dataview.ActiveEditor == null)
                    {
                        dataview.ShowEditor();
                    }
                }
            }
        }

        /// <summary>
        /// The options window shares m_cfgForm; InitFormConfig re-reads the auto-print and
        /// auto-transfer switches after it closes.
        /// </summary>
        private void btnPrintOption_ilogen_Click(object sender, RoutedEventArgs e)
        {
            new Godo5InvoiceOutputOptionWindow(m_cfgForm, 0) { Owner = this.Owner }.ShowDialog();
            InitFormConfig();
        }

        /// <summary>
        /// A stored value other than True or False would make bool.Parse throw.
        /// </summary>
        private void InitFormConfig()
        {
            m_bAutoInvoicePrint = bool.Parse(m_cfgForm.GetValue("송장인쇄_송장출력시자동인쇄", false.ToString()));
            m_bAutoTrans_PLTO = bool.Parse(m_cfgForm.GetValue("송장인쇄_송장출력시자동플토전송", false.ToString()));
        }

        /// <summary>
        /// Collects the distinct invoice numbers of the selected rows into m_sPrintinvoice and
        /// prints them through CjInvoicePrint. Rows without a number are skipped, and if no number
        /// remains nothing is printed.
        /// </summary>
        private void btnPrint_ilogen_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("인쇄할 매출자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            // The list is rebuilt from scratch, replacing any list left over from an EDI batch.
            m_sPrintinvoice = string.Empty;

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                System.Data.DataRow r = drv.Row;
                if (r["invoiceno_det_moto"].ToString() != "")
                {
                    if (m_sPrintinvoice == "")
                    {
                        m_sPrintinvoice = "'" + SqlEscape(r["invoiceno_det_moto"].ToString()) + "'";
                    }
                    else
                    {
                        // Repeated numbers are caught by an IndexOf check on the list built so
                        // far, so rows sharing one invoice print once.
                        if (m_sPrintinvoice.IndexOf(r["invoiceno_det_moto"].ToString()) < 0)
                        {
                            m_sPrintinvoice = m_sPrintinvoice + ", " + "'" + SqlEscape(r["invoiceno_det_moto"].ToString()) + "'";
                        }
                    }
                }
            }

            // Selecting only rows without numbers ends here with a message.
            if (m_sPrintinvoice == "")
            {
                MessageBox.Show("송장번호가 있는 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            CjInvoicePrint();
        }

        /// <summary>
        /// Loads ilogen_invoice rows for the numbers in m_sPrintinvoice that have useyn 2, ordered
        /// by takesn, and passes them to InvoicePrintInit. With AddonAllalor, printname_allalor is
        /// selected too.
        /// </summary>
        private void IlogenInvoicePrint()
        {
            DataTable dtTable;
            string sql = string.Empty;

            if (m_sPrintinvoice == string.Empty)
            {
                return;
            }

            sql = "SELECT";
            sql += " a.invoice,";
            sql += " a.sndCustNm, a.sndTelNo, a.sndHandNo, a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2, a.rcvCustNm, a.rcvTelNo, a.rcvHandNo, a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2, a.goodsNm, a.a1, a.a2, a.a3, a.a4, a.a5, a.a6, a.a7, a.freightcode, a.takeDt, a.remarks, a.rcvCustNm_Real, a.rcvTelNo_Real, a.rcvHandNo_Real, a.goodscnt, a.takesn, a.salesnm, a.bran_cd, a.bran_nm, a.sales_cd, a.sales_nm";

            if (GVar.ConfigDB.AddonAllalor == true)
            {
                sql += ", a.printname_allalor";
            }

            sql += " FROM ilogen_invoice AS a ";
            sql += " WHERE ";
            sql += " a.invoice IN (" + m_sPrintinvoice + ")";
            // useyn is set to 2 in Edi_Ilogen_Print after a successful send.
            sql += " AND a.useyn = 2";

            sql += " ORDER BY a.takesn";

            dtTable = GVar.Db.GetDataTable(sql, true);
            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    InvoicePrintInit(dtTable);
                }
            }
        }

        /// <summary>
        /// Opens the label preview on the chosen printer, with ModGodo5.IlogenInvoicePrint filling
        /// the pages.
        /// </summary>
        private void InvoicePrintInit(System.Data.DataTable _dtTable)
        {
            string sPrinterName = string.Empty;

            PrintPreviewWindow winPrintPreview = new PrintPreviewWindow(true);
            winPrintPreview.Owner = this.Owner;

            // When DrivePrintYn is true, the default queue name is the fallback printer.
            if (GMod.DrivePrintYn())
            {
                sPrinterName = new System.Printing.LocalPrintServer().DefaultPrintQueue.FullName;
            }

            // The saved Printer_Invoice setting wins when it is not empty.
            if (Properties.Settings.Default.Printer_Invoice == "")
            {
                winPrintPreview.m_PrintName = sPrinterName;
            }
            else
            {
                winPrintPreview.m_PrintName = Properties.Settings.Default.Printer_Invoice;
            }

            winPrintPreview.m_bPreviewSkip = false;
            winPrintPreview.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;

            BaseClasses.ModGodo5.IlogenInvoicePrint(winPrintPreview, _dtTable);

            this.Cursor = Cursors.Arrow;

            winPrintPreview.ShowDialog();
        }

        /// <summary>
        /// Requires INPUT authority and a selection. It loads the office sender data and copies the
        /// selected rows into a new table with m_dtTable's columns. It then checks the sender,
        /// loads the courier key and a day token, asks for confirmation and calls Edi_Cj_Print.
        /// </summary>
        private void btnEdi_ilogen_Click(object sender, RoutedEventArgs e)
        {
            System.Data.DataTable dtOrderTable;

            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 매출자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 매출자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            // GetOrderTable shows its own message on failure.
            if (GetOrderTable(out dtOrderTable) == false)
            {
                return;
            }

            System.Data.DataTable dtTable;
            // Clone copies only the columns. Each selected row is then copied field by field, so
            // the batch uses a snapshot of the grid.
            dtTable = m_dtTable.Clone();

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                System.Data.DataRow tableRow = drv.Row;
                System.Data.DataRow nRow = dtTable.NewRow();
                for (int i = 0; i < m_dtTable.Columns.Count; i++)
                {
                    nRow[m_dtTable.Columns[i].ColumnName] = tableRow[m_dtTable.Columns[i].ColumnName];
                }
                dtTable.Rows.Add(nRow);
            }

            if (dtTable.Rows.Count == 0)
            {
                MessageBox.Show("[송장출력]을 처리할 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            //사업장 송하인정보 체크 
            if (CheckSnderInfoYn(dtOrderTable) == false)
            {
                return;
            }

            #region CJ EDI 관련 
            // The key table is reloaded on every EDI run. A failure at any step here returns
            // without a message from this method.
            m_dtTable_CjKey = null;
            if (BaseClasses.ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true) == false)
            {
                m_dtTable_CjKey = null;
                return;
            }

            if (m_dtTable_CjKey == null)
            {
                return;
            }

            if (m_dtTable_CjKey.Rows.Count == 0)
            {
                return;
            }

            // The day token uses custid and comp_sn from the first key row; failure stops the
            // batch.
            if (BaseClasses.ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString()) == false)
            {
                return;
            }
            #endregion

            // The prompt warns that rows which already have a number are sent again with their
            // current data.
            if (MsgBox.ShowYesNo("정말 선택한 매출자료에 한해 송장출력을 하시겠습니까?\n" +
                                 "이미 송장번호가 있는경우에는 현재정보\n" +
                                 "기준으로 CJ택배사로 전송됩니다.", "송장출력[EDI연동]") == MessageBoxResult.No)
            {
                return;
            }

            Edi_Cj_Print(dtTable, dtOrderTable);
        }

        /// <summary>
        /// Checks the office sender row from GetOrderTable. Name, zip, base address and detail
        /// address are required, plus at least one of phone or mobile. A given number must split
        /// into at least three parts on '-': '02-123-4567' passes, while '021234567' and '02-1234'
        /// fail.
        /// </summary>
        private bool CheckSnderInfoYn(DataTable _dtTable)
        {
            System.Data.DataRow r = _dtTable.Rows[0];

            string sCompName = r["comp_name"].ToString();
            string sTelno = r["telno1"].ToString();
            string sHpno = r["hpno"].ToString();
            string sZipcode = r["zipcode"].ToString();
            string sAddrM = r["addr_m"].ToString();
            string sAddrD = r["addr_d"].ToString();

            if (sCompName == "")
            {
                System.Windows.MessageBox.Show("송화인명은 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }

            // One of the two numbers is enough, but each one that is present must pass the format
            // test below.
            if (sTelno == "" && sHpno == "")
            {
                System.Windows.MessageBox.Show("송화인 전화번호 또는 핸드폰번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }

            // Split('-') counts parts, so '010-1234-5678' gives 3 and passes.
            if (sTelno != "")
            {
                if (sTelno.Split('-').Length < 3)
                {
                    System.Windows.MessageBox.Show("송화인 전화번호 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                    return false;
                }
            }

            if (sHpno != "")
            {
                if (sHpno.Split('-').Length < 3)
                {
                    System.Windows.MessageBox.Show("송화인 핸드폰 형식이 잘못되었습니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                    return false;
                }
            }

            if (sZipcode == "")
            {
                System.Windows.MessageBox.Show("송화인 우편번호는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }

            if (sAddrM == "")
            {
                System.Windows.MessageBox.Show("송화인 기본주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }

            if (sAddrD == "")
            {
                System.Windows.MessageBox.Show("송화인 상세주소는 필수입니다.\n사업장 정보를 확인하여 주십시오.", "확인");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the login office's sender columns under the names that CheckSnderInfoYn and the
        /// EDI builders expect. A null or empty result shows a message and returns false.
        /// </summary>
        private bool GetOrderTable(out DataTable _dtTable)
        {
            _dtTable = null;
            bool bResult = true;

            string sql = string.Empty;

            sql = string.Empty;
            sql += " SELECT a.sndCustNm AS comp_name";
            sql += " , a.sndTelNo AS telno1";
            sql += " , a.sndHandNo AS hpno";
            sql += " , a.sndZipCd AS zipcode";
            sql += " , a.sndCustAddr1 AS addr_m";
            sql += " , a.sndCustAddr2 AS addr_d";
            sql += " FROM offices AS a";
            sql += " WHERE";
            // Only the login office's row is read, so CheckSnderInfoYn checks Rows[0].
            sql += " a.code = " + GVar.LoginUser.OfficeCode.ToString();

            _dtTable = GVar.Db.GetDataTable(sql, true);
            if (_dtTable == null)
            {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다." + "\n" + "확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            if (_dtTable.Rows.Count == 0)
            {
                System.Windows.MessageBox.Show("해당 사업장의 송하인정보를 가져오지 못하였습니다." + "\n" + "확인 후 다시 시도하여 주십시오.", "확인");
                return false;
            }

            return bResult;
        }

        /// <summary>
        /// Builds label rows with ModGodo5.ilogen_DeliveryTrans_Ord_Total and gets an invoice
        /// number for each row that lacks one. Rows are numbered with a daily counter kept in
        /// GVar.ConfigDB, each is sent with W_PHP_Tx_Order_Save, and successes are recorded through
        /// Edi_Ilogen_After.
        /// </summary>
        private void Edi_Ilogen_Print(System.Data.DataTable _dtTable, System.Data.DataTable _dtOrderTable)
        {
            m_sInvoiceCompanySno = "10";    //로젠은 10으로 고정 

            double iCmdCount = 0;
            double iSuccCount = 0;
            int iTakesn = 0;
            string sDetailSno = string.Empty;

            DataTable dtIlogenTemp;

            string sTakesn_CHK;
            string sTakesn_CNT;

            // 송장접수일자 holds the day of the last counter reset, and 송장NO holds the last number used
            // on that day.
            sTakesn_CHK = GVar.ConfigDB.GetValue("송장접수일자", "");
            sTakesn_CNT = DateTime.Now.ToString("yyyy-MM-dd");

            m_dtTable_Err.Clear();

            MjWpfForms.WaitDialog waitDialogForm = new MjWpfForms.WaitDialog(this.Owner, "송장출력자료 생성중...");

            // The wait dialog covers only the building step; sending has its own progress dialog.
            bool bMakeYn = BaseClasses.ModGodo5.ilogen_DeliveryTrans_Ord_Total(_dtTable, _dtOrderTable, out dtIlogenTemp, true);

            waitDialogForm.Close();

            if (bMakeYn == true)
            {
                if (dtIlogenTemp != null)
                {
                    m_sPrintinvoice = string.Empty;

                    iCmdCount = double.Parse(dtIlogenTemp.Rows.Count.ToString());
                    iSuccCount = 0;

                    MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();

                    progress.Show(this.Owner, "송장출력[EDI연동]중...", iCmdCount);

                    for (int i = 0; i < dtIlogenTemp.Rows.Count; i++)
                    {
                        System.Data.DataRow nrow = dtIlogenTemp.Rows[i];

                        // GetSlipNo is tried with true, then with false. An empty number after
                        // both stops the whole batch.
                        if (nrow["invoice"].ToString() == "")
                        {
                            nrow["invoice"] = BaseClasses.ModIlogen.GetSlipNo(true);
                        }

                        if (nrow["invoice"].ToString() == "")
                        {
                            nrow["invoice"] = BaseClasses.ModIlogen.GetSlipNo(false);
                        }

                        if (nrow["invoice"].ToString() == "")
                        {
                            System.Windows.MessageBox.Show("로젠택배사로 부터 송장번호를 부여받지 못하였습니다" + "\n\n" + "확인 후 다시 시도하여 주십시오.", "확인");
                            progress.Close();
                            return;
                        }

                        // On the same day, the stored number plus one is used: stored 41 gives 42.
                        // On a new day, today is stored, the count is reset to 0 and numbering
                        // starts at 1. The stored number advances only after a successful send, so
                        // a failed row's number goes to the next row.
                        if (sTakesn_CNT == sTakesn_CHK)
                        {
                            iTakesn = int.Parse(GVar.ConfigDB.GetValue("송장NO", "0"));
                            iTakesn++;
                        }
                        else
                        {
                            GVar.ConfigDB.SetValue("송장접수일자", sTakesn_CNT);
                            GVar.ConfigDB.SetValue("송장NO", "0");
                            sTakesn_CHK = sTakesn_CNT;
                            iTakesn = 1;
                        }

                        nrow["takesn"] = iTakesn;
                        nrow.AcceptChanges();

                        sDetailSno = string.Empty;

                        // A failed send passes the service's message out through sDetailSno.
                        if (BaseClasses.ModIlogen.W_PHP_Tx_Order_Save(nrow, out sDetailSno) == true)
                        {
                            if (m_sPrintinvoice == "")
                            {
                                m_sPrintinvoice = "'" + SqlEscape(nrow["invoice"].ToString()) + "'";
                            }
                            else
                            {
                                m_sPrintinvoice = m_sPrintinvoice + ", " + "'" + SqlEscape(nrow["invoice"].ToString()) + "'";
                            }

                            GVar.ConfigDB.SetValue("송장NO", nrow["takesn"].ToString());

                            nrow["useyn"] = 2;
                            nrow.AcceptChanges();

                            Edi_Ilogen_After(nrow);
                            iSuccCount++;
                        }
                        else
                        {
                            SetErrDataTable(nrow, sDetailSno);
                            // A failed row's error is logged and its number handed back through
                            // IlogenInvoiceTable.BackInvoice.
                            DbObject.IlogenInvoiceTable.BackInvoice(nrow["invoice"].ToString());
                        }
                    }

                    progress.Close();

                    if (iCmdCount == iSuccCount)
                    {
                        FloatMsg.Show("※ 처리대상 " + iCmdCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this);
                        dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + iCmdCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공");
                    }

                    /* 성공건이 0보다 크고 자동출력사용 중일때 송장출력처리
                    */
                    if (iSuccCount > 0 && m_bAutoInvoicePrint == true)
                    {
                        // Auto-print takes only the numbers that succeeded in this batch, since
                        // m_sPrintinvoice was reset before the loop.
                        IlogenInvoicePrint();
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다." + "\n" + "확인 후 다시 시도하여 주십시오.", "확인");
            }
        }

        /// <summary>
        /// Inserts or updates the ilogen_invoice row for this number. It then parses
        /// detail_sno_temp as 'seq:subseq' pairs separated by ';', e.g. '1:0;2:3', and writes the
        /// invoice number to each pair that matches exactly one grid row.
        /// </summary>
        private void Edi_Ilogen_After(System.Data.DataRow _nRow)
        {
            string sql = string.Empty;
            string sql2 = string.Empty;
            string sdetailsno = string.Empty;

            DbObject.IlogenInvoiceTable IlogenInvoice = new DbObject.IlogenInvoiceTable(GVar.Db);

            //I_LOGEN_INVOICE
            if (GVar.Db.GetRowCount("ilogen_invoice", "invoice = '" + SqlEscape(_nRow["invoice"].ToString()) + "'") == 0)
            {
                // The choice between insert and update depends on whether ilogen_invoice already
                // has this number.
                IlogenInvoice.InsertRow(_nRow);
            }
            else
            {
                IlogenInvoice.UpdateRow(_nRow);
            }

            // Each pair's first value is seq and its second subseq; the grid row is found with
            // midx from the row's orderNo.
            sdetailsno = _nRow["detail_sno_temp"].ToString();

            string[] arrsno = sdetailsno.Split(';');
            if (arrsno.Length > 0)
            {
                for (int j = 0; j < arrsno.Length; j++)
                {
                    string[] arrdet = arrsno[j].Split(':');

                    sql = string.Empty;
                    sql += "midx = " + _nRow["orderNo"].ToString();
                    sql += " AND seq = " + arrdet[0].ToString();
                    sql += " AND subseq = " + arrdet[1].ToString();

                    // Pairs that match no row or more than one row are skipped.
                    System.Data.DataRow[] dealRow_D = m_dtTable.Select(sql);
                    if (dealRow_D.Length == 1)
                    {
                        // Subseq 0 targets the detail table by midx and seq, and any other subseq
                        // targets sale_d_invoice with subseq added. The grid row is updated only
                        // when the UPDATE affects rows.
                        if (arrdet[1].ToString() != "0")
                        {
                            sql2 = "UPDATE sale_d_invoice SET";
                        }
                        else
                        {
                            sql2 = "UPDATE " + m_TableName_D + " SET";
                        }

                        sql2 += " invoiceno_det_moto = '" + SqlEscape(_nRow["invoice"].ToString()) + "'";
                        sql2 += " WHERE";
                        sql2 += " midx = " + dealRow_D[0]["midx"].ToString();
                        sql2 += " AND seq = " + dealRow_D[0]["seq"].ToString();

                        if (arrdet[1].ToString() != "0")
                        {
                            sql2 += " AND subseq = " + dealRow_D[0]["subseq"].ToString();
                        }

                        if(GVar.Db.ExecuteNonQuery(sql2) > 0)
                        {
                            dealRow_D[0]["invoiceno_det_moto"] = _nRow["invoice"].ToString();
                            dealRow_D[0].AcceptChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the godo5 keys from the row's godo5_key_c code. An empty code or a missing row
        /// leaves the keys empty and m_iOcode at the login office.
        /// </summary>
        private void SetApiCodeSetting_Each(DataRow _nRow)
        {
            string sql = string.Empty;

            System.Data.DataTable dtPartner = null;

            m_sPartner_key = string.Empty;
            m_sApi_key = string.Empty;

            m_iOcode = GVar.LoginUser.OfficeCode;
            
            // No query runs for an empty code.
            if(_nRow["godo5_key_c"].ToString() == "")
            {
                dtPartner = null;
            }
            else
            {
                sql = "SELECT a.partner_key, a.api_key, a.ocode  FROM godo5_key AS a";
                sql += " WHERE";
                sql += " a.code = " + _nRow["godo5_key_c"].ToString();

                dtPartner = GVar.Db.GetDataTable(sql, true);
            }

            if (dtPartner == null)
            {
                return;
            }
            if (dtPartner.Rows.Count == 0)
            {
                return;
            }

            m_sPartner_key = dtPartner.Rows[0]["partner_key"].ToString();
            m_sApi_key = dtPartner.Rows[0]["api_key"].ToString();
            m_iOcode = int.Parse(dtPartner.Rows[0]["ocode"].ToString());
        }

        /// <summary>
        /// Same lookup as SetApiCodeSetting_Each, but keyed by the cmbGodo5_Key selection; no
        /// selection leaves the keys empty.
        /// </summary>
        private void SetApiCodeSetting()
        {
            string sql = string.Empty;

            System.Data.DataTable dtPartner = null;

            m_sPartner_key = string.Empty;
            m_sApi_key = string.Empty;

            m_iOcode = GVar.LoginUser.OfficeCode;

            // A null selection returns after the reset, with keys empty and the login office code.
            if (cmbGodo5_Key.SelectedValue == null)
            {
                return;
            }

            sql = "SELECT a.partner_key, a.api_key, a.ocode  FROM godo5_key AS a";
            sql += " WHERE";
            if (cmbGodo5_Key.SelectedValue == null)
            {
                sql += " a.code = -1";
            }
            else
            {
                sql += " a.code = " + cmbGodo5_Key.SelectedValue.ToString();
            }

            dtPartner = GVar.Db.GetDataTable(sql, true);
            if (dtPartner == null)
            {
                return;
            }
            if (dtPartner.Rows.Count == 0)
            {
                return;
            }

            m_sPartner_key = dtPartner.Rows[0]["partner_key"].ToString();
            m_sApi_key = dtPartner.Rows[0]["api_key"].ToString();
            m_iOcode = int.Parse(dtPartner.Rows[0]["ocode"].ToString());
        }

        /// <summary>
        /// The EDI row's orderNo becomes the error's midx.
        /// </summary>
        private void SetErrDataTable(System.Data.DataRow _nRow, string _sMsg)
        {
            System.Data.DataRow nrow = m_dtTable_Err.NewRow();
            nrow["midx"] = _nRow["orderNo"].ToString();
            nrow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nrow);
        }

        /// <summary>
        /// The error list dialog is modal and opened with mode 3; SetErrDataTable fills its table.
        /// </summary>
        private void ShowErrDataTable(string _sMsg)
        {
            new J3Main.SLinkerErrDialog(3) { m_dtTable = m_dtTable_Err, m_TotalMsg = _sMsg, Owner = this.Owner }.ShowDialog();
        }

        /// <summary>
        /// Bundle numbers go into the midx column because this table uses the same ShopLinker
        /// template. Its dialog opens with mode 12.
        /// </summary>
        private void SetErrDataTable_PlayAuto(System.Data.DataRow _nRow, string _sMsg)
        {
            System.Data.DataRow nrow = m_dtTable_Err_PlayAuto.NewRow();
            nrow["midx"] = _nRow["bundle_no"].ToString();
            nrow["msg"] = _sMsg;

            m_dtTable_Err_PlayAuto.Rows.Add(nrow);
        }

        private void ShowErrDataTable_PlayAuto(string _sMsg)
        {
            new J3Main.SLinkerErrDialog(12) { m_dtTable = m_dtTable_Err_PlayAuto, m_TotalMsg = _sMsg, Owner = this.Owner }.ShowDialog();
        }

        /// <summary>
        /// Saves the new state and switches the selection mode at once, using the same mapping as
        /// InitControls.
        /// </summary>
        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

            if (chkShowRectangle.IsChecked == true)
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;

                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
            }
            else
            {
                dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Cell;

                dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
            }
        }

        /// <summary>
        /// Saves the choice and expands or collapses all groups. On load, only the checkbox state
        /// is restored.
        /// </summary>
        private void chkShowExpand_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkShowExpand", chkShowExpand.IsChecked.ToString());

            if (chkShowExpand.IsChecked == true)
            {
                dataGrid1.ExpandAllGroups();
            }
            else
            {
                dataGrid1.CollapseAllGroups();
            }
        }

        /// <summary>
        /// Re-queries only when an earlier item was replaced.
        /// </summary>
        private void cmbOrdState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Runs one EDI batch. Cj_DeliveryTrans_Ord_Total turns the selected rows and sender data
        /// into courier rows. Each row is checked with CheckRcvrInfoYn, gets a number from
        /// GetReqInvcNo if it has none, and is registered with TransRegBook only when
        /// GetInvoiceState reports 0. Successes are saved by Edi_Cj_After and listed in
        /// m_sPrintinvoice; failures go to m_dtTable_Err. Finally the summary is shown, and the
        /// options decide about printing and transfer.
        /// </summary>
        private void Edi_Cj_Print(System.Data.DataTable _dtTable, System.Data.DataTable _dtOrderTable)
        {
            System.Data.DataTable dtTable;
            string sDetailSno = string.Empty;

            double iCmdCount = 0;
            double iSuccCount = 0;

            m_dtTable_Cj_Base = null;
            // The query is used to obtain the cj_invoice columns for Edi_Cj_After's buffer.
            m_dtTable_Cj_Base = GVar.Db.GetDataTable("SELECT * FROM cj_invoice WHERE invc_no = -1", true);

            string sSenderSno = GVar.ConfigDB.GetValue("송장접수일자", "");
            string sTakesn_CNT = DateTime.Now.ToString("yyyy-MM-dd");

            m_dtTable_Err.Clear();

            MjWpfForms.WaitDialog waitDialogForm = new MjWpfForms.WaitDialog(this.Owner, "송장출력자료 생성중...");

            bool bMakeYn = BaseClasses.ModCjDelivery.Cj_DeliveryTrans_Ord_Total(_dtTable
                                                                , _dtOrderTable
                                                                , m_dtTable_CjKey.Rows[0]
                                                                , out dtTable
                                                                , true
                                                                , false);

            waitDialogForm.Close();

            // Both PlayAuto tables are cleared per batch, so only invoices registered now are
            // queued.
            m_dtTable_PlayAuto.Clear();
            m_dtTable_Err_PlayAuto.Clear();

            if (bMakeYn == true)
            {
                if (dtTable != null)
                {
                    m_sPrintinvoice = string.Empty;

                    iCmdCount = double.Parse(dtTable.Rows.Count.ToString());
                    iSuccCount = 0;

                    MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();

                    progress.Show(this.Owner, "송장출력[EDI연동]중...", iCmdCount);

                    for (int i = 0; i < dtTable.Rows.Count; i++)
                    {
                        System.Data.DataRow nrow = dtTable.Rows[i];

                        sDetailSno = string.Empty;

                        //사전체크
                        if (CheckRcvrInfoYn(nrow, out sDetailSno) == false)
                        {
                            // A row failing the receiver check is logged and skipped without
                            // asking for a number.
                            SetErrDataTable(nrow, sDetailSno);
                        }
                        else
                        {
                            // A row without a number asks GetReqInvcNo for one using custid; the
                            // number is kept only if it is not empty.
                            if (nrow["INVC_NO"].ToString() == "")
                            {
                                sDetailSno = string.Empty;
                                sDetailSno = BaseClasses.ModCjDelivery.GetReqInvcNo(m_dtTable_CjKey.Rows[0]["custid"].ToString());
                                if (sDetailSno != "")
                                {
                                    nrow["INVC_NO"] = sDetailSno;
                                    nrow.AcceptChanges();
                                }
                            }

                            // Failing to get a number stops the remaining rows. Rows already
                            // registered keep their saved data, but the summary, printing and
                            // transfer are skipped.
                            if (nrow["INVC_NO"].ToString() == "")
                            {
                                System.Windows.MessageBox.Show("CJ택배사로 부터 송장번호를 부여받지 못하였습니다" + "\n\n" + "확인 후 다시 시도하여 주십시오.", "확인");
                                progress.Close();
                                return;
                            }

                            // The courier state of the number decides what follows; the comments
                            // below name 0 as registration, 1 as a normal number and others as
                            // cancelled.
                            nrow["state"] = BaseClasses.ModCjDelivery.GetInvoiceState(nrow["INVC_NO"].ToString());
                            nrow.AcceptChanges();

                            sDetailSno = string.Empty;
                            // Only state 0 is sent. A number already at state 1, or at any other
                            // value, is logged with a message and counts as not succeeded.
                            if (int.Parse(nrow["state"].ToString()) == 0)    //등록
                            {
                                if (BaseClasses.ModCjDelivery.TransRegBook(m_dtTable_CjKey.Rows[0]["custid"].ToString(), nrow, out sDetailSno, false) == true)
                                {
                                    if (m_sPrintinvoice == "")
                                    {
                                        m_sPrintinvoice = "'" + SqlEscape(nrow["INVC_NO"].ToString()) + "'";
                                    }
                                    else
                                    {
                                        m_sPrintinvoice = m_sPrintinvoice + ", " + "'" + SqlEscape(nrow["INVC_NO"].ToString()) + "'";
                                    }

                                    nrow["state"] = 1;
                                    nrow.AcceptChanges();

                                    Edi_Cj_After(nrow);
                                    iSuccCount++;
                                }
                                else
                                {
                                    SetErrDataTable(nrow, sDetailSno);
                                }
                            }
                            else
                            {
                                // A number already sent or already cancelled is reported rather
                                // than resent.
                                if (int.Parse(nrow["state"].ToString()) == 1)    //정상건
                                {
                                    sDetailSno = "해당송장번호 : [" + nrow["INVC_NO"].ToString() + "]는 이미 EDI전송완료된 상태입니다.";
                                }
                                else    //취소건
                                {
                                    sDetailSno = "해당송장번호 : [" + nrow["INVC_NO"].ToString() + "]는 이미 EDI전송취소가 된 상태입니다.";
                                }
                                SetErrDataTable(nrow, sDetailSno);
                            }
                        }

                        if (progress != null)
                        {
                            progress.Increase();
                        }
                    }

                    progress.Close();

                    // Equal counts give a short float message; otherwise the error list opens with
                    // the summary.
                    if (iCmdCount == iSuccCount)
                    {
                        FloatMsg.Show("※ 처리대상 " + iCmdCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공", this);
                        dataGrid1.Focus();
                    }
                    else
                    {
                        ShowErrDataTable("※ 처리대상 " + iCmdCount.ToString() + "건 중 " + iSuccCount.ToString() + "건 성공");
                    }

                    /* 성공건이 0보다 크고 자동출력사용 중일때 송장출력처리
                    */
                    if (iSuccCount > 0 && m_bAutoInvoicePrint == true)
                    {
                        // Auto-print runs only when at least one row succeeded.
                        CjInvoicePrint();
                    }

                    // The transfer uses the queue filled by Edi_Cj_After during this batch, and
                    // runs whether or not labels were printed.
                    if (m_bAutoTrans_PLTO == true)
                    {
                        if (m_dtTable_PlayAuto != null)
                        {
                            if (m_dtTable_PlayAuto.Rows.Count > 0)
                            {
                                PlayAuto_Trans_Invoice_Multi(false);
                            }
                        }
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("송장출력정보가 생성되지 않았습니다." + "\n" + "확인 후 다시 시도하여 주십시오.", "확인");
            }
        }

        /// <summary>
        /// Checks a courier row before numbering. Receiver name, all three phone parts, zip, base
        /// address and detail address must be non-empty, and reqaddryn "0" marks an address that
        /// was not resolved. The first failure's text is returned through _sErrMsg.
        /// </summary>
        private bool CheckRcvrInfoYn(System.Data.DataRow _nRow, out string _sErrMsg)
        {
            _sErrMsg = string.Empty;

            if(_nRow["RCVR_NM"].ToString() == "")
            {
                _sErrMsg = "수화인명은 필수입니다.";
                return false;
            }

            // All three phone parts must be present, so a number that did not split into three
            // parts fails here.
            if( _nRow["RCVR_TEL_NO1"].ToString() == "" 
                || _nRow["RCVR_TEL_NO2"].ToString() == ""
                || _nRow["RCVR_TEL_NO3"].ToString() == "" )
            {
                _sErrMsg = "수화인 전화번호는 필수입니다. 전화번호여부 및 형식을 확인하시길 바랍니다.";
                return false;
            }

            if (_nRow["RCVR_ZIP_NO"].ToString() == "")
            {
                _sErrMsg = "수화인 우편번호는 필수입니다.";
                return false;
            }

            if (_nRow["RCVR_ADDR"].ToString() == "")
            {
                _sErrMsg = "수화인 기본주소는 필수입니다.";
                return false;
            }

            if (_nRow["RCVR_DETAIL_ADDR"].ToString() == "")
            {
                _sErrMsg = "수화인 상세주소는 필수입니다.";
                return false;
            }

            // reqaddryn is set by the row builder in ModCjDelivery.
            if (_nRow["reqaddryn"].ToString() == "0")
            {
                _sErrMsg = "수화인 주소가 잘못되었거나 해당 주소로 올바른 행정구역을 찾을수 없습니다.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves one registered row. It builds a cj_invoice row from the courier fields and inserts
        /// or updates it. Then, for every 'seq:subseq' pair in detail_sno_temp that matches exactly
        /// one grid row, it fills the order's tracking_number if empty and writes the number,
        /// codes, freight, address slot, printer and insp_stat 1 to the invoice line. Successful
        /// updates are copied into m_dtTable, and with auto-transfer on each bundle number is
        /// queued.
        /// </summary>
        private void Edi_Cj_After(System.Data.DataRow _nRow)
        {
            string sql = string.Empty;
            string sql2 = string.Empty;
            string s1 = string.Empty;
            string s2 = string.Empty;
            string s4 = string.Empty;
            string s5 = string.Empty;
            // Defaults apply when the courier row leaves a code empty: freight type 3 and box type
            // 2. Codes such as "01" parse to 1 for the order-line columns.
            int iFrt_DV_CD = 3;
            int iBOX_TYPE_CD = 2;
            int iship_base_type = 0;

            if (_nRow["FRT_DV_CD"].ToString() != "")
            {
                iFrt_DV_CD = int.Parse(_nRow["FRT_DV_CD"].ToString());
            }

            if (_nRow["BOX_TYPE_CD"].ToString() != "")
            {
                iBOX_TYPE_CD = int.Parse(_nRow["BOX_TYPE_CD"].ToString());
            }

            // ship_base_type is read only with AddonZalletra563Yn, and stays 0 otherwise.
            if (GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                if (_nRow["ship_base_type"].ToString() != "")
                {
                    iship_base_type = int.Parse(_nRow["ship_base_type"].ToString());
                }
            }

            //CJ_INVOICE
            m_dtTable_Cj_Base.Clear();
            // The buffer was cleared just above, so it holds only this row after Rows.Add.
            System.Data.DataRow nRow = m_dtTable_Cj_Base.NewRow();

            nRow["cust_id"] = _nRow["CUST_ID"].ToString();
            nRow["invc_no"] = _nRow["INVC_NO"].ToString();
            nRow["p_clsfcd"] = _nRow["p_clsfcd"].ToString();
            nRow["p_subclsfcd"] = _nRow["p_subclsfcd"].ToString();
            nRow["p_clsfaddr"] = _nRow["p_clsfaddr"].ToString();
            nRow["p_clldlcbranshortnm"] = _nRow["p_clldlcbranshortnm"].ToString();
            nRow["p_clldlvempnm"] = _nRow["p_clldlvempnm"].ToString();
            nRow["p_clldlvempnicknm"] = _nRow["p_clldlvempnicknm"].ToString();
            nRow["p_rspsdiv"] = _nRow["p_rspsdiv"].ToString();
            nRow["p_p2pcd"] = _nRow["p_p2pcd"].ToString();

            nRow["goodsNm"] = _nRow["GDS_NM"].ToString();
            // RCPT_YMD is eight digits YYYYMMDD and is stored as YYYY.MM.DD.
            s1 = _nRow["RCPT_YMD"].ToString();
            if (s1 != "")
            {
                s1 = s1.Substring(0, 4) + "." + s1.Substring(4, 2) + "." + s1.Substring(6, 2);
            }
            nRow["takeDt"] = s1;
            s1 = string.Empty;
            nRow["goodscnt"] = _nRow["GDS_QTY"].ToString();
            nRow["shipcharge"] = _nRow["FRT"].ToString();
            // Freight codes map to their label, and unknown codes fall back to 신용.
            if (_nRow["FRT_DV_CD"].ToString() == "01")      //선불
            {
                nRow["freightcode"] = "선불";
            }
            else if (_nRow["FRT_DV_CD"].ToString() == "02") //착불
            {
                nRow["freightcode"] = "착불";
            }
            else if (_nRow["FRT_DV_CD"].ToString() == "03") //신용
            {
                nRow["freightcode"] = "신용";
            }
            else
            {
                nRow["freightcode"] = "신용";
            }

            // Box codes 01-05 map to size labels, and unknown codes fall back to 소.
            if (_nRow["BOX_TYPE_CD"].ToString() == "01")    //극소
            {
                nRow["boxtypecd"] = "극소";
            }
            else if (_nRow["BOX_TYPE_CD"].ToString() == "02")    //소
            {
                nRow["boxtypecd"] = "소";
            }
            else if (_nRow["BOX_TYPE_CD"].ToString() == "03")    //중
            {
                nRow["boxtypecd"] = "중";
            }
            else if (_nRow["BOX_TYPE_CD"].ToString() == "04")    //대
            {
                nRow["boxtypecd"] = "대";
            }
            else if (_nRow["BOX_TYPE_CD"].ToString() == "05")    //특대
            {
                nRow["boxtypecd"] = "특대";
            }
            else
            {
                nRow["boxtypecd"] = "소";
            }
            nRow["boxqty"] = _nRow["BOX_QTY"].ToString();
            nRow["remarks"] = _nRow["REMARK_1"].ToString();

            nRow["sndCustNm"] = _nRow["SENDR_NM"].ToString(); 

            // Sender phone and mobile are stored as their three parts joined with '-'.
            s4 = _nRow["SENDR_TEL_NO1"].ToString() + "-" + _nRow["SENDR_TEL_NO2"].ToString() + "-" + _nRow["SENDR_TEL_NO3"].ToString();
            nRow["sndTelNo"] = s4;
            s5 = _nRow["SENDR_CELL_NO1"].ToString() + "-" + _nRow["SENDR_CELL_NO2"].ToString() + "-" + _nRow["SENDR_CELL_NO3"].ToString();
            nRow["sndHandNo"] = s5;
            nRow["sndZipCd"] = _nRow["SENDR_ZIP_NO"].ToString();
            nRow["sndZipSeq"] = _nRow["SENDR_ZIP_NO"].ToString();
            nRow["sndCustAddr1"] = _nRow["SENDR_ADDR"].ToString();
            nRow["sndCustAddr2"] = _nRow["SENDR_DETAIL_ADDR"].ToString();

            // The printed receiver name is masked: at most three characters are kept and the last
            // kept one becomes '*'. So 'ABCD' gives 'AB*', 'AB' gives 'A*' and 'A' gives '*'.
            s2 = _nRow["RCVR_NM"].ToString();
            if (s2 != "")
            {
                if (s2.Length > 3)
                {
                    s2 = s2.Substring(0, 3);
                }

                s2 = s2.Substring(0, s2.Length - 1) + "*";
            }
            nRow["rcvCustNm"] = s2;
            // Phone numbers keep their first two parts and end in '-****'.
            s4 = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-****";
            nRow["rcvTelNo"] = s4;
            s5 = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-****";
            nRow["rcvHandNo"] = s5;
            nRow["rcvZipCd"] = _nRow["RCVR_ZIP_NO"].ToString();
            nRow["rcvZipSeq"] = _nRow["RCVR_ZIP_NO"].ToString();
            nRow["rcvCustAddr1"] = _nRow["RCVR_ADDR"].ToString();
            nRow["rcvCustAddr2"] = _nRow["RCVR_DETAIL_ADDR"].ToString();
            // The _Real columns keep the unmasked name and numbers.
            nRow["rcvCustNm_Real"] = _nRow["RCVR_NM"].ToString();
            nRow["rcvTelNo_Real"] = _nRow["RCVR_TEL_NO1"].ToString() + "-" + _nRow["RCVR_TEL_NO2"].ToString() + "-" + _nRow["RCVR_TEL_NO3"].ToString();
            nRow["rcvHandNo_Real"] = _nRow["RCVR_CELL_NO1"].ToString() + "-" + _nRow["RCVR_CELL_NO2"].ToString() + "-" + _nRow["RCVR_CELL_NO3"].ToString();

            nRow["state"] = _nRow["state"].ToString();
            nRow["custuseno"] = _nRow["CUST_USE_NO"].ToString();

            m_dtTable_Cj_Base.Rows.Add(nRow);

            // The row is read back from the buffer table before saving.
            nRow = m_dtTable_Cj_Base.Rows[0];

            DbObject.CjInvoiceTable Cj_Invoice = new DbObject.CjInvoiceTable(GVar.Db);
            // Existence is checked by invoice number, so sending the same number again updates its
            // cj_invoice row.
            if (GVar.Db.GetRowCount("cj_invoice", "invc_no = '" + SqlEscape(nRow["INVC_NO"].ToString()) + "'") == 0)
            {
                Cj_Invoice.InsertRow(nRow);
            }
            else
            {
                Cj_Invoice.UpdateRow(nRow);
            }

            // detail_sno_temp uses the same 'seq:subseq;...' format as in Edi_Ilogen_After.
            s1 = _nRow["detail_sno_temp"].ToString();

            string[] arrsno = s1.Split(';');

            string sUserId = GVar.LoginUser.UserID;
            string sInvoiceprinter_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (arrsno.Length > 0)
            {
                for (int j = 0; j < arrsno.Length; j++)
                {
                    string[] arrdet = arrsno[j].Split(':');

                    sql = string.Empty;
                    sql += "midx = " + _nRow["orderNo"].ToString();
                    sql += " AND seq = " + arrdet[0].ToString();
                    sql += " AND subseq = " + arrdet[1].ToString();

                    // Pairs that match no grid row or several grid rows are skipped.
                    System.Data.DataRow[] dealRow_D = m_dtTable.Select(sql);
                    if (dealRow_D.Length == 1)
                    {
                        // tracking_number is set only while it is empty, so an order keeps the
                        // first invoice number it received.
                        sql2 = "UPDATE sale_ord_m SET";
                        sql2 += " tracking_number = CASE WHEN tracking_number = ''";
                        sql2 += " THEN '" + SqlEscape(_nRow["INVC_NO"].ToString()) + "'";
                        sql2 += " ELSE tracking_number END";
                        sql2 += " WHERE";
                        sql2 += " midx = " + dealRow_D[0]["midx"].ToString();

                        GVar.Db.ExecuteNonQuery(sql2);

                        // A nonzero subseq targets sale_ord_d_invoice and adds subseq to the
                        // WHERE.
                        if (arrdet[1].ToString() != "0")
                        {
                            sql2 = "UPDATE sale_ord_d_invoice SET";
                        }
                        else
                        {
                            sql2 = "UPDATE " + m_TableName_D + " SET";
                        }

                        sql2 += " invoiceno_det_moto = '" + SqlEscape(_nRow["INVC_NO"].ToString()) + "'";
                        sql2 += " ,invoiceno_frt_dv_cd = " + iFrt_DV_CD.ToString();
                        sql2 += " ,invoiceno_box_type_cd = " + iBOX_TYPE_CD.ToString();
                        sql2 += " ,shipcharge = " + _nRow["FRT"].ToString();
                        sql2 += " ,ship_base_type = " + iship_base_type.ToString();
                        sql2 += " ,invoiceprinter = '" + SqlEscape(sUserId) + "'";
                        sql2 += " ,invoiceprinter_date = '" + sInvoiceprinter_date + "'";
                        sql2 += " , insp_stat = 1";

                        sql2 += " WHERE";
                        sql2 += " midx = " + dealRow_D[0]["midx"].ToString();

                        if (arrdet[1].ToString() != "0")
                        {
                            sql2 += " AND subseq = " + dealRow_D[0]["subseq"].ToString();
                        }

                        // inv_type is matched too, so a base row and an extra row are never
                        // updated by the same statement.
                        sql2 += " AND inv_type = " + dealRow_D[0]["inv_type"].ToString();

                        // The grid row changes only when the UPDATE affects rows; insp_stat 1
                        // corresponds to "출고대기".
                        if (GVar.Db.ExecuteNonQuery(sql2) > 0)
                        {
                            dealRow_D[0]["invoiceno_det_moto"] = _nRow["INVC_NO"].ToString();
                            if (GVar.ConfigDB.AddonZalletra563Yn == true)
                            {
                                dealRow_D[0]["invoiceprinter"] = sUserId;
                                dealRow_D[0]["invoiceprinter_date"] = sInvoiceprinter_date;
                            }
                            dealRow_D[0]["insp_stat"] = 1;
                            dealRow_D[0].AcceptChanges();

                            // bundle_no may hold several numbers joined by commas, and each
                            // becomes its own queue row with this invoice number.
                            if (m_bAutoTrans_PLTO == true)
                            {
                                if (dealRow_D[0]["bundle_no"].ToString() != string.Empty && _nRow["INVC_NO"].ToString() != string.Empty)
                                {
                                    string[] bundle_no = dealRow_D[0]["bundle_no"].ToString().Split(',');

                                    for (int i = 0; i < bundle_no.Length; i++)
                                    {
                                        DataRow nRow_trans = m_dtTable_PlayAuto.NewRow();
                                        nRow_trans["bundle_no"] = bundle_no[i];
                                        nRow_trans["invc_no"] = _nRow["INVC_NO"].ToString();
                                        m_dtTable_PlayAuto.Rows.Add(nRow_trans);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints labels for the numbers in m_sPrintinvoice. One row per cust_id and invoice is
        /// read from cj_invoice, with sort keys taken from the order lines. If any row has printcnt
        /// above 0, the user must confirm a reprint. c_count is set per invoice and the product
        /// lines are loaded; CjInvoicePrintInit then renders the labels and counts the prints.
        /// </summary>
        private void CjInvoicePrint()
        {
            DataTable dtTable;
            DataTable dtCntTable;
            DataTable dtProdTable;
            string sql = string.Empty;

            if (m_sPrintinvoice == string.Empty)
            {
                return;
            }

            // The inner query groups per cust_id and invoice; the outer query sorts on the
            // computed keys.
            sql = "SELECT * FROM (";

            sql += " SELECT";
            sql += " MIN(i.subseq) AS subseq,";
            sql += " a.cust_id, a.invc_no, a.takeDt,";
            // '재출력매수' is a literal text column, not a count.
            sql += " a.printcnt AS printcnt, '재출력매수' AS reprintcnt,";
            sql += " a.p_clsfcd, a.p_subclsfcd,";
            sql += " a.rcvCustNm, a.rcvTelNo, a.rcvHandNo,";
            sql += " a.rcvZipCd, a.rcvZipSeq, a.rcvCustAddr1, a.rcvCustAddr2,";
            sql += " a.p_clsfaddr, a.sndCustNm, a.sndTelNo, a.sndHandNo,";
            sql += " CONCAT(a.boxtypecd,' ', a.boxqty) AS box,";
            sql += " a.shipcharge, a.freightcode,";
            sql += " a.sndZipCd, a.sndZipSeq, a.sndCustAddr1, a.sndCustAddr2,";
            sql += " a.goodsNm, a.remarks,";
            sql += " a.p_clldlcbranshortnm, a.p_clldlvempnm, a.p_clldlvempnicknm,";
            sql += " a.p_rspsdiv, a.p_p2pcd,";
            sql += " MIN(d.box_qty) AS sort_box_qty,";
            sql += " MIN(d.pname) AS sort_pname";

            sql += " FROM cj_invoice AS a";

            sql += " LEFT JOIN sale_ord_d_invoice AS i ON (i.invoiceno_det_moto = a.invc_no)";
            sql += " LEFT JOIN sale_ord_d AS d ON (d.midx = i.midx AND d.seq = i.seq)";

            // The IN list comes straight from m_sPrintinvoice.
            sql += " WHERE a.invc_no IN (" + m_sPrintinvoice + ")";

            sql += " GROUP BY a.cust_id, a.invc_no";

            sql += ") AS t";

            // Same order as RefreshSheet: invoices with boxes first, then product name, larger box
            // counts, and the number as unsigned.
            sql += " ORDER BY (t.sort_box_qty >= 1) DESC, t.sort_pname, t.sort_box_qty DESC, CAST(t.invc_no AS UNSIGNED)";

            dtTable = GVar.Db.GetDataTable(sql, true);
            if (dtTable != null)
            {
                if (dtTable.Rows.Count > 0)
                {
                    // A No stops before anything is printed or counted.
                    if (dtTable.Select("printcnt > 0").Count() > 0)
                    {
                        if (MjLib.MsgBox.ShowYesNo("이미 출력된 송장이 포함되어 있습니다.\n그래도 출력하시겠습니까?", "송장출력") == MessageBoxResult.No)
                        {
                            return;
                        }
                    }

                    // c_count defaults to 1, so an invoice without sale_ord_d_invoice lines still
                    // gets one label.
                    System.Data.DataColumn col = new System.Data.DataColumn("c_count", typeof(double));
                    col.DefaultValue = 1;
                    dtTable.Columns.Add(col);

                    // iRowCnt is 8, or 5 with AddonGoldentr.
                    int iRowCnt = 8;
                    if (GVar.ConfigDB.AddonGoldentr == true)
                    {
                        iRowCnt = 5;
                    }

                    sql = "SELECT";
                    sql += " a.invoiceno_det_moto,";
                    // cnt is the number of invoice lines divided by iRowCnt, rounded up. With 17
                    // lines and iRowCnt 8 it is 2 + 1 = 3; with iRowCnt 5 it is 3 + 1 = 4.
                    sql += string.Format(" FLOOR(COUNT(*) / {0}) + CASE WHEN COUNT(*) MOD {0} > 0 THEN 1 ELSE 0 END AS cnt", iRowCnt);
                    sql += " FROM sale_ord_d_invoice AS a";
                    sql += " WHERE";
                    sql += " a.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";
                    sql += " GROUP BY a.invoiceno_det_moto";

                    dtCntTable = GVar.Db.GetDataTable(sql, true);
                    if (dtCntTable != null)
                    {
                        if (dtCntTable.Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow nrow in dtCntTable.Rows)
                            {
                                // Each count is applied only when exactly one label row has that
                                // number.
                                System.Data.DataRow[] invoiceRow = dtTable.Select(" invc_no = '" + nrow["invoiceno_det_moto"].ToString() + "'");
                                if (invoiceRow.Length == 1)
                                {
                                    invoiceRow[0]["c_count"] = double.Parse(nrow["cnt"].ToString());
                                    invoiceRow[0].AcceptChanges();
                                }
                            }
                        }
                    }

                    dtProdTable = null;

                    // Product rows per order line and invoice. Extra invoices show the original's
                    // number as the name and an empty spec.
                    sql = "SELECT";
                    sql += " a.midx, a.seq, p.code2 AS pcode2";
                    sql += " , CASE WHEN b.inv_type = 0 THEN a.pname ELSE CONCAT('추가송장: [', z.invoiceno_det_moto,']') END AS pname";
                    sql += " , CASE WHEN b.inv_type = 0 THEN a.pnorm ELSE '' END AS pnorm";
                    sql += " , a.box_qty, a.bowl_qty, b.qty, b.invoiceno_det_moto, b.inv_type";
                    sql += " , MAX(a.istoday) AS istoday";
                    sql += " FROM " + m_TableName_D + " AS a";

                    sql += " INNER JOIN " + m_TableName_I + " AS b ON a.midx=b.midx AND a.seq=b.seq";
                    sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
                    sql += " LEFT JOIN sale_ord_d_invoice AS z ON b.midx=z.midx AND b.subseq_org=z.subseq AND b.inv_type=1";
                    sql += " WHERE";
                    sql += " b.invoiceno_det_moto IN (" + m_sPrintinvoice + ")";

                    sql += " GROUP BY a.midx, a.seq, p.code2, b.inv_type, a.pname, a.pnorm, a.box_qty, a.bowl_qty, b.qty, b.invoiceno_det_moto, z.invoiceno_det_moto";

                    sql += " ORDER BY a.midx, a.seq";

                    dtProdTable = GVar.Db.GetDataTable(sql, true);

                    CjInvoicePrintInit(dtTable, dtProdTable);
                }
            }
        }

        /// <summary>
        /// The saved Printer_Invoice wins; otherwise the default queue is used when DrivePrintYn
        /// allows it, and a missing queue leaves the name empty.
        /// </summary>
        private void CjInvoicePrintInit(System.Data.DataTable _dtTable, System.Data.DataTable _dtProdTable)
        {
            string sPrinterName = string.Empty;

            PrintPreviewWindow winPrintPreview = new PrintPreviewWindow(true);
            winPrintPreview.Owner = this.Owner;

            // The ?. and ?? operators give an empty name when there is no default queue.
            if (GMod.DrivePrintYn())
            {
                sPrinterName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            if (Properties.Settings.Default.Printer_Invoice == "")
            {
                winPrintPreview.m_PrintName = sPrinterName;
            }
            else
            {
                winPrintPreview.m_PrintName = Properties.Settings.Default.Printer_Invoice;
            }

            winPrintPreview.m_bPreviewSkip = false;
            winPrintPreview.m_bAllalorInvoicePrintYn = true;

            this.Cursor = Cursors.Wait;

            BaseClasses.ModCjDelivery.CjInvoicePrint_Golden(winPrintPreview, _dtTable, _dtProdTable, false);

            this.Cursor = Cursors.Arrow;

            // Counts are raised only when the preview returns true; closing or cancelling leaves
            // printcnt unchanged.
            var iResult = winPrintPreview.ShowDialog();
            if (iResult == null || iResult == false)
            {
                return;
            }

            // One UpdateInvoPrint per label row, under a wait dialog.
            MjWpfForms.WaitDialog waitDialogForm = new MjWpfForms.WaitDialog(System.Windows.Application.Current.MainWindow, "출력횟수 업데이트중...");

            foreach(DataRow _dtRow in _dtTable.Rows)
            {
                UpdateInvoPrint(_dtRow);
            }

            waitDialogForm.Close();
        }

        /// <summary>
        /// Adds one to cj_invoice.printcnt for this cust_id and invoice. If exactly one grid row
        /// carries the number, its printcnt becomes the value read before printing plus one, so 2
        /// becomes 3.
        /// </summary>
        private void UpdateInvoPrint(DataRow _nRow)
        {
            string sql = string.Empty;

            sql = "UPDATE cj_invoice AS a SET";
            sql += " a.printcnt = a.printcnt + 1";
            sql += " WHERE";
            sql += " a.cust_id = '" + SqlEscape(_nRow["cust_id"].ToString()) + "'";
            sql += " AND a.invc_no = '" + SqlEscape(_nRow["invc_no"].ToString()) + "'";

            // The grid is updated only when the UPDATE affected rows.
            if (GVar.Db.ExecuteNonQuerySilent(sql) > 0)
            {
                System.Data.DataRow[] dealRow_D = m_dtTable.Select("invoiceno_det_moto = '" + _nRow["invc_no"].ToString() + "'");
                if (dealRow_D.Length == 1)
                {
                    // The new value is computed from the pre-print value in the label table, not
                    // re-read from the database.
                    dealRow_D[0]["printcnt"] = GMod.ConvertToInt(_nRow["printcnt"]) + 1;
                    dealRow_D[0].AcceptChanges();
                }
            }
        }

        /// <summary>
        /// BeginInvoke runs CellButtonClick later on the dispatcher queue, after the current click
        /// handling has returned.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        /// <summary>
        /// Tracks the focused row's shipment. It makes sure the courier keys are loaded, calls
        /// GetReqOneGdsTrc and shows the result in CjReqTrcDialog. A row with no invoice number
        /// does nothing.
        /// </summary>
        private void CellButtonClick()
        {
            DataTable dtTable = null;
            string sInvoiceno = string.Empty;

            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            // No row focused means a negative handle, which is checked above.
            sInvoiceno = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView).Row["invoiceno_det_moto"].ToString();

            if (sInvoiceno != "")
            {
                // CheckCjKeySetting reports its own failures.
                if (CheckCjKeySetting() == false)
                {
                    return;
                }

                MjWpfForms.WaitDialog _waitDialogForm = new MjWpfForms.WaitDialog(System.Windows.Application.Current.MainWindow, "배송추척중..");
                if (BaseClasses.ModCjDelivery.GetReqOneGdsTrc(m_dtTable_CjKey.Rows[0]["custid"].ToString(), sInvoiceno, out dtTable) == false)
                {
                    System.Windows.MessageBox.Show("배송추척자료를 가져오지 못하였습니다.", Properties.Resources.Str01055);
                    _waitDialogForm.Close();
                    return;
                }
                _waitDialogForm.Close();

                if (dtTable != null)
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        CjReqTrcDialog trc_diag = new CjReqTrcDialog(DeliveryCompany.CJ) { m_dtTable = dtTable, Owner = this.Owner };
                        trc_diag.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the courier keys and a day token only while m_dtTable_CjKey is null; a loaded
        /// table returns true at once. A failed load or token request resets it to null, so the
        /// next call tries again.
        /// </summary>
        private bool CheckCjKeySetting()
        {
            // The token is requested only together with a fresh load.
            if (m_dtTable_CjKey == null)
            {
                if (BaseClasses.ModCjDelivery.GetCjDeliveryKeySetting(out m_dtTable_CjKey, true) == false)
                {
                    m_dtTable_CjKey = null;
                    return false;
                }
                if (m_dtTable_CjKey == null)
                {
                    return false;
                }
                if (m_dtTable_CjKey.Rows.Count == 0)
                {
                    return false;
                }

                if (BaseClasses.ModCjDelivery.SetCj1DayTocken(m_dtTable_CjKey.Rows[0]["custid"].ToString(), m_dtTable_CjKey.Rows[0]["comp_sn"].ToString()) == false)
                {
                    System.Windows.MessageBox.Show("1Day 토큰값을 가져오지 못하였습니다." + "\n" + "확인후 다시 시도 하여주십시오.", "확인");
                    m_dtTable_CjKey = null;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Saves the EDI filter index, recolours the panel and re-queries, but only on a real
        /// change.
        /// </summary>
        private void cmbEdiType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The saved index is restored by InitControls next time.
            m_cfgForm.SetValue("송장출력여부", cmbEdiType.SelectedIndex.ToString());
            SetEdiState();

            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Index 0 uses the BOTH background, 1 and 2 use SALE, and 3 uses BUY. RefreshSheet sets
        /// SALE for 0 to 2 after each query.
        /// </summary>
        private void SetEdiState()
        {
            if (cmbEdiType.SelectedIndex == 0)
            {
                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BOTH, true);
            }
            else if (cmbEdiType.SelectedIndex == 1)
            {
                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
            else if (cmbEdiType.SelectedIndex == 2)
            {
                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
            else if (cmbEdiType.SelectedIndex == 3)
            {
                Modules.ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            }
        }

        /// <summary>
        /// Defers CellButtonClick_Invoiceno to the dispatcher, like the tracking button.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_Invoiceno(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Invoiceno));
        }

        /// <summary>
        /// Clears the focused row's invoice number in the database and the grid. After
        /// GetCjEdiScanYn's confirmation, every row of the same order carrying that number is
        /// cleared and stamped with Invoice_cancel_date: extra rows in sale_ord_d_invoice by midx,
        /// seq and subseq, base rows in the detail table by midx and seq. If any update succeeded,
        /// the cj_invoice row is deleted.
        /// </summary>
        private void CellButtonClick_Invoiceno()
        {
            string sql = string.Empty;
            string sInvoiceno = string.Empty;
            bool bInvoiceUsing = false;
            // One cancel timestamp serves every row and the grid.
            string sInvoice_cancel_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            System.Data.DataRow r = ((System.Data.DataRowView)dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle)).Row;

            sInvoiceno = r["invoiceno_det_moto"].ToString();

            if (sInvoiceno == "")
            {
                return;
            }

            // A No in either prompt stops before any change.
            if(GetCjEdiScanYn(r) == false)
            {
                return;
            }

            // Only rows of the same order are cleared, even if another order shares the number.
            System.Data.DataRow[] rows = m_dtTable.Select("invoiceno_det_moto = '" + sInvoiceno + "' AND midx = " + r["midx"].ToString());
            if(rows.Length > 0)
            {
                MjWpfForms.ProgressDialog progress = null;
                progress = new MjWpfForms.ProgressDialog();
                progress.Show(this.Owner, "[송장취소] 진행중...", rows.Length);

                for (int i = 0; i < rows.Length; i++)
                {
                    // inv_type 1 rows live in sale_ord_d_invoice; others go to the detail table.
                    if (rows[i]["inv_type"].ToString() == "1")
                    {
                        sql = "UPDATE " + m_TableName_I + " SET";
                        sql += " invoiceno_det_moto = ''";
                        sql += " , Invoice_cancel_date = '" + sInvoice_cancel_date + "'";
                        sql += " , data_updated = data_updated";

                        sql += " WHERE";
                        sql += " midx = " + rows[i]["midx"].ToString();
                        sql += " AND seq  = " + rows[i]["seq"].ToString();
                        sql += " AND subseq  = " + rows[i]["subseq"].ToString();

                    }
                    else
                    {
                        // Setting data_updated to itself leaves that column's value as it was.
                        sql = "UPDATE " + m_TableName_D + " SET";
                        sql += " invoiceno_det_moto = ''";
                        sql += " , Invoice_cancel_date = '" + sInvoice_cancel_date + "'";
                        sql += " , data_updated = data_updated";

                        sql += " WHERE";
                        sql += " midx = " + rows[i]["midx"].ToString();
                        sql += " AND seq  = " + rows[i]["seq"].ToString();
                    }

                    if (GVar.Db.ExecuteNonQuerySilent(sql) > 0)
                    {
                        bInvoiceUsing = true;
                        rows[i]["invoiceno_det_moto"] = "";
                        // The cancel date is written to the grid row only when the query returned
                        // that column.
                        if (m_dtTable.Columns.Contains("Invoice_cancel_date"))
                        {
                            rows[i]["Invoice_cancel_date"] = sInvoice_cancel_date;
                        }
                        rows[i].AcceptChanges();
                    }

                    if (progress != null)
                    {
                        progress.Increase();
                    }
                }

                if (progress != null)
                {
                    progress.Close();
                }

                // cj_invoice is cleaned up only after at least one line was cleared.
                if (bInvoiceUsing == true)
                {
                    sql = "DELETE FROM cj_invoice WHERE invc_no = '" + SqlEscape(sInvoiceno) + "'";

                    GVar.Db.ExecuteNonQuerySilent(sql);

                    System.Windows.MessageBox.Show("[송장취소] 처리가 완료되었습니다.", "확인");
                }
            }
        }

        /// <summary>
        /// Returns false on No. A number with no cj_invoice row gets a plain prompt; a registered
        /// number gets a stronger warning first.
        /// </summary>
        private bool GetCjEdiScanYn(DataRow _nRow)
        {
            bool bResult = true;
            string sql = string.Empty;

            sql = "SELECT COUNT(*) AS cnt FROM cj_invoice AS a WHERE a.invc_no = '" + SqlEscape(_nRow["invoiceno_det_moto"].ToString()) + "'";

            // ExecuteScalar is called with false here, unlike the other counts.
            if (int.Parse(GVar.Db.ExecuteScalar(sql, false)) == 0)
            {
                if (MsgBox.ShowYesNo("정말 선택한 송장내역을 취소처리 하시겠습니까?", "송장취소") == MessageBoxResult.No)
                {
                    return false;
                }
            }
            else
            {
                if (MsgBox.ShowYesNo("자체 출력하는 고객사인 경우 송장취소가 불가합니다.\n그래도 정말 송장내역을 취소처리 하시겠습니까?", "송장취소") == MessageBoxResult.No)
                {
                    return false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Builds cancel-mode courier rows, with the last flag true, from the tables. The first row
        /// is checked with CheckRcvrInfoYn and sent with TransRegBook in cancel mode;
        /// TransRegBook's message is shown on failure.
        /// </summary>
        private bool Edi_Cj_Print_Cancel(System.Data.DataTable _dtTable, System.Data.DataTable _dtOrderTable)
        {
            bool bResult = false;
            DataTable dtTable;
            string sErrMsg = string.Empty;

            MjWpfForms.WaitDialog waitDialogForm = new MjWpfForms.WaitDialog(this.Owner, "송장취소자료 생성중...");

            // m_dtTable_CjKey must already be loaded, since row 0 is read.
            bool bMakeYn = BaseClasses.ModCjDelivery.Cj_DeliveryTrans_Ord_Total(_dtTable
                                                                , _dtOrderTable
                                                                , m_dtTable_CjKey.Rows[0]
                                                                , out dtTable
                                                                , true
                                                                , true);

            waitDialogForm.Close();

            if (bMakeYn == true && dtTable != null)
            {
                System.Data.DataRow nrow = dtTable.Rows[0];

                //수화인 정보 체크
                if (CheckRcvrInfoYn(nrow, out sErrMsg) == false)
                {
                    return false;
                }

                if (BaseClasses.ModCjDelivery.TransRegBook(m_dtTable_CjKey.Rows[0]["custid"].ToString(), nrow, out sErrMsg, true) == false)
                {
                    System.Windows.MessageBox.Show(sErrMsg, "확인");
                    return false;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Defers CellButtonClick_Invoiceno_Add to the dispatcher, like the other cell buttons.
        /// </summary>
        private void ButtonEditSettings_DefaultButtonClick_InvoicenoAdd(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(CellButtonClick_Invoiceno_Add));
        }

        /// <summary>
        /// Adds an extra invoice after a base row; only inv_type 0 rows qualify. AddSaleOrdInvoice
        /// inserts the database row. On success a copy of the grid row becomes the extra row, with
        /// inv_type 1, the new subseq, an empty number and a pname naming the original number, and
        /// is inserted after the clicked row.
        /// </summary>
        private void CellButtonClick_Invoiceno_Add()
        {
            int iPos;
            int iResult = -1;

            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            iPos = dataGrid1.View.FocusedRowHandle;

            System.Data.DataRow r = ((System.Data.DataRowView)dataGrid1.GetRow(iPos)).Row;
            // Clicking the add button on an extra row shows a message instead.
            if(r["inv_type"].ToString() != "0")
            {
                MessageBox.Show("송장추가버튼을 클릭하여 주십시오.", "확인");
                return;
            }

            System.Data.DataRow rowDealDetail = m_dtTable.NewRow();
            // ItemArray copies the values, so the new row starts as a copy of the base row.
            rowDealDetail.ItemArray = r.ItemArray;

            DbObject.SaleDetTable tblPoD = new DbObject.SaleDetTable(GVar.Db, BizMode.SALE);

            // -1 means the source row was missing or the insert failed.
            iResult = AddSaleOrdInvoice(GVar.Db, r);
            if (iResult != -1)
            {
                // With AddonZalletra563Yn, printer, ship printer, cancel and print dates are
                // reset, so the new row starts clean.
                if (GVar.ConfigDB.AddonZalletra563Yn == true)
                {
                    rowDealDetail["invoiceprinter"] = string.Empty;
                    rowDealDetail["invoiceprinter_date"] = DBNull.Value;
                    rowDealDetail["shipprinter"] = string.Empty;
                    rowDealDetail["shipprinter_date"] = DBNull.Value;
                    rowDealDetail["Invoice_cancel_date"] = DBNull.Value;
                    rowDealDetail["print_datetime"] = DBNull.Value;
                }
                // subseq, invoicenum and the caption all take the new number, e.g. 6 gives '[6]
                // 송장'.
                rowDealDetail["inv_type"] = "1";
                rowDealDetail["subseq"] = iResult;
                rowDealDetail["invoicenum"] = iResult;
                rowDealDetail["invoiceno_add"] = "[" + iResult.ToString() + "] 송장";


                // The name shows the base row's number, read before it is blanked below.
                if (rowDealDetail["invoiceno_det_moto"].ToString() == "")
                {
                    rowDealDetail["pname"] = "추가송장: [원 송장 미발행]";
                }
                else
                {
                    rowDealDetail["pname"] = "추가송장: [" + rowDealDetail["invoiceno_det_moto"].ToString() + "]";
                }
                rowDealDetail["invoiceno_det_moto"] = string.Empty;

                // The row goes into m_dtTable at position iPos + 1.
                m_dtTable.Rows.InsertAt(rowDealDetail, iPos + 1);
            }
            else
            {
                System.Windows.MessageBox.Show("송장추가시 오류가 발생하였습니다.", "확인");
            }
        }

        /// <summary>
        /// Inserts an extra invoice row into sale_ord_d_invoice, copying midx, seq, qty and
        /// unit_det, plus consignee fields with AddonSaleDelivery. Returns the new subseq, or -1
        /// when the source row is missing or the insert affects no rows.
        /// </summary>
        public int AddSaleOrdInvoice(MjLib.DB.Database _db, System.Data.DataRow _dtRow)
        {
            string sql = string.Empty;
            int iSubSeq = -1;

            // The new subseq is one above the highest in the whole order: subseqs 1, 2 and 5 give
            // 6. IFNULL makes it 1 when the order has none.
            sql = "SELECT IFNULL(MAX(a.subseq), 0) +1 AS maxseq FROM sale_ord_d_invoice AS a";
            sql += " WHERE";
            sql += " a.midx = " + ((int)_dtRow["midx"]).ToString();

            iSubSeq = int.Parse(GVar.Db.ExecuteScalar(sql, true));

            // The source is re-read from the database by its three-part key, so copied values come
            // from the stored row.
            sql = "SELECT a.* FROM sale_ord_d_invoice AS a";
            sql += " WHERE";
            sql += " a.midx = " + ((int)_dtRow["midx"]).ToString();
            sql += " AND a.seq = " + ((int)_dtRow["seq"]).ToString();
            sql += " AND a.subseq = " + ((int)_dtRow["subseq"]).ToString();

            System.Data.DataRow _nRow = GVar.Db.GetDataRow(sql);

            // A missing source row returns -1 before any insert.
            if (_nRow == null)
            {
                return -1;
            }

            System.Text.StringBuilder values = new System.Text.StringBuilder();

            // The column list and the appended values must stay in the same order and be added
            // under the same AddonSaleDelivery condition.
            sql = "INSERT INTO sale_ord_d_invoice (midx, seq, subseq, inv_type, seq_org, subseq_org, qty, ";
            sql += " data_created, data_creator, data_updater, ";
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                sql += " consignee_name, consignee_zipcode, consignee_addr_m, ";
                sql += " consignee_addr_d, consignee_telno, consignee_hpno, transport_msg, freight_term, ";
            }
            sql += " unit_det) VALUES (";
            _db.InsertAppendN(values, _nRow["midx"]);
            _db.InsertAppendN(values, _nRow["seq"]);
            _db.InsertAppendN(values, iSubSeq);
            _db.InsertAppendN(values, 1);
            // seq_org repeats seq, and subseq_org records the source subseq; RefreshSheet's z join
            // follows subseq_org back to the original invoice.
            _db.InsertAppendN(values, _nRow["seq"]);
            _db.InsertAppendN(values, _nRow["subseq"]);

            _db.InsertAppendN(values, _nRow["qty"]);

            _db.InsertAppendN(values, "NOW()");
            _db.InsertAppendN(values, GVar.LoginUser.UserCode);
            _db.InsertAppendN(values, GVar.LoginUser.UserCode);

            if (GVar.ConfigDB.AddonSaleDelivery == true)
            {
                _db.InsertAppendA(values, _nRow["consignee_name"]);
                _db.InsertAppendA(values, _nRow["consignee_zipcode"]);
                _db.InsertAppendA(values, _nRow["consignee_addr_m"]);
                _db.InsertAppendA(values, _nRow["consignee_addr_d"]);
                _db.InsertAppendA(values, _nRow["consignee_telno"]);
                _db.InsertAppendA(values, _nRow["consignee_hpno"]);
                _db.InsertAppendA(values, _nRow["transport_msg"]);
                _db.InsertAppendN(values, _nRow["freight_term"]);
            }

            _db.InsertAppendA(values, _nRow["unit_det"]);

            values.Append(")");

            sql += values.ToString();

            // Zero or negative affected rows returns -1.
            if (_db.ExecuteNonQuery(sql) <= 0)
            {
                return -1;
            }

            return iSubSeq;
        }

        /***************************************************************
         * 플레이오토 주문서 송장 입력/전송(재전송 & 출고완료 처리)
         ***************************************************************/
        private void PlayAuto_Trans_Invoice_Multi(bool _chage_complete)
        {
            // Sends queued invoice numbers in slices of 500 rows. Each slice drops repeated bundle
            // numbers and looks up the bundles with PlayAutoOrderSearch_Bundle. Rows whose order
            // status does not allow invoice input get a note, then UpdateSetInvoice is called.
            // Returned messages become error rows, and _chage_complete is passed through to
            // UpdateSetInvoice.
            MjWpfForms.WaitDialog waitDialogForm = new MjWpfForms.WaitDialog(this.Owner, "플레이오토로 송장 전송중...");
            try
            {
                m_dtTable_Err_PlayAuto.Clear();
                int iCmdCnt = m_dtTable_PlayAuto.Rows.Count;     //전체건수
                // For 1,234 queued rows the slices are rows 0-499, 500-999 and 1000-1233.
                for (int i = 0; i < iCmdCnt; i += 500)
                {
                    int iEnd = Math.Min(i + 500, iCmdCnt);

                    //검색 속도 증가를 위해 DataTable + DataRow[] 사용
                    DataTable dt_Trans = m_dtTable_PlayAuto.Clone();
                    // A row is imported only if its bundle number is not yet in the slice, so the
                    // first invoice queued for a bundle is the one sent.
                    for (int ii = i; ii < iEnd; ii++)
                    {
                        if (dt_Trans == null || dt_Trans.Rows.Count <= 0 || dt_Trans.Select(string.Format("bundle_no={0}", m_dtTable_PlayAuto.Rows[ii]["bundle_no"])).Length == 0)
                        {
                            dt_Trans.ImportRow(m_dtTable_PlayAuto.Rows[ii]);
                        }
                    }

                    // Distinct bundle numbers joined by newlines form the lookup key.
                    string keyStr = string.Join("\n", dt_Trans.AsEnumerable().Select(r => r["bundle_no"].ToString()).Distinct());
                    if (string.IsNullOrEmpty(keyStr) == false)
                    {
                        //플레이오토 매출주문서 정보 조회(조회 데이터가 너무 많으면 times out 발생 가능성 있음)
                        DataTable pa_dt = m_ModPlayAuto.PlayAutoOrderSearch_Bundle(keyStr, false);
                        // An empty lookup stops all remaining slices with a message.
                        if (pa_dt == null || pa_dt.Rows.Count <= 0)
                        {
                            MessageBox.Show("플레이오토 주문자료 조회에 실패했습니다.\n재조회 후 다시 시도 바랍니다.", "플레이오토 송장전송");
                            waitDialogForm.Close();
                            return;
                        }

                        //송장입력 가능한 주문상태가 아니면 메세지 기록
                        foreach (DataRow dr in pa_dt.Rows)
                        {
                            // Only the first slice row with this bundle number gets the note.
                            string bundle_no = dr["bundle_no"].ToString();
                            DataRow[] dtRows = dt_Trans.Select("bundle_no = '" + bundle_no + "'");
                            if (dtRows.Length > 0)
                            {
                                // Allowed statuses are 출고대기, 출고보류, 운송장출력 and 주문재확인. Other statuses
                                // only set msg, and the row is still passed to UpdateSetInvoice.
                                if (dr["ord_status"].ToString() != "출고대기"
                                    && dr["ord_status"].ToString() != "출고보류"
                                    && dr["ord_status"].ToString() != "운송장출력"
                                    && dr["ord_status"].ToString() != "주문재확인")
                                {
                                    dtRows[0]["msg"] = "송장입력은 [출고대기, 출고보류, 운송장출력, 주문재확인] 상태의 주문만 가능합니다."
                                                        + System.Environment.NewLine + " (주문상태:" + dr["ord_status"].ToString() + ", 송장번호:" + dtRows[0]["invc_no"].ToString() + ")";
                                }

                            }
                        }

                        DataTable dt_msg = null;
                        // dt_msg returns one message per row; rows with a non-empty msg become
                        // errors.
                        m_ModPlayAuto.UpdateSetInvoice(dt_Trans, _chage_complete, out dt_msg);
                        foreach (DataRow dr in dt_msg.Rows)
                        {
                            if (!string.IsNullOrEmpty(dr["msg"].ToString()))
                            {
                                // Quotes are removed, and brackets and line breaks are trimmed
                                // from both ends of each message before it is logged.
                                SetErrDataTable_PlayAuto(dr, dr["msg"].ToString().Replace("\"", "").Trim(new char[] { '[', ']', '\r', '\n' }).Trim());
                            }
                        }
                    }
                }

                waitDialogForm.Close();

                // The error list opens only when some row failed.
                if (m_dtTable_Err_PlayAuto != null
                    && m_dtTable_Err_PlayAuto.Rows.Count > 0)
                {
                    ShowErrDataTable_PlayAuto("※ 플레이오토 송장전송 실패내역");
                }
            }
            catch (Exception err)
            {
                // Any exception ends the transfer with a message; rows sent in earlier slices stay
                // sent.
                MessageBox.Show("플레이오토로 송장전송 중 오류가 발생하였습니다!" + System.Environment.NewLine + err.Message.ToString(), "확인");
                waitDialogForm.Close();
                return;
            }
        }
        /// <summary>
        /// Fills the transfer queue from selected rows that have both a bundle and an invoice
        /// number, then calls PlayAuto_Trans_Invoice_Multi. With _chage_complete, only rows with
        /// insp_stat 2 ("확정") are used, and each goes through ChangeFrtAndBox for insp_stat without
        /// saving.
        /// </summary>
        private void TransPlayAuto_Invoice(bool _chage_complete)
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            //자료 임시전환
            m_dtTable_PlayAuto.Clear();
            // Both tables are cleared, so only the current selection is sent.
            m_dtTable_Err_PlayAuto.Clear();

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                System.Data.DataRow r = drv.Row;

                //'출고완료 처리' 클릭시 : '확정'상태가 아닌 데이터는 송장출력 제외
                if (_chage_complete == true)
                {
                    // insp_stat 2 is "확정" per SetComboBox_Cj(3); other rows are skipped for
                    // completion.
                    if (GMod.ConvertToInt(r["insp_stat"]) != 2)
                    {
                        continue;
                    }
                }

                // Each comma-separated bundle number becomes its own queue row.
                if (r["bundle_no"].ToString() != string.Empty
                    && r["invoiceno_det_moto"].ToString() != string.Empty)
                {
                    string[] bundle_no = r["bundle_no"].ToString().Split(',');

                    for (int i = 0; i < bundle_no.Length; i++)
                    {
                        DataRow nRow = m_dtTable_PlayAuto.NewRow();
                        nRow["bundle_no"] = bundle_no[i];
                        nRow["invc_no"] = r["invoiceno_det_moto"].ToString();
                        m_dtTable_PlayAuto.Rows.Add(nRow);
                    }
                }

                //출고완료 처리
                if (_chage_complete == true)
                {
                    // Runs for every confirmed row, even one lacking a bundle or invoice number.
                    ChangeFrtAndBox(r, "insp_stat", false);
                }
            }

            // An empty queue shows a message worded for completion or resend.
            if (m_dtTable_PlayAuto.Rows.Count == 0)
            {
                if (_chage_complete == true)
                {
                    MessageBox.Show("[출고완료] 처리할 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                    return;
                }
                else
                {
                    MessageBox.Show("[송장출력] 처리할 자료가 선택되지 않았습니다.", Properties.Resources.Str01055);
                    return;
                }
            }

            // _chage_complete is forwarded so completion and resend share one path.
            PlayAuto_Trans_Invoice_Multi(_chage_complete);
        }
        /// <summary>
        /// Resends the selected invoice numbers after confirmation, without changing status.
        /// </summary>
        private void btnPlayAuto_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("선택한 자료의 송장번호를 플레이오토로 재전송하시겠습니까?", "플레이오토 송장 재전송") == MessageBoxResult.No)
            {
                return;
            }

            //재전송
            TransPlayAuto_Invoice(false);
        }

        /// <summary>
        /// 플레이오토 출고완료처리(동시에 송장전송)
        /// </summary>
        private void btnPlayAuto_Complete_Click(object sender, RoutedEventArgs e)
        {
            // Only rows in the "확정" state are processed, as the prompt tells the user.
            if (MsgBox.ShowYesNo("선택한 자료의 플레이오토 주문상태를 출고완료로 변경하시겠습니까?"
                                + "\n" + "[송장상태]가 '확정'상태인 자료만 처리됩니다. ", "플레이오토 출고완료 처리") == MessageBoxResult.No)
            {
                return;
            }

            //출고완료 처리
            TransPlayAuto_Invoice(true);
        }

        /// <summary>
        /// Saves the today filter and re-queries, but only on a real change.
        /// </summary>
        private void cmbIsToDay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("오늘출발여부", cmbIsToDay.SelectedIndex.ToString());
            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the status filter and re-queries, but only on a real change.
        /// </summary>
        private void cmbInsp_Stat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("송장출력_송장상태", cmbInsp_Stat.SelectedIndex.ToString());
            Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Current item, selection and column changes each open the editor on the focused cell, so
        /// typing goes straight into it.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid1.View.ShowEditor();
        }

        private void dataGrid1_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            dataGrid1.View.ShowEditor();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            dataGrid1.View.ShowEditor();
        }
    }
}
