/*
 * Shows rows passed in at construction in one of two grids and returns the rows the user picks.
 * The int type drives everything: 0 shows the first grid with a combination title and copies three
 * named columns per pick, while any other value shows the second grid with a split title and
 * copies every column. The result is a schema-only clone of the input, filled on Select and handed
 * back through m_dtTable_Result with a true dialog result. Both grids share one grid config, and
 * both layouts are saved on closing.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;

namespace J3Main
{
    public partial class MarsaAddClistPopUpWindow : Window
    {
        #region [Properties]

        private DataTable m_dtTable;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// 0 selects combination mode; every other value selects split mode.
        /// </summary>
        private int m_iType = 0;

        public DataTable m_dtTable_Result
        {
            get;
            set;
        }

        #endregion

        #region [생성자]
        public MarsaAddClistPopUpWindow(DataTable _dtTable, int _iType = 0)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dtTable = _dtTable;
            m_iType = _iType;
            

            // Clone copies the columns but no rows, so the result starts empty yet matches the
            // input schema, which Select2 relies on for its copy by column name.
            m_dtTable_Result = m_dtTable.Clone();

            if (m_iType == 0)
            {
                Title = "합본조합내역선택";
            }
            else
            {
                Title = "분할내역선택";
            }
        }
        #endregion

        #region [컨트롤 이벤트]

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            GridLengthConverter gcv = new GridLengthConverter();

            if (m_iType == 0)
            {
                // For type 0, "1*" gives the first row all remaining height and "0" collapses the
                // second, so only dataGrid1 is visible; the else branch does the reverse.
                rdf_1.Height = (GridLength)gcv.ConvertFromString("1*");
                rdf_2.Height = (GridLength)gcv.ConvertFromString("0");
            }
            else
            {
                rdf_1.Height = (GridLength)gcv.ConvertFromString("0");
                rdf_2.Height = (GridLength)gcv.ConvertFromString("1*");
            }

            // Reached only when the common load succeeded, because a failed load closes the window
            // and returns first.
            InitSpread();
        }
        private void InitSpread()
        {
            // Both grids receive the same m_cfgGrid, which the constructor obtained from the form
            // config's ID.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Binding waits until content is rendered and goes only to the grid that is visible
            // for the current type.
            GridBinding();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Each grid saves its own layout after the common closing step has handled the form
            // config.
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        /// <summary>
        /// Plain Escape goes through the close button's click, so the window closes without a true
        /// result; with any modifier held, the key passes through.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //ESC키 취소, 
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
        }
        #endregion

        #region [버튼 클릭 이벤트]
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void GridBinding()
        {
            if (m_iType == 0)
            {
                dataGrid1.ItemsSource = m_dtTable;
            }
            else
            {
                dataGrid2.ItemsSource = m_dtTable;
            }
        }
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (m_iType == 0)
            {
                Select1();
            }
            else
            {
                Select2();
            }
        }

        private void Select1()
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 조합내역이 없습니다.", Properties.Resources.Str01055);
                return;
            }
            // The null check and the empty-selection check each show a message and return, leaving
            // the window open so the user can retry.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("추가할 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count > 0)
            {
                // Clearing first keeps the result to exactly the current selection.
                m_dtTable_Result.Clear();

                foreach (DataRowView rv in dataGrid1.SelectedItems)
                {
                    DataRow row = rv.Row;
                    DataRow newRow = m_dtTable_Result.NewRow();
                    // Only these three columns are copied; every other result column keeps the
                    // default that NewRow gives it.
                    newRow["mk_pname"] = row["mk_pname"];
                    newRow["mk_opname"] = row["mk_opname"];
                    newRow["midx"] = row["midx"];

                    m_dtTable_Result.Rows.Add(newRow);
                }

                if (m_dtTable_Result.Rows.Count > 0)
                {
                    this.DialogResult = true;
                    this.Close();
                }
            }
        }

        private void Select2()
        {
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 분할내역이 없습니다.", Properties.Resources.Str01055);
                return;
            }
            if (dataGrid2.SelectedItems.Count == 0)
            {
                MessageBox.Show("추가할 자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid2.SelectedItems.Count > 0)
            {
                m_dtTable_Result.Clear();

                foreach (DataRowView rv in dataGrid2.SelectedItems)
                {
                    DataRow row = rv.Row;
                    DataRow newRow = m_dtTable_Result.NewRow();

                    // Iterating the result's columns works because the result was cloned from the
                    // source table, so every name also exists in the source row.
                    foreach (DataColumn col in m_dtTable_Result.Columns)
                    {
                        newRow[col.ColumnName] = row[col.ColumnName];
                    }

                    m_dtTable_Result.Rows.Add(newRow);
                }

                if (m_dtTable_Result.Rows.Count > 0)
                {
                    this.DialogResult = true;
                    this.Close();
                }
            }
        }

        #endregion

    }
}
