/*
 * Shows the orders excluded from Cafe24 processing (rows of cafe24_exception) for one Cafe24 site
 * and date range, and lets the user cancel exclusions by deleting the selected rows. On load, the
 * site combo is filled and SetCafeKey resolves the site key. RefreshSheet then builds the SELECT
 * from that key, the date picker and the optional order-id text. btnDel_Click deletes each
 * selected row through Cafe24_Exception_Cancel, collects failures in m_dtTable_Err, reports the
 * result and re-queries if anything changed. m_bDel_YN is left public so the opener can see
 * whether any exclusion was removed.
 */
using MjLib;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib.DB;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// Cafe24OrderExceptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24OrderExceptionWindow : Window
    {
        private IConfigManager     m_cfgForm;                   /* IConfigManager 의 참조 */
        private IConfigManager     m_cfgGrid;                   /* IConfigManager 의 참조 */
        /// <summary>
        /// Replaced by every RefreshSheet call; the previous table is disposed first, and the grid
        /// is rebound to the new one.
        /// </summary>
        private DataTable       m_dtTable        = null;        /* 불러온 데이터 테이블 */
        /// <summary>
        /// Stays null until InitControls copies the module's empty error schema into it. Its
        /// columns include midx and msg, and btnDel_Click clears it at the start of every run.
        /// </summary>
        private DataTable       m_dtTable_Err;                  /* 에러 테이블 */
        /// <summary>
        /// Set only by SetCafeKey, with -1 when no site is selected. Both the listing query and the
        /// DELETE filter on it.
        /// </summary>
        public  int             m_iCafe24_Key;
        private ModCafe24   m_modCafe24;
        /// <summary>
        /// This class only ever sets it to true, after at least one delete succeeds.
        /// </summary>
        public  bool             m_bDel_YN;                     /* 처리제외함 취소시 확인권한에 반영 */

        public Cafe24OrderExceptionWindow()
        {
            InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_dtTable_Err = null;
            m_modCafe24 = ModCafe24.Instance;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the window closes before the grid and controls are
            // set up.
            if (GMod.WindowLoadedCommon(this, this.m_cfgForm) == false) {
                this.Close();
                return;
            }
            this.InitSpread();
            this.InitControls();
        }

        private void InitSpread()
        {
            dataGrid.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
            dataGrid.MjSaveLayout();
        }

        /* 단축키를 처리한다. */
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 triggers save; F2 with Ctrl, Shift or Alt passes through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsChanged () == false) {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            if (this.SaveSettings() == false) {
                return;
            }

            // SaveSettings returns IsValid's result, which is always true, so this path always
            // sets DialogResult to true and closes the dialog.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            /* Ok */
            this.DialogResult = true;
        }

        private bool InitControls ()
        {
            /* 사이트정보 설정 */
            FillComboBoxUtil.Fill(cmbCafe24_Key, Cafe24KeyTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            // An empty site list leaves SelectedValue null, and the window then closes without
            // querying.
            if (cmbCafe24_Key.SelectedValue == null)
            {
                MessageBox.Show("카페24 사이트에 사업장이 등록되지 않았습니다.\n\n환경설정 [일반>1-9.기타>카페24관련설정]에서 등록하여 주십시오.", Properties.Resources.Str01055);
                this.Close();
                return false;
            }
            // The key must be resolved before LoadSettings, because RefreshSheet filters on it.
            SetCafeKey();

            this.Cursor       = Cursors.Wait;
            this.LoadSettings ();
            // A copy is used so that clearing or adding rows never touches the module's own table.
            m_dtTable_Err     = m_modCafe24.GetSLErrEmptyTable().Copy();
            this.Cursor       = Cursors.Arrow;

            return true;
        }

        private void LoadSettings ()
        {
            RefreshSheet();
        }

        /* 변경 여부를 리턴한다. */
        private bool IsChanged()
        {
            return true;
        }

        private bool IsValid ()
        {
            return true;
        }

        private bool SaveSettings () {
            if (this.IsValid () == false) {
                return false;
            }
            return true;
        }

        private void RefreshSheet()
        {
            string sSQL = GetSqlSelect();
            string sWhere = string.Empty;
            // Every condition starts with " AND", and the site clause is always added, so sWhere
            // is never empty.
            sWhere += string.Format(" AND a.c24_kcode = {0}", m_iCafe24_Key);
            // DATE() drops the time part and BETWEEN is inclusive, so both picker days are listed
            // in full.
            sWhere += string.Format(" AND DATE(a.data_created) BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            if (txtOrderId.Text != "")
            {
                // Substring match: entering 123 also lists A1234.
                sWhere += string.Format(" AND a.order_id LIKE '%{0}%'", GVar.Db.AddSlashes(txtOrderId.Text));
            }
            if (sWhere != string.Empty)
            {
                // Substring(4) strips the leading " AND". For example, " AND a.c24_kcode = 3"
                // becomes "WHERE a.c24_kcode = 3".
                sSQL += " WHERE" + sWhere.Substring(4);
            }
            sSQL += " ORDER BY a.order_id";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSQL, true);
            // order_id is the key, so each order appears at most once in the table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "order_id" });
            dataGrid.ItemsSource = m_dtTable;
        }

        private string GetSqlSelect()
        {
            string sSql;
            sSql = "";
            sSql += "SELECT a.c24_kcode, a.order_id, a.data_created, b.name";
            sSql += " FROM cafe24_exception AS a";
            // The inner join hides exclusions whose creator code has no employees row.
            sSql += " INNER JOIN employees AS b ON a.data_creator=b.code";
            return sSql;
        }

        /* 발주번호 검색창 */
        private void txtOrderId_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter re-runs the query with the current filters.
            if (e.Key == Key.Return)
            {
                this.Cursor = Cursors.Wait;
                this.RefreshSheet();
                this.Cursor = Cursors.Arrow;
                if (m_dtTable == null)
                {
                    txtOrderId.Focus();
                    return;
                }
            }
        }
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            int nSuccCnt = 0;/* 성공카운트 */
            int nObjCnt = 0;

            /* 진행중창 보이기 */
            double nCnt = double.Parse(dataGrid.SelectedItems.Count.ToString());
            ProgressDialog pg = new ProgressDialog();
            pg.Show(Owner, "처리제외 취소중...", nCnt);

            // Errors from an earlier run are discarded so that the report covers only this batch.
            m_dtTable_Err.Clear();
           

            if (dataGrid.SelectedItems.Count > 0)
            {
                // Rows are deleted one at a time, so a failure on one row does not stop the
                // others.
                foreach (DataRowView drv in dataGrid.SelectedItems)
                {
                    DataRow nRow = drv.Row;
                    pg.Increase();

                    nObjCnt++;
                    
                    /* 카페24 주문 처리제외 취소 */
                    if (Cafe24_Exception_Cancel(nRow["order_id"].ToString()) == true)
                    {
                        nSuccCnt += 1;
                    }
                    else
                    {
                        SetErrDataTable(nRow, "제외취소에 실패했습니다!");
                    }
                }
            }
            

            /* 진행중 숨기기 */
            pg.Close();

            /* 에러 테이블에 에러가 있으면 */
            if (m_dtTable_Err != null)
            {
                // Any failure opens the error dialog with the totals; otherwise only a floating
                // message shows the count, for example 3 of 3 succeeded.
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    /* 메세지 출력 */
                    ShowErrDataTable("※ 처리대상 " + nObjCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + nObjCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공"
                    , this);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + nObjCnt.ToString() + "건 중 " + nSuccCnt.ToString() + "건 성공"
                , this);
            }
           
            // The sheet is re-queried only when something was deleted, so a fully failed run keeps
            // the current rows and selection.
            if (nSuccCnt > 0)
            {
                RefreshSheet();
            }
            dataGrid.Focus();

        }

        /// <summary>
        /// Deletes the exclusion for this site and order. It returns true only when at least one
        /// row was affected, so an order that was already removed counts as a failure.
        /// </summary>
        private bool Cafe24_Exception_Cancel(string _order_id)
        {
            string sSql = "";
            sSql += "DELETE FROM cafe24_exception";
            sSql += " WHERE c24_kcode=" + m_iCafe24_Key.ToString();
            sSql += string.Format(" AND order_id='{0}'", GVar.Db.AddSlashes(_order_id));
            if (GVar.Db.ExecuteNonQuerySilent(sSql) > 0)
            {
                m_bDel_YN = true;
                return true;
            }
            else
            {
                return false;
            }
        }
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nErrRow = m_dtTable_Err.NewRow();
            // The order id is stored in the error table's midx column.
            nErrRow["midx"] = _nRow["order_id"].ToString();
            nErrRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nErrRow);

        }

        private void ShowErrDataTable(string _sMsg)
        {
            SLinkerErrDialog dlg = new SLinkerErrDialog(3);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this.Owner;
            dlg.ShowDialog();
        }

        /* 쇼핑몰 사이트 */
        private void cmbCafe24_Key_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes with no removed item, such as the first selection made while the
            // combo is filled, are ignored; InitControls loads the sheet itself.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            SetCafeKey();
            this.Cursor = Cursors.Wait;
            this.RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        private void SetCafeKey()
        {
            string nCode = string.Empty;
            if (cmbCafe24_Key.SelectedValue == null)
            {
                m_iCafe24_Key = -1;
                return;
            }

            string sSql = "SELECT a.code";
            sSql += " FROM cafe24_key AS a WHERE a.code = " + cmbCafe24_Key.SelectedValue.ToString();
            // Checks that the selected code exists in cafe24_key.
            nCode = GVar.Db.ExecuteScalar(sSql);

            // If no row is found, the scalar is empty and m_iCafe24_Key keeps its previous value.
            if(nCode != "")
            {
                m_iCafe24_Key = int.Parse(nCode);
            }            
        }
    }
}
