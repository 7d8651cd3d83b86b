/*
 * Connects the shipping-label output screen's buttons, combo boxes and check boxes, plus the
 * DevExpress grid and its view, to the class's handler methods. Button and check-box clicks, combo
 * selection changes, and grid double-click, column and cell events all route through here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    /// <summary>
    ///  오더맨 > 운송장출력관리
    /// </summary>
    public partial class ZalletraSaleInvoiceOutPutManageUC : MdiChildCommon
    {
        #region 화면 이벤트 연결
        /// <summary>
        /// Each += adds another subscription, so this must run once per instance; a second call
        /// would make every handler fire twice per event.
        /// </summary>
        private void ConnectLayoutEvents()
        {
            btnQuery.Click += new RoutedEventHandler(btnQuery_Click);
            btnClose.Click += new RoutedEventHandler(btnClose_Click);
            btnPrintOption_ilogen.Click += new RoutedEventHandler(btnPrintOption_ilogen_Click);
            btnPrint_ilogen.Click += new RoutedEventHandler(btnPrint_ilogen_Click);
            btnEdi_ilogen.Click += new RoutedEventHandler(btnEdi_ilogen_Click);
            btnPrint.Click += new RoutedEventHandler(btnPrint_Click);
            btnExcel.Click += new RoutedEventHandler(btnExcel_Click);

            cmbDeliveryType.SelectionChanged += new SelectionChangedEventHandler(cmbDeliveryType_SelectionChanged);
            cmbEdiType.SelectionChanged += new SelectionChangedEventHandler(cmbEdiType_SelectionChanged);
            cmbStoreHouses.SelectionChanged += new SelectionChangedEventHandler(cmbStoreHouses_SelectionChanged);
            chkShowRectangle.Click += new RoutedEventHandler(chkShowRectangle_Click);
            chkShowExpand.Click += new RoutedEventHandler(chkShowExpand_Click);
            cmbOrderByLoadPlace.SelectionChanged += new SelectionChangedEventHandler(cmbOrderByLoadPlace_SelectionChanged);

            dataGrid1.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(dataGrid1_MouseDoubleClick);
            dataGrid1.CurrentColumnChanged += new DevExpress.Xpf.Grid.CurrentColumnChangedEventHandler(dataGrid1_CurrentColumnChanged);
            // This DevExpress event asks the handler to supply, or accept, values for columns not
            // bound to a data field.
            dataGrid1.CustomUnboundColumnData += new DevExpress.Xpf.Grid.GridColumnDataEventHandler(dataGrid1_CustomUnboundColumnData);

            // Cell edits and focus are observed on the view, while double-click and column events
            // come from the grid control itself.
            dataview.CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(dataview_CellValueChanged);
            dataview.GotFocus += new RoutedEventHandler(dataview_GotFocus);
        }
        #endregion
    }
}
