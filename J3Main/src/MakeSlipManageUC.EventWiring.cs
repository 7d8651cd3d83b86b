/*
 * Subscribes the screen's handlers in one pass: the top and print buttons, the search-condition
 * controls, the upper grid (dataGrid1 with its view dataview) and the detail grid (dataGrid2 with
 * tableView2). ConnectEvents does the wiring, and it calls ConnectButtonEdit to hook the button
 * editors inside grid columns. Handlers are only attached here and never detached.
 */
using System.Windows.Controls;
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using J3Main.UserControls;
using MjWpfForms;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using MjLib.Email;
using System.Windows.Interop;

namespace J3Main
{
    /// <summary>
    /// MakeSlipManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeSlipManageUC : MdiChildCommon
    {
        #region 화면 이벤트 연결

        #region ConnectEvents : 컨트롤 이벤트 연결
        /// <summary>
        /// Run this once, after the XAML controls exist. Each += adds another subscription, so a
        /// second call would make every handler fire twice per event.
        /// </summary>
        private void ConnectEvents()
        {
            // 상단 버튼
            btnQuery.Click += btnQuery_Click;
            btnClose.Click += btnClose_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnExcelImport.Click += btnExcelImport_Click;
            btnDel.Click += btnDel_Click;
            btnMakeListOut.Click += btnMakeListOut_Click;
            btnMakeBill.Click += btnMakeBill_Click;
            btnOption.Click += btnOption_Click;

            // MES 출력 버튼
            btnQualityPrint.Click += btnQualityPrint_Click;
            btnCuttingPrint.Click += btnCuttingPrint_Click;
            btnMixturePrint.Click += btnMixturePrint_Click;
            btnExtrusionPrint.Click += btnExtrusionPrint_Click;
            btnAssemblyPrint.Click += btnAssemblyPrint_Click;

            // 조회 조건
            cmbOffice.SelectionChanged += cmbOffice_SelectionChanged;
            cmbStoreHouses.SelectionChanged += cmbStoreHouses_SelectionChanged;
            cmbProductCategory.SelectionChanged += cmbProductCategory_SelectionChanged;
            btnProduct.Click += btnProduct_Click;
            cmbLine.SelectionChanged += cmbLine_SelectionChanged;
            chkSetBuyPrice.Click += chkSetBuyPrice_Click;

            // 생산 목록 그리드
            dataGrid1.CustomColumnSort += dataGrid1_CustomColumnSort;
            dataGrid1.CurrentColumnChanged += dataGrid1_CurrentColumnChanged;
            dataGrid1.CurrentItemChanged += dataGrid1_CurrentItemChanged;
            dataGrid1.CustomUnboundColumnData += dataGrid1_CustomUnboundColumnData;

            // Validate on a column checks a value the user has edited in that column. The oname,
            // sname and line_name columns also share one button-click handler, so
            // ButtonEditSettings_DefaultButtonClick receives clicks from all three.
            col_maketype.Validate += col_maketype_Validate;
            col_dealdate.Validate += col_dealdate_Validate;
            col_oname.Validate += GridColumnOname_Validate;
            // Only takes effect if this column's editor is a ButtonEditSettings; otherwise the
            // button click stays unhooked without any error.
            ConnectButtonEdit(col_oname, ButtonEditSettings_DefaultButtonClick);
            col_sname.Validate += GridColumnSname_Validate;
            ConnectButtonEdit(col_sname, ButtonEditSettings_DefaultButtonClick);
            col_line_name.Validate += GridColumnline_name_Validate;
            ConnectButtonEdit(col_line_name, ButtonEditSettings_DefaultButtonClick);
            col_pname.Validate += GridColumnPname_Validate;
            col1_ord_cname.Validate += GridColumn1_Ord_Cname_Validate;

            // ShowingEditor is raised before a cell editor opens and ShownEditor after it opens,
            // so both stages of cell editing are hooked.
            dataview.CellValueChanged += dataview_CellValueChanged;
            dataview.PreviewKeyDown += dataview_PreviewKeyDown;
            dataview.GotFocus += dataview_GotFocus;
            dataview.ShownEditor += dataview_ShownEditor;
            dataview.ShowingEditor += dataview_ShowingEditor;

            // 상세 버튼
            btnDel_Det.Click += btnDel_Det_Click;
            btnRowInserdt_Det.Click += btnRowInserdt_Det_Click;

            // 상세 그리드
            dataGrid2.CurrentColumnChanged += dataGrid2_CurrentColumnChanged;

            // The detail grid's oname and sname columns share their own handler,
            // ButtonEditSettings2_DefaultButtonClick, which is separate from the upper grid's
            // handler.
            col2_pname.Validate += GridColumn2_Pname_Validate;
            col2_oname.Validate += GridColumn2_Oname_Validate;
            ConnectButtonEdit(col2_oname, ButtonEditSettings2_DefaultButtonClick);
            col2_sname.Validate += GridColumn2_Sname_Validate;
            ConnectButtonEdit(col2_sname, ButtonEditSettings2_DefaultButtonClick);

            tableView2.PreviewKeyDown += tableView2_PreviewKeyDown;
            tableView2.CellValueChanged += tableView2_CellValueChanged;
            tableView2.ShowingEditor += tableView2_ShowingEditor;
        }
        #endregion

        #region ConnectButtonEdit : 컬럼 버튼 편집기 클릭 연결
        /// <summary>
        /// Attaches handler to the DefaultButtonClick of the column's button editor, which fires
        /// when the editor's default button is clicked.
        /// </summary>
        private void ConnectButtonEdit(GridColumn column, RoutedEventHandler handler)
        {
            // The as-cast gives null instead of throwing when the column has no EditSettings or a
            // different editor type; the null check below then skips the hookup.
            ButtonEditSettings settings = column.EditSettings as ButtonEditSettings;
            if (settings != null)
            {
                settings.DefaultButtonClick += handler;
            }
        }
        #endregion

        #endregion
    }
}
