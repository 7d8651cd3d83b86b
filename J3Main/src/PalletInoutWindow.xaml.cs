/*
 * Shows every pallet type with the quantity stored for one detail line of a sale or purchase, and
 * writes each quantity edit straight to the database. The constructor picks the pallet table and
 * the master and detail tables from the business mode. After the window renders, the single-row
 * header query must succeed before the pallet query runs, because inserts read ocode from that
 * header row. Edits go from the cell-changed handler into Save_Pallet, which chooses UPDATE or
 * INSERT. Any successful save sets m_bChangeYn, so the select button returns a true dialog result.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Grid;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// PalletInoutWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PalletInoutWindow : Window
    {
        #region 폼 속성

        /// <summary>
        /// m_cfgForm holds this window's user settings; m_cfgGrid is looked up by that form's ID
        /// and is applied to the grid in InitSpread.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        // 비즈 모드
        private BizMode m_bizMode;

        // 데이터소스
        DataTable m_dtTable;
        /// <summary>
        /// Expected to hold exactly one row with ocode, compname and pname; Save_Pallet reads ocode
        /// from row 0 when inserting.
        /// </summary>
        DataTable m_dtTable_Head;

        // 팔레트 신청서 DB제어에 사용하는 변수
        private int m_iMidx;
        /// <summary>
        /// Key of the detail line being edited; it is written into every query and every inserted
        /// pallet row.
        /// </summary>
        private int m_iSeq;
        /// <summary>
        /// Pallet table that rows are read from and written to; the two names below are the master
        /// and detail tables joined for the header.
        /// </summary>
        private string m_sTableName;
        private string m_sSubMastName;
        private string m_sSubDetName;

        // 입/출고된 자료 여부 체크
        private bool m_bChangeYn;
        #endregion


        #region 초기화

        public PalletInoutWindow(BizMode _bizMode, int _iMidx, int _iSeq)
        {
            InitializeComponent();

            // 폼 속성 저장
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_iMidx = _iMidx;
            m_iSeq = _iSeq;

            m_bizMode = _bizMode;
            m_dtTable = null;
            m_dtTable_Head = null;

            // Only SALE maps to the outgoing tables; every other BizMode falls through to the
            // purchase tables.
            if (m_bizMode == BizMode.SALE)
            {
                m_sTableName = "pallet_out";
                m_sSubMastName = "sale_m";
                m_sSubDetName = "sale_d";
            }
            else
            {
                m_sTableName = "pallet_in";
                m_sSubMastName = "buy_m";
                m_sSubDetName = "buy_d";
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine rejects the window, it closes before the grid is styled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid.SetMjStyle(m_cfgGrid, this);
            // The quantity column uses the decimal count set in the configuration.
            dataGrid.SetColumnTypeNumber("pallet_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // The grid layout is saved on every close, whatever the dialog result.
            dataGrid.MjSaveLayout();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Returns true only when Save_Pallet succeeded at least once, so the caller can tell
            // whether pallet rows changed; for a window shown as a dialog, setting DialogResult
            // also closes it.
            if (m_bChangeYn == true)
            {
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //최초 한번만 실행..
            this.Cursor = Cursors.Wait;

            RefreshSheet_Head();
            // RefreshSheet_Head already shows a message and closes on failure; this second check
            // keeps the labels and the pallet query from running without a header, and restores
            // the cursor.
            if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            lab_custname.Content = m_dtTable_Head.Rows[0]["compname"].ToString();
            lab_prodname.Content = m_dtTable_Head.Rows[0]["pname"].ToString();

            // The pallet grid loads only after the header succeeded, since inserts depend on its
            // ocode.
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 거래처 & 품목 정보를 가져온다.
        /// </summary>
        private void RefreshSheet_Head()
        {
            string strSql = string.Empty;

            strSql = @"SELECT";
            strSql += @" m.ocode, ";
            strSql += @" CONCAT('[', c.code1, '] ', c.comp_name) AS compname,";
            strSql += @" CONCAT('[', p.code1, '] ', d.pname) AS pname";
            // The INNER JOINs mean no row comes back when the customer or product record is
            // missing.
            strSql += @" FROM " + m_sSubMastName + @" AS m";
            strSql += @" INNER JOIN " + m_sSubDetName + @" AS d ON m.midx = d.midx";
            strSql += @" INNER JOIN customers AS c ON m.ccode = c.code";
            strSql += @" INNER JOIN product_m AS p ON d.pcode = p.code";
            strSql += @" WHERE";
            // midx and seq identify one detail line, so a valid key yields exactly one row.
            strSql += @" d.midx = " + m_iMidx.ToString();
            strSql += @" AND d.seq = " + m_iSeq.ToString();

            if (m_dtTable_Head != null)
            {
                m_dtTable_Head.Dispose();
            }

            m_dtTable_Head = GVar.Db.GetDataTable(strSql);

            // Zero rows and more than one row both count as failure.
            if (m_dtTable_Head == null || m_dtTable_Head.Rows.Count != 1)
            {
                MessageBox.Show("필요한 자료를 가져오는 실패하였습니다.", "확인");
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 데이터를 새로고침한다.
        /// </summary>
        private void RefreshSheet()
        {
            string strSql = string.Empty;

            strSql = @"SELECT";
            strSql += @" p.code, p.name,";
            // The LEFT JOIN keeps every pallet. A pallet with no saved row gets placeholder midx
            // and seq and a pallet_code of -1, which tableView_CellValueChanged reads as not yet
            // stored.
            strSql += @" IFNULL(s.midx, 1) AS midx,";
            strSql += @" IFNULL(s.seq, 2) AS seq,";
            strSql += @" IFNULL(s.pallet_code, -1) AS pallet_code,";
            strSql += @" IFNULL(s.pallet_qty, 0) AS pallet_qty,";
            // A collected flag of 0 or null becomes the not-collected label; any other value
            // becomes the collected label.
            strSql += @" CASE IFNULL(s.pallet_collect, 0) WHEN 0 THEN '미회수' ELSE '회수' END AS pallet_name";
            strSql += @" FROM pallet AS p";
            strSql += @" LEFT JOIN";
            strSql += @" (SELECT";
            strSql += @" s.midx, s.seq, s.pallet_code, s.ocode, s.pallet_qty, s.pallet_collect";
            strSql += @" FROM " + m_sTableName + @" AS s";
            strSql += @" WHERE";
            strSql += @" s.midx = " + m_iMidx.ToString();
            strSql += @" AND s.seq = " + m_iSeq.ToString();
            strSql += @" ) AS s ON p.code = s.pallet_code";
            strSql += @" ORDER BY p.code";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(strSql);

            // Keyed on pallet code, one row per pallet type.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            dataGrid.ItemsSource = m_dtTable;
            dataGrid.View.Focus();
        }

        /// <summary>
        /// Treats the row at the last index of m_dtTable specially. Result is 1 when that row is
        /// the first operand in ascending order and -1 in descending order, mirrored when it is the
        /// second operand. This holds it at one end whichever way the column is sorted. All other
        /// pairs get Handled false and use the default comparison.
        /// </summary>
        private void dataGrid_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int iMaxRow = m_dtTable.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == iMaxRow)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == iMaxRow)
            {
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// 엔터키 입력시 주목한다.
        /// </summary>
        private void dataGrid_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Ignores events raised before the window finishes initializing.
            if (!this.IsInitialized)
            {
                return;
            }

            // Acts only when the column change came from the Enter key.
            if (!Keyboard.IsKeyDown(Key.Enter) && !dataGrid.IsEnterKeyPressed)
            {
                return;
            }

            // When Enter lands on a column that takes no input, the view moves on one more cell.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                tableView.MoveNextCell();
            }
        }

        /// <summary>
        /// 주목 컬럼인지 확인합니다.
        /// </summary>
        /// <param name="_fieldName">컬럼파라미터</param>
        /// <returns>주목여부</returns>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bIsTabStop = true;

            // An unknown field name is not a stop.
            if (dataGrid.Columns[_fieldName] == null)
            {
                return false;
            }

            // Only columns explicitly set to AllowEditing False are skipped; True and Default both
            // stop.
            if ((DefaultBoolean)dataGrid.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                bIsTabStop = false;
            }

            return bIsTabStop;
        }

        /// <summary>
        /// 셀에 값이 변경된 경우 DB를 갱신한다.
        /// </summary>
        private void tableView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // The row is looked up through the list index because the row handle follows the
            // grid's current sort, not the table order.
            DataRow nRow = m_dtTable.Rows[dataGrid.GetListIndexByRowHandle(e.RowHandle)];
            DataRowView nRowView = dataGrid.GetRow(e.RowHandle) as DataRowView;
            bool isExist = false;

            if (e.OldValue == e.Value)
            {
                return;
            }

            if (e.Column.Name == "col_pallet_qty")
            {
                // -1 is RefreshSheet's placeholder for a pallet with no stored row, so that pallet
                // is inserted; any other code means update.
                if (nRow["pallet_code"].ToString() == "-1")
                {
                    isExist = false;
                }
                else
                {
                    isExist = true;
                }

                if (Save_Pallet(nRow, isExist) == false)
                {
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL, this);
                    nRowView.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }
            }
            dataGrid.View.Focus();
        }

        private bool Save_Pallet(DataRow _nRow, bool _isExist)
        {
            string strSql = string.Empty;

            // UPDATE is keyed on the row's own midx, seq and pallet_code. INSERT takes the key
            // from the window fields, pallet_code from the pallet's code and ocode from the header
            // row.
            if (_isExist == true)
            {
                strSql = @"UPDATE " + m_sTableName + " SET ";
                strSql += @" pallet_qty = " + _nRow["pallet_qty"].ToString();
                strSql += @" , data_updater = " + GVar.LoginUser.UserCode.ToString();
                strSql += @" WHERE";
                strSql += @" midx = " + _nRow["midx"].ToString();
                strSql += @" AND seq = " + _nRow["seq"].ToString();
                strSql += @" AND pallet_code = " + _nRow["pallet_code"].ToString();
            }
            else
            {
                strSql = @"INSERT INTO " + m_sTableName + " (midx, seq, pallet_code, ocode, pallet_qty, ";
                strSql += @"data_created, data_creator, data_updater) VALUES (";
                strSql += m_iMidx.ToString();
                strSql += @" ," + m_iSeq.ToString();
                strSql += @" ," + _nRow["code"].ToString();
                strSql += @" ," + m_dtTable_Head.Rows[0]["ocode"].ToString();
                strSql += @" ," + _nRow["pallet_qty"].ToString();
                // data_created comes from the database clock; both creator and updater are the
                // logged-in user.
                strSql += @" , now()";
                strSql += @" ," + GVar.LoginUser.UserCode.ToString();
                strSql += @" ," + GVar.LoginUser.UserCode.ToString();
                strSql += @")";
            }

            // Zero affected rows also counts as failure, for example an UPDATE whose key matched
            // nothing.
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
            {
                return false;
            }
            else
            {
                m_bChangeYn = true;
                // After an insert the placeholders are replaced with the real key, so the next
                // edit of this pallet takes the UPDATE path. Example: pallet code 5, saved for the
                // first time, gets pallet_code 5 and this window's midx and seq.
                if (_isExist == false)
                {
                    _nRow["pallet_code"] = _nRow["code"];
                    _nRow["midx"] = m_iMidx;
                    _nRow["seq"] = m_iSeq;
                }
            }

            return true;
        }

        private void tableView_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is posted to the dispatcher so it runs after the current event finishes,
            // once the editor is shown.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion


    }
}
