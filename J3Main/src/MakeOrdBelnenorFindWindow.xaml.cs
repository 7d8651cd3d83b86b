/*
 * Lets the user pick a sales order master of one make type (door or frame), filtered by deal date
 * range and an optional customer, and returns the chosen master's midx. Shared setup runs first
 * when the window loads, then the controls are initialized, and the first master query runs once
 * the content has rendered. Each change of the current master row reloads the detail grid with
 * that master's lines. Selecting by button, Enter or left double-click stores midx in
 * ResultMasterIdx and sets DialogResult; form and grid settings are saved on closing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 작업지시서 검색
    /// </summary>
    /// <remarks>
    /// 주문서 입력에서 작업지시서 선택시.
    /// </remarks>
    public partial class MakeOrdBelnenorFindWindow : Window
    {
        /// <summary>
        /// Both table names are fixed in the constructor and shared by the master and detail
        /// queries.
        /// </summary>
        readonly string MST_TABLE_NAME;
        readonly string DET_TABLE_NAME;
        /// <summary>
        /// The master query result, bound to dataGrid1. Each query replaces it and disposes the
        /// previous table.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// The detail rows of the current master, bound to dataGrid2. They are emptied whenever the
        /// master row changes.
        /// </summary>
        private DataTable m_dtTable_Det;
        /// <summary>
        /// The grid config IDs below are built from this form config's ID with the suffixes _1 and
        /// _2, so the form config must be created first.
        /// </summary>
        private IConfigManager m_cfgForm; //화면 사용자 설정
        private IConfigManager m_cfgGrid1;
        private IConfigManager m_cfgGrid2;
        /// <summary>
        /// Decides the title, the background, the belnenor_type filter of the master query and
        /// which detail columns are hidden.
        /// </summary>
        private BelnenorMakeType m_MakeType; //문틀, 문짝

        /// <summary>
        /// 결과로 리턴되는 마스터 PK값
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        public int m_ocode;

        public MakeOrdBelnenorFindWindow(BelnenorMakeType _MakeType)
        {
            InitializeComponent();
            // -1 stays the result unless DataSelect succeeds, so callers can tell that nothing was
            // chosen.
            ResultMasterIdx = -1;
            m_MakeType = _MakeType;

            MST_TABLE_NAME = "sale_ord_m";
            DET_TABLE_NAME = "sale_ord_d";


            // Any value other than DOOR is handled as a frame.
            if (m_MakeType == BelnenorMakeType.DOOR)
            {
                //문짝
                this.Title = "작업지시서 검색(문짝)";
                this.Name = BelnenorMakeType.DOOR.ToString();
                ControlsUtil.SetDocumentPanelBackground_Belnenor(backPanel, BizMode.SALE, true); //작업지시서 문짝            
            }
            else
            {
                this.Title = "작업지시서 검색(문틀)";
                this.Name = BelnenorMakeType.FRAME.ToString();
                ControlsUtil.SetDocumentPanelBackground_Belnenor(backPanel, BizMode.BOTH, true); //작업지시서 문틀
            }
            // The key includes the make type, for example MakeOrdBelnenorFindWindow_DOOR, so door
            // and frame searches keep separate user settings and grid layouts.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_MakeType.ToString(), 1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any control is initialized.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                this.Close();
                return;
            }
        }



        /// <summary>
        /// 폼이 표시됨
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The query runs here rather than in Loaded, so the date range set to today by
            // InitControls is already in place.
            RefreshSheet();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // The grid layouts are saved after the shared closing step and are stored under the
            // per-make-type grid config IDs.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape: //종료
                    // Only a plain Escape or F5 is taken; key combinations with modifiers pass
                    // through unchanged.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5: //조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }

        }

        #region ================== Grid Event ==================

        /// <summary>
        /// Row더블클릭 이벤트
        /// </summary>       
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Double-clicks with the right or middle button are ignored, so only a left
            // double-click selects.
            if (e.ChangedButton != MouseButton.Left) //좌측버튼만
                return;
            //------------------

            ControlsUtil.PerformClick(btnSelect);
        }


        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key is marked handled first so the grid does not also act on Enter, then the
            // selection runs just as the Select button would.
            if (e.Key == Key.Return) //CR 엔터
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnSelect);
            }
        }


        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // A null item means the grid has no current row, for example after a query with no
            // results, so the detail lines are cleared.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }

            // If the item is not a DataRowView, the cast yields null and RefreshSheet2 only clears
            // the detail grid.
            var rowv = e.NewItem as DataRowView;
            RefreshSheet2(rowv);
        }

        #endregion ================  Grid Event ==================

        #region ================== Button Event ==================

        /// <summary>
        /// 조회
        /// </summary>        
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// 선택
        /// </summary>        
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        /// <summary>
        /// 종료
        /// </summary>        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Switching the row-limit radio buttons re-runs the master query at once.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Only a successful customer lookup triggers a new query; a failed or cancelled one leaves
        /// the list as it is.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;
            ControlsUtil.PerformClick(btnQuery);
        }


        #endregion ================  Button Event ==================

        //============================================================================================

        #region ================== [ 기타 함수 ] ==================

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            // The deal date range starts as today, so the first query shows only today's orders.
            termDealdate.ToDay();

            var findParm = new CustomersFindWindow.Params("");
            // The customer finder is restricted to the SALE business mode.
            findParm.BizMode = BizMode.SALE;
            fbCustomer.Parms = findParm;

            InitSpread();

            return true;
        }

        /// <summary>
        /// 시트 초기화
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.VIEW);
            // Quantity columns use the configured number of quantity decimals, while the
            // thickness, width and height columns show no decimals.
            dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("belnenor_thickness", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("belnenor_width", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("belnenor_height", 0, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("belnenor_left_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("belnenor_right_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid2.SetColumnTypeNumber("belnenor_both_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // The door view hides the frame-only detail columns, and the frame view hides the
            // door-only ones. Taking them out of the column chooser stops users from showing them
            // again.
            if (m_MakeType == BelnenorMakeType.DOOR) //문짝
            {
                col2_belnenor_thickness.Visible = false;
                col2_belnenor_thickness.ShowInColumnChooser = false;
                col2_belnenor_hingebar.Visible = false; //경첩바
                col2_belnenor_hingebar.ShowInColumnChooser = false;
                col2_belnenor_habu.Visible = false; //하부틀
                col2_belnenor_habu.ShowInColumnChooser = false;
                col2_belnenor_gap.Visible = false; //가봉
                col2_belnenor_gap.ShowInColumnChooser = false;
                col2_belnenor_pin_p.Visible = false; //핀손잡이
                col2_belnenor_pin_p.ShowInColumnChooser = false;
                col2_belnenor_key_k.Visible = false; //카셋트
                col2_belnenor_key_k.ShowInColumnChooser = false;
                col2_belnenor_anka_k.Visible = false; //안가강판
                col2_belnenor_anka_k.ShowInColumnChooser = false;
                col2_belnenor_pin_f.Visible = false; //핀손잡이
                col2_belnenor_pin_f.ShowInColumnChooser = false;
                col2_belnenor_cover.Visible = false; //덮개
                col2_belnenor_cover.ShowInColumnChooser = false;
                col2_belnenor_paint.Visible = false; //도장
                col2_belnenor_paint.ShowInColumnChooser = false;
                col2_belnenor_lacquer.Visible = false; //락카
                col2_belnenor_lacquer.ShowInColumnChooser = false;
                col2_belnenor_baegob.Visible = false; //배접
                col2_belnenor_baegob.ShowInColumnChooser = false;
                col2_belnenor_condens.Visible = false; //응축
                col2_belnenor_condens.ShowInColumnChooser = false;
                col_belnenor_paint_text.Visible = false; //글라스색상
                col_belnenor_paint_text.ShowInColumnChooser = false;
            }
            else
            {//문틀
                col2_belnenor_front.Visible = false; //앞처리
                col2_belnenor_front.ShowInColumnChooser = false;
                col2_belnenor_back.Visible = false; //뒷처리
                col2_belnenor_back.ShowInColumnChooser = false;
                col2_belnenor_door_norm.Visible = false; //도아사이즈
                col2_belnenor_door_norm.ShowInColumnChooser = false;
            }
        }



        /// <summary>
        /// 마스터 자료 조회
        /// </summary>
        private void RefreshSheet()
        {
            var sb = new StringBuilder();
            sb.Append("SELECT");
            sb.Append(" a.midx, a.dealdate, a.dlvdate,");
            // The LEFT JOIN keeps orders that have no matching customer, and IFNULL shows those
            // names as empty strings instead of nulls.
            sb.Append(" IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias, '') AS comp_alias,");
            sb.Append(" a.remarks");
            sb.Append(", a.belnenor_docno");
            sb.AppendFormat(" FROM ({0} AS a ", MST_TABLE_NAME);
            sb.Append(" LEFT JOIN customers AS c ON a.ccode = c.code)");
            sb.Append(" WHERE");
            // This compares the enum's integer value with belnenor_type, so the enum's numbering must
            // match the stored values.
            sb.AppendFormat(" a.belnenor_type = {0} ", (int)m_MakeType);
            // BETWEEN includes both ends, so a range of one day returns that day's orders. The
            // values come from the term control's two text fields.
            sb.AppendFormat(" and a.dealdate BETWEEN '{0}' AND '{1}'", termDealdate.Text1, termDealdate.Text2);

            // The customer filter applies only when a customer code is set. If the code is not
            // numeric, TryParse leaves ccode at 0 and the filter becomes ccode = 0.
            if (fbCustomer.Code != string.Empty)
            {
                int ccode;
                int.TryParse(fbCustomer.Code, out ccode);
                sb.AppendFormat(" AND a.ccode = {0} ", ccode);
            }

            // Newest masters come first, so with the limit on, the 10 rows kept are the ones with
            // the highest midx.
            sb.Append(" ORDER BY a.midx DESC");
            string sql = sb.ToString();

            if (rdoLimit0.IsChecked == true)
            {
                // The row limit is applied through the database helper, which rewrites the
                // finished SQL.
                sql = GVar.Db.MakeSqlLimit(sql, 10);
            }

            if (m_dtTable != null)
                m_dtTable.Dispose();
            // The grid is rebound even when the result is empty, so the rows of an earlier query
            // do not remain on screen.
            m_dtTable = GVar.Db.GetDataTable(sql);
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
                return;
            }

            //첫번째 로우에 포커스
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// 선택
        /// </summary>
        private void DataSelect()
        {
            // A negative handle means no data row is focused, so nothing can be selected.
            int row = dataview.FocusedRowHandle;
            if (row < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            var rowv = dataGrid1.GetRow(row) as DataRowView;
            if (rowv == null)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // midx is unboxed directly as int, so the column must come back as a 32-bit integer or
            // this cast throws.
            this.ResultMasterIdx = (int)rowv.Row["midx"];
            // Setting DialogResult to true closes the window when it was opened as a dialog and
            // hands back the selection.
            this.DialogResult = true;
        }

        /// <summary>
        /// 세부 그리드 초기화
        /// </summary>
        private void ClearDetailGrids()
        {
            // Clear removes the rows but keeps the table bound to dataGrid2, so the grid simply
            // shows no rows.
            if (m_dtTable_Det != null)
                m_dtTable_Det.Clear();
        }

        /// <summary>
        /// 상세 조회
        /// </summary>
        /// <param name="_rowv"></param>
        private void RefreshSheet2(DataRowView _rowv)
        {
            // The old lines are cleared first, so a null row never leaves the previous master's
            // details on screen.
            ClearDetailGrids();

            if (_rowv == null)
                return;

            int midx = (int)_rowv["midx"];

            RefreshSheet2_1(midx);
        }

        /// <summary>
        /// 그리드2 조회
        /// </summary>
        /// <param name="_midx"></param>
        private void RefreshSheet2_1(int _midx)
        {
            var sb = new StringBuilder();
            // The detail lines are joined with product_m. The INNER JOIN drops any line whose
            // pcode has no matching product.
            sb.Append("SELECT d.*");
            sb.Append(" , p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.box_bcode1, p.packqty, p.bowlpackqty");
            sb.Append(" , p.unit, p.name as pname, p.norm as pnorm");
            sb.AppendFormat(" FROM {0} AS d", DET_TABLE_NAME);
            sb.Append(" INNER JOIN product_m AS p ON d.pcode = p.code");
            sb.AppendFormat(" WHERE d.midx = {0}", _midx);
            // Lines appear in their stored seq order.
            sb.Append(" ORDER BY d.seq");
            string sql = sb.ToString();

            if (m_dtTable_Det != null)
                m_dtTable_Det.Dispose();
            m_dtTable_Det = GVar.Db.GetDataTable(sql);
            dataGrid2.ItemsSource = m_dtTable_Det;
        }
        #endregion
    }
}
