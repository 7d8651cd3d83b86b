/*
 * Lists the serial numbers linked to one slip line and shows the history of the serial currently
 * selected. When opened in mode 1, it compares the order quantity with the number of linked
 * serials and chooses between no change, adding serials or picking serials to delete.
 * Window_Loaded loads the serial table before the mode is worked out, because that step counts its
 * rows. After OK, callers read the public fields m_iReturnType, m_sDelKeys and m_dPlusReturnQty. A
 * deletion that cannot go ahead closes the dialog with DialogResult false.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using J3Main.Modules;
using MjWpfControls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// SerialConfirmDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SerialConfirmDialog : Window
    {
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Cast to int and matched against serial_d_new.slip_type when the serial list is loaded.
        /// </summary>
        SerialType m_SerialType;                                // 시리얼 번호 타입

        /// <summary>
        /// Together with m_iSeq, this gives the slip_midx and slip_seq whose linked serials are
        /// listed.
        /// </summary>
        int m_iMidx;                                            // 연결 시리얼정보의 Midx
        int m_iSeq;                                             // 연결 시리얼상세정보의 Seq
        /// <summary>
        /// Works as both the input and the chosen mode: 0 means no change, 1 means add and 2 means
        /// delete. SetVeiwType_Detail overwrites it.
        /// </summary>
        int m_iViewType;                                        // 화면 표시 종류
        /// <summary>
        /// Order quantity that is compared with the number of linked serials.
        /// </summary>
        double m_dQty;

        #region Property
        private System.Data.DataTable m_dtTable_Mst
        {
            get;
            set;
        }

        private System.Data.DataTable m_dtTable_Det
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Set only by SetVeiwType_Detail: the number of serials to add (plus) or to delete
        /// (minus).
        /// </summary>
        double m_dPlusQty;
        double m_dMinusQty;

        #region ret Value 선언
        /// <summary>
        /// 시리얼 정보 창 종류 (0:일반, 1:추가, 2:삭제)
        /// </summary>
        public int m_iReturnType;
        /// <summary>
        /// 시리얼 삭제 정보 키값 (Midx)
        /// </summary>
        public string m_sDelKeys;
        /// <summary>
        /// 시리얼 추가 정보 Value
        /// </summary>
        public double m_dPlusReturnQty;
        /// <summary>
        /// 창 취소 여부
        /// </summary>
        bool m_bCancelYn;
        #endregion

        public SerialConfirmDialog(SerialType _SerialType, int _iMidx, int _iSeq = 0, int _iVewType = 0, double _dQnt = 0)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_SerialType = _SerialType;
            m_iViewType = _iVewType;
            m_iMidx = _iMidx;
            m_iSeq = _iSeq;
            m_dQty = _dQnt;

            m_dtTable_Mst = null;
            m_dtTable_Det = null;

            m_iReturnType = 0;
            m_sDelKeys = string.Empty;
            m_dPlusReturnQty = 0;

            m_bCancelYn = false;
        }

        #region Window Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitSpread();
            // Must run before SetVeiwType_Detail, which counts the rows of m_dtTable_Mst.
            RefreshSheet_Main();

            btnSelect.Focus();

            labMsg.Content = string.Empty;

            // Only modes 0 and 1 are handled here. Mode 0 collapses the message panel, and mode 1
            // works out the real mode from the loaded rows.
            switch (m_iViewType)
            {
                case 0: //시리얼정보와 주문수량일치
                    dcp_Msg.Visibility = System.Windows.Visibility.Collapsed;

                    break;
                case 1: //추가필요
                    SetVeiwType_Detail();

                    break;
            }
        }

        private void SetVeiwType_Detail()
        {
            double dOrdCnt = 0;     //시리얼번호 개수
            double dOutCnt = 0;     //출고된 시리얼 개수

            if (m_dtTable_Mst != null && m_dtTable_Mst.Rows.Count > 0)
            {
                dOrdCnt = double.Parse(m_dtTable_Mst.Rows.Count.ToString());
            }

            // With no linked serials there is nothing to add or delete, so the dialog falls back
            // to mode 0.
            if (dOrdCnt == 0)
            {
                m_iViewType = 0;
                return;
            }

            DataRow[] nRows = m_dtTable_Mst.Select("out_yn = 1");
            if (nRows.Length != 0)
            {
                dOutCnt = double.Parse(nRows.Length.ToString());
            }

            // Example: quantity 5 with 3 serials gives mode 1 with 2 to add. Quantity 2 with 5
            // serials, 2 of them shipped, gives 3 to delete against 3 unshipped, so mode 2.
            if (dOrdCnt == m_dQty)
            {
                m_iViewType = 0;
                return;
            }
            else if (m_dQty > dOrdCnt)		                    // 주문수량이 시리얼수 보다 많을경우(시리얼정보 추가필요)
            {
                m_iViewType = 1;
                m_dPlusQty = m_dQty - dOrdCnt;
                labMsg.Content = "확인버튼 클릭시 " + m_dPlusQty.ToString() + "건 의 신규 시리얼 번호가 생성됩니다.";
            }
            else if (m_dQty < dOrdCnt)                          // 주문수량이 시리얼수 보다 적을경우(시리얼정보 삭제필요)
            {
                double dBackQty = 0;
                dBackQty = dOrdCnt - dOutCnt;

                m_dMinusQty = dOrdCnt - m_dQty;

                // Only unshipped serials can be removed. With 5 serials, 3 of them shipped, and
                // quantity 2, three must go but only two remain, so m_bCancelYn is set.
                if (m_dMinusQty > dBackQty)
                {
                    labMsg.Content = "삭제할 시리얼 수가 변경할 수량 보다 작기때문에 수정이 불가합니다.";
                    m_bCancelYn = true;
                    m_iViewType = 0;
                }
                else
                {
                    labMsg.Content = "삭제할 시리얼 번호를 선택하여 주십시오. [" + m_dMinusQty.ToString() + "건 선택가능]";
                    m_iViewType = 2;
                }
            }
        }

        private void InitSpread()
        {
            dataGrid_Main.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_Det.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            // Maps slip type codes to display names for cmbslip_type; the codes are not
            // contiguous.
            List<KeyValuePair<sbyte, string>> lstItems = new List<KeyValuePair<sbyte, string>>();
            lstItems.Add(new KeyValuePair<sbyte, string>(0, "임의생성"));
            lstItems.Add(new KeyValuePair<sbyte, string>(1, "기초재고"));
            lstItems.Add(new KeyValuePair<sbyte, string>(2, "매입"));
            lstItems.Add(new KeyValuePair<sbyte, string>(3, "재고조정입고"));
            lstItems.Add(new KeyValuePair<sbyte, string>(4, "생산입고"));
            lstItems.Add(new KeyValuePair<sbyte, string>(5, "매출반품"));
            lstItems.Add(new KeyValuePair<sbyte, string>(12, "매출"));
            lstItems.Add(new KeyValuePair<sbyte, string>(13, "재고조정출고"));
            lstItems.Add(new KeyValuePair<sbyte, string>(14, "생산출고"));
            lstItems.Add(new KeyValuePair<sbyte, string>(15, "매입반품"));
            lstItems.Add(new KeyValuePair<sbyte, string>(16, "폐기"));
            lstItems.Add(new KeyValuePair<sbyte, string>(20, "창고이동"));
            lstItems.Add(new KeyValuePair<sbyte, string>(21, "A/S"));

            cmbslip_type.ItemsSource = lstItems;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Grid layouts are saved together with the window settings on close.
            dataGrid_Main.MjSaveLayout();
            dataGrid_Det.MjSaveLayout();
        }
        #endregion

        #region Button Event
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (ConfirmInfo() == false)
            {
                return;
            }
            // ConfirmInfo succeeds in mode 0, so a blocked deletion reaches this point and the
            // dialog closes as cancelled.
            if (m_bCancelYn == true)
            {
                DialogResult = false;
                return;
            }

            this.DialogResult = true;
        }
        #endregion

        /// <summary>
        /// 화면 표시 종류 0 : 시리얼정보와 주문수량일치, 1: 추가, 2:삭제
        /// </summary>
        /// <returns></returns>
        private bool ConfirmInfo()
        {
            // In mode 0 the result fields are left untouched and keep their constructor defaults.
            bool bSuccess = true;
            //추가
            if (m_iViewType == 1)
            {
                m_iReturnType = m_iViewType;
                m_dPlusReturnQty = m_dPlusQty;
                bSuccess = true;
            }
            else if (m_iViewType == 2)             //삭제
            {
                m_iReturnType = m_iViewType;
                m_sDelKeys = string.Empty;
                // Deletion goes ahead only if SetDelKeys accepts the current grid selection.
                bSuccess = SetDelKeys();
            }

            return bSuccess;
        }

        private bool SetDelKeys()
        {
            string sDelKeys = string.Empty;
            double dChkCnt = 0;

            #region Validation
            if (m_dtTable_Mst == null)
            {
                MessageBox.Show("삭제할 시리얼 자료를 조회하여 주십시오.", "확인");
                return false;
            }
            else if (m_dtTable_Mst.Rows.Count == 0)
            {
                MessageBox.Show("삭제할 시리얼 자료를 조회하여 주십시오.", "확인");
                return false;
            }
            else if (dataGrid_Main.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 시리얼 자료를 선택하여 주십시오.", "확인");
                return false;
            }
            #endregion

            for (int i = 0; i < dataGrid_Main.SelectedItems.Count; i++)
            {
                DataRowView drv = dataGrid_Main.SelectedItems[i] as DataRowView;

                // Selected rows that are already shipped (out_yn 1) are skipped without a message
                // and not counted.
                if (int.Parse(drv.Row["out_yn"].ToString()) == 0)
                {
                    if (sDelKeys == "")
                        sDelKeys = drv.Row["midx"].ToString();
                    else
                        sDelKeys = sDelKeys + "," + drv.Row["midx"].ToString();

                    dChkCnt++;
                }
            }

            // The number of unshipped rows selected must equal m_dMinusQty exactly. Example: with
            // 2 needed, selecting 3 rows of which one is shipped counts 2 and passes.
            if (dChkCnt != m_dMinusQty)
            {
                MessageBox.Show("삭제 가능한 시리얼 개수는 " + m_dMinusQty.ToString() + "건 입니다." + "\n\n" + "이미 출고된 시리얼은 선택되지 않습니다.", "확인");
                return false;
            }

            // A comma-separated midx list, stored only when the check succeeds.
            m_sDelKeys = sDelKeys;
            return true;
        }

        #region Data, UI Refresh
        private void RefreshSheet_Main()
        {
            this.Cursor = Cursors.Wait;

            RefreshSheet_Mast();

            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// The subquery gathers the distinct midx values that have a serial_d_new row for this
        /// slip, so each serial appears once even when it has several detail rows. Results are
        /// sorted by serial number.
        /// </summary>
        private void RefreshSheet_Mast()
        {
            string query = string.Empty;
            query = "SELECT";
            query += " m.midx, m.serialno, m.pcode, p.code1, p.name AS pname, p.norm AS pnorm,";
            query += " CASE m.out_yn WHEN 0 THEN '보관' WHEN 1 THEN '출고' END AS out_name, m.out_yn";
            query += " FROM serial_m_new AS m";
            query += " INNER JOIN product_m AS p ON m.pcode = p.code";
            query += " WHERE";
            query += " m.midx IN(";
            query += " SELECT";
            query += " m.midx";
            query += " FROM serial_m_new AS m";
            query += " INNER JOIN serial_d_new AS d ON m.midx = d.midx";
            query += " WHERE";
            query += " d.slip_midx = " + m_iMidx.ToString();
            query += " AND d.slip_seq = " + m_iSeq.ToString();
            query += " AND d.slip_type = " + (int)m_SerialType;
            query += " GROUP BY m.midx)";
            query += " ORDER BY m.serialno ASC";

            // The previous table is disposed before it is replaced.
            if (m_dtTable_Mst != null) m_dtTable_Mst.Dispose();

            m_dtTable_Mst = GVar.Db.GetDataTable(query);

            // midx becomes the key column of the loaded table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Mst, "midx");

            dataGrid_Main.ItemsSource = m_dtTable_Mst;

            if (m_dtTable_Mst != null && m_dtTable_Mst.Rows.Count > 0)
            {
                // The product label is taken from the first row.
                lab_prodname.Content = "[" + m_dtTable_Mst.Rows[0]["code1"].ToString() + "] "
                                         + m_dtTable_Mst.Rows[0]["pname"].ToString() + " "
                                         + m_dtTable_Mst.Rows[0]["pnorm"].ToString();
            }
        }

        private void dataGrid_Main_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Current-item changes raised without a routed event are ignored.
            if (e.RoutedEvent == null)
            {
                return;
            }
            DataRowView drv = e.NewItem as DataRowView;
            // The details are reloaded each time the current serial changes to one with a
            // non-empty midx.
            if (drv != null && drv.Row["midx"].ToString() != "")
            {
                RefreshSheet_Det(drv.Row);
            }
        }

        private void RefreshSheet_Det(DataRow _nRow)
        {
            string query = string.Empty;

            string midx = _nRow["midx"].ToString();
            query = "SELECT a.seq, a.ocode, o.comp_name AS oname,  a.scode, s.name AS sname,  a.slip_type";
            query += " FROM serial_d_new AS a";
            query += " INNER JOIN offices AS o ON a.ocode = o.code";
            query += " INNER JOIN storehouses AS s ON a.scode = s.code";
            query += " WHERE";
            // Lists one serial's history rows in seq order, with office and storehouse names
            // joined in.
            query += " a.midx = " + midx;
            query += " ORDER BY a.seq";

            if (m_dtTable_Det != null) m_dtTable_Det.Dispose();

            m_dtTable_Det = GVar.Db.GetDataTable(query);

            GVar.Db.CreateTablePrimaryKey(m_dtTable_Det, "seq");

            dataGrid_Det.ItemsSource = m_dtTable_Det;
        }
        #endregion

    }
}
