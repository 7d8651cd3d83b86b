/*
 * A WPF dialog shows order rows in a grid and lets the user attach a customer to each row by
 * editing the comp_name cell. The caller must assign m_dtTable and m_PlayAutoKey before showing
 * it, because Window_Loaded binds m_dtTable and puts the first editable cell into edit mode.
 * Validating comp_name either removes an existing mapping through CustSyncDel, or runs a customer
 * search and writes the chosen code and code1 back after calling CustSyncCheckYn. The close button
 * warns when a visible row has no ccode, and Window_Closing stores the form and grid layout.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using MjWpfControls;
using MjWpfForms;
using CallaVel.DbObject;
using DevExpress.Xpf.Editors;
using CallaVel.BaseClasses;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    /// <summary>
    /// PlayAutoCustMappingWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PlayAutoCustMappingWindow : Window
    {
        /// <summary>
        /// Rows bound to the grid; the handlers below read its ccode, code1, comp_name,
        /// recipientname, recipienttel, recipienthtel and orderid columns, so the table must carry
        /// them.
        /// </summary>
        public DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private ModPlayAuto m_ModPlayAuto;
        /// <summary>
        /// Holds the result of the latest customer search; only its first row is used.
        /// </summary>
        private DataTable m_CustFindedTable;

        public string sMasterCode { get; set; }
        /// <summary>
        /// Passed as a string to both CustSyncDel and CustSyncCheckYn, alongside the recipient
        /// fields of the edited row.
        /// </summary>
        public int m_PlayAutoKey { get; set; }

        public PlayAutoCustMappingWindow()
        {
            this.InitializeComponent();

            m_ModPlayAuto = ModPlayAuto.Instance;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid configuration is looked up by the form configuration's ID, so m_cfgForm has
            // to be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The button is made a cancel button up front; it is switched back to false when the
            // user chooses to stay.
            btnClose.IsCancel = true;

            // Only visible rows are checked, and a null or empty ccode counts as unmapped; the
            // first such row prompts once, where Yes stops the scan and closes, and No returns
            // with the dialog still open.
            for (int i = 0; i < dataGrid1.VisibleRowCount; i++)
            {
                if ((dataGrid1.GetCellValue(i, "ccode") == null ? string.Empty : dataGrid1.GetCellValue(i, "ccode").ToString()) == "")
                {
                    if (MessageBox.Show("매핑하지 않은 자료가 존재합니다. 창을 닫으시겠습니까?" + "\n\n" + "※거래처를 매핑하지 않은 주문내역은 처리되지 않습니다.", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        break;
                    else
                    {
                        this.btnClose.IsCancel = false;
                        return;
                    }
                }
            }

            // Also reached after the user confirms closing with unmapped rows left.
            this.DialogResult = true;
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count >= 1)
                {
                    // An editor is opened only when none is active, so regaining focus does not
                    // restart an edit in progress.
                    if (dataview.ActiveEditor == null)
                        dataview.ShowEditor();
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the window closes before the grid is styled or
            // bound.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitSpread();

            if (m_dtTable != null)
            {
                dataGrid1.ItemsSource = m_dtTable;

                if (dataGrid1.VisibleRowCount > 0)
                {
                    DevExpress.Xpf.Grid.GridColumn col = dataGrid1.Columns["comp_name"];
                    col.Focus();
                    dataview.VisibleColumns[col.VisibleIndex].Focus();

                    dataview.FocusedRowHandle = 0;
                    dataview.Focus();
                    
                    // Visible columns are tried in order until ShowEditor produces an active
                    // editor, which leaves the first editable column of row 0 in edit mode.
                    foreach (var focusColumn in dataview.VisibleColumns)
                    {
                        dataview.FocusedColumn = focusColumn;
                        dataview.ShowEditor();

                        if (dataview.ActiveEditor != null)
                            break;
                    }
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // The grid layout is saved after the shared closing step has run.
            dataGrid1.MjSaveLayout();
        }

        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized)
                return;

            // 매핑에서 엔터시 다음셀로 이동하지 않도록
            if (Keyboard.IsKeyDown(Key.Return))
                return;
            if (dataGrid1.IsEnterKeyPressed)
                return;
        }

        private void col_comp_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row;

            // An empty value on a row that already has a ccode means the mapping is removed and
            // the search is skipped; an empty value on an unmapped row still falls through to a
            // search with an empty term.
            if ((e.Value == null ? string.Empty : e.Value.ToString()) == "")
            {
                if ((drv["ccode"] == null ? string.Empty : drv["ccode"].ToString()) != "")
                {
                    m_ModPlayAuto.CustSyncDel(GVar.Db, m_PlayAutoKey.ToString(), drv["ccode"].ToString(), drv["recipientname"].ToString(), drv["recipienttel"].ToString(), drv["recipienthtel"].ToString());
                    dataGrid1.SetCellValue(e.RowHandle, col_ccode.FieldName, "");
                    dataGrid1.View.ActiveEditor.EditValue = "";

                    return;
                }
            }

            CustomersFindWindow.Params fp;
            // The typed text becomes the search term; adding a new customer is allowed and only
            // one may be picked.
            fp = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            fp.IsAllowAddNew = true;
            fp.IsAllowMultiSelect = false;
            fp.BizMode = BizMode.SALE;
            fp.IsPlayAutoYn = true;

            IFindBox form = new CustomersTable.DataFind();
            m_CustFindedTable = TableBase.ShowMuitiFindWindow(form, fp, Window.GetWindow(this));

            // A null table or one with no rows means nothing was chosen, so the editor is closed
            // and the row keeps its previous values.
            if (m_CustFindedTable == null)
            {
                dataGrid1.View.HideEditor();
                return;
            }

            if (m_CustFindedTable.Rows.Count <= 0)
            {
                dataGrid1.View.HideEditor();
                return;
            }

            DataRow fr = m_CustFindedTable.Rows[0];

            string ErrMsg = string.Empty;
            // Called with the chosen customer code before the grid cells are updated.
            m_ModPlayAuto.CustSyncCheckYn(GVar.Db, fr["code"].ToString(), m_PlayAutoKey.ToString(), drv["recipientname"].ToString(), drv["recipienttel"].ToString(), drv["recipienthtel"].ToString(), drv["orderid"].ToString(), out ErrMsg, true);

            dataGrid1.SetCellValue(e.RowHandle, col_ccode.FieldName, fr["code"].ToString());
            dataGrid1.SetCellValue(e.RowHandle, col_code1.FieldName, fr["code1"].ToString());
                
            // The editor shows the customer's stored name instead of the text that was typed to
            // search for it.
            dataGrid1.View.ActiveEditor.EditValue = fr["comp_name"];
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;
            if (dataGrid1.View.ActiveEditor == null) return;    //수정모드 에서만 동작하도록 수정모드 에서는 ActiveEditor 를 읽고 수정모드가 아닌경우 null 을 리턴함
            // Only the recipientname column gets the Enter handling below.
            if (!new string[] { "recipientname" }.Contains(dataGrid1.CurrentColumn.FieldName)) return;

            string prev = string.Empty;
            string next = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
                prev = dataGrid1.GetFocusedValue().ToString();

            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
                next = dataGrid1.View.ActiveEditor.EditValue.ToString();

            // Only when the cell was empty and is still empty, e.g. prev "" and next "", is the
            // editor value changed; if either side has text, the key is left to normal grid
            // handling.
            if (prev == string.Empty && next == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;  // 텍스트박스에 아무 글자나 임시로 입력하고(타입에러가 나지 않도록 주의)
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;   // 다음셀로 이동한다
            }
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
        }

        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
        }

        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
        }

        private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
        {
        }

        private void dataGrid1_CustomRowFilter(object sender, RowFilterEventArgs e)
        {
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
        }

        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
        {
        }
    }

}
