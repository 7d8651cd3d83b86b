/*
 * Implements a profit-report screen hosted as an MDI child, where the cost amount already includes
 * loading and unloading charges. The constructor loads per-user form and grid settings, Loaded
 * runs InitControls, and Closing writes the settings and the grid layout back. F5, F7 and F8 and
 * the search box all go through the same button handlers as the mouse, so query, print and Excel
 * export each have one code path. SetFloorGrid builds a second, summary grid from the main grid's
 * columns and the subtotal rows of m_dtTable, so it has to run after m_dtTable has been filled.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;

using J3Main.Properties;
using DevExpress.Xpf.Editors;
using System.Windows.Controls.Primitives;
using System.Speech.Synthesis;
using Newtonsoft.Json;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 수익조회
    /// 여기서는 jnj05 의 cost_amt 는 원가 + 상차비 + 하차비 의 합계금액임.
    /// 가격에서의 원가는 원가+할인금액이므로 2개로 구분해서 사용할것.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProfitReportUC : MdiChildCommon
    {
        /// <summary>
        /// m_dtTable holds the queried rows; m_dtTable_Sum holds only its subtotal rows for the
        /// summary grid and is null when there is nothing to show.
        /// </summary>
        private System.Data.DataTable m_dtTable, m_dtTable_Sum;       //조회시 datagrid가 참조하는 datatable

        private MjLib.IConfigManager m_cfgForm = null;
        private MjLib.IConfigManager m_cfgGrid = null;

        private bool m_bProjectUseYn;           //프로젝트. 옵션이 켜져 있지 않으면, 기존 프로그램과 동일하게 처리하고
        private bool m_bRealProdCalYn;           //실출고가 계산. 옵션이 켜져 있지 않으면, cost_sum_amt, usale_sum_amt, sale_sum_amt, prft_sum_amt 는 숨긴다.

        private string m_sCalcCol = "sd.cost_amt";
        private string m_sRenewSql;
        private bool m_bChangeCompname = false;

        private string mMoveType = "0";
        private bool[] m_bColVisibleArray = new bool[4];
        private int[] m_iColVisibleIndexArray = new int[4];
        private int m_iLastSelectedGroupIndex = -1;

        public ProfitReportUC()
        {
            InitializeComponent();
            // The grid settings are looked up by this form config's ID, so the form config has to
            // be loaded first.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            this.m_bProjectUseYn = false;
            this.m_bRealProdCalYn = false;
            this.m_sCalcCol = "sd.cost_amt";
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If InitControls returns false the screen closes straight away and no query runs.
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved first, then the main grid's column layout.
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }


        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each key fires only with no modifier held, so Shift+F5 or Ctrl+F8 does nothing here.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnQuery); break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnPrint); break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(btnExcel); break;
            }
        }


        /// <summary>
        /// 출력
        /// 25.01.04 : 가로 출력되게 처리
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //기능 권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header center reads the two dates of the date picker in short date format, for
            // example "2024-01-01 ~ 2024-01-31" under a Korean culture.
            printContent.Header.CenterText = J3Main.Properties.Resources.Str05979 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString();
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }


        private void SetFloorGrid()
        {
            int i = 0;
            // When the summary checkbox is off, only the table reference is dropped; the summary
            // grid keeps its current columns and ItemsSource.
            if (this.chkGridSumYn.IsChecked == false)
            {
                m_dtTable_Sum = null;
                return;
            }

            // The old source, format conditions and columns are cleared before the rebuild so no
            // stale column or rule is left over.
            m_dtTable_Sum = null;
            this.dataGrid_Sum.ItemsSource = null;
            this.dataview_Sum.FormatConditions.Clear();
            this.dataGrid_Sum.Columns.Clear();

            // Columns are added inside BeginUpdate/EndUpdate so the grid lays out once instead of
            // once per column.
            this.dataGrid_Sum.Columns.BeginUpdate();
            for (i = 0; i < dataGrid1.Columns.Count; i++)
            {
                GridColumn newCol = new DevExpress.Xpf.Grid.GridColumn();
                newCol.Header = dataGrid1.Columns[i].Header;
                newCol.HorizontalHeaderContentAlignment = dataGrid1.Columns[i].HorizontalHeaderContentAlignment;
                newCol.FieldName = dataGrid1.Columns[i].FieldName;
                // The "_Sum" suffix keeps column names apart from the main grid's, for example
                // "colSale" becomes "colSale_Sum".
                newCol.Name = dataGrid1.Columns[i].Name + "_Sum";

                //23.10.05
                newCol.VisibleIndex = dataGrid1.Columns[i].VisibleIndex;
                newCol.Visible = dataGrid1.Columns[i].Visible;
                newCol.ShowInColumnChooser = dataGrid1.Columns[i].ShowInColumnChooser;
                newCol.CellStyle = dataGrid1.Columns[i].CellStyle;
                // ActualWidth copies the rendered width, so each summary column lines up under the
                // matching column of the main grid.
                newCol.Width = dataGrid1.Columns[i].ActualWidth;

                this.dataGrid_Sum.Columns.Add(newCol);
            }
            this.dataGrid_Sum.Columns.EndUpdate();

            // Number formats are applied by field name after the columns exist; quantity, price
            // and amount decimals come from the database config, while box, bowl and piece counts
            // use 0 decimals.
            dataGrid_Sum.SetColumnTypeNumber("sumqnt", GVar.ConfigDB.OptQtyDecNum);                    //매출수량
            dataGrid_Sum.SetColumnTypeNumber("ucost", GVar.ConfigDB.OptPriceDecNum);                    //단가
            dataGrid_Sum.SetColumnTypeNumber("cost", GVar.ConfigDB.OptPriceDecNum);                    //공급가액
            dataGrid_Sum.SetColumnTypeNumber("usale", GVar.ConfigDB.OptAmtDecNum);                    //부가세액
            dataGrid_Sum.SetColumnTypeNumber("sale", GVar.ConfigDB.OptAmtDecNum);                    //합계금액
            dataGrid_Sum.SetColumnTypeNumber("prft", GVar.ConfigDB.OptAmtDecNum);                    //이익
            dataGrid_Sum.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum);                    //기본원가
            dataGrid_Sum.SetColumnTypePercent("rate", 2, true);                    //이익율
            dataGrid_Sum.SetColumnTypePercent("buy_dcrate", 2, true);                //매입할인율
            dataGrid_Sum.SetColumnTypeNumber("sumboxqnt", 0);                    //box수량
            dataGrid_Sum.SetColumnTypeNumber("sumbowlqnt", 0);                    //bowl수량
            dataGrid_Sum.SetColumnTypeNumber("sumpceqnt", 0);                    //pce수량

            //25.01.02 이익계산단가 추가
            dataGrid_Sum.SetColumnTypeNumber("ucost_amt_backf", GVar.ConfigDB.OptPriceDecNum);      //이익계산단가 - 반품제외
            dataGrid_Sum.SetColumnTypeNumber("cost_amt_backf", GVar.ConfigDB.OptPriceDecNum);       //이익계산금액 - 반품제외
            dataGrid_Sum.SetColumnTypeNumber("ucost_amt_backf_novat", GVar.ConfigDB.OptPriceDecNum);//이익계산단가 - 반품제외 부가세포함금액
            dataGrid_Sum.SetColumnTypeNumber("cost_amt_backf_novat", GVar.ConfigDB.OptPriceDecNum); //이익계산금액 - 반품제외 부가세포함금액
            dataGrid_Sum.SetColumnTypeNumber("ucost_amt_backa", GVar.ConfigDB.OptPriceDecNum);      //이익계산단가 - 반품포함
            dataGrid_Sum.SetColumnTypeNumber("cost_amt_backa", GVar.ConfigDB.OptPriceDecNum);       //이익계산금액 - 반품포함
            dataGrid_Sum.SetColumnTypeNumber("ucost_amt_backa_novat", GVar.ConfigDB.OptPriceDecNum);//이익계산단가 - 반품포함 부가세포함금액
            dataGrid_Sum.SetColumnTypeNumber("cost_amt_backa_novat", GVar.ConfigDB.OptPriceDecNum); //이익계산금액 - 반품포함 부가세포함금액


            // With no query result yet, the summary grid is bound to null and stays empty.
            if (m_dtTable == null)
            {
                m_dtTable_Sum = null;
                this.dataGrid_Sum.ItemsSource = m_dtTable_Sum;
                return;
            }

            // Copy followed by Clear leaves a table with the same columns as m_dtTable but no
            // rows.
            m_dtTable_Sum = m_dtTable.Copy();
            m_dtTable_Sum.Clear();
            if (m_dtTable.Rows.Count > 0)
            {
                for (int k = 0; k < m_dtTable.Rows.Count; k++)
                {
                    DataRow rData = m_dtTable.Rows[k];
                    DataRow r = m_dtTable_Sum.NewRow();
                    // isSubTotal is compared as text, so only the values 2, 3 and 4 are copied; a
                    // detail row marked 1, or a DBNull (which gives ""), is skipped.
                    if (rData["isSubTotal"].ToString() == "2")
                    {
                        // The cloned value array is assigned to the new row so its values match
                        // the source row.
                        r.ItemArray = (object[])rData.ItemArray.Clone();
                        m_dtTable_Sum.Rows.Add(r);
                    }
                    else if (rData["isSubTotal"].ToString() == "3")
                    {
                        r.ItemArray = (object[])rData.ItemArray.Clone();
                        m_dtTable_Sum.Rows.Add(r);
                    }
                    else if (rData["isSubTotal"].ToString() == "4")
                    {
                        r.ItemArray = (object[])rData.ItemArray.Clone();
                        m_dtTable_Sum.Rows.Add(r);
                    }
                }
            }
            else
            {
                // Only an empty query result gives null here; rows with no subtotal among them
                // leave an empty table bound instead.
                m_dtTable_Sum = null;
            }

            this.dataGrid_Sum.ItemsSource = m_dtTable_Sum;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnCngCalc_Click(object sender, RoutedEventArgs e)
        {
            // The calculation window opens modally, owned by the containing window so it stays on
            // top, and its result is not read afterwards.
            ProfitCalcWindow f = new ProfitCalcWindow();           
            f.Owner = Window.GetWindow(this);
            f.ShowDialog();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // A search-box query is routed through the Query button, so it behaves the same as
            // pressing F5.
            ControlsUtil.PerformClick(this.btnQuery);
        }


    }
}
