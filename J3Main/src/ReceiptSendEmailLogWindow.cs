/*
 * Shows the e-mail send log for a set of sale records in a grid, and for receive records too when
 * asked. The caller passes sale ids, an optional list of receive ids and two flags; RefreshSheet
 * turns these into one SQL query and binds the resulting DataTable to dataGrid1. Loading runs the
 * shared window setup and grid styling, and closes the window if that setup fails. The first query
 * runs only after the content has rendered, and F5 or the query button reruns it. Closing saves
 * the common window state and the grid layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Properties;
using J3Main.Modules;
using Microsoft.Win32;
using OpenNETCF.Desktop.Communication;


namespace J3Main
{
    /// <summary>
    /// ReceiptSendEmailLogWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptSendEmailLogWindow : Window
    {
        #region Fields
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        private System.Data.DataTable m_dtTable;
        private List<int> m_sMidx;
        /// <summary>
        /// When true, RefreshSheet adds receive-side log rows to the result.
        /// </summary>
        public bool b_receive;
        /// <summary>
        /// When true, a receive row is matched by its complex number, or by nidx where the complex
        /// number is empty.
        /// </summary>
        public bool b_sumCom;
        /// <summary>
        /// Receive ids; may be null, in which case no receive filter is built.
        /// </summary>
        private List<double> m_sNidx;
        #endregion

        #region Constructor
        public ReceiptSendEmailLogWindow(List<int> _midxList, bool _isReceive = false, bool _isSumCom = false,
            List<double> _nidxList = null)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // Grid settings are keyed by the form config's ID, so the grid layout is stored per
            // window type.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_sMidx = _midxList;
            b_receive = _isReceive;
            b_sumCom = _isSumCom;
            m_sNidx = _nidxList;
        }
        #endregion

        #region 윈도우 핸들러

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 스프레드를 초기화한다.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
                return false;
            InitSpread();

            return true;
        }

        /// <summary>
        /// 이메일 발송 내역 조회
        /// </summary>
        private void RefreshSheet()
        {
            string sql = string.Empty;
            string str_Where = string.Empty;
            string str_Where1 = string.Empty;

            // The first id opens the clause and each later id is appended after a comma. For
            // m_sMidx [5, 8] this yields " WHERE rl.midx IN (5, 8" before the closing parenthesis
            // is added below.
            for (int i = 0; i < m_sMidx.Count; i++)
            {
                if (!str_Where.Contains("WHERE"))
                    str_Where = " WHERE rl.midx IN (" + m_sMidx[i];
                else
                    str_Where = str_Where + ", " + m_sMidx[i];
            }
            for (int i = 0; m_sNidx != null && i < m_sNidx.Count; i++)
            {
                if (!str_Where1.Contains("WHERE"))
                {
                    // With b_sumCom, the CASE picks complexnum when it is non-empty and nidx
                    // otherwise, and that value is tested against the list. The ids are doubles,
                    // so 7.0 is written into the SQL as 7.
                    if (b_sumCom)
                        str_Where1 = " WHERE (CASE WHEN r.complexnum = '' THEN r.nidx ELSE r.complexnum END) IN (" + m_sNidx[i];
                    else
                        str_Where1 = str_Where1 + " WHERE r.nidx IN (" + m_sNidx[i];
                }
                else
                    str_Where1 = str_Where1 + ", " + m_sNidx[i];
            }
            // A parenthesis is added only to a clause that was opened, so an empty list leaves the
            // fragment empty.
            if (str_Where != string.Empty)
                str_Where += ")";
            if (str_Where1 != string.Empty)
                str_Where1 += ")";

            sql = "SELECT m.dealnum, rl.email_send_date, e.name AS data_creator, rl.cust_email, c.comp_name FROM (((receiptsendemail_log rl";
            sql += " INNER JOIN sale_m m ON rl.midx = m.midx )";
            sql += " INNER JOIN employees e ON rl.data_creator = e.code )";
            sql += " INNER JOIN customers c ON m.ccode = c.code )";
            sql += str_Where;
            // The AND follows str_Where directly, so the sale branch expects at least one midx to
            // have opened the WHERE clause. biztype 1 selects the sale-side log rows.
            sql += " AND rl.biztype = 1 ";

            if (b_receive)
            {
                // The second branch selects the same five columns in the same order, as UNION ALL
                // requires. dealnum_recv is aliased to dealnum so the final ORDER BY applies to
                // both branches.
                sql += " UNION ALL ";
                sql += " SELECT r.dealnum_recv as dealnum, rl.email_send_date, e.name AS data_creator, rl.cust_email, c.comp_name  FROM ((( receiptsendemail_log rl";
                sql += " INNER JOIN receive r ON rl.midx = r.nidx )";
                sql += " INNER JOIN employees e ON rl.data_creator = e.code )";
                sql += " INNER JOIN customers c ON r.ccode = c.code )";
                sql += str_Where1;
                sql += " AND rl.biztype = 3 ";
                // Grouping by every output column collapses repeated log rows in the receive
                // branch into one row.
                sql += " GROUP BY r.dealnum_recv , rl.email_send_date, e.name , rl.cust_email, c.comp_name ";
            }

            // Appended last so it sorts the combined result, not only the second branch.
            sql += " ORDER BY dealnum, email_send_date ";


            // The previous table is disposed before it is replaced on each refresh.
            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            dataGrid1.ItemsSource = m_dtTable;
        }
    }
}
