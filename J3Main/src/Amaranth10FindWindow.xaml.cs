/*
 * A lookup dialog that loads either an account list or a customer list, filters it by the search
 * text, and hands back the row the user picks. The find type passed to the constructor decides
 * which panel is shown, which loader runs on load and on query, and which grid is read when
 * selecting. Enter in the search box and F5 both go through the query button, so every refresh
 * uses the same switch. On a valid selection, the chosen row is left in m_RetRow before the dialog
 * closes with a true result.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;

using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using Newtonsoft.Json;
using System.Speech.Synthesis;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// Amaranth10FindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Amaranth10FindWindow : Window
    {
        /// <summary>
        /// Holds the table from the most recent refresh of either kind. The grids show it directly
        /// or through a DataView over it.
        /// </summary>
        public System.Data.DataTable m_dtTable = null;
        /// <summary>
        /// Set only by btnSelect_Click, which first resets it to null on each attempt.
        /// </summary>
        public System.Data.DataRow m_RetRow;

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        private readonly modAmaranth10 m_ModAmaranth10 = null;
        /// <summary>
        /// Loading and querying compare this in upper case against "ACCOUNT" or "CUST". Any other
        /// value loads nothing.
        /// </summary>
        private string sFindType;

        public Amaranth10FindWindow(string _findType, string _findword)
        {
            InitializeComponent();

            // The form config is keyed by class name and the grid config by the form config's ID,
            // so both grids share one grid configuration.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_ModAmaranth10 = modAmaranth10.Instance;

            this.sFindType = _findType;
            // The search text is set before loading, so the first refresh in Window_Loaded already
            // filters by it.
            txtFind.Text = _findword;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load check fails, the window closes before any controls or data are
            // set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
            InitSpread();

            // This is the same dispatch as btnQuery_Click, so the initial load and later queries
            // behave alike.
            switch (sFindType.ToUpper())
            {
                case "ACCOUNT":     RefreshSheet_Account(); break;
                case "CUST"   :     RefreshSheet_Cust(); break;
                default       :     break;
            }
        }

        private void InitControls()
        {
            switch (sFindType.ToUpper())
            {
                case "ACCOUNT":
                    // Hidden keeps the other panel's layout space reserved, unlike Collapsed.
                    dpAccount.Visibility = System.Windows.Visibility.Visible;
                    dpCust.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case "CUST":
                    dpAccount.Visibility = System.Windows.Visibility.Hidden;
                    dpCust.Visibility = System.Windows.Visibility.Visible;
                    break;
                default: break;
            }
        }

        private void InitSpread()
        {
            // Both grids are styled whatever the find type is, which matches both layouts being
            // saved on closing.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid2.SetMjStyle(m_cfgGrid, this);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F5 with no modifier keys triggers the query. Setting Handled stops the
            // key from going further.
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnQuery); e.Handled = true; return; }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Makes user text literal inside a RowFilter LIKE pattern. The wildcards and brackets are
        /// each wrapped in brackets, and single quotes are doubled so the quoted literal is not cut
        /// short. For example, a%b'c becomes a[%]b''c.
        /// </summary>
        private static string EscapeFilterValue(string sValue)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in sValue)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']') sb.Append('[').Append(c).Append(']');
                else if (c == '\'') sb.Append("''");
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private bool RefreshSheet_Account()
        {
            m_dtTable = m_ModAmaranth10.LoadDataTable_Account();
            // On a null or empty result, the method returns false before ItemsSource is touched,
            // so the grid keeps its previous source even though m_dtTable was replaced.
            if (m_dtTable == null) return false;

            if (m_dtTable.Rows.Count <= 0) return false;

            if (txtFind.Text.Length > 0)
            {
                // Matches the text anywhere in the code or the name. For example, 10 gives acctCd
                // LIKE '%10%' OR acctNm LIKE '%10%'.
                string sFilter = string.Format("acctCd LIKE '%{0}%' OR acctNm LIKE '%{0}%'", EscapeFilterValue(this.txtFind.Text));
                // A new view is built on each query and the table itself stays unfiltered, so a
                // selected row still belongs to m_dtTable.
                System.Data.DataView dataView = new System.Data.DataView(this.m_dtTable);
                dataView.RowFilter = sFilter;
                dataGrid1.ItemsSource = dataView;
            }
            else
            {
                dataGrid1.ItemsSource = this.m_dtTable;
            }

            return true;
        }

        private bool RefreshSheet_Cust()
        {
            m_dtTable = m_ModAmaranth10.LoadDataTable_Cust();
            if (m_dtTable == null) return false;

            if (m_dtTable.Rows.Count <= 0) return false;

            // Nonzero trFg codes are replaced with their display text before binding, so the grid
            // shows text. Rows whose value converts to 0 are left as they are.
            foreach (System.Data.DataRow row in m_dtTable.Rows)
            {
                int nTrfg = GMod.ConvertToInt(row["trFg"]);
                if(nTrfg != 0)
                {
                    row["trFg"] = m_ModAmaranth10.GetTrFgString(nTrfg);
                }
            }

            if (txtFind.Text.Length > 0)
            {
                // Uses the same escaped contains-match as the account search, applied to trCd and
                // trNm.
                string sFilter = string.Format("trCd LIKE '%{0}%' OR trNm LIKE '%{0}%'", EscapeFilterValue(this.txtFind.Text));
                System.Data.DataView dataView = new System.Data.DataView(this.m_dtTable);
                dataView.RowFilter = sFilter;
                dataGrid2.ItemsSource = dataView;
            }
            else
            {
                dataGrid2.ItemsSource = this.m_dtTable;
            }

            return true;
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            switch (this.sFindType.ToUpper())
            {
                case "ACCOUNT":
                    RefreshSheet_Account(); break;
                case "CUST":
                    RefreshSheet_Cust(); break;
                default: break;
            }
        }

        /// <summary>
        /// Reads the focused row of the grid that matches the find type. If no row is focused or
        /// its code is empty, it returns without closing, so the user can choose again.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            m_RetRow = null;
            System.Data.DataRowView row;
            
            if (sFindType == "ACCOUNT")
            {
                // The as cast gives null for anything other than a DataRowView, and the check
                // below treats that as no selection.
                row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;
                if (row == null || row["acctCd"].ToString() == "") { return; }

                // Row gives the underlying DataRow, which the caller reads after the dialog
                // closes.
                m_RetRow = row.Row;
            }
            else if(sFindType == "CUST")
            {
                row = dataGrid2.GetRow(dataGrid2.View.FocusedRowHandle) as System.Data.DataRowView;
                if (row == null || row["trCd"].ToString() == "") { return; }

                m_RetRow = row.Row;
            }

            this.DialogResult = true;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller that no row was chosen.
            this.DialogResult = false;
            this.Close();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the search box runs the same query as the button.
            if (e.Key == Key.Return) { Modules.ControlsUtil.PerformClick(btnQuery); e.Handled = true; return; }
        }
    }
}
