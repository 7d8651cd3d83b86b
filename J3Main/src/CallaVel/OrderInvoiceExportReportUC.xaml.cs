/*
 * Shows a list of order rows whose products are out of stock, built from a DataTable handed to the
 * constructor. Window_Loaded styles the grid and calls RefreshSheet. RefreshSheet asks
 * dataTableGroupBy to replace set products with their component products and drop duplicates. It
 * then reads stock_current for the login user's office and storehouse and keeps only rows whose
 * stock quantity is zero or negative. Whenever there is nothing to show, the window sets
 * DialogResult to true and closes itself, and Window_Closing skips its confirmation prompt in that
 * case.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CallaVel.DbObject;
using MjLib.DB;
using Newtonsoft.Json;
using CallaVel.Properties;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;

namespace CallaVel
{
    public partial class OrderInvoiceExportReportUC : Window
    {
        /// <summary>
        /// Source rows given to the constructor. RefreshSheet clones their schema, so the table
        /// must already have a jqty column for the stock quantity to be written into.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public OrderInvoiceExportReportUC(DataTable _dtTable)
        {
            InitializeComponent();

            // The grid configuration is looked up by the form configuration's ID, so the form
            // configuration has to be loaded first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_dtTable = _dtTable;
        }

        #region form events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared loading step reports failure, the window closes before the grid is set
            // up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitSpread();

            // A null source table closes the window at once with DialogResult true, so no
            // confirmation prompt appears.
            if (m_dtTable != null)
            {
                RefreshSheet();
            }
            else
            {
                DialogResult = true;
                Close();
                return;
            }
        }

        /// <summary>
        /// spread 초기화, spread를 이벤트로 채우기
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A DialogResult of true means the window closed itself for lack of data, so the user is
        /// asked to confirm only when closing by hand. Answering No cancels the close, and the
        /// shared closing step is skipped.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // 종료시 변경 저장 유무를 확인하지 않는다.

            if (DialogResult != true)
            {
                if (MsgBox.ShowYesNo(this, "품절 리스트를 종료하시겠습니까?") == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// F7, F8 and Escape press the Print, Excel and Close buttons, but only when no modifier
        /// key is held. Marking the key as handled stops it from reaching other controls.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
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
        #endregion

        #region Event Handler
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn permission. Without it, a message is shown and no
            // print dialog opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            var printOption = new MjDataGridPrintContent();
            // The window title becomes the printed page header.
            printOption.Header.Title = this.Title;

            dataGrid1.PrintDialog(printOption);
        }

        /// <summary>
        /// 엑셀 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// 닫기 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        private void RefreshSheet()
        {
            string strSql = string.Empty;
            // Clone copies only the columns, so dt starts empty and dataTableGroupBy fills it.
            DataTable dt = m_dtTable.Clone();
            DataTable dt3 = null;
            string strPcode = string.Empty;

            //itemsource 초기
            dataGrid1.ItemsSource = null;

            //데이터 GROUP BY
            dataTableGroupBy(m_dtTable, ref dt);

            // Builds the IN list of product codes from the grouped rows, leaving out rows whose
            // pcode is 1473. For example, pcodes 12 and 15 give "12,15," and the trailing comma is
            // then cut off to give "12,15".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["pcode"].ToString() != "1473")
                {
                    strPcode += GMod.ConvertToInt(dt.Rows[i]["pcode"]).ToString();
                    strPcode += ",";
                }
            }

            // If no codes remain, there is nothing to check, so the window closes without showing
            // anything.
            if (string.IsNullOrEmpty(strPcode))
            {
                DialogResult = true;
                Close();
                return;
            }

            strPcode = strPcode.Substring(0, strPcode.Length - 1);

            //품절체크 (수량이 0이거나 음수인 상품)
            strSql = string.Format("SELECT * FROM stock_current AS sc WHERE sc.qty <= 0 AND sc.pcode IN ({0}) AND sc.ocode = {1} AND sc.scode = {2}", strPcode, GVar.LoginUser.OfficeCode, GVar.LoginUser.StoreHouseCode);
            // Returns only stock rows with qty at or below zero. A product with positive stock, or
            // with no stock row at all, is missing from dt3.
            dt3 = GVar.Db.GetDataTable(strSql, true);

            if (dt3 == null || dt3.Rows.Count <= 0)
            {
                DialogResult = true;
                Close();
                return;
            }

            // Each grouped row gets jqty 1 unless its pcode appears in dt3, in which case it takes
            // that stock qty. For example, pcode 12 with stock -3 gets jqty -3, while pcode 15
            // with stock 4 is not in dt3 and keeps 1. So jqty <= 0 marks exactly the out-of-stock
            // rows.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                double jqty = 1;

                if (dt3.Select(string.Format("pcode = {0}", dt.Rows[i]["pcode"].ToString())).Length > 0)
                {
                    jqty = Convert.ToDouble(dt3.Select(string.Format("pcode = {0}", dt.Rows[i]["pcode"].ToString()))[0]["qty"]);
                }

                dt.Rows[i]["jqty"] = jqty;
            }

            if(dt.Rows.Count <= 0)
            {
                DialogResult = true;
                Close();
                return;
            }

            if (dt == null || dt.Select("jqty <= 0") == null || dt.Select("jqty <= 0").Count() <= 0)
            {
                DialogResult = true;
                Close();
                return;
            }

            // Only rows with jqty <= 0 are bound to the grid, as a new table copied from the
            // selected rows.
            dataGrid1.ItemsSource = dt.Select("jqty <= 0").CopyToDataTable();


            if (dt != null)
            {
                if (dt.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                }
                // Moves keyboard focus into the grid's table view.
                if (dt.Rows.Count > 0)
                {
                    (dataGrid1.View as TableView).Focus();
                }
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

        }


        /// <summary>
        /// 합포상품일 경우 구성상품으로 변경
        /// </summary>
        /// <param name="oriData"></param>
        /// <param name="copyData"></param>
        public void dataTableGroupBy(DataTable oriData, ref DataTable copyData)
        {
            DataRow[] foundRows = null;
            string filter = string.Empty;
            string sort = string.Empty;

            // Maps each set product code to the component rows (parent_pcode, pcode, pname) read
            // from product_set and product_m.
            Dictionary<int, DataRow[]> dic = new Dictionary<int, DataRow[]>();        //합포상품 <key: 합포상품코드, value:교집합 데이터>

            // Rows whose set_yn is anything but '0' are treated as set products.
            DataRow[] drHabPcode = oriData.Select("set_yn <> '0'");

            //합포상품이 있을경우
            if (drHabPcode.Length > 0)
            {
                //합포상품 pcode 추출
                string strHabPcode = string.Join(",", drHabPcode.Select(p => p.Field<int>("pcode")));

                //상품관계설정 쿼리 작성
                string strSql = "SELECT ps.parent_pcode, p.code as pcode, p.name as pname";
                strSql += " FROM product_m p";
                strSql += " INNER JOIN product_set ps ON p.code = ps.child_pcode";
                strSql += " WHERE ps.parent_pcode IN (" + strHabPcode + ")";

                //DataTable에 상품관계설정 Data 저장
                DataTable dtSet = GVar.Db.GetDataTable(strSql, true);

                //합포상품일 경우 dic에 합포상품pcode와 교집합의 hashIndex 추가
                for (int i = 0; i < drHabPcode.Length; i++)
                {
                    int pcode = GMod.ConvertToInt(drHabPcode[i]["pcode"]);
                    // A set product with no component rows in product_set gets no entry, so its
                    // order rows are dropped in the loop below.
                    filter = string.Format("parent_pcode = '{0}'", pcode);      //합포상품 pcode_임시
                    DataRow[] drHabPcode2 = dtSet.Select(filter);

                    if (drHabPcode2.Length > 0)
                    {
                        if (!dic.ContainsKey(pcode))
                        {
                            dic.Add(pcode, drHabPcode2);
                        }
                    }
                }
            }


            try
            {
                //첫번째 데이터 한줄을 넣고 첫번째 데이터가 중복이면 SKIP, 중복이 아니면 INSERT, 모든 데이터가 끝날때까지 반복
                int rowCount = oriData.Rows.Count;

                DataView dv = oriData.DefaultView;
                dv.Sort = sort;     //정렬만 처리
                // The sort string is empty, so dt2 is a new copy of the source rows in their
                // original order.
                DataTable dt2 = dv.ToTable();

                for (int r = 0; r < rowCount; r++)
                {
                    int pcode = GMod.ConvertToInt(dt2.Rows[r]["pcode"]);      //합포상품 pcode
                    // Consignee and address values have their quotes doubled before they are put
                    // inside the filter, so Select reads them as plain text.
                    filter = string.Format("pcode='{0}' AND consignee='{1}' AND con_addr='{2}'", pcode, EscapeFilterValue(dt2.Rows[r]["consignee"]), EscapeFilterValue(dt2.Rows[r]["con_addr"]));
                    foundRows = dt2.Select(filter);

                    if (foundRows.Length > 0)
                    {
                        if (GMod.ConvertToInt(foundRows[0]["set_yn"]) == 0)
                        {
                            // A plain product is imported only if copyData has no row yet for the
                            // same pcode, consignee and address. This keeps one row per key.
                            DataRow[] dr1 = copyData.Select(filter);

                            if (dr1.Length == 0)
                            {
                                copyData.ImportRow(dt2.Rows[r]);
                            }
                        }
                        else
                        {
                            // A set product whose code is not in dic adds no rows.
                            if (dic.Count > 0 && dic.ContainsKey(pcode))
                            {
                                DataRow[] dr2 = dic[pcode];     //합포상품 구성상품

                                if(dr2 != null && dr2.Length > 0)
                                {
                                    //합포상품 구성상품 row 수 만큼 반복
                                    for (int r2 = 0; r2 < dr2.Length; ++r2)
                                    {
                                        DataRow drSetPcode = dr2[r2];
                                        DataRow row = copyData.NewRow();
                                        // Each component row starts as a full copy of the set
                                        // product's row, and only pcode and pname are replaced.
                                        // Consignee, address and other order fields carry over
                                        // unchanged.
                                        row.ItemArray = foundRows[0].ItemArray;
                                        row["pcode"] = drSetPcode["pcode"];
                                        row["pname"] = drSetPcode["pname"];

                                        // Component rows are checked for duplicates on pcode plus
                                        // consignee_addr_m and consignee_addr_d, rather than on
                                        // the consignee and con_addr columns used for plain
                                        // products.
                                        filter = string.Format("pcode='{0}' AND consignee_addr_m='{1}' AND consignee_addr_d='{2}'", row["pcode"], EscapeFilterValue(row["consignee_addr_m"]), EscapeFilterValue(row["consignee_addr_d"]));
                                        DataRow[] dr1 = copyData.Select(filter);

                                        if (dr1.Length == 0)
                                        {
                                            copyData.Rows.Add(row);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the message is shown and the method returns. copyData keeps
                // whatever rows were added before the error.
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataTable.Select filter.
        /// For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeFilterValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
