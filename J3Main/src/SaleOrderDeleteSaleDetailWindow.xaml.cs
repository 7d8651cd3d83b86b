/*
 * A dialog that lists the sub-detail rows of one order (a single midx plus the seq values given to
 * the constructor), with their deal-type name and product name and spec, and deletes every
 * displayed row in one action. The constructor stores the keys and creates the table objects.
 * Loaded runs the shared window setup and the grid setup, and ContentRendered then fills the grid
 * through RefreshSheet. DataDelete removes rows one at a time through the sub-detail table and
 * keeps the grid's DataTable in step. Closing saves the layout and hands the modified flag back as
 * DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// SaleOrderDeleteSaleDetailWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleOrderDeleteSaleDetailWindow
    {
        SaleOrderSubDetTable m_dbObject;
        SaleOrderMstTable m_dbOrderMst;
        SaleOrderDetTable m_dbOrderDet;
        DataTable m_dtTable;
        IConfigManager m_cfgForm, m_cfgGrid;
        /// <summary>
        /// Set to true only by DataDelete, and only when at least one row was removed; it becomes
        /// the DialogResult on close.
        /// </summary>
        bool m_isDataModified = false;
        BizMode m_bizMode;

        string m_midx;
        string m_seq;
        double m_ordQty;
        public bool bZeroQty { get; set; }
        /// <summary>
        /// 생성자
        /// </summary>
        public SaleOrderDeleteSaleDetailWindow(BizMode _bizMode, string _midx, string _seq)
        {
            InitializeComponent();

            m_bizMode = _bizMode;
            m_midx = _midx;
            m_seq = _seq;

            m_dbObject = new SaleOrderSubDetTable(GVar.Db, _bizMode);
            m_dbOrderMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            m_dbOrderDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

            // The config key joins the window type name with the biz mode, so each mode keeps its
            // own form settings; the grid config is keyed by the form config's ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// 윈도우 로딩
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine rejects the window, it closes at once and the grid is
            // never built or filled.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 각종 컨트롤 초기화
        /// </summary>
        bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            InitSpread();

            return true;
        }

        #region InitSpread - 그리드 초기화
        /// <summary>
        /// 그리드 초기화
        /// </summary>
        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.SUM, true);

            // The creator and updater columns both use the same employee list as their lookup
            // source.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // The dealqty column is shown with the number of quantity decimals set in the
            // configuration.
            dataGrid1.SetColumnTypeNumber("dealqty", GVar.ConfigDB.OptQtyDecNum);
        }
        #endregion

        /// <summary>
        /// 윈도우 콘텐츠 랜더링 완료 이벤트
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();
        }
        /// <summary>
        /// 화면 닫히기 전 이벤트
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            this.DialogResult = m_isDataModified;
        }

        /// <summary>
        /// 키다운 이벤트
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    // Only the bare key triggers an action; the same keys with Ctrl, Shift or Alt
                    // pass through untouched.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        RefreshSheet();
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }





        /// <summary>
        /// 그리드 새로고침
        /// </summary>
        void RefreshSheet()
        {
            string strSql = GetSqlSelect();
            #region Where
            // m_seq is placed as-is inside the IN list, so it can carry one seq or several
            // comma-separated ones.
            strSql += string.Format(" WHERE a.midx = {0} AND a.seq in ({1})", m_midx, m_seq);
            #endregion Where

            #region OrderBy
            strSql += " ORDER BY a.seq, a.subseq";
            #endregion OrderBy

            if (m_dtTable != null)
            {
                m_dtTable = null;
            }

            // The previous table is replaced rather than refreshed, so DataDelete always works on
            // the freshly loaded rows.
            m_dtTable = GVar.Db.GetDataTable(strSql, true);

            dataGrid1.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// SELECT SQL문 가져오기
        /// </summary>
        string GetSqlSelect()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("SELECT a.*, b.name AS dealtype_name, c.pname, c.pnorm FROM {0} AS a", m_dbObject.TableName);
            // Because this is an inner join, a sub-detail row whose dealtype has no matching code
            // entry is left out of the grid and so is never deleted here.
            sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS b ON (a.dealtype = b.code AND b.cate_code = 17" + GMod.GetTransWhr("b") + ")");
            // The order-detail join supplies pname and pnorm; sub-detail rows without a matching
            // detail line are also dropped.
            sb.AppendFormat(" INNER JOIN {0} AS c ON a.midx = c.midx AND a.seq = c.seq ", m_dbOrderDet.TableName);

            return sb.ToString();
        }







        /// <summary>
        /// 선택 삭제
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            DataDelete();
        }

        // 표시된 행들 일괄 삭제
        bool DataDelete()
        {
            //자료가 없는지 체크
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("삭제할 내역이 없습니다.");
                return false;
            }

            // Answering No cancels before any row is touched.
            if (MsgBox.ShowYesNo("표시된 모든 내역을 삭제(미납 처리)하시겠습니까?", "일괄 삭제 확인") == MessageBoxResult.No)
            {
                return false;
            }

            int successCnt = 0;
            int failCnt = 0;
            // Select() returns a separate DataRow array, so removing rows from m_dtTable.Rows
            // inside the loop does not disturb the iteration.
            foreach (DataRow dr in m_dtTable.Select())
            {
                string strMidx = dr["midx"].ToString();
                string strSeq = dr["seq"].ToString();
                string strSeq2 = dr["subseq"].ToString();

                if (m_dbObject.DeleteRow(strMidx, strSeq, strSeq2))
                {
                    successCnt++;
                    // Removing the row from the bound table also takes it off the grid, leaving
                    // only the failed rows visible.
                    m_dtTable.Rows.Remove(dr);
                }
                else
                {
                    failCnt++;
                }
            }

            if (successCnt > 0)
            {
                m_isDataModified = true;
                FloatMsg.Show(string.Format("{0}건이 삭제되었습니다.", successCnt), this, showTime: 1000);
            }

            if (failCnt > 0)
            {
                MsgBox.ShowError("삭제를 실패하였습니다.");
            }

            // For example, with 3 rows where 2 deletions succeed, the success count 2 is shown,
            // then the error box appears, and one row remains, so the window stays open.
            if (m_dtTable.Rows.Count == 0)
            {
                Close();
            }

            // Returns false only for an empty grid or a declined prompt; after an attempt it
            // returns true even if some rows failed.
            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 선택된 행의 키 값 리턴
        /// </summary>
        string GetRowKey(int _rowHandle)
        {
            // A negative row handle gives null instead of reading a grid row; otherwise the row's
            // KeyField3 column is returned as a string.
            if (_rowHandle < 0)
            {
                return null;
            }

            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField3].ToString();
        }
    }
}
