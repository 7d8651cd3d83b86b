/*
 * Lists sale invoice headers (marsa_sale_invoiceno_m) for a date range and filter set, shows the
 * summed product lines of the focused header, and lets the user assign picking bundle and order
 * numbers and print picking lists per bundle. The Query button (also F5 and the finder/combo
 * handlers) runs RefreshData_Mast, which fills m_dtMast and binds it to dataGrid1. Moving the
 * current row calls RefreshData_Det, which replaces m_dtDet under dataGrid2. Edits to the two
 * number columns, the bundle buttons and printing all write straight to the database with UPDATE
 * statements and then mirror the change into m_dtMast. Combo choices, grid layouts and the split
 * between the two grid rows are kept in m_cfgForm and m_cfgGrid between sessions.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Printing;
using System.Linq;
using J3Main.BaseClasses.Report;
using J3Main.UserControls;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;

#endregion

namespace J3Main
{
    [DesignTimeVisible(false)]
	public partial class MarsaSaleDeliveryListManageUC : MdiChildCommon
	{
        /// <summary>
        /// Header result table bound to dataGrid1. It stays null until the first query, which the
        /// print and bundle buttons check for, and it is disposed and replaced on every query.
        /// </summary>
        DataTable m_dtMast;
        /// <summary>
        /// Detail table for the focused header, bound to dataGrid2; cleared when no header is
        /// current and disposed and replaced on each reload.
        /// </summary>
        DataTable m_dtDet;

        /// <summary>
        /// Per-form settings keyed by this class's type name; holds the two combo indexes and the
        /// saved grid row heights.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings looked up through the form setting's ID, so it must be created
        /// after m_cfgForm; both grids receive it in SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Stays true until the header grid view first gets focus, so that on the first focus the
        /// column-skip logic in dataGrid1_CurrentColumnChanged runs even without Enter.
        /// </summary>
        private bool m_bFirstGridFocus_Mast = true;

        public MarsaSaleDeliveryListManageUC()
        {
            InitializeComponent();

            // Both configs are obtained here, before Window_Loaded reads stored values from
            // m_cfgForm.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When LoadedCommon reports failure the form closes and none of the remaining setup
            // runs.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            // The flag only changes the second argument passed to GetFillComboBoxData (1 or 0);
            // either way the login user's office code is the preselected value.
            if(GVar.ConfigDB.AddonOfficesDirector == true)      // NOTE : 본사추가기능
            {
                // 사무소분류를 Fill시킨다
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                // 사무소분류를 Fill시킨다
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Only admins get the office combo enabled here; for other users its enabled state is
            // left as it is.
            if (GVar.LoginUser.IsAdmin == true)
            {
                cmbOfficeCategory.IsEnabled = true;
            }

            // Customer finder is limited to the selected office in sale mode with multi-select;
            // cmbOfficeCategory_SelectionChanged rebuilds the same parameters when the office
            // changes.
            CustomersFindWindow.Params p1 = new CustomersFindWindow.Params("");
            p1.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            p1.BizMode = BizMode.SALE;
            p1.IsAllowMultiSelect = true;
            fbCustomers.Parms = p1;

            // termDate supplies the two dates used in both BETWEEN conditions of RefreshData_Mast.
            termDate.ToDay();

            // Sort choices keyed 0 and 1; the selected index is restored from m_cfgForm (default
            // "0" picks the first entry) and saved back in cmbOrderBy_SelectionChanged.
            var items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, "상품순"));
            items.Add(new KeyValuePair<int, string>(1, "적재위치순"));
            this.cmbOrderBy.ItemsSource = items;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("피킹목록정렬", "0"));

            // Restores the print-state filter index; RefreshData_Mast reads 0 as no filter, 1 as
            // already printed (delprint_yn <> 0) and any higher index as not printed (delprint_yn
            // = 0).
            cmbDelprintYn.SelectedIndex = GMod.ConvertToInt(m_cfgForm.GetValue("피킹출력여부", "0"));

            //  GridComboBox에서 Binding하는 Grid 그리고 List Item들이 초기화 완료된 이후에 해야함
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Creator finder allows several employees and is given office code -1; its single or
            // multi result filters m.data_creator in the query.
            EmployeesFindWindow.Params p2 = new EmployeesFindWindow.Params("");
            p2.IsAllowMultiSelect = true;
            p2.Ocode = -1;
            fbDataCreatorEmployees.Parms = p2;

            // Grid styling runs last, after every combo and finder has been set up.
            InitSpread();
        }

        /// <summary>
        /// Styles both grids, then restores the saved split between the two grid rows.
        /// </summary>
        void InitSpread()
        {
            InitSpread1();
            InitSpread2();

            

            // Heights are saved as pixel ActualHeight but restored as star weights, so only their
            // ratio matters: saved 300 and 150 give a 2:1 split at any window size. A missing key
            // yields 0, which leaves that row at its declared height.
            double rowHeight1 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow1Height", "0"));
            double rowHeight2 = GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow2Height", "0"));

            if (rowHeight1 != 0)
            {
                gridrow1.Height = new GridLength(rowHeight1, GridUnitType.Star);
            }

            if (rowHeight2 != 0)
            {
                gridrow2.Height = new GridLength(rowHeight2, GridUnitType.Star);
            }
        }

        void InitSpread1()
        {
            // NORMAL style is used for the editable header grid, while the detail grid below uses
            // VIEW.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // Footer total of qty, shown with the configured number of quantity decimals.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);

            // 묶음순번, 정렬순번 우측정렬
            dataGrid1.SetColumnTypeNumber("delprint_bundle", 0, true);
            dataGrid1.SetColumnTypeNumber("delprint_order", 0, true);
        }

        /// <summary>
        /// Applies the detail grid style and shows or hides the box and bowl columns according to
        /// the GVar.IsBoxUse and GVar.IsBowlUse flags.
        /// </summary>
        void InitSpread2()
        {
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // 포장수량
            if (GVar.IsBoxUse == false)
            {
                // packqty is hidden only when the feature is off and the column is currently
                // visible; when the feature is on this code does not touch it.
                if(dataGrid2.Columns["packqty"].Visible == true)
                {
                    dataGrid2.SetColumnHidden("packqty", true);
                }
            }

            // 흑거운포장수량
            if (GVar.IsBowlUse == false)
            {
                // Same rule as packqty, applied to bowlpackqty under the IsBowlUse flag.
                if (dataGrid2.Columns["bowlpackqty"].Visible == true)
                {
                    dataGrid2.SetColumnHidden("bowlpackqty", true);
                }
            }

            // Unlike the two columns above, these three are set on every load straight from the
            // flags: box_qty and pce_qty follow IsBoxUse, bowl_qty follows IsBowlUse.
            dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);


            // Box, bowl and piece counts are shown as numbers with no decimals.
            dataGrid2.SetColumnTypeNumber("box_qty", 0, false);
            dataGrid2.SetColumnTypeNumber("bowl_qty", 0, false);
            dataGrid2.SetColumnTypeNumber("pce_qty", 0, false);

            // 수량
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);
        }


        // ContentRendered
        void Window_ContentRendered(object sender, EventArgs e)
        {
            // View permission is checked after the content has rendered; without it the form
            // closes at once.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Saves the common form state, both grid layouts and the grid row heights, all before the
        /// form is gone.
        /// </summary>
        void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();

            SaveColumnDefinition();
        }

        /// <summary>
        /// Shortcut keys act only without modifiers: F2 prints, F8 assigns bundles in batch, F5
        /// queries, Escape closes. Marking the event handled keeps the grid from also processing
        /// the key.
        /// </summary>
        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnDeliveryPrint);

                            e.Handled = true;
                        }
                    }
                    break;
                case Key.F8:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnbundle);

                            e.Handled = true;
                        }
                    }
                    break;
                case Key.F5:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnQuery);

                            e.Handled = true;
                        }
                    }
                    break;

                case Key.Escape:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnClose);
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshData_Mast();
        }

        /// <summary>
        /// Builds a query from two derived tables with the same filters: a holds one row per header
        /// with customer names and a formatted address, b holds the detail line count and quantity
        /// sum per header. The inner join on midx drops headers that have no detail lines.
        /// Repeating the filters in b keeps the aggregation to the same set of headers.
        /// </summary>
        void RefreshData_Mast()
        {
            string sQuery = string.Empty;
           
            sQuery = @"SELECT";
            sQuery += @" a.midx, a.dealdate, a.ccode, a.comp_name, a.comp_alias, a.ceo_name,";
            sQuery += @" a.consignee_name, a.consignee_addr,";
            sQuery += @" a.invoiceno_det_moto, a.delprint_yn, a.delprint_bundle, a.delprint_order,";
            sQuery += @" b.cnt, b.qty";
            sQuery += @" , a.midx_sale";
            sQuery += @", a.data_creator, a.data_created";
            sQuery += @" FROM";
            sQuery += @" (";
            sQuery += @" SELECT";
            sQuery += @" m.midx, m.dealdate, m.ccode, c.comp_name, c.comp_alias, c.ceo_name,";
            // Address is rendered as "(zipcode) main detail", e.g. "(12345) Main St 3F".
            sQuery += @" m.consignee_name, CONCAT('(', m.consignee_zipcode, ') ', m.consignee_addr_m, ' ', m.consignee_addr_d) AS consignee_addr,";
            sQuery += @" m.invoiceno_det_moto, m.delprint_yn, m.delprint_bundle, m.delprint_order";
            sQuery += @" , m.midx_sale";
            sQuery += @", m.data_creator, m.data_created";
            sQuery += @" FROM marsa_sale_invoiceno_m AS m";
            sQuery += @" INNER JOIN customers AS c ON m.ccode = c.code";
            sQuery += @" WHERE";
            // The constant true condition lets every following filter start with AND whether or
            // not an earlier one was added.
            sQuery += @" 1=1";
            // BETWEEN includes both ends of the period.
            sQuery += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate.Text1, termDate.Text2);

            // A multi-select result is appended directly after "m.ccode ", so it must already
            // start with its operator, such as an IN list; without one a single customer code
            // becomes an equality test.
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                    sQuery += string.Format(" AND m.ccode = {0}", GMod.ConvertToInt(fbCustomers.Code));
            }
            else
            {
                sQuery += string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
            }

            // Salesperson filter matches the customer's charge_code, not the header's creator.
            if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
                sQuery += string.Format("  AND c.charge_code = {0}", GMod.ConvertToInt(fbEmployees.Code));

            // Only headers that carry an invoiceno_det_moto value are listed.
            sQuery += @" AND m.invoiceno_det_moto <> ''";

            if (cmbDelprintYn.SelectedIndex > 0)
            {
                if (cmbDelprintYn.SelectedIndex == 1)
                {
                    sQuery += @" AND m.delprint_yn <> 0";
                }
                else
                {
                    sQuery += @" AND m.delprint_yn = 0";
                }
            }

            // The creator filter follows the same pattern as customers: a multi result (operator
            // included) takes precedence over the single code.
            if (string.IsNullOrEmpty(fbDataCreatorEmployees.ResultMutiCode) == false)
            {
                sQuery += @" AND m.data_creator " + fbDataCreatorEmployees.ResultMutiCode;
            }
            else if (string.IsNullOrEmpty(fbDataCreatorEmployees.Code) == false)
            {
                sQuery += @" AND m.data_creator = " + GMod.ConvertToInt(fbDataCreatorEmployees.Code);
            }

            // Closes derived table a; b below repeats every filter so its counts line up with a.
            sQuery += @" ) AS a";
            sQuery += @" INNER JOIN";
            sQuery += @" (SELECT";
            sQuery += @" d.midx, COUNT(*) AS cnt, SUM(d.qty) AS qty";
            sQuery += @" FROM marsa_sale_invoiceno_m AS m";
            sQuery += @" INNER JOIN customers AS c ON m.ccode = c.code";
            sQuery += @" INNER JOIN marsa_sale_invoiceno_d AS d ON m.midx = d.midx";
            sQuery += @" WHERE";
            sQuery += @" 1=1";
            sQuery += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", termDate.Text1, termDate.Text2);

            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
                    sQuery += string.Format(" AND m.ccode = {0}", GMod.ConvertToInt(fbCustomers.Code));
            }
            else
            {
                sQuery += string.Format(" AND m.ccode {0}", fbCustomers.ResultMutiCode);
            }

            if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
                sQuery += string.Format("  AND c.charge_code = {0}", GMod.ConvertToInt(fbEmployees.Code));


            sQuery += @" AND m.invoiceno_det_moto <> ''";

            if (cmbDelprintYn.SelectedIndex > 0)
            {
                if (cmbDelprintYn.SelectedIndex == 1)
                {
                    sQuery += @" AND m.delprint_yn <> 0";
                }
                else
                {
                    sQuery += @" AND m.delprint_yn = 0";
                }
            }

            if (string.IsNullOrEmpty(fbDataCreatorEmployees.ResultMutiCode) == false)
            {
                sQuery += @" AND m.data_creator " + fbDataCreatorEmployees.ResultMutiCode;
            }
            else if (string.IsNullOrEmpty(fbDataCreatorEmployees.Code) == false)
            {
                sQuery += @" AND m.data_creator = " + GMod.ConvertToInt(fbDataCreatorEmployees.Code);
            }

            // Grouping by d.midx gives one count/sum row per header, matched back to a on midx.
            sQuery += @" GROUP BY d.midx";
            sQuery += @" ) AS b ON a.midx = b.midx";
            sQuery += @" ORDER BY a.midx";

            // The previous table is disposed before the grid is rebound to the new one.
            if (m_dtMast != null)
                m_dtMast.Dispose();

            m_dtMast = GVar.Db.GetDataTable(sQuery);
            dataGrid1.ItemsSource = m_dtMast;

            // An empty result shows a floating message for 1000 ms; otherwise focus moves to the
            // grid so the user can edit right away.
            if (m_dtMast.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                dataGrid1.View.Focus();
            }
        }


        // 상세정보를 새로 조회한다
        void RefreshData_Det(DataRowView _rowv)
        {
           

            ClearDetailGrids();

            if (_rowv == null)
            {
                return;
            }
            // midx is cast directly, so the column must come back as an int.
            int iMidx = (int)_rowv["midx"];

            RefreshData_Det_Sub(iMidx);
        }

        // 상세정보 DataGrid들을 초기화
        void ClearDetailGrids()
        {
            // Clear keeps the same table bound to dataGrid2 and only removes its rows.
            if (m_dtDet != null)
            {
                m_dtDet.Clear();
            }
        }

        // Detail DataTable을 조회하여 채운다
        void RefreshData_Det_Sub(int _midx)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"SELECT");
            sb.Append(@" a.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.name as pname, p.norm as pnorm,");
            sb.Append(@" p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit, SUM(a.qty) AS qty, SUM(a.box_qty) AS box_qty, SUM(a.pce_qty) AS pce_qty, SUM(a.bowl_qty) AS bowl_qty");
            sb.Append(@" FROM marsa_sale_invoiceno_d AS a");
            sb.Append(@" INNER JOIN product_m AS p ON a.pcode = p.code");
            sb.AppendFormat(@" WHERE a.midx = {0}", _midx);
            // Every non-aggregated product column is listed in GROUP BY so several detail lines of
            // one product collapse into a single row.
            sb.Append(@" GROUP BY a.pcode, p.code1, p.code2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit, p.name, p.norm");
            sb.Append(@" ORDER BY a.pcode");
                        
            string sQuery = sb.ToString();

            if (m_dtDet != null)
            {
                m_dtDet.Dispose();
            }

            m_dtDet = GVar.Db.GetDataTable(sQuery);
            dataGrid2.ItemsSource = m_dtDet;
        } 

        /// <summary>
        /// Stores pixel heights that InitSpread later reads back as star weights.
        /// </summary>
        void SaveColumnDefinition()
        {
            m_cfgForm.SetValue("gridrow1Height", gridrow1.ActualHeight.ToString());
            m_cfgForm.SetValue("gridrow2Height", gridrow2.ActualHeight.ToString());
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Selection bookkeeping runs before the detail reload.
            dataGrid1.RowChangedSelection(e);

            // No current row (e.g. an empty result) leaves the detail grid cleared.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }

            RefreshData_Det(e.NewItem as DataRowView);
        }

        /// <summary>
        /// Makes Enter skip columns that cannot be edited: when focus lands on any column other
        /// than delprint_bundle or delprint_order it moves on to the next cell.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false) return;

            //  엔터 키를 쳤거나 새로운 데이터베이스를 추가할 경우에만 다음 셀로 포커스를 이동
            if (m_bFirstGridFocus_Mast == false && // 처음 포커스가 발생하지 않을 때
                Keyboard.IsKeyDown(Key.Return) == false && // 엔터키를 치지 않았고{
            dataGrid1.IsEnterKeyPressed == false) return;  // 추가 키를 치지 않았다면 포커스 이동 X

            if (IsTabStopColumn_Mast(e.NewColumn.FieldName) == false)
            {
                dataView1.MoveNextCell();
            }
        }

        // GridControl에서 Enter키에 의해 이동할 수 있는 항목인지 알아본다
        private bool IsTabStopColumn_Mast(string _fieldName)
        {
            bool bIsTabStopColumn;
            
            if (_fieldName == "delprint_bundle" ||_fieldName == "delprint_order")
            {
                bIsTabStopColumn = true;
            }
            else
            {
                bIsTabStopColumn = false;
            }

            return bIsTabStopColumn;
        }

        /// <summary>
        /// Persists edits of the bundle and picking order cells. Each path either writes the new
        /// value with an UPDATE or puts the old value back into the row.
        /// </summary>
        private void dataView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
            {
                return;
            }

            if (e.Column.FieldName == "delprint_bundle" || e.Column.FieldName == "delprint_order")
            {
                string delSmall = string.Empty;

                DataRowView nRowView = dataGrid1.GetRow(e.RowHandle) as DataRowView;
                // nRow is taken from m_dtMast by the handle's list index and is the row the rules
                // below read and update.
                DataRow nRow = m_dtMast.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];

                // Without input permission the cell value is put back and nothing is written.
                if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true) == false)
                {
                    nRowView.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }

                if (e.Column.FieldName == "delprint_bundle")      // 묶음번호
                {
                    // A bundle number can only change while the picking order is 0; with an order
                    // set the edit is undone.
                    if (int.Parse(nRow["delprint_order"].ToString()) != 0)
                    {
                        MessageBox.Show("피킹번호가 있는 경우에는 변경할 수가 없습니다.", Properties.Resources.Str01055);
                        nRowView.Row[e.Column.FieldName] = e.OldValue;
                        return;
                    }

                    // When the row still reads Unchanged but holds a pending proposed version,
                    // EndEdit commits that edit first so a later RejectChanges has a defined state
                    // to return to.
                    if (nRow.RowState == DataRowState.Unchanged)
                    {
                        if (nRow.HasVersion(DataRowVersion.Proposed))
                        {
                            nRow.EndEdit();
                        }
                    }

                    // The new bundle goes to the database at once; on failure RejectChanges
                    // restores the row's original values and a message is shown.
                    if (UpdateDetail_Delprint_Bundle(int.Parse(e.Value.ToString()), nRow) == false)
                    {
                        FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this, false, 1000);
                        nRow.RejectChanges();
                        return;
                    }
                }
                else if (e.Column.FieldName == "delprint_order")        // 피킹번호
                {
                    // A picking order of 0 skips both checks, so clearing an order is always
                    // attempted.
                    if (int.Parse(e.Value.ToString()) != 0)
                    {
                        // A non-zero order needs a bundle first; e.g. bundle 0 with order 3
                        // entered is undone.
                        if (int.Parse(nRow["delprint_bundle"].ToString()) == 0)
                        {
                            MessageBox.Show("묶음피킹번호를 먼저 등록하여 주십시오.", Properties.Resources.Str01055);
                            nRowView.Row[e.Column.FieldName] = e.OldValue;
                            return;
                        }

                        // Any other header already holding this order within the same bundle
                        // blocks the edit; e.g. bundle 5 order 3 already on invoice X shows X and
                        // reverts the cell.
                        delSmall = DuplicDeliveryCheck(int.Parse(e.Value.ToString()), nRow); // 실제 사용중인지 체크
                        if (delSmall != String.Empty)
                        {
                            MessageBox.Show("입력한 정렬순번은 이미 송장번호[" + delSmall + "]에서 사용중입니다.\n\n다시 입력하여 주십시오.", Properties.Resources.Str01055);
                            nRowView.Row[e.Column.FieldName] = e.OldValue;
                            return;
                        }
                    }

                    if (nRow.RowState == DataRowState.Unchanged)
                    {
                        if (nRow.HasVersion(DataRowVersion.Proposed))
                        {
                            nRow.EndEdit();
                        }
                    }
                    // Same write-and-reject pattern as the bundle branch.
                    if (UpdateDetail_Delprint_Order(int.Parse(e.Value.ToString()), nRow) == false)
                    {
                        FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this, false, 1000);
                        nRow.RejectChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Looks up every header, across all dates, that already has this bundle and picking order.
        /// Exactly one match returns its invoiceno_det_moto for the caller to report. More than one
        /// match resets the order to 0 on every match after the first and returns an empty string,
        /// as does no match.
        /// </summary>
        private string DuplicDeliveryCheck(int _iOrder ,DataRow _nRow)
        {
            string r_sMarsaMidx = string.Empty;
            string sQuery = string.Empty;
            DataTable dt = null;
            DateTime sDealDate = (DateTime)_nRow["dealdate"];


            sQuery = @"SELECT a.midx, a.invoiceno_det_moto FROM marsa_sale_invoiceno_m AS a";
            sQuery += @" WHERE";
            sQuery += @" a.delprint_order = " + _iOrder.ToString();
            // Bundle comes from the edited row, so the check is scoped to that row's current
            // bundle.
            sQuery += @" AND a.delprint_bundle = " + int.Parse(_nRow["delprint_bundle"].ToString()).ToString();
            dt = GVar.Db.GetDataTable(sQuery);   //해당 게시물 존재 여부 테이블 선언
            if (dt == null)
            {
                return r_sMarsaMidx;
            }

            if (dt.Rows.Count > 1)
            {
                // Starts at index 1, so the first matching header keeps its order while the rest
                // are reset.
                for(int d=1; d < dt.Rows.Count; d++)
                {
                    DataRow nRow = dt.Rows[d];

                    DuplicDeliveryDel((int)nRow["midx"]);
                }
            }
            else if (dt.Rows.Count == 1)             // 해당 게시물 존재
            {
                r_sMarsaMidx = dt.Rows[0]["invoiceno_det_moto"].ToString();
            }

            return r_sMarsaMidx;
        }

        /// <summary>
        /// Sets delprint_order to 0 for one header through the silent execute call; its result is
        /// not checked.
        /// </summary>
        private void DuplicDeliveryDel(int _iMidx)
        {
            string sQuery;
            
            sQuery = @"UPDATE marsa_sale_invoiceno_m SET";
            sQuery += @" delprint_order = 0";
            sQuery += @" WHERE";
            sQuery += @" midx = " + _iMidx.ToString();
            GVar.Db.ExecuteNonQuerySilent(sQuery);
        }

        /// <summary>
        /// Writes the picking order of one header; only a negative result from
        /// ExecuteNonQuerySilent counts as failure, so zero affected rows still returns true.
        /// </summary>
        private bool UpdateDetail_Delprint_Order(int _iOrder, DataRow _nRow)
        {
            string sQuery = string.Empty;

            sQuery = @"UPDATE marsa_sale_invoiceno_m SET";
            sQuery += @" delprint_order = " + _iOrder.ToString();
            sQuery += @" WHERE";
            sQuery += @" midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(sQuery) < 0)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Same as the order update but the value passed in _iOrder is written into
        /// delprint_bundle.
        /// </summary>
        private bool UpdateDetail_Delprint_Bundle(int _iOrder, DataRow _nRow)
        {
            string sQuery = string.Empty;

            sQuery = @"UPDATE marsa_sale_invoiceno_m SET";
            sQuery += @" delprint_bundle = " + _iOrder.ToString();
            sQuery += @" WHERE";
            sQuery += @" midx = " + _nRow["midx"].ToString();

            if (GVar.Db.ExecuteNonQuerySilent(sQuery) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Flags the headers in _sKey (a comma list of midx, e.g. "12,18") that belong to the given
        /// bundle as printed. When the database reports changed rows, the matching rows of m_dtMast
        /// get the same value and AcceptChanges so they do not read as modified.
        /// </summary>
        private void UpdateDetail_DelPrintYn(int _iBundle, string _sKey)
        {
            string sQuery = string.Empty;
            sQuery = @"UPDATE marsa_sale_invoiceno_m SET";
            sQuery += @" delprint_yn = 1";
            sQuery += @" WHERE";
            sQuery += @" delprint_bundle = " + _iBundle.ToString();
            sQuery += @" AND midx IN (" + _sKey + ")";

            if (GVar.Db.ExecuteNonQuerySilent(sQuery) > 0)
            {
                // The same bundle and IN list are applied as a DataTable filter expression to find
                // the local copies.
                DataRow[] rows = m_dtMast.Select(@" delprint_bundle = " + _iBundle.ToString() + @" AND midx IN (" + _sKey + @")");

                if (rows.Length > 0)
                {
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i]["delprint_yn"] = 1;
                        rows[i].AcceptChanges();
                    }
                }
            }    
        }

        /// <summary>
        /// With exactly one row listed, the editor opens as soon as the grid gets focus; after any
        /// focus the first-focus flag is cleared.
        /// </summary>
        private void dataView1_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtMast != null && m_dtMast.Rows.Count == 1 && dataView1.ActiveEditor == null)
            {
                dataView1.ShowEditor();
            }

            m_bFirstGridFocus_Mast = false;
        }

        private void dataView1_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView nRow = (DataRowView)e.Row;

            // SelectAll is queued on the dispatcher so it runs after the editor finishes showing,
            // letting typed input replace the whole value.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        // 피킹목록 출력 클릭
        private void btnDeliveryPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing stops with a message when the local print server lists no queues.
            PrintServer ps = new PrintServer();

            if (ps.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            DeliveryPrint_Mast();
        }

        // Mast에서 출력
        private void DeliveryPrint_Mast()
        {
            string r_sMidx = string.Empty;

            if (m_dtMast == null)
            {
                MessageBox.Show(@"피킹목록을 출력할 자료를 조회하여 주십시오.", "확인");
                return;
            }

            if (m_dtMast.Rows.Count == 0)
            {
                MessageBox.Show(@"피킹목록을 출력할 자료를 조회하여 주십시오.", "확인");
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(@"피킹목록을 출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            // Builds a comma list of midx from selected rows whose bundle is non-zero; e.g.
            // selected 12 (bundle 3), 15 (bundle 0), 18 (bundle 3) gives "12,18".
            foreach (DataRowView nRV in dataGrid1.SelectedItems)
            {
                if (int.Parse(nRV.Row["delprint_bundle"].ToString()) != 0)
                {
                    if (r_sMidx == "")
                    {
                        r_sMidx = nRV.Row["midx"].ToString();
                    }
                    else
                    {
                        r_sMidx += "," + nRV.Row["midx"].ToString();
                    }
                }
            }

            // All selected rows without a bundle means nothing to print.
            if (r_sMidx == "")
            {
                MessageBox.Show(@"선택한 자료 중 피킹목록을 출력할 자료는 없습니다." + "\n\n" + @"묶음번호와 피킹번호를 확인하여 주십시오.", "확인");
                return;
            }

            DeliveryPrint_Det1(r_sMidx);
        }

        // 피킹목록 출력
        private void DeliveryPrint_Det1(string _sKey)
        {
            int cntMax = 0;         // 피킹묶음 수
            int i = 0;              // 피킹묶음 키

            string query = string.Empty;
            DataTable dt = null;
            DataTable dt2 = null;
            DataTable dt1 = null;

            // Distinct bundle numbers of the given headers in ascending order; each one becomes a
            // slot in tables.
            query = @"SELECT a.delprint_bundle FROM marsa_sale_invoiceno_m AS a";
            query += @" WHERE";
            query += @" a.midx IN (" + _sKey + ")";
            query += @" GROUP BY a.delprint_bundle";
            query += @" ORDER BY a.delprint_bundle";

            dt = GVar.Db.GetDataTable(query);

            if (dt == null)
            {
                return;
            }

            if (dt.Rows.Count == 0)
            {
                return;
            }

            cntMax = dt.Rows.Count;

            DataTable[] tables = new DataTable[cntMax];

            // 피킹지
            #region 
            ProgressDialog WaitDialog = new ProgressDialog();
            WaitDialog.Show(Owner, "피킹목록 자료 생성중..", cntMax);

            dt2 = null;
            dt1 = null;

            for (i = 0; i < dt.Rows.Count; i++)
            {
                DataRow nRow = dt.Rows[i];

                query = string.Empty;

                // The outer query groups the inner rows by product within the bundle, summing
                // quantities and taking MAX of office name and load place.
                query += @"SELECT";
                query += @" MAX(a.oname) AS oname, a.delprint_bundle, a.pcode, a.pname, a.pnorm, a.pcode1, SUM(a.qty) AS qty, a.ordertemp, MAX(a.loadplace) AS loadplace, SUM(a.qty_jego) AS qty_jego";
                // Boxes and pieces come from the total: qty 27 with packqty 12 gives box 2, piece
                // 3; qty 24 gives box 2 and an empty piece. Zero results and a packqty of 0 show
                // as empty text.
                query += @", IF(a.packqty = 0, '', a.packqty) AS packqty, IF(SUM(a.qty) DIV a.packqty = 0, '', SUM(a.qty) DIV a.packqty) AS box_qty, IF(MOD(SUM(a.qty), a.packqty) = 0, '', MOD(SUM(a.qty), a.packqty))  AS piece_qty";
                query += @" FROM (";
                // First branch: ordinary products (set_yn = 0) with their own quantities.
                query += @"SELECT";
                query += @" o.comp_name AS oname, m.delprint_bundle,";
                query += @" p.code AS pcode, p.name AS pname,";
                query += @" p.norm AS pnorm, p.code1 AS pcode1,";
                query += @" IFNULL(SUM(d.qty), 0) AS qty, '' AS ordertemp,";
                query += @" IFNULL(l.loadplace, '') AS loadplace,";
                query += @" 0 as qty_jego";

                query += @", MAX(p.packqty) AS packqty, IFNULL(SUM(d.box_qty), 0) AS box_qty, IFNULL(SUM(d.pce_qty), 0) AS piece_qty";

                query += @" FROM marsa_sale_invoiceno_m AS m";
                query += @" INNER JOIN marsa_sale_invoiceno_d AS d ON m.midx = d.midx";
                query += @" INNER JOIN customers AS c ON m.ccode = c.code";
                query += @" INNER JOIN product_m AS p ON d.pcode = p.code";
                query += @" INNER JOIN offices AS o ON m.ocode = o.code";
                // Load place is taken for the header's office and the product with scode = 1; the
                // LEFT JOIN plus IFNULL gives an empty text when none is stored.
                query += @" LEFT JOIN product_loadplace AS l ON m.ocode = l.ocode AND d.pcode = l.pcode AND l.scode = 1";
                query += @" WHERE";
                query += @" m.delprint_bundle = " + int.Parse(nRow["delprint_bundle"].ToString()).ToString();
                query += @" AND m.midx IN (" + _sKey + @")";
                query += @" AND p.set_yn = 0";
                query += @" GROUP BY o.comp_name, m.delprint_bundle, p.code, p.name, p.norm, p.code1, IFNULL(l.loadplace,'')";

                // UNION ALL keeps rows for a product that appears both directly and as a set
                // child, so the outer GROUP BY adds them together.
                query += @" UNION ALL";

                // Second branch: set products (set_yn <> 0) expanded into their child products,
                // with quantities multiplied by child_qty; e.g. 4 sets with child_qty 2 count as 8
                // of the child.
                query += @" SELECT";
                query += @" o.comp_name AS oname, m.delprint_bundle,";
                query += @" psp.code AS pcode, psp.name AS pname,";
                query += @" psp.norm AS pnorm, psp.code1 AS pcode1,";
                query += @" IFNULL(SUM(d.qty) * ps.child_qty, 0) AS qty, '' AS ordertemp,";
                query += @" IFNULL(l.loadplace, '') AS loadplace,";
                query += @" 0 as qty_jego";

                query += @", MAX(psp.packqty) AS packqty, IFNULL(SUM(d.box_qty), 0) AS box_qty, IFNULL(SUM(d.pce_qty) * ps.child_qty, 0) AS piece_qty";

                query += @" FROM marsa_sale_invoiceno_m AS m";
                query += @" INNER JOIN marsa_sale_invoiceno_d AS d ON m.midx = d.midx";
                query += @" INNER JOIN customers AS c ON m.ccode = c.code";
                query += @" INNER JOIN product_m AS p ON d.pcode = p.code";
                query += @" INNER JOIN product_set AS ps ON p.code = ps.parent_pcode";
                query += @" INNER JOIN product_m AS psp ON ps.child_pcode = psp.code";
                query += @" INNER JOIN offices AS o ON m.ocode = o.code";
                query += @" LEFT JOIN product_loadplace AS l ON m.ocode = l.ocode AND psp.code = l.pcode AND l.scode = 1";
                query += @" WHERE";
                query += @" m.delprint_bundle = " + int.Parse(nRow["delprint_bundle"].ToString()).ToString();
                query += @" AND m.midx IN (" + _sKey + @")";
                query += @" AND p.set_yn <> 0";
                query += @" GROUP BY o.comp_name, m.delprint_bundle, psp.code, psp.name, psp.norm, psp.code1, IFNULL(l.loadplace,''), ps.child_qty";
                query += @") AS a";
                query += @" GROUP BY a.delprint_bundle, a.pcode, a.pname, a.pnorm, a.pcode1, a.ordertemp, a.packqty";

                // Product lines are ordered by product name within each bundle.
                query += @" ORDER BY a.pname";

                dt2 = GVar.Db.GetDataTable(query);

                

                // A bundle that yields no product lines leaves its slot in tables null, and the
                // report loop below skips that slot.
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    // Quantity per product and picking order within the bundle; the table is only
                    // checked for rows here and decides whether the bundle's headers get flagged
                    // as printed.
                    query = @"SELECT";
                    query += @" d.pcode, m.delprint_order, c.cnt";
                    query += @" FROM marsa_sale_invoiceno_m AS m";
                    query += @" INNER JOIN marsa_sale_invoiceno_d AS d ON m.midx = d.midx";
                    query += @" INNER JOIN product_m AS p ON d.pcode = p.code";
                    query += @" INNER JOIN";
                    query += @" (SELECT m.delprint_order, d.pcode, SUM(d.qty) AS cnt";
                    query += @" FROM marsa_sale_invoiceno_m AS m";
                    query += @" INNER JOIN marsa_sale_invoiceno_d AS d ON m.midx = d.midx";
                    query += @" INNER JOIN product_m AS p ON d.pcode = p.code";
                    query += @" WHERE m.delprint_bundle = " + int.Parse(nRow["delprint_bundle"].ToString()).ToString();
                    query += @" AND m.midx IN (" + _sKey + @")";
                    query += @" GROUP BY m.delprint_order, d.pcode";
                    query += @" ) AS c ON c.delprint_order = m.delprint_order AND c.pcode = d.pcode";
                    query += @" WHERE";
                    query += @" m.delprint_bundle = " + int.Parse(nRow["delprint_bundle"].ToString()).ToString();
                    query += @" AND m.midx IN (" + _sKey + @")";
                    query += @" GROUP BY d.pcode, m.delprint_order, c.cnt";
                    query += @" ORDER BY d.pcode, m.delprint_order, c.cnt";
                    dt1 = GVar.Db.GetDataTable(query);

                    if (dt1 != null && dt1.Rows.Count > 0)
                    {
                        // Headers are flagged printed while the data is generated, before the
                        // preview window is shown.
                        UpdateDetail_DelPrintYn(int.Parse(nRow["delprint_bundle"].ToString()), _sKey);
                    }

                    // A copy is stored in the slot whose index matches this bundle's position in
                    // dt.
                    tables[i] = dt2.Copy();
                }

                WaitDialog.Increase();
            }

            WaitDialog.Close();
            #endregion

            // XtraReport 출력 부분
            #region
            XtraReport allReport = new XtraReport();
            XtraReport[] subReports = new XtraReport[cntMax];

            ProgressDialog WaitDialog1 = new ProgressDialog();
            WaitDialog1.Show(Owner, "피킹 목록 출력중..", cntMax);

            string sFontSize = GetFontSize();

            for (i = 0; i < cntMax; i++)
            {
                // Empty slots still advance the progress bar so it reaches its maximum.
                if (tables[i] == null)
                {
                    WaitDialog1.Increase();
                    continue;
                }

                // Each report gets its bundle's table, the full midx list and the font size read
                // from the header grid.
                subReports[i] = new MarsaDeliveryListReport(tables[i], _sKey, sFontSize); // 피킹목록출력(A4지)
                subReports[i].PrintingSystem.ContinuousPageNumbering = true;          // 페이지 넘버링
                subReports[i].PaperKind = System.Drawing.Printing.PaperKind.A4;

                subReports[i].CreateDocument();
                allReport.Pages.AddRange(subReports[i].Pages);

                // The table is disposed once its pages exist.
                tables[i].Dispose();
                WaitDialog1.Increase();
            }

            WaitDialog1.Close();

            // The combined document turns continuous numbering off while each sub-report had it
            // on.
            allReport.PrintingSystem.ContinuousPageNumbering = false;
            DocumentPreviewWindow window = new DocumentPreviewWindow();
            window.Owner = Window.GetWindow(this);

            // The preview hides the open, save, document map and send functions and opens
            // maximized as a modal window owned by this form's window.
            MjXtraReportPreviewModel model = new MjXtraReportPreviewModel((DevExpress.XtraReports.IReport)allReport, window);
            model.IsOpenButtonVisible = false; // 문서열기 버튼 
            model.IsSaveButtonVisible = false; // 문서저장 버튼 
            model.IsDocumentMapVisible = false; // 문서맵 보기
            model.IsSendVisible = false; // 메일 보내기

            window.Model = model;
            window.WindowState = WindowState.Maximized;    // 창 크기를 최대화
            window.ShowDialog();
            #endregion
        }

        

        /// <summary>
        /// Returns the FontSize set in the header grid's row style as text, defaulting to "8.25".
        /// With several FontSize setters the last one wins; any exception while reading returns the
        /// value found so far.
        /// </summary>
        private string GetFontSize()
        {
            string sFontSize = "8.25";

            try
            {
                Style nStyle = dataView1.RowStyle;

                if (nStyle.Setters.Count > 0)
                {
                    for (int i = 0; i < nStyle.Setters.Count; i++)
                    {
                        if ((nStyle.Setters[i] as Setter).Property.Name == "FontSize")
                        {
                            sFontSize = (nStyle.Setters[i] as Setter).Value.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return sFontSize;
            }

            return sFontSize;
        }

        private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click opens the sale record.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            DataEdit();
        }

        // FocusedRow를 얻는다
        DataRowView GetFocusedRowView()
        {
            int rowHandle = dataGrid1.View.FocusedRowHandle;

            if (rowHandle == GridControl.InvalidRowHandle)
            {
                return null;
            }

            // A focused group row is turned into a data row handle first, so the row returned is
            // an actual header.
            if (dataGrid1.IsGroupRowHandle(rowHandle) == true)
            {
                rowHandle = dataGrid1.GetDataRowHandleByGroupRowHandle(rowHandle);
                return dataGrid1.GetRow(rowHandle) as DataRowView;
            }

            return dataGrid1.GetRow(rowHandle) as DataRowView;
        }

        private void DataEdit()
        {
            // Opens the sale record linked through midx_sale; headers without one do nothing.
            DataRowView rowv = GetFocusedRowView();

            if (rowv == null)
            {
                return;
            }

            if (rowv.Row["midx_sale"] == System.DBNull.Value)
            {
                return;
            }

            int midx = (int)rowv.Row["midx_sale"];

            //  매출자료를 띄우기
            SaleSaveUC nForm = new SaleSaveUC(BizMode.SALE, midx);

            // MdiChildShow may return another open instance instead of nForm; in that case that
            // instance is reloaded with this sale's midx.
            SaleSaveUC preForm = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(nForm) as SaleSaveUC;

            if (preForm == null)
            {
                return;
            }

            if (preForm != nForm)
            {
                preForm.RefreshDataTable(midx);
            }
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with no previous item, such as the one made while the combo is first
            // filled, is ignored.
            if (e.RemovedItems.Count == 0) return;

            int Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            // 거래처 초기화
            fbCustomers.SetTextCode("", "");

            CustomersFindWindow.Params p1 = new CustomersFindWindow.Params("");
            p1.Ocode = Ocode;
            p1.BizMode = BizMode.SALE;
            p1.IsAllowMultiSelect = true;
            fbCustomers.Parms = p1;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Re-queries after every find, whether or not it succeeded.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // The work is queued on the dispatcher so the cell button's own click handling
            // completes first.
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        /// <summary>
        /// Gives the focused header a new bundle number, only when it has none and the user
        /// confirms.
        /// </summary>
        private void CellButtonClick()
        {
            int maxcnt = 0;

            // Negative handles (no row or group rows) are ignored.
            if (dataGrid1.View.FocusedRowHandle < 0)
            {
                return;
            }

            DataRow nRow = (dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView).Row;

            if (double.Parse(nRow["delprint_bundle"].ToString()) != 0)
            {
                return;
            }

            if (MessageBox.Show("묶음순번을 생성하시겠습니까?", "묶음순번갱신", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // The next number is one past the highest bundle in the whole table, not just the
            // listed rows.
            maxcnt = GetMaxBundel();

            if (UpdateDetail_Delprint_Bundle(maxcnt, nRow) == false)
            {
                FloatMsg.Show("정렬순번 변경시 오류가 발생하였습니다.", this, false, 1000);
            }
            else
            {
                // After a successful write the row takes the new number and AcceptChanges so it
                // does not read as modified.
                nRow["delprint_bundle"] = maxcnt;
                nRow.AcceptChanges();
            }

            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Returns MAX(delprint_bundle) + 1 over every header; an empty table or all nulls gives 0
        /// + 1 = 1, and a highest value of 41 gives 42.
        /// </summary>
        private int GetMaxBundel()
        {
            string sQuery = string.Empty;

            sQuery = "";
            sQuery = @"SELECT IFNULL(MAX(a.delprint_bundle),0) +1 AS delbundle";
            sQuery += @" FROM marsa_sale_invoiceno_m AS a";

            return GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQuery, false));
        }

        // 피킹묶음번호 일괄부여
        private void btnbundle_Click(object sender, RoutedEventArgs e)
        {
            double cntMax1 = 0;
            int maxcnt = 0;

            if (m_dtMast == null)
            {
                MessageBox.Show(@"피킹묶음번호를 생성할 자료를 조회하여 주십시오.", "확인");
                return;
            }

            if (m_dtMast.Rows.Count == 0)
            {
                MessageBox.Show(@"피킹묶음번호를 생성할 자료를 조회하여 주십시오.", "확인");
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(@"피킹묶음번호를 생성할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            // Counts the selected rows still at bundle 0; this count is the progress maximum and
            // zero stops with a message.
            foreach (DataRowView nRV in dataGrid1.SelectedItems)
            {
                if (double.Parse(nRV.Row["delprint_bundle"].ToString()) == 0)
                {
                    cntMax1++;
                }
            }

            if (cntMax1 == 0)
            {
                MessageBox.Show(@"선택한 자료 중 피킹묶음번호가 생성 안 된 자료가 없습니다.", "확인");
                return;
            }

            if (MessageBox.Show("일괄로 묶음순번을 생성하시겠습니까?", "묶음순번갱신", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // One number is fetched once and shared, which is what groups the rows into a single
            // bundle.
            maxcnt = GetMaxBundel();

            ProgressDialog WaitDialog = new ProgressDialog();
            WaitDialog.Show(Owner, "묶음순번생성중..", cntMax1);

            foreach (DataRowView nRV in dataGrid1.SelectedItems)
            {
                DataRow nRow = nRV.Row;

                if (double.Parse(nRow["delprint_bundle"].ToString()) == 0)
                {
                    WaitDialog.Increase();

                    // A row whose update fails keeps bundle 0 locally; rows that already had a
                    // bundle are left alone.
                    if (UpdateDetail_Delprint_Bundle(maxcnt, nRow))
                    {
                        nRow["delprint_bundle"] = maxcnt;
                        nRow.AcceptChanges();
                    }
                }
            }

            WaitDialog.Close();
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the initial index set in Window_Loaded (no removed item), so only user changes
            // are saved.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            m_cfgForm.SetValue("피킹목록정렬", cmbOrderBy.SelectedIndex.ToString());
        }

        private void cmbDelprintYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The new filter index is saved and the list re-queried; the initial restore in
            // Window_Loaded is skipped by the check above.
            m_cfgForm.SetValue("피킹출력여부", cmbDelprintYn.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbDataCreatorEmployees_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// After confirmation, clears bundle, picking order and printed flag for every selected
        /// header, then mirrors the reset into m_dtMast.
        /// </summary>
        private void btnDelBundle_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count == 0)
            {
                return;
            }

            if (MessageBox.Show("선택 내역의 피킹묶음순번을 삭제할까요?", "피킹목록관리", MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            WaitDialog WaitDialog = new WaitDialog(Owner, "삭제중...");
            List<int> m_keys = new List<int>();

            foreach (DataRowView nRV in dataGrid1.SelectedItems)
            {
                // Keys become a comma list such as "12,15" for the IN clause.
                m_keys.Add(GMod.ConvertToInt(nRV.Row["midx"]));
            }

            string sQuery = @"UPDATE marsa_sale_invoiceno_m SET";
            sQuery += @" delprint_bundle = 0, delprint_order = 0, delprint_yn = 0";
            sQuery += @" WHERE midx IN (" + string.Join(",", m_keys) + @")";

            // Local rows are only reset when the database reports changed rows; AcceptChanges
            // leaves them unmodified.
            if (GVar.Db.ExecuteNonQuery(sQuery) > 0)
            {
                DataRow[] rows = m_dtMast.Select(@"midx IN (" + string.Join(@", ", m_keys) + @")");

                if (rows.Length > 0)
                {
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i]["delprint_bundle"] = 0;
                        rows[i]["delprint_order"] = 0;
                        rows[i]["delprint_yn"] = 0;
                        rows[i].AcceptChanges();
                    }
                }
            }

            WaitDialog.Close();
        }
    }
}
