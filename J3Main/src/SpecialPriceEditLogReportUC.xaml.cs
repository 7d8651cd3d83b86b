/*
 * Lets the user query the special-price change log for one business mode (buy or sale) and shows
 * it in a grid, with print and Excel export. The constructor loads the form config and the grid
 * config, the Loaded handler sets up the finders and the grid, and Closing saves both configs
 * back. DataQuery builds the SQL from the fixed SELECT in GetSelectSql plus a WHERE clause made
 * from the date range, mode, product and customer filters, then loads the result into m_dtTable.
 * SetCellColor then adds marker columns to that same table before it is bound, so changed fields
 * can be styled. Any filter change clears the grid, so the results on screen always belong to the
 * last query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;


namespace J3Main
{
    public partial class SpecialPriceEditLogReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last query; it is bound to dataGrid1 and gets extra *_color columns from
        /// SetCellColor.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private ProductFindWindow.Params m_parm_prod;
        private CustomersFindWindow.Params m_param_cust;

        private BizMode m_bizMode;

        public SpecialPriceEditLogReportUC(BizMode _bizMode)
        {
            this.InitializeComponent();
            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

            this.m_bizMode = _bizMode;
            // Any mode other than BUY takes the sale title and background.
            if (this.m_bizMode == BizMode.BUY)
            {
                this.Title += "(" + J3Main.Properties.Resources.Str01035 + ")";
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            }
            else
            {
                this.Title += "(" + J3Main.Properties.Resources.Str01036 + ")";
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }
        }
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any finder or grid setup
            // runs.
            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form state and the grid layout so the next open restores them.
            this.ClosingCommon(this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            return;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            return;
        }


        private bool InitControls()
        {
            if (!this.LoadedCommon(this.m_cfgForm))
            {
                return false;
            }
            this.m_param_cust = new CustomersFindWindow.Params("");
            // Unlike the product finder, the customer finder is not set to multi-select, but
            // DataQuery still handles a multi-code result from it.
            this.fbCustomer.Parms = this.m_param_cust;

            this.m_parm_prod = new ProductFindWindow.Params("");
            this.m_parm_prod.IsAllowMultiSelect = true;
            this.fbProduct.Parms = this.m_parm_prod;

            this.InitSpread();
            return true;
        }
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
            // The price column uses the quantity decimal-places setting from the DB config.
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptQtyDecNum);

            // Category 25 is the same code category that GetSelectSql joins as cd2 to give
            // AppCodeName.
            this.cmbColapp_code.ItemsSource = GMod.GetCodeDictionary(25); // 등록프로그램 리스트
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Clears results after any product lookup so the grid never shows rows for a different
            // product filter.
            this.dataGrid1.ItemsSource = null;
        }
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection during load, not a user change, so
            // the grid is left alone.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            this.dataGrid1.ItemsSource = null;
        }
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            this.dataGrid1.ItemsSource = null;
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {

        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.DataQuery();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only with no modifier keys: F5 queries, F7 prints, F8 exports, and F6
            // is caught but does nothing.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }
                    ControlsUtil.PerformClick(this.btnQuery);
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }
                    ControlsUtil.PerformClick(this.btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }
                    ControlsUtil.PerformClick(this.btnExcel);
                    break;
            }
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission; without it, an information message is shown and
            // nothing prints.
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }
            MjWpfControls.MjDataGridPrintContent printData = new MjWpfControls.MjDataGridPrintContent();

            // 리포트 부제 출력
            printData.Header.Title = this.Title;


            // 조직명 출력
            printData.Header.LeftText = GVar.LoginUser.OfficeName;


            printData.IsLandscape = true;


            dataGrid1.PrintDialog(printData, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports whatever the grid holds now, which may be empty if a filter change just
            // cleared it.
            GMod.ExportToExcel(this.dataGrid1);
            return;
        }
        private void DataQuery()
        {
            string sSql = GetSelectSql();
            string sWhere = string.Empty;
            // The range covers whole days, from 00:00:00 on the first date to 23:59:59 on the
            // last. The trailing space keeps the next "AND" apart from the closing quote.
            sWhere += string.Format(" AND s.data_created BETWEEN '{0}' AND '{1}' ", this.dtpDate.Text1 + " 00:00:00", this.dtpDate.Text2 + " 23:59:59");
            sWhere += "AND s.biztype = " + ((int)this.m_bizMode).ToString();

            // A multi-select result takes priority. Otherwise a positive numeric code filters by
            // product code, and failing that, the typed text filters by product name.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // int.Parse throws if a non-empty Code is not numeric.
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sWhere = sWhere + " AND s.pcode = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    // Backslashes and single quotes are doubled for the SQL literal. No wildcards
                    // are added, so LIKE matches the text as typed.
                    sWhere = sWhere + " AND p.name LIKE '" + this.fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                // ResultMutiCode is appended straight after the column name, so it must already
                // hold the rest of the comparison.
                sWhere += string.Format(" AND s.pcode {0}", this.fbProduct.ResultMutiCode);
            }

            // The customer filter applies only when a customer code is set, and then a multi-code
            // result wins over the single code.
            if (this.fbCustomer.Code != string.Empty)
            {
                if (this.fbCustomer.ResultMutiCode == "" || this.fbCustomer.ResultMutiCode == null)
                {
                    sWhere += string.Format(" AND s.ccode = {0}", this.fbCustomer.Code);
                }
                else
                {
                    sWhere += string.Format(" AND s.ccode {0}", this.fbCustomer.ResultMutiCode);
                }
            }

            // sWhere always starts with the date clause, so it is never empty. Substring(4)
            // removes the leading " AND", for example " AND s.data_created ..." becomes " WHERE
            // s.data_created ...".
            if (sWhere != string.Empty)
            {
                sWhere = " WHERE" + sWhere.Substring(4);
            }
            // Ordering by logno puts rows of the same log number next to each other, which
            // SetCellColor depends on when it compares each row with the one before it.
            sSql = sSql + sWhere + " ORDER BY s.logno";
            // Disposes the previous result table before it is replaced.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sSql);
            // Runs before binding, so the grid already sees the added *_color columns when
            // ItemsSource is set.
            SetCellColor(this.dataGrid1);
            this.dataGrid1.ItemsSource = this.m_dtTable;
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false);
            }
            this.dataGrid1.View.Focus();
        }

        private string GetSelectSql()
        {
            string sSql = string.Empty;
            // part 0, 1 and 2 are turned into display text in part_text, and any other value gives
            // an empty string. The inner joins drop log rows whose creator, slip creator, product
            // or customer has no matching record. The left joins keep rows that have no dictionary
            // match, and windowname then falls back to the raw stored value.
            sSql += "SELECT "
                + "  s.logno "
                + ", IF(s.part = 0, '수정 전', IF(s.part = 1, '수정 후', IF(s.part = 2, '삭제', ''))) as part_text"
                + ", s.part"
                + ", s.nidx"
                + ", s.pcode"
                + ", s.ccode"
                + ", s.price"
                + ", s.start_date "
                + ", s.end_date "
                + ", s.remarks"
                + ", s.pc_mac"
                + ", s.pc_ip "
                + ", s.pc_name"
                + ", s.app_ver "
                + ", s.app_code "
                + ", s.data_created "
                + ", s.data_creator"
                + ", s.slip_data_created"
                + ", s.slip_data_creator "
                + ", e.name AS data_creator_name "
                + ", e2.name AS slip_data_creator_name "

                + ", p.code1 AS pcode1 "
                + ", p.code2 AS pcode2 "
                + ", p.name AS pname"
                + ", p.norm AS pnorm"

                + ", c.code1 AS ccode1 "
                + ", c.code2 AS ccode2 "
                + ", c.comp_name "
                + ", IFNULL(cd.remarks, s.windowname) AS windowname"
                + ", cd2.name as AppCodeName"
                + " FROM (((((("
                + "special_price_log AS s "
                + " INNER JOIN employees AS e ON s.data_creator = e.code ) "
                + " INNER JOIN employees AS e2 ON s.slip_data_creator = e2.code ) "
                + " INNER JOIN product_m AS p ON s.pcode = p.code ) "
                + " INNER JOIN customers AS c ON s.ccode = c.code ) "
                + " LEFT JOIN code_dictionary AS cd ON cd.cate_code = 27 AND s.windowname = cd.name ) "
                + " LEFT JOIN code_dictionary AS cd2 ON cd2.code = s.app_code "
                + " AND cd2.cate_code = 25 )";
             
            return sSql;
        }
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Entry point for other screens: it fills the product finder and runs the query through
        /// the button's click event. It does nothing unless both a positive code and a name are
        /// given.
        /// </summary>
        public void SetResult(int iPcode = 0, string sPname = "")
        {
            if (iPcode > 0 && string.IsNullOrEmpty(sPname) == false)
            {
                this.fbProduct.SetTextCode(iPcode, sPname);
                this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        /// <summary>
        /// Marks fields that differ between consecutive rows of the same log number. For example,
        /// if row i-1 has logno 5 and price 1000, and row i has logno 5, part 1 and price 1200,
        /// then price_color on row i becomes 1.
        /// </summary>
        private void SetCellColor(MjDataGrid mGrid)
        {
            if (this.m_dtTable == null || this.m_dtTable.Rows.Count < 0)
            {
                return;
            }
            // Starts as null, and the code here never fills it, so the check that uses it at the
            // end of the loop never passes.
            List<string> list = null;
            // Only these eight fields get a marker column, so only they can be flagged, because
            // the flag is set only when the matching column exists.
            string[] array = new string[]
            {
                "pcode1_color",
                "pcode2_color",
                "pname_color",
                "pnorm_color",
                "comp_name_color",
                "price_color",
                "start_date_color",
                "end_date_color"
            };
            string[] array2 = array;
            for (int i = 0; i < array2.Length; i++)
            {
                string newcolumn = array2[i];
                if (!this.m_dtTable.Columns.Contains(newcolumn))
                {
                    // Added as int columns, so unflagged cells stay DBNull and flagged ones hold
                    // 1.
                    this.m_dtTable.Columns.Add(newcolumn, typeof(int));
                }
            }
            for (int i = 0; i < this.m_dtTable.Rows.Count; i++)
            {
                System.Data.DataRow dr = this.m_dtTable.Rows[i];
                // Rows with part 2 are skipped entirely, and only part 1 rows are compared.
                if (!dr["part"].ToString().Equals(2.ToString()))
                {
                    // The first three grid columns and the last one are never compared.
                    for (int j = 3; j < mGrid.Columns.Count - 1; j++)
                    {
                        string curColumn_FName = mGrid.Columns[j].FieldName;
                        if (!curColumn_FName.EndsWith("_color"))
                        {
                            string str_ex = curColumn_FName + "_color";
                            object curValue = null;
                            object preValue = null;
                            // The created timestamp always differs between rows, so it is left out
                            // of the comparison.
                            if (!mGrid.Columns[j].Name.Contains("col_data_created") && dr["part"].ToString().Equals(1.ToString()) && this.m_dtTable.Columns.Contains(curColumn_FName))
                            {

                                curValue = dr[curColumn_FName];
                                if (i > 0)
                                {
                                    // The first row has no previous row, so preValue stays null
                                    // and nothing is flagged by the comparison.
                                    preValue = this.m_dtTable.Rows[i - 1][curColumn_FName];
                                }
                                if (curValue != null && preValue != null)
                                {
                                    if (curValue.ToString() != preValue.ToString())
                                    {
                                        // A difference counts only when the previous row has the
                                        // same logno, so changes across different log entries are
                                        // ignored.
                                        if (dr["logno"].ToString() == this.m_dtTable.Rows[i - 1]["logno"].ToString())
                                        {
                                            if (this.m_dtTable.Columns.Contains(str_ex))
                                            {
                                                dr[str_ex] = 1;
                                            }
                                        }
                                    }
                                }
                                if (curValue != null)
                                {
                                    if (preValue == null || dr["logno"].ToString() != this.m_dtTable.Rows[i - 1]["logno"].ToString())
                                    {
                                        if (list != null && list.Count > 0 && list.Contains(curColumn_FName) == true)
                                        {
                                            dr[str_ex] = 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
