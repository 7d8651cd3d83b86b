/*
 * Lets the user pick account book vouchers over a date range and print them as one combined
 * report, one section per deal date, or return a single voucher's master index to the caller.
 * Loaded fills in default parameters and sets up the grid, ContentRendered runs the first query,
 * and the query buttons and hotkeys rerun it. RefreshSheet loads master and detail rows into
 * m_dtTable, expands the date groups and preselects any requested vouchers. GroupAllSelection
 * keeps every detail row of a voucher selected or unselected together. The print handler splits
 * the selection by date, builds one AcntReport per date, previews them and may flag the printed
 * vouchers in the database.
 */
using System;
using System.Linq;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    public partial class AcntBookMultiPrintWindow : Window
    {
        /// <summary>
        /// Start-up options handed in by the caller. Date1 and Date2 fill the period picker before
        /// the first query.
        /// </summary>
        public class Params
        {
            public DateTime Date1 { get; set; }
            public DateTime Date2 { get; set; }
            /// <summary>
            /// Voucher master indexes to preselect after a query, compared as text against each
            /// row's midx. Null means nothing is preselected.
            /// </summary>
            public List<string> sMidxList { get; set; }

            public Params()
            {
                Date1 = DateTime.Today;
                Date2 = DateTime.Today;
                sMidxList = null;
            }
        }

        private const string MST_TABLE_NAME = "accountbook_m";
        private const string DET_TABLE_NAME = "accountbook_d";

        /// <summary>
        /// Result of the latest query. It is the grid's ItemsSource, and the print handler clones
        /// its schema for the per-date tables.
        /// </summary>
        private DataTable m_dtTable = null;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

		/// <summary>
		/// Re-entrancy flag. GroupAllSelection sets it while it selects or unselects rows itself,
		/// so the selection events it raises return at once instead of queueing another pass.
		/// </summary>
		private bool m_bSelectionChanged = false;

        /// <summary>
        /// Stays -1 unless DataSelect succeeds.
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        /// <summary>
        /// Opaque items, passed unchanged to every AcntReport built for printing.
        /// </summary>
        private Dictionary<String, Object> m_Items = null;

        private Params m_initParm = null; 

        public AcntBookMultiPrintWindow()
        {
            InitializeComponent();

            this.ResultMasterIdx = -1;
            // The grid configuration is keyed by the form configuration's ID, so the form
            // configuration must be loaded first. InitSpread later applies the grid configuration.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig( m_cfgForm.GetID() );
        }

        public AcntBookMultiPrintWindow(Dictionary<String, Object> _Items) : this()
        {
            this.m_Items = _Items;
        }

        public AcntBookMultiPrintWindow(Dictionary<String, Object> _Items, Params _pa)
            : this()
        {
            this.m_Items = _Items;
            this.m_initParm = _pa;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With no caller parameters, the window falls back to today for both dates and no
            // preselection.
            if (this.m_initParm == null)
            {
                this.m_initParm = new Params();
            }

            // 폼 초기화
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                // GMod 를 통해 닫을 경우 프로젝트가 Startup 에서 설정된 첫화면이 이 폼일 경우 타임아웃이 문제가 됨
                this.Close();
                return;
            }

            // InitControls must run here, before ContentRendered, because RefreshSheet reads the
            // period it writes into termDate.
            if (this.InitControls() == false)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Takes effect only where the fields are read later. The dates are applied once, in
        /// InitControls during Loaded, while each RefreshSheet rereads sMidxList. Because Loaded
        /// replaces only a null Params, values set here before loading are kept.
        /// </summary>
        public void SetInitWindow(Dictionary<String, Object> _Items, Params _pa)
        {
            this.m_Items = _Items;  

            this.m_initParm = _pa;
           
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
           
             // Deferring the first query to ContentRendered lets the window appear before the
             // database call runs.
             RefreshSheet(); 
                       

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DB 핸들 닫고 정리
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Stores the grid's current layout when the window closes.
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The hotkeys act only when no modifier is held. Marking the event handled keeps the
            // key from reaching the focused control.
            switch (e.Key)
            {
                case Key.F5:
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            this.btnQuery.PerformClick();
                            e.Handled = true;
                        }
                        break;
                    }

                case Key.F10:
                    {
                        if (Keyboard.Modifiers == ModifierKeys.None)
                        {
                            this.btnPrint.PerformClick();
                            e.Handled = true;
                        }
                        break;
                    }

                case Key.Escape:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        this.btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;

            }
        }

        private void dataview_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // Events without a non-negative ControllerRow are ignored, as are events raised while
            // GroupAllSelection is already adjusting rows.
            if( e.ControllerRow < 0 || m_bSelectionChanged){
                return;
            }
			
			// Posting the work to the dispatcher lets the grid finish its own selection change
			// before the sibling rows are aligned with it.
			Dispatcher.BeginInvoke(new Action(GroupAllSelection));	
        }
		
		/// <summary>
		/// Copies the focused row's selection state to every row in its group that has the same
		/// midx. All detail rows of one voucher share the master's deal date, so they sit in the
		/// same date group. For example, if voucher 42 has rows with seq 1, 2 and 3 and the user
		/// selects seq 2, this loop selects seq 1 and 3 as well. Deselecting any of them clears all
		/// three.
		/// </summary>
		private void GroupAllSelection()
		{
			int focusedRowHandle = dataGrid1.View.FocusedRowHandle;
            // The parent handle is the deal-date group row, whose children are the rows scanned
            // below.
            int parent = dataGrid1.GetParentRowHandle(focusedRowHandle);

            m_bSelectionChanged = true;
  
            string midx = dataGrid1.GetCellValue(focusedRowHandle, "midx").ToString();
            bool focus = dataGrid1.View.IsRowSelected(focusedRowHandle);

            for (int i = 0; i < dataGrid1.GetChildRowCount(parent); i++)
            {
                int detrow = dataGrid1.GetChildRowHandle(parent, i);

                if (dataGrid1.GetCellValue(detrow, "midx").ToString() == midx)
                {
                    // Only rows whose state differs are changed, so rows that already match raise
                    // no extra selection events.
                    if (focus == true && dataGrid1.View.IsRowSelected(detrow) == false)
                    {
                        dataGrid1.SelectItem(detrow);
                    }
                    else if (focus == false && dataGrid1.View.IsRowSelected(detrow) == true)
                    {
                        dataGrid1.UnselectItem(detrow);
                    }
                }
            }

            m_bSelectionChanged = false;
		}

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // 선택한 행 불러오기
            this.DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // A radio button change reruns the query through the query button.
            btnQuery.PerformClick();
        }

        private bool InitControls()
        {
            // The period picker is filled once from the initial parameters and is not reset by
            // later queries.
            termDate.SelectedDate1 = this.m_initParm.Date1;
            termDate.SelectedDate2 = this.m_initParm.Date2;            

            this.InitSpread();
            return true;
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);

            // Employee lookups let the creator and updater columns show names instead of codes.
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);

            //계정금액,대체차변,대체대변
            dataGrid1.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum);

            // Under the AddonToolSmart option, only administrators see the audit timestamp
            // columns.
            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

			// Grouping by deal date, newest first, is what GroupAllSelection relies on for its
			// parent and child row handles.
			dataGrid1.GroupBy(col_dealdate, DevExpress.Data.ColumnSortOrder.Descending);
        }

        private void RefreshSheet()
        {
            StringBuilder sb = new StringBuilder();
            // Each result row is one voucher detail line joined with its master and its lookup
            // names. Detail lines with is_cash_side set are excluded, and only the login user's
            // office is included. Account customers are LEFT JOINed, so lines without one still
            // appear with a null co_name, while the other joins are inner and drop lines without a
            // match.
            sb.Append("SELECT m.midx, m.dealdate, m.remarks");
            sb.Append(", d.seq, d.slip_type, d.account_code, d.ac_ccode, d.brief_no, d.brief_cont, d.dr_amt, d.cr_amt, d.cash_amt, d.charge_code, d.billnote_code, d.is_cash_side, d.data_created, d.data_creator, d.data_updated, d.data_updater");
            sb.Append(", c20.name AS slip_type_name");
            sb.Append(", b.name AS account_name");
            sb.Append(", c.co_name");
            sb.Append(", e.name AS charge_name");
            sb.Append(", d2.name AS dept_name");
            sb.Append(", o.comp_name");
            sb.Append(", m.data_created AS data_created_m");
            sb.Append(", m.dealnum");
            sb.AppendFormat(" FROM {0} AS m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx", DET_TABLE_NAME);
            // The code dictionary table and its extra condition come from GMod. Only category 20
            // entries supply slip_type_name.
            sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c20 ON (d.slip_type=c20.code AND c20.cate_code=20" + GMod.GetTransWhr("c20") + ")");
            sb.Append(" INNER JOIN accounts b ON d.account_code=b.code");
            sb.Append(" INNER JOIN employees e ON d.charge_code=e.code");
            sb.Append(" INNER JOIN depart d2 ON d.dept_code=d2.code");
            sb.Append(" INNER JOIN offices o on m.ocode = o.code");
            sb.Append(" LEFT JOIN account_cust c ON d.ac_ccode=c.code");
            // The picker's text values are placed directly into the SQL text as the BETWEEN
            // bounds, so both days are included.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            sb.Append(" AND d.is_cash_side = 0");            
            sb.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode); // 로긴사용자 사무소만
            // Ordering by date, then master, then seq keeps each voucher's lines together and in
            // sequence within its date group.
            sb.Append(" ORDER BY m.dealdate DESC, m.midx DESC, d.seq");

            String sQry = sb.ToString();

            
            // The previous result is disposed before it is replaced, because only the newest table
            // is bound to the grid.
            if (this.m_dtTable != null)
                this.m_dtTable.Dispose();

            this.m_dtTable = GVar.Db.GetDataTable(sQry, true, false);

            dataGrid1.ItemsSource = this.m_dtTable;            
            
            // An empty result still rebinds the grid, which clears it, but skips group expansion,
            // preselection and focus.
            if (this.m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
                return;
            }

			dataGrid1.ExpandAllGroups();

            if (this.m_initParm.sMidxList != null)
			{
				// For each requested midx, every row index up to the table's row count is used as
				// a grid row handle, and each index whose midx text matches is selected.
				for (int i = 0; i < this.m_initParm.sMidxList.Count; i++)
                {
					for (int j = 0; j < this.m_dtTable.Rows.Count; j++)
					{
						if (dataGrid1.GetCellValue(j, "midx").ToString() == this.m_initParm.sMidxList[i])
						{
							dataGrid1.SelectItem(j);
						}	
					}
                }
			}

            dataGrid1.View.Focus();
        }


        /// <summary>
        /// Uses the focused row, not the multi-selection, to pick one voucher. Setting DialogResult
        /// closes the window, which WPF allows only when it was opened with ShowDialog.
        /// </summary>
        private void DataSelect()
        {
            int rowHandle = this.dataview.FocusedRowHandle;
            if (rowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView row = this.dataGrid1.GetRow(rowHandle) as DataRowView;
            if (row == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // The cast assumes the midx column comes back as a boxed int.
            this.ResultMasterIdx = (int)row.Row["midx"];

            this.DialogResult = true;

            return;
        }

       /// <summary>
       /// Groups the selected detail rows into runs of the same deal date, builds one report per
       /// run and merges their pages into one preview. After a successful print, it sets receipt_yn
       /// on the vouchers involved.
       /// </summary>
       private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            string sDealDate = string.Empty;

            DevExpress.XtraReports.UI.XtraReport reportBase = new DevExpress.XtraReports.UI.XtraReport();
            
            int nCount = 0;
            
            // The first pass counts runs by adding one each time the formatted date differs from
            // the previous row's date. For example, selected rows dated 05-02, 05-02 and 05-01
            // give nCount 2. A date that comes back after a different one starts a new run.
            foreach (DataRowView data in dataGrid1.SelectedItems)
            {
                DataRow row = data.Row;

                if (sDealDate != string.Format("{0:yyyy-MM-dd}", row["dealdate"]))
                {
                    nCount++;
                    sDealDate = string.Format("{0:yyyy-MM-dd}", row["dealdate"]);
                }
            }

            DevExpress.XtraReports.UI.XtraReport[] reports;
            reports = new DevExpress.XtraReports.UI.XtraReport[nCount];

            DataTable[] dtSource = new DataTable[nCount];
            for (int i = 0; i < nCount; i++)
            {
                // Each per-run table copies m_dtTable's columns but none of its rows.
                dtSource[i] = m_dtTable.Clone();
            }

            int nReferanceMNumber = 0;
            sDealDate = string.Empty;

            string sPreMidx = string.Empty;
            string sMidxList = string.Empty;

            // The second pass repeats the first pass's run logic, so nReferanceMNumber never goes
            // past nCount minus 1. Each run's table receives at least one row, the one that
            // started the run.
            foreach (DataRowView data in dataGrid1.SelectedItems)
            {                               
                DataRow row = data.Row;
                
                string sSelecDate = string.Format("{0:yyyy-MM-dd}", row["dealdate"]);

                if (sDealDate == string.Empty)
                {
                    sDealDate = sSelecDate;
                }

                if (sDealDate == sSelecDate)
                {
                    DataRow newRow = dtSource[nReferanceMNumber].NewRow();

                    newRow["midx"] = row["midx"];
                    newRow["dealdate"] = row["dealdate"];
                    newRow["seq"] = row["seq"];
                    newRow["account_code"] = row["account_code"];
                    newRow["account_name"] = row["account_name"];
                    newRow["brief_no"] = row["brief_no"];
                    newRow["brief_cont"] = row["brief_cont"];
                    newRow["cr_amt"] = row["cr_amt"];
                    newRow["dr_amt"] = row["dr_amt"];
                    newRow["co_name"] = row["co_name"];
                    newRow["slip_type"] = row["slip_type"];
                    newRow["comp_name"] = row["comp_name"];
                    newRow["data_created_m"] = row["data_created_m"];
                    newRow["remarks"] = row["remarks"];
                    newRow["dealnum"] = row["dealnum"];

                    dtSource[nReferanceMNumber].Rows.Add(newRow);                    
                }
                else
                {
                    // A new date moves to the next run's table before the row is copied, so the
                    // first row of each run lands in that run's table.
                    nReferanceMNumber++;

                    DataRow newRow = dtSource[nReferanceMNumber].NewRow();

                    newRow["midx"] = row["midx"];
                    newRow["dealdate"] = row["dealdate"];
                    newRow["seq"] = row["seq"];
                    newRow["account_code"] = row["account_code"];
                    newRow["account_name"] = row["account_name"];
                    newRow["brief_no"] = row["brief_no"];
                    newRow["brief_cont"] = row["brief_cont"];
                    newRow["cr_amt"] = row["cr_amt"];
                    newRow["dr_amt"] = row["dr_amt"];
                    newRow["co_name"] = row["co_name"];
                    newRow["slip_type"] = row["slip_type"];
                    newRow["comp_name"] = row["comp_name"];
                    newRow["data_created_m"] = row["data_created_m"];
                    newRow["remarks"] = row["remarks"];
                    newRow["dealnum"] = row["dealnum"];


                    dtSource[nReferanceMNumber].Rows.Add(newRow);
                    
                    sDealDate = sSelecDate;
                }

                // Only changes in midx between consecutive rows add an entry, so a voucher's
                // adjacent detail rows add its midx once. For example, midx 7, 7, 9 gives "7,9".
                if (sPreMidx != (row["midx"].ToString()))
                {
                    if (sMidxList != string.Empty)
                    {
                        sMidxList += ",";
                    }

                    sMidxList += row["midx"].ToString();
                    sPreMidx = row["midx"].ToString();
                }
            }


            // Header table for one report. Each report's header is a single row taken from its
            // run's first detail row, with midx left blank.
            DataTable dtMaster = new DataTable();

            dtMaster.Columns.Add("dealdate", typeof(string));
            dtMaster.Columns.Add("midx", typeof(string));
            dtMaster.Columns.Add("remarks", typeof(string));
            dtMaster.Columns.Add("comp_name", typeof(string));       
            dtMaster.Columns.Add("data_created_m", typeof(DateTime));
            dtMaster.Columns.Add("dealnum", typeof(string));

            for (int i = 0; i < nCount; i++)
            {
                // The same dtMaster instance is reused for every report, so each report's document
                // is created right after its header row is added and before the next iteration
                // clears it.
                dtMaster.Clear();                

                DataRow newRow = dtMaster.NewRow();

                newRow["dealdate"] = string.Format("{0:yyyy-MM-dd}", dtSource[i].Rows[0]["dealdate"]);
                newRow["remarks"] = dtSource[i].Rows[0]["remarks"].ToString();
                newRow["midx"] = string.Empty;
                newRow["comp_name"] = dtSource[i].Rows[0]["comp_name"].ToString();
                newRow["data_created_m"] = dtSource[i].Rows[0]["data_created_m"];
                newRow["dealnum"] = dtSource[i].Rows[0]["dealnum"];

                dtMaster.Rows.Add(newRow);
                

                reports[i] = new BaseClasses.Report.AcntReport(dtMaster, dtSource[i], this.m_Items);

                reports[i].CreateDocument();
                // Appending each report's generated pages lets one preview and print job cover all
                // the dates.
                reportBase.Pages.AddRange(reports[i].Pages);
            }

            // Page numbers run through the whole combined document instead of restarting in each
            // report.
            reportBase.PrintingSystem.ContinuousPageNumbering = true;

            // The preview hides its open, save, document map and send options, leaving viewing and
            // printing.
            MjXtraReportPreviewModel Model = new MjXtraReportPreviewModel(reportBase);
            Model.IsOpenButtonVisible = false;
            Model.IsSaveButtonVisible = false;
            Model.IsDocumentMapVisible = false;
            Model.IsSendVisible = false;

            reportBase.PrintingSystem.ContinuousPageNumbering = true;

            new DevExpress.Xpf.Printing.DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this),
                Model = Model,
                WindowState = System.Windows.WindowState.Maximized
            }.ShowDialog();

            string sQry = string.Empty;

            // The vouchers are flagged only when the preview model reports bPrintResult as true.
            // Closing without printing leaves the database untouched.
            if (Model.bPrintResult == true)
            {
                // The update targets every voucher collected in sMidxList, not each detail row.
                sQry = "UPDATE accountbook_m SET receipt_yn = True WHERE midx in (" + sMidxList + ")";

                // If no rows are reported as updated, an error message is shown. Nothing is
                // retried.
                if (GVar.Db.ExecuteNonQuery(sQry) <= 0)
                {
                    MsgBox.ShowError(Properties.Resources.Str04280, "");
                    return;
                }
            }
        }

    }
}
