/*
 * A modal dialog that splits the quantity of one sale or purchase slip line across the UDI
 * standard-code stock rows of a single product. It stores that split in reportlist_renlevik and
 * adjusts stock_current_renlevik to match. The caller constructs it with a BizMode, sets the
 * public slip fields and shows it. Window_Loaded fills the header labels, and
 * Window_ContentRendered loads the grid through RefreshSheet; a failed load closes with
 * DialogResult false. A qty edit in the grid moves the shown stock at once and is rolled back if
 * stock goes negative or the total passes the slip quantity. DataSave writes each row that has a
 * quantity, moves stock, flags the slip line and closes with DialogResult true.
 */
using J3Main.BaseClasses;
using MjLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using Oracle.ManagedDataAccess.Client;
using static J3Main.GMod;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class RenlevikListWindow : Window
    {
        /// <summary>
        /// Used by btnDel_Click, which deletes each selected grid row through DeleteRow by its
        /// code.
        /// </summary>
        private RenlevikStdCdInfoUDITable m_dbObject;
        private OptionWindowHelper m_helper;
        private DataTable m_dtTable;
        /// <summary>
        /// Form settings passed to WindowLoadedCommon and WindowClosingCommon; its ID also selects
        /// the grid configuration in m_cfgGrid that InitSpread applies.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private BizMode m_BizMode;

        private double m_fResult;

        /// <summary>
        /// Public inputs the caller sets before the window loads: m_iPcode and m_iOcode filter the
        /// product query and the grid, m_iQty caps the total of the qty cells, m_iPrice prices new
        /// report rows, m_iMidx and m_iSeq key the slip line, and m_sbcnccode fills bcnccode.
        /// </summary>
        public int m_iPcode = 0;
        public double m_iQty = 0.0;
        public double m_iPrice = 0.0;
        public int m_iMidx = 0;
        public int m_iSeq = 0;
        public int m_iOcode = 0;
        public string m_sbcnccode;
        /// <summary>
        /// Price column name that InitLoad picks from the multi-price base type setting; a setting
        /// matching none of the three cases leaves it unchanged.
        /// </summary>
        private string m_sFldName;
        /// <summary>
        /// Reallocated with 11 slots on every DataSave; after a save it holds the quoted values of
        /// the last row inserted, in the INSERT's column order.
        /// </summary>
        public string[] m_udireport;

        public double ResultValue { get { return m_fResult; } }

        /// <summary>
        /// Only the business mode comes in through the constructor; the slip data comes through the
        /// public fields.
        /// </summary>
        public RenlevikListWindow(BizMode _bizmode)
        {
            InitializeComponent();

            m_dbObject = new RenlevikStdCdInfoUDITable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GetUserGridConfig(m_cfgForm.GetID());
            m_helper = new OptionWindowHelper(m_cfgForm);
            m_BizMode = _bizmode;
            m_fResult = 0;

            // Default office filter; the caller may overwrite this public field before the window
            // loads.
            this.m_iOcode = GVar.LoginUser.OfficeCode;
        }

        #region << Window Form Events >>

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any query runs.
            if (!WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            ControlsUtil.SetDocumentPanelBackground(backPanel,  m_BizMode);

            InitSpread();
            InitLoad();

            // Purchase mode hides the three supply columns and swaps which of the two save buttons
            // is visible; sale mode does the reverse.
            if (m_BizMode == BizMode.BUY)
            {
                col_suplyflagcode.Visible = false;
                col_suplytypecode.Visible = false;
                col_isdiffdvyfg.Visible = false;

                btnSave_buy.Visibility = Visibility.Visible;
                btnSave.Visibility = Visibility.Hidden;

            }
            else
            {
                col_suplyflagcode.Visible = true;
                col_suplytypecode.Visible = true;
                col_isdiffdvyfg.Visible = true;

                btnSave_buy.Visibility = Visibility.Hidden;
                btnSave.Visibility = Visibility.Visible;
            }

            // 공급구분 콤보상자
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(1, "출고"));
            list.Add(new KeyValuePair<int, string>(2, "반품"));
            list.Add(new KeyValuePair<int, string>(3, "폐기"));
            list.Add(new KeyValuePair<int, string>(4, "임대"));
            list.Add(new KeyValuePair<int, string>(5, "회수"));

            // 사용형태 콤보상자
            List<KeyValuePair<int, string>> list1 = new List<KeyValuePair<int, string>>();
            list1.Add(new KeyValuePair<int, string>(1, "제조수입판매"));
            list1.Add(new KeyValuePair<int, string>(2, "의료기관"));
            list1.Add(new KeyValuePair<int, string>(3, "약국개설자또는의약품도매상"));
            list1.Add(new KeyValuePair<int, string>(4, "견본품, 기부용, 군납용"));

            // The combo columns get these lists, each pair being a numeric code and its label.
            cmbColsuplyflagcode.ItemsSource = list;
            cmbColsuplytypecode.ItemsSource = list1;
            LoadSettings();
        }
        /// <summary>
        /// Applies the saved grid style in view mode and adds total summaries and number formats
        /// for qty and stock_current at the configured quantity decimals.
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);


            this.dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum); // 판매수량
            this.dataGrid1.AddTotalSummary("stock_current", GVar.ConfigDB.OptQtyDecNum); // 현재재고

            
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("stock_current", GVar.ConfigDB.OptQtyDecNum);
        }
        /// <summary>
        /// Fills the header labels with the product name and the slip quantity. It returns false
        /// when the query fails or gives other than one row, and Window_Loaded ignores that result,
        /// so the labels stay unchanged.
        /// </summary>
        bool InitLoad()
        {

            string sql = string.Empty;
            string sSvData = string.Empty;

            DataTable dt = null;


            // SALE reads the sale price base setting and every other mode reads the buy setting;
            // each maps BuyPrice, SalePrice or BasePrice to the product_d column of that name.
            switch(m_BizMode)
            {
                case BizMode.SALE:
                    switch (GVar.ConfigDB.SaleMultiPriceBaseType.ToString())
                    {
                        case "BuyPrice":
                            m_sFldName = "buyprice";
                            break;
                        case "SalePrice":
                            m_sFldName = "saleprice";
                            break;
                        case "BasePrice":
                            m_sFldName = "baseprice";
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    switch (GVar.ConfigDB.BuyMultiPriceBaseType.ToString())
                    {
                        case "BuyPrice":
                            m_sFldName = "buyprice";
                            break;
                        case "SalePrice":
                            m_sFldName = "saleprice";
                            break;
                        case "BasePrice":
                            m_sFldName = "baseprice";
                            break;
                        default:
                            break;
                    }
                    break;

            }

            sql = "";
            // Joins the product master with its detail row for the current product and office,
            // with the chosen price column aliased as price.
            sql = " select m.name, m.norm, d."+ m_sFldName + " as price from product_m as m ";
            sql += " inner join product_d as d on m.code = d.pcode ";
            sql += " where ";
            sql = sql + " m.code = " + m_iPcode.ToString();
            sql = sql + " and d.ocode = " + m_iOcode.ToString();

            dt = GVar.Db.GetDataTable(sql);
            if (dt == null)
            {
                return false;
            }

            // Zero rows or several detail rows both count as failure.
            if (dt.Rows.Count != 1)
            {
                return false;
            }

            sSvData = dt.Rows[0]["name"].ToString();

            // The norm is appended in parentheses only when it is non-empty; for example, name
            // Gauze and norm 10x10 show as "Gauze(10x10)" after the resource prefix.
            if (dt.Rows[0]["norm"].ToString() != "")
            {
                sSvData = sSvData + "(" + dt.Rows[0]["norm"].ToString() + ")";
            }

            txt_ProdNm.Text = Properties.Resources.Str00509 + " " + sSvData;
            txt_Canqty.Text = "전표의 수량: " + m_iQty.ToString();


            return true;

        }

        private void LoadSettings()
        {
        }

        /// <summary>
        /// Runs after the first render, so the grid query happens once the window is visible; a
        /// null table closes with DialogResult false, which the caller sees as the ShowDialog
        /// result.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();

            if (m_dtTable == null)
            {
                this.DialogResult = false;
                Close();
                return;
            }
        }
        /// <summary>
        /// Saves the form settings and grid layout on every close, including the early close after
        /// a failed load.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        /// <summary>
        /// Escape and F5 act only with no modifier held, and they route through the buttons so the
        /// click handlers stay the single path.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == 0)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == 0)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion // Window Form Events

        #region << Button Events >>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            DataSave();

        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion // Button Events

        #region << Spread Events >>
        /// <summary>
        /// Enter in the grid saves at once, submitting whatever quantities the table holds.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnSave);
            }
        }
        /// <summary>
        /// Only a left double-click saves; other mouse buttons are ignored.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
                return;

            /// 행 선택되고 더블클릭시 바로 리턴 시키기
            ControlsUtil.PerformClick(this.btnSave);
        }
        #endregion // Spread Events

        #region << User Mehod >> // custom methods

        // 셀렉트 구문
        private string GetSqlSelect()
        {
            string sql = string.Empty;

            // The left join keeps every stock row even when it has no report for this slip line;
            // such rows get a null qty. isdiffdvyfg becomes the text 'True' or 'False', with
            // anything but '1' as 'False', which is the form DataSave tests. The inner join keeps
            // only stock rows whose product is in product_m.
            sql = "SELECT a.*, b.suplyqty AS qty, b.suplyflagcode, b.suplytypecode, CASE WHEN b.isdiffdvyfg = '1' THEN 'True' WHEN b.isdiffdvyfg = '0' THEN 'False' ELSE 'False' END AS isdiffdvyfg FROM stock_current_renlevik AS a";

            sql += " LEFT JOIN (SELECT * FROM reportlist_renlevik WHERE midx = " + m_iMidx.ToString() + " AND seq = " + m_iSeq.ToString() + ") AS b ON a.code = b.udicode";
            sql += " INNER JOIN product_m AS p ON a.pcode = p.code";
           
            return sql;
        }

        // 그리드 리프래시
        private void RefreshSheet()
        {
            String sql = GetSqlSelect();
            String strWhere = String.Empty;

                strWhere += String.Format(" and a.pcode = {0}", m_iPcode);
                strWhere += String.Format(" and a.ocode = {0}", m_iOcode);

            // Substring(4) strips the first " and", so product 12 and office 3 give " WHERE
            // a.pcode = 12 and a.ocode = 3".
            if (strWhere != String.Empty) sql += " WHERE" + strWhere.Substring(4);

            sql += " ORDER BY a.code"; // 코드순으로 정렬하기.

           

            // The old table is disposed before it is replaced, so the grid is rebound to the new
            // one straight after.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql);
            if (m_dtTable == null)
                return;

            // A primary key on code lets rows be found by code, as btnDel_Click relies on when it
            // removes deleted rows locally.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            // With no standard-code rows for the product, this opens the UDI code entry dialog in
            // add mode with the product preset. The grid is not reloaded afterwards, so new codes
            // show only after a refresh such as F5.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
            else
            {
 
                RenlevikStdCdInfoUDISaveWindow win = new RenlevikStdCdInfoUDISaveWindow(SaveMode.ADDNEW);
                // The product text passed on is the header label without its first five
                // characters.
                win.fbProduct.SetTextCode(m_iPcode, txt_ProdNm.Text.Substring(5));

                win.ShowDialog();
            }
        }

        // 데이터 저장하기
        private void DataSave()
        {
            // The sum covers all rows, including quantities already reported for this slip line,
            // so it checks the full allocation against m_iQty and not only new entries.
            double tot_qty = 0;

            // 입력한 수량의 합이 입력가능한 수량을 초과하면 저장하지 않도록
            foreach (DataRow item in m_dtTable.Rows)
            {
                tot_qty += ConvertToDouble(item["qty"]);
            }
            if (tot_qty > m_iQty)
            {
                MsgBox.ShowError("입력한 수량이 입력가능한 수량을 초과합니다.");
                return;
            }

            m_udireport = new string[11];
            string cmd = "";
            string temp = "";
            string ds = "";
            string newreportqty = "";

            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Rows whose qty is blank or exactly "0" are skipped, so they are neither inserted
                // nor updated.
                if (dr["qty"].ToString() != "" && dr["qty"].ToString() != "0")
                {
                    // Maps the grid's 'True'/'False' text back to the '1'/'0' stored in the report
                    // table.
                    switch (dr["isdiffdvyfg"].ToString())
                    {
                        case "False":
                            ds = "0";
                            break;
                        case "True":
                            ds = "1";
                            break;
                        default:
                            ds = "0";
                            break;
                    }

                    // 기존 건이 있는지 확인 - 없으면 insert 하고, 있으면 update
                    cmd = "SELECT suplyqty FROM reportlist_renlevik WHERE midx = " + m_iMidx.ToString() + " AND seq = " + m_iSeq.ToString() +
                        " AND udicode = " + dr["code"];

                    // The scalar is the stored supply quantity; an empty string after ToString
                    // counts as no existing row and sends the row to the insert branch.
                    temp = GVar.Db.ExecuteScalar(cmd).ToString();

                    // 재고 update 할 값
                    if (temp != "")
                    {
                        cmd = "UPDATE reportlist_renlevik SET";
                        cmd += " suplyqty = '" + dr["qty"] + "'";
                        cmd += ", suplyflagcode = '" + SqlText(dr["suplyflagcode"]) + "'";
                        cmd += ", suplytypecode = '" + SqlText(dr["suplytypecode"]) + "'";
                        cmd += ", isdiffdvyfg = '" + ds + "'";
                        cmd += " WHERE midx = " + m_iMidx.ToString() + " AND seq = " + m_iSeq.ToString() +
                            " AND udicode = " + dr["code"];
                        // A negative result stops the whole save: rows already handled stay
                        // written, the slip line is not flagged and the window stays open.
                        if (GVar.Db.ExecuteNonQuery(cmd) < 0)
                        {
                            return;
                        }

                        // The stock change is old minus new. In SALE mode a stored 5 changed to 3
                        // gives 2, so stock_current rises by 2; in purchase mode the same edit
                        // lowers it by 2. A larger new quantity gives a negative delta and the
                        // opposite move.
                        newreportqty = (double.Parse(temp) - double.Parse(dr["qty"].ToString())).ToString();

                        switch (m_BizMode)
                        {
                            case BizMode.SALE:
                                cmd = "UPDATE stock_current_renlevik SET stock_current = stock_current + " + newreportqty + " WHERE code = " + dr["code"];
                                break;
                            default:
                                cmd = "UPDATE stock_current_renlevik SET stock_current = stock_current - " + newreportqty + " WHERE code = " + dr["code"];
                                break;
                        }

                        GVar.Db.ExecuteNonQuery(cmd);
                    }
                    else
                    {
                        m_udireport[0] = "'" + "201909" + "'"; // 기준일자 
                        m_udireport[1] = "'" + SqlText(dr["suplyflagcode"]) + "'"; // 공급구분
                        m_udireport[2] = "'" + SqlText(dr["suplytypecode"]) + "'"; // 사용형태
                        m_udireport[3] = "'" + SqlText(m_sbcnccode) + "'";         // 거래처코드
                        m_udireport[4] = "'" + ds + "'";
                        m_udireport[5] = "NULL"; // 배송처거래처코드
                        // Takes the first ten characters of the current date and time in the
                        // current culture's format and strips dashes; with a dashed year-month-day
                        // date this gives eight digits.
                        m_udireport[6] = "'" + DateTime.Now.ToString().Substring(0, 10).Replace("-", "") + "'"; // 공급일자   현재일자로 입력
                        m_udireport[7] = "'" + dr["qty"] + "'"; // 공급수량
                        m_udireport[8] = "NULL"; // 개별공급수량
                        m_udireport[9] = "'" + m_iPrice + "'"; // 공급단가
                        // The supply amount is qty times the slip unit price, so 3 units at 1500
                        // give 4500.
                        m_udireport[10] = "'" + (ConvertToDouble(dr["qty"]) * m_iPrice).ToString() + "'"; // 공급가액
                                                                                                           // 부가세액은 null로

                        cmd = "INSERT INTO reportlist_renlevik" +
                            " ( suplycontstdmt ," +
                            "  suplyflagcode ," +
                            "  suplytypecode ," +
                            "  bcnccode ," +
                            "  isdiffdvyfg ," +
                            "  dvyfgplacebcnccode ," +
                            "  suplydate ," +
                            "  suplyqty ," +
                            "  indvdlzsuplyqty ," +
                            "  suplyuntpc," +
                            "  suplyamt ";


                        cmd += ",  remark ,  udicode ,  midx ,  seq ,  transfer_yn ,  data_created ,  data_creator ,  data_updated ,  data_updater, biztype";

                        cmd += ") VALUES ";
                        cmd += " ( ";

                        // The eleven values go in the same order as the first eleven columns
                        // listed above, so each m_udireport index must follow that list.
                        for (int i = 0; i < 11; i++)
                        {
                            cmd += m_udireport[i] + ", ";  // udi 관련 등록할 값
                        }

                        // After the array come remark, udicode, midx, seq, transfer_yn as 0, the
                        // creation and update stamps with the login user, and biztype: 21 values
                        // for 21 columns.
                        cmd += "'API테스트'";          
                        cmd += ", " + dr["code"];       // udi 코드
                        cmd += ", " + m_iMidx.ToString();
                        cmd += ", " + m_iSeq.ToString();             // 시퀀스
                        cmd += ", " + 0.ToString();       // 전송여부
                        cmd += ", NOW()";
                        cmd += ", " + GVar.LoginUser.UserCode.ToString();
                        cmd += ", NOW()";
                        cmd += ", " + GVar.LoginUser.UserCode.ToString();

                        if (m_BizMode == BizMode.SALE)
                        {
                            cmd += ", 1)"; // 영업
                        }
                        else
                        {
                            cmd += ", 0)"; // 구매
                        }

                        GVar.Db.ExecuteNonQuery(cmd);

                        // A new report row moves stock by its full quantity, down for a sale and
                        // up for a purchase, the opposite sign of the update branch's delta.
                        switch (m_BizMode)
                        {
                            case BizMode.SALE:
                                cmd = "UPDATE stock_current_renlevik SET stock_current = stock_current - " + dr["qty"] + " WHERE code = " + dr["code"];
                                break;
                            default:
                                cmd = "UPDATE stock_current_renlevik SET stock_current = stock_current + " + dr["qty"] + " WHERE code = " + dr["code"];
                                break;
                        }

                        GVar.Db.ExecuteNonQuery(cmd);
                    }


                }
            }

            // This marks the slip line as reported. The renlevik_yn = 0 condition means only the first
            // save changes it. It runs even when no row had a quantity.
            switch (m_BizMode)
            {
                case BizMode.SALE:
                    cmd = "UPDATE sale_d SET renlevik_yn = 1 WHERE midx = " + m_iMidx.ToString() + " AND seq = " + m_iSeq.ToString() + " AND renlevik_yn = 0";
                    break;
                default:
                    cmd = "UPDATE buy_d SET renlevik_yn = 1 WHERE midx = " + m_iMidx.ToString() + " AND seq = " + m_iSeq.ToString() + " AND renlevik_yn = 0";
                    break;
            }

            GVar.Db.ExecuteNonQuery(cmd);

            // DialogResult true tells the caller the split was saved.
            this.DialogResult = true;
            Close();

            RefreshSheet();
        }

        // SQL 문자열 값의 작은따옴표 처리
        private static string SqlText(object value)
        {
            // Doubles single quotes so the text can sit inside a '...' literal; Convert.ToString
            // turns null and DBNull into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }


        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Shows a fixed information message.
            MsgBox.ShowInformation("미리 넣어놓은 도움말 버튼");
        }

        /// <summary>
        /// Opens the UDI code entry dialog in add mode for this product; the grid is not refreshed
        /// afterwards.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            RenlevikStdCdInfoUDISaveWindow win = new RenlevikStdCdInfoUDISaveWindow(SaveMode.ADDNEW);
            win.fbProduct.SetTextCode(m_iPcode, txt_ProdNm.Text.Substring(5));

            win.ShowDialog();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Stops when the user answers No to the delete prompt.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305, false) == MessageBoxResult.No)
                return;

            bool bResult = true;
            string sCurkey = string.Empty;
            string sPkList = string.Empty;

            double dCnt = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            ProgressDialog progress = new ProgressDialog();

            progress.Show(Owner, "표준코드 삭제중", dCnt);

            // Deletes the selected rows one by one in the database and stops at the first failure;
            // only codes deleted before that point join the comma-prefixed key list.
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                sCurkey = rowView.Row["code"].ToString();
                
                progress.Increase();
                if (!m_dbObject.DeleteRow(sCurkey))
                {
                    this.Cursor = Cursors.Arrow;
                    progress.Close();
                    bResult = false;
                    break;
                }

                sPkList = sPkList + string.Format(",{0}", sCurkey);
            }
            progress.Close();

            // Rows leave the local table only after the database loop ends. For example, deleted
            // codes 101 and 102 give ",101,102", which splits into the two keys 101 and 102.
            if (sPkList != string.Empty)
            {
                string[] sPk = sPkList.Substring(1).Split(',');
                progress = new ProgressDialog();
                progress.Show(this.Owner, "그리드에 적용중", double.Parse(sPk.Length.ToString()));
                for (int j = 0; j < sPk.Length; j++)
                {
                    progress.Increase();
                    GVar.Db.DataRowDelete(m_dtTable, sPk[j]);
                }
                progress.Close();
            }

            // The success message and refocus follow only when every selected row was deleted;
            // after a failure the method ends with no message here.
            if (bResult)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                dataGrid1.View.Focus();
            }
        }


        private void cmbInOutType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbTransfer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Reacts only to qty edits; the row's stock_current moves by the change in qty so the grid
        /// shows stock after this allocation.
        /// </summary>
        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            DataRow dtRow = ((DataRowView)e.Row).Row;

            if (e.Column.FieldName == "qty")
            {
                // 현재재고 보고 일단 먼저 걸러줌

                // 출고일 때는 출고한 개수만큼 재고가 감소해써야함

                if (m_BizMode == BizMode.SALE) // 출고 일 때 ===================
                {
                    // Sale: stock falls by new minus old. Stock 10 with qty going from 0 to 3
                    // gives 7; a new qty of 12 would give -2 and be rejected.
                    dtRow["stock_current"] = ConvertToDouble(dtRow["stock_current"]) - (-ConvertToDouble(e.OldValue) + ConvertToDouble(e.Value));
                    if (ConvertToDouble(dtRow["stock_current"]) < 0)
                    {
                        MsgBox.ShowInformation("재고가 부족합니다.");
                        RowRejectChanges(dtRow: dtRow, _rowHandle: e.RowHandle);
                        return;
                    }
                }
                else // 입고 일 때 =======================
                {
                    // Purchase: stock rises by new minus old. Stock 4 with qty going from 5 to 0
                    // gives -1 and is rejected, since lowering an incoming quantity cannot take
                    // stock below zero.
                    dtRow["stock_current"] = ConvertToDouble(dtRow["stock_current"]) - (ConvertToDouble(e.OldValue) - ConvertToDouble(e.Value));
                    if (ConvertToDouble(dtRow["stock_current"]) < 0)
                    {
                        MsgBox.ShowInformation("재고가 부족합니다.");
                        RowRejectChanges(dtRow: dtRow, _rowHandle: e.RowHandle);
                        return;
                    }

                }

                // 입력한 수량의 합이 입력가능한 수량을 초과하면 저장하지 않도록
                double tot_qty = 0;
                // The sum already includes this edit, so the new value counts toward the slip
                // limit.
                foreach (DataRow item in m_dtTable.Rows)
                {
                    tot_qty += ConvertToDouble(item["qty"]);
                }
                if (tot_qty > m_iQty )
                {
                    MsgBox.ShowError("입력한 수량이 입력가능한 수량을 초과합니다.");
                    RowRejectChanges(dtRow: dtRow, _rowHandle: e.RowHandle);
                    return;
                }
            }
        }

        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// RejectChanges restores the row to its values at the last AcceptChanges, which undoes the
        /// qty edit, the stock_current adjustment and any other unsaved edits in that row together.
        /// </summary>
        void RowRejectChanges(DataRow dtRow, int _rowHandle)
        {
            dtRow.RejectChanges();
        }

        /// <summary>
        /// Gives the whole slip quantity to the focused code, but only while no row has any
        /// quantity yet.
        /// </summary>
        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            int handle = dataGrid1.View.FocusedRowHandle;
            // A negative handle means no data row is focused.
            if (handle < 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView dr = dataGrid1.GetRow(handle) as DataRowView;
            double curqty = 0;
            foreach (DataRow r in m_dtTable.Rows)
            {
                curqty += ConvertToDouble(r["qty"]);
            }

            if(curqty > 0)
            {
                MessageBox.Show("이미 수량이 입력되 있습니다."); // 여러 개 선택하면 온라인 신고에서 처리하지 못함
                return;
            }


            dr.Row["qty"] = m_iQty;

        }


#endregion // User Mehod // custom events
    }
}
