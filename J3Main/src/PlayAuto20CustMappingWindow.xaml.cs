/*
 * Shows a grid of order rows that a caller places in m_dtTable before the window loads, and lets
 * the user link each row to a customer by editing its comp_name cell. Validating that cell opens
 * the customer search. The chosen customer is registered through ModPlayAuto20.CustSyncCheckYn,
 * and its code and code1 are written into the row. Clearing the name of a row that already has a
 * ccode removes the link through CustSyncDel instead. On load the focus goes to the first editable
 * cell. Closing asks for confirmation while any row still has an empty ccode.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;

namespace J3Main
{
	/// <summary>
	/// PlayAuto20CustMappingWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PlayAuto20CustMappingWindow : Window
	{
        /// <summary>
        /// Filled by the caller and bound as the grid source on load; rows need the columns ccode,
        /// code1, comp_name, order_name, order_tel and order_htel. If it is null, the grid is never
        /// bound.
        /// </summary>
        public DataTable m_dtTable = null;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private ModPlayAuto20 m_ModPlayAuto;
        /// <summary>
        /// Holds the result of the latest customer search; only its first row is used.
        /// </summary>
        private DataTable m_CustFindedTable;
        public string sMasterCode { get; set; }
        /// <summary>
        /// Passed as a string to both sync calls, together with the row's order name and phone
        /// numbers.
        /// </summary>
        public int m_PlayAutoKey { get; set; } 

		public PlayAuto20CustMappingWindow()
		{
			this.InitializeComponent();
            m_ModPlayAuto = ModPlayAuto20.Instance;

            // The form config is keyed by the class name, and the grid config is looked up by that
            // config's ID, so these two lines must run in this order.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
		}

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.btnClose.IsCancel = true;

            if (this.dataGrid1.VisibleRowCount > 0)
            {
                for (int i = 0; i < this.dataGrid1.VisibleRowCount; i++)
                {
                    // A null or DBNull-free missing value becomes "", so a row counts as unmapped
                    // when its ccode is empty.
                    string sCcode = this.dataGrid1.GetCellValue(i, "ccode")?.ToString() ?? "";

                    // The loop stops at the first unmapped row whatever the user answers, so the
                    // prompt appears at most once.
                    if (sCcode == "")
                    {
                        var selrst = MessageBox.Show("매핑하지 않은 자료가 존재합니다. 창을 닫으시겠습니까?\n\n※거래처를 매핑하지 않은 주문내역은 처리되지 않습니다."
                            , ""
                            , MessageBoxButton.YesNo, MessageBoxImage.Question);

                        if (selrst == MessageBoxResult.Yes)
                        {
                            break;
                            
                        }
                        else
                        {
                            // Answering No turns IsCancel off and returns without setting
                            // DialogResult, which keeps the window open.
                            this.btnClose.IsCancel = false;
                            return;
                        }
                        
                    }
                }
            }

            // Reached when every row has a ccode or the user accepts the unmapped rows; either way
            // the dialog closes with true.
            DialogResult = true;
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            // An editor is opened only when there is at least one row to edit.
            if (this.m_dtTable != null && this.m_dtTable.Rows.Count >= 1)
            {
                if (this.dataview.ActiveEditor == null)
                {
                    this.dataview.ShowEditor();
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitSpread();

            if (this.m_dtTable != null)
            {
                this.dataGrid1.ItemsSource = this.m_dtTable;

                if (this.dataGrid1.VisibleRowCount > 0)
                {
                    var col = this.dataGrid1.Columns["comp_name"];
                    col.Focus();
                    this.dataview.VisibleColumns[col.VisibleIndex].Focus();
                    this.dataview.FocusedRowHandle = 0;

                    this.dataview.Focus();

                    // Each visible column is focused in turn until one opens an editor, so the
                    // caret lands in the first editable cell of row 0.
                    foreach (var cols in this.dataview.VisibleColumns)
                    {
                        this.dataview.FocusedColumn = cols;
                        this.dataview.ShowEditor();

                        if (this.dataview.ActiveEditor != null)
                            return;
                    }
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false)
                return;

            if (Keyboard.IsKeyDown(Key.Return))
            {
                return;
            }
            // 그리드 포커스를 잡으려고 하는건지 체크
            else if (this.dataGrid1.IsEnterKeyPressed)
            {
                return;
            }
        }

        private void col_comp_name_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            System.Data.DataRowView row = (System.Data.DataRowView)e.Row;

            // An empty value on a row that has a ccode unlinks the customer. An empty value on a
            // row with no ccode falls through and opens the search with empty text.
            if ((e.Value == null ? string.Empty : e.Value.ToString()) == "")
            {
                if (!((row["ccode"]?.ToString() ?? "") == ""))
                {
                    // [기존거래처삭제]

                    m_ModPlayAuto.CustSyncDel(GVar.Db, m_PlayAutoKey.ToString(), row["ccode"].ToString(),
                        row["order_name"].ToString(), row["order_tel"].ToString(), row["order_htel"].ToString());

                    // Both the ccode cell and the editor are cleared, so the row shows as unmapped
                    // again.
                    this.dataGrid1.SetCellValue(e.RowHandle, col_ccode, "");

                    this.dataGrid1.View.ActiveEditor.EditValue = "";

                    return;
                }
            }

            // The typed text becomes the search text. The user can add a new customer but can pick
            // only one.
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.IsAllowAddNew = true;
            parms.IsAllowMultiSelect = false;
            parms.BizMode = BizMode.SALE;
            parms.IsPlayAutoYn = true;

            IFindBox findBox = new CustomersTable.DataFind();
            m_CustFindedTable = TableBase.ShowMuitiFindWindow(findBox, parms, Window.GetWindow(this));

            // A cancelled search (null) or an empty result only hides the editor, and the row
            // keeps its previous values.
            if (m_CustFindedTable == null)
            {
                this.dataGrid1.View.HideEditor();
                return;
            }
            if (m_CustFindedTable.Rows.Count <= 0)
            {
                this.dataGrid1.View.HideEditor();
                return;
            }

            DataRow row2 = m_CustFindedTable.Rows[0];

            string sBaldbId = string.Empty;

            m_ModPlayAuto.CustSyncCheckYn(GVar.Db, row2["code"].ToString(), m_PlayAutoKey.ToString(),
                row["order_name"].ToString(), row["order_tel"].ToString(), row["order_htel"].ToString()
                , out sBaldbId, true);
            
            // The row takes code and code1 from the chosen customer after the sync call has
            // registered it.
            this.dataGrid1.SetCellValue(e.RowHandle, col_ccode, row2["code"].ToString());
            this.dataGrid1.SetCellValue(e.RowHandle, col_code1, row2["code1"].ToString());

            // The editor value is replaced with the customer's name, so the committed cell holds
            // that name and not the typed search text.
            this.dataGrid1.View.ActiveEditor.EditValue = row2["comp_name"];
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
        }

        /// <summary>
        /// 키보드 키를 눌렀을때
        /// </summary>
        /// <param name="e"></param>
        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The handler acts only on Enter while the comp_name editor is open.
            if (e.Key != Key.Return)
                return;

            if (this.dataGrid1.View.ActiveEditor == null)
                return;

            string[] strFields = new string[] { "comp_name" };

            // 특별한 경우만 수행
            if (strFields.Contains(this.dataGrid1.CurrentColumn.FieldName) == false)
                return;

            string strCurValue = string.Empty;
            string editValue = string.Empty;

            if (this.dataGrid1.GetFocusedValue() != null)
                strCurValue = this.dataGrid1.GetFocusedValue().ToString();

            if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
                editValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();

            // When both the cell and the editor are empty, the value is set to 1 and then cleared.
            // The editor stays empty but is marked as changed, so committing it still runs
            // col_comp_name_Validate and opens the search.
            if (strCurValue == string.Empty && editValue == string.Empty)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = 1;
                this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        /// <summary>
        /// 그리드에서 키보드 키 다운시
        /// </summary>
	    private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
	    {
	       
	    }

        #region [dataGrid1 EVENTS]

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {

        }

        private void dataGrid1_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {

        }

        private void dataGrid1_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {

        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {

        }

        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {

        }

        private void dataGrid1_CustomRowFilter(object sender, DevExpress.Xpf.Grid.RowFilterEventArgs e)
        {
           
        }
        #endregion

        #region [dataview Event]
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {

        }

        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {

        }

        private void dataview_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {

        }

        private void dataview_ColumnHeaderClick(object sender, DevExpress.Xpf.Grid.ColumnHeaderClickEventArgs e)
        {

        }
        #endregion

    }

}
