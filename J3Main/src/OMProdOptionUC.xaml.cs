/*
 * A WPF window that shows one marketplace product (Naver, 11st or Coupang, picked by SiteKeyCode)
 * with its options in a grid, and lets the user link each row to an internal product through the
 * om_prod_sync table and the om_prod_link history table. The caller sets PCode, SiteKeyCode,
 * OmCode, Ocode and Store_Naver_Info before the window loads. Window_Loaded then runs InitSpread,
 * which picks the panels and the grid and stores that grid in dataGrid_site. RefreshSheet_Main
 * loads the marketplace data, sets ReturnType (1 for a product without options, 2 for option rows)
 * and calls a RefreshData_* method, which merges the existing mappings from
 * GetSqlSelect_SingleProd into the grid rows. Links are written either through the mapping button
 * (ProdMapping, ProdMapping_Main, InsertSiteProductMapping) or by editing the pname cell
 * (colN_name_Validate, then dataview_CellValueChanged). DelSyncProd removes links for the selected
 * rows, and the grid event handlers all work through dataGrid_site.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using MjLib;
using J3Main.DbObject;
using J3Main.BaseClasses;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// OMProdOptionUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OMProdOptionUC : Window
    {
        #region 생성자 및 멤버함수 선언

        /// <summary>
        /// Rows returned by the site API. For Naver it is the grid source (one product row or one
        /// row per option) and gains the mapping columns. For 11st and Coupang it holds the product
        /// header row, and the options live in m_dtTable_Option.
        /// </summary>
        public DataTable m_dtTable;
        /// <summary>
        /// Holds the last result of GetSqlSelect_SingleProd and is overwritten on every call.
        /// </summary>
        private DataTable m_dtTable_Prod;
        /// <summary>
        /// ProdMapping shows its success summary only when this table is null or has no rows.
        /// </summary>
        private DataTable m_dtTable_Err;
        /// <summary>
        /// Option rows for 11st and Coupang. This is the grid source for those sites and the table
        /// colN_name_Validate indexes for them.
        /// </summary>
        private DataTable m_dtTable_Option;

        /// <summary>
        /// Site API singletons, fetched once in the constructor and used only in RefreshSheet_Main.
        /// </summary>
        private ModNaverMarketApi m_modNaverApi;
        private Mod11STMarketApi m_mod11stApi;
        private ModCoupangWingMarketApi m_modCoupangApi;

        /// <summary>
        /// Per-user form and grid settings; the grid settings are looked up by the ID of the form
        /// settings.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// The grid InitSpread picked for the current site. Every shared grid handler and the
        /// delete and mapping routines go through it, and it stays null when SiteKeyCode is not 1,
        /// 3 or 6.
        /// </summary>
        private MjWpfControls.MjDataGrid dataGrid_site;
        
        //외부 호출용 - 스토어 코드
        public string PCode { get; set; }

        //외부 호출용 - 사이트 코드
        public int SiteKeyCode { get; set; }

        //개개 상품정보 요청일 경우 1, 옵션정보 요청일 경우 2
        public int ReturnType { get; set; }

        //외부 호출용 - 제2본사
        public int Ocode { get; set; }

        //마스터 KEY
        public int OmCode { get; set; }

        //외부 접근용 NAVER MARKET COUNT
        public Store_Naver Store_Naver_Info { get; set; }

        /// <summary>
        /// The defaults mean "not set" (PCode "-1", SiteKeyCode -1, OmCode -1). Window_Loaded reads
        /// these values at once, so the caller has to assign them between construction and showing
        /// the window.
        /// </summary>
        public OMProdOptionUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1); // 사용자 별 폼 설정
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); // 사용자 별 그리드 설정
            m_modNaverApi = ModNaverMarketApi.Instance; // 스토어 매핑클래스 호출
            m_mod11stApi = Mod11STMarketApi.Instance;
            m_modCoupangApi = ModCoupangWingMarketApi.Instance;
            m_dtTable_Err = null;
            PCode = "-1";
            SiteKeyCode = -1;
            ReturnType = 0;
            Ocode = 0;  // 본사코드
            OmCode = -1; //마스터KEY
            // A default object lets RefreshSheet_Main read iPodType without a null check when the
            // caller supplied nothing.
            Store_Naver_Info = new Store_Naver();
        }

        #endregion // 생성자 및 멤버함수 선언

        #region << Window_Loaded - 폼 로드 >>

        /// <summary>
        /// If the common initialisation fails, the window closes before any data is loaded.
        /// InitSpread has to run before RefreshSheet_Main because the RefreshData_* methods bind to
        /// the grid it configured.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if ( GMod.WindowLoadedCommon(this, m_cfgForm) == false ) // 폼 초기화 실패
            {
                Close();
                return;
            }


            InitSpread();
            RefreshSheet_Main();
        } // Window_Loaded

        #endregion // Window_Loaded

        #region << InitSpread - 스프레드 설정 >>

        /// <summary>
        /// Only 1, 3 and 6 have a layout. Any other code leaves the panels at their XAML visibility
        /// and dataGrid_site unset.
        /// </summary>
        private void InitSpread()
        {
            switch(SiteKeyCode)
            {
                case 1: InitSpread_Naver(); break;
                case 3: InitSpread_11st(); break;
                case 6: InitSpread_Coupang(); break;
                default: break;
            }
        }
        #endregion

        #region << InitSpread_Naver - 네이버 스프레드 설정 >>

        /// <summary>
        /// Makes only the Naver group and panel visible, styles the Naver grid as a view grid and
        /// sets decimal places for price and stock from the database config.
        /// </summary>
        private void InitSpread_Naver()
        {
            this.grbN_Main.Visibility = System.Windows.Visibility.Visible;
            this.grb11st_Main.Visibility = System.Windows.Visibility.Hidden;
            this.grbCoupang_Main.Visibility = System.Windows.Visibility.Hidden;
            this.dplNaver.Visibility = System.Windows.Visibility.Visible;
            this.dpl11st.Visibility = System.Windows.Visibility.Hidden;
            this.dplCoupang.Visibility = System.Windows.Visibility.Hidden;

            //네이버
            this.dataGrid_Naver.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW,
                                      MjDataGrid.CustomSummaryType.None, true);
            // Decimal counts come from GVar.ConfigDB, so the option price and quantity columns
            // follow the shop-wide setting and not the grid layout.
            this.dataGrid_Naver.SetColumnTypeNumber("o_price", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid_Naver.SetColumnTypeNumber("o_stockQuantity", GVar.ConfigDB.OptQtyDecNum, false);

            this.dataGrid_site = dataGrid_Naver;
        }

        #endregion

        #region << InitSpread_11st - 11번가 스프레드 설정 >>

        private void InitSpread_11st()
        {
            this.grbN_Main.Visibility = System.Windows.Visibility.Hidden;
            this.grb11st_Main.Visibility = System.Windows.Visibility.Visible;
            this.grbCoupang_Main.Visibility = System.Windows.Visibility.Hidden;
            this.dplNaver.Visibility = System.Windows.Visibility.Hidden;
            this.dpl11st.Visibility = System.Windows.Visibility.Visible;
            this.dplCoupang.Visibility = System.Windows.Visibility.Hidden;

            //11번가
            this.dataGrid_11st.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW,
                                      MjDataGrid.CustomSummaryType.None, true);

            // cmbPrdStckStatCd is filled only in the 11st setup, before any data is bound.
            this.cmbPrdStckStatCd.ItemsSource = OmSiteKeyTable.GetGridComboBoxItems(GVar.Db, 3, 6);

            this.dataGrid_11st.SetColumnTypeNumber("o_price", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid_11st.SetColumnTypeNumber("o_stockQuantity", GVar.ConfigDB.OptQtyDecNum, false);

            this.dataGrid_site = dataGrid_11st;
        }

        #endregion

        #region << InitSpread_Coupang - 쿠팡 스프레드 설정 >>

        private void InitSpread_Coupang()
        {
            this.grbN_Main.Visibility = System.Windows.Visibility.Hidden;
            this.grb11st_Main.Visibility = System.Windows.Visibility.Hidden;
            this.grbCoupang_Main.Visibility = System.Windows.Visibility.Visible;
            this.dplNaver.Visibility = System.Windows.Visibility.Hidden;
            this.dpl11st.Visibility = System.Windows.Visibility.Hidden;
            this.dplCoupang.Visibility = System.Windows.Visibility.Visible;

            //쿠팡
            this.dataGrid_Coupang.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW,
                                      MjDataGrid.CustomSummaryType.None, true);

            // The Coupang grid formats salePrice and maximumBuyCount, not the o_price and
            // o_stockQuantity columns used by the other two sites.
            this.dataGrid_Coupang.SetColumnTypeNumber("salePrice", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid_Coupang.SetColumnTypeNumber("maximumBuyCount", GVar.ConfigDB.OptQtyDecNum, false);

            this.dataGrid_site = dataGrid_Coupang;
        }

        #endregion

        #region << Window_Closing - 폼이 닫힐 때 >>

        /// <summary>
        /// Saves the layout of the grid for the active site only; an unknown site code saves none.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm); // 폼의 속성 설정 중료

            // 그리드 정보 저장
            switch (SiteKeyCode)
            {
                case 1: dataGrid_Naver.MjSaveLayout(); break;
                case 3: dataGrid_11st.MjSaveLayout(); break;
                case 6: dataGrid_Coupang.MjSaveLayout(); break;
            }
            

        } // Window_Closing

        #endregion // Window_Closing

        #region << Window_PreviewKeyDown - 폼의 키보드 누름 관리 >>

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                ModifierKeys Mod = e.KeyboardDevice.Modifiers;
            }
        } // Window_PreviewKeyDown

        #endregion // Window_PreviewKeyDown

        #region << Window_ContentRendered - 폼의 컨텐츠 다 보여줌 장신 처리 후 >>

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        } // Window_ContentRendered

        #endregion // Window_ContentRendered

        #region << RefreshSheet_Main - 기본 정보 새로 고침 -스프레드, 콤보 >>

        /// <summary>
        /// Loads the product for the active site and sets ReturnType. For example, a Naver search
        /// that returns one row with an empty o_opcode gives ReturnType 1 and hides the option
        /// band, while three option rows give 2. A null table from the API closes the window.
        /// </summary>
        private void RefreshSheet_Main()
        {
            switch(SiteKeyCode)
            {
                case 1: //네이버스마트
                    // Store_Naver_Info.iPodType and OmCode are passed straight through to the
                    // Naver search.
                    m_dtTable = m_modNaverApi.NaverProdOneSearch(GVar.Db, PCode, Store_Naver_Info.iPodType, true, true, OmCode);
                    if(m_dtTable != null)
                    {
                        // A single row with an empty option code means the product has no options,
                        // so rows are keyed by product code later instead of option code.
                        if(m_dtTable.Rows.Count == 1 && string.IsNullOrEmpty(m_dtTable.Rows[0]["o_opcode"].ToString()))
                        {
                            ReturnType = 1;
                            Band1_N.Visible = false; //상품 정보만 보일 시 선택상품 그룹핑은 불필요.
                        }
                        else
                        {
                            ReturnType = 2;
                            Band1_N.Visible = true; //옵션이 있으면 선택상품 그룹이 표시.
                        }
                        RefreshData_Naver();
                    }
                    else
                    {
                        Close();
                        return;
                    }
                    break;
                case 3: //11번가
                    // 11st loads the header and the option rows separately. The option table
                    // decides ReturnType, while only the header table decides whether to close.
                    m_dtTable = m_mod11stApi.OneProdSearch_11st(GVar.Db, PCode, false, true, OmCode);
                    m_dtTable_Option = m_mod11stApi.OneProdSearchStock_11st(GVar.Db, PCode, false, true, OmCode);
                    if(m_dtTable != null)
                    {
                        if(m_dtTable_Option.Rows.Count == 1 && string.IsNullOrEmpty(m_dtTable_Option.Rows[0]["o_opcode"].ToString()))
                        {
                            ReturnType = 1;
                            Band1_11st.Visible = false; //상품 정보만 보일 시 선택상품 그룹핑은 불필요.
                        }
                        else
                        {
                            ReturnType = 2;
                            Band1_11st.Visible = true; //옵션이 있으면 선택상품 그룹이 표시.
                        }
                        RefreshData_11st();
                    }
                    else
                    {
                        Close();
                        return;
                    }
                    break;
                case 6: //쿠팡
                    // Coupang options are built from the first detail row and are fetched only
                    // when there is at least one row.
                    m_dtTable = m_modCoupangApi.GetProdDetail(GVar.Db, false, OmCode, PCode);
                    if (m_dtTable != null && m_dtTable.Rows.Count > 0)
                        m_dtTable_Option = m_modCoupangApi.GetProdOptions(m_dtTable.Rows[0]);
                    // An empty but non-null detail table still reaches RefreshData_Coupang, which
                    // returns at once on zero rows. ReturnType is always 2 here because the grid
                    // shows option rows.
                    if (m_dtTable != null)
                    {
                        ReturnType = 2;
                        RefreshData_Coupang();
                    }
                    else
                    {
                        Close();
                        return;
                    }
                    break;
            }
        } // RefreshSheet_Main

        #endregion //RefreshSheet_Main

        #region << RefreshData_Naver - 화면에 자료 보여주기위해서 병합 >>

        /// <summary>
        /// Fills the header text boxes from the first row and keys m_dtTable by o_pcode (ReturnType
        /// 1) or o_opcode (ReturnType 2). It then copies each existing mapping row from
        /// GetSqlSelect_SingleProd onto its marketplace row, binds the grid, focuses the first
        /// unmapped row and opens the editor.
        /// </summary>
        private void RefreshData_Naver()
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return;
            }
                

            // Only row 0 feeds the header, which is enough because every row describes the same
            // product.
            var dr = m_dtTable.Rows[0];
            this.txtN_channelProductNo.Text = Store_Naver_Info.ChanelCode;
            this.txtN_sellerManagementCode.Text = dr["sellerManagementCode"].ToString();
            this.txtN_name.Text = dr["o_pname"].ToString();
            this.txtN_stockQuantity.Text = dr["stockQuantity"].ToString();
            this.txtN_salePrice.Text = dr["salePrice"].ToString();

            // This second assignment wins, so the seller code box shows the caller-supplied
            // SellerCode rather than the value from the row.
            this.txtN_sellerManagementCode.Text = Store_Naver_Info.SellerCode;

            if (ReturnType == 1)
            {
                // The primary key is what lets Rows.Find below, and later in ProdMapping_Main,
                // look up a row by its code.
                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "o_pcode" });
            }
            else
                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "o_opcode" });


            DataTable dtSqlResult = GetSqlSelect_SingleProd();

            if (dtSqlResult != null && dtSqlResult.Rows.Count > 0)
            {

                foreach (DataRow dataRow in dtSqlResult.Rows)
                {
                    DataRow OrdDataRow = null;
                    // Without options, the mapping is matched on the marketplace product code;
                    // with options, on the option code.
                    if (ReturnType == 1)
                        OrdDataRow = m_dtTable.Rows.Find(dataRow["om_pcode"].ToString());
                    else
                    {
                        if (!string.IsNullOrEmpty(dataRow["om_opcode"].ToString()))
                            OrdDataRow = m_dtTable.Rows.Find(dataRow["om_opcode"].ToString());
                        else
                        {
                            // Reached only when om_opcode is empty, so the filter picks the row
                            // for this om_pcode whose o_opcode is '-1'. For example, om_pcode A100
                            // gives "o_pcode = 'A100' AND o_opcode = '-1'".
                            string strOption = string.Empty;

                            //최초에 옵션이없는 상품이 바로 옵션상품으로 매핑이 될경우 옵션이 없는 상품의 경우 -값으로 자동적으로 DB에 저장함.[사이트별로 다름]
                            //자동매핑은 [-1] 수동매핑 시 [""]으로 처리
                            if (string.IsNullOrEmpty(dataRow["om_opcode"].ToString()))
                                strOption = $"o_pcode = '{dataRow["om_pcode"]}' AND o_opcode = '-1'";
                            else
                                strOption = $"o_opcode = '{dataRow["om_opcode"]}'";


                            // DataTable.Select is used because such a row cannot be reached
                            // through the o_opcode key by an empty code.
                            DataRow[] rows = m_dtTable.Select(strOption);

                            if (rows.Length > 0)
                                OrdDataRow = rows[0];
                        }
                    }

                    // Copies every column of the mapping row onto the matched row, adding any
                    // column the marketplace table lacks, such as code, pname or buyprice.
                    if (OrdDataRow != null && OrdDataRow.ItemArray.Length > 0)
                    {
                        for (int i = 0; i < dataRow.Table.Columns.Count; i++)
                        {
                            if (m_dtTable.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == false)
                            {
                                m_dtTable.Columns.Add(dtSqlResult.Columns[i].ColumnName);
                            }
                            OrdDataRow[dtSqlResult.Columns[i].ColumnName] = dataRow[i];
                        }
                    }
                    else
                    {
                        // A mapping row with no matching marketplace row still adds the columns,
                        // so the grid and the later row["code"] reads always find them.
                        for (int i = 0; i < dtSqlResult.Columns.Count; i++)
                        {
                            if (m_dtTable.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == false)
                            {
                                m_dtTable.Columns.Add(dtSqlResult.Columns[i].ColumnName);
                            }
                        }
                    }

                }
            }
            else
            {
                // With no mappings at all, the columns are still added so the product and price
                // columns bind empty instead of missing.
                for (int i = 0; i < dtSqlResult.Columns.Count; i++)
                {
                    if (m_dtTable.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == false)
                    {
                        m_dtTable.Columns.Add(dtSqlResult.Columns[i].ColumnName);
                    }
                }
            }

            // The merged marketplace table is bound directly, so grid edits land in m_dtTable
            // rows.
            this.dataGrid_Naver.ItemsSource = m_dtTable;

            // Finds the first unmapped row; when every row is mapped or the code column is absent,
            // focus stays on row 0. For example, with rows 0 and 1 mapped and row 2 empty, iIdx
            // becomes 2.
            int iIdx = 0;
            if (m_dtTable.Columns.Contains("code"))
            {
                foreach (DataRow row in m_dtTable.Rows)
                {
                    if (row != null && string.IsNullOrEmpty(row["code"].ToString()) == true)
                    {
                        iIdx = m_dtTable.Rows.IndexOf(row);
                        break;
                    }
                }
            }

            // The list index is turned into a row handle so the right row is focused even if the
            // grid view is sorted or grouped.
            this.dataview_Naver.FocusedRowHandle = this.dataGrid_Naver.GetRowHandleByListIndex(iIdx);

            // pname is the only tab-stop column (see IsTabStopColumn), so the cursor starts in the
            // cell where a product is searched.
            this.dataGrid_Naver.CurrentColumn = this.dataGrid_Naver.Columns["pname"];

            //row.VisibleIndex 번째 행에 포커스를0.1초 후에 변경함.
            DispatcherTimer timer = new DispatcherTimer();
            // The editor opens once, about 100 ms later, after the binding and focus changes above
            // have been processed.
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Start();
            // The handler is attached after Start without risk, because Tick is raised on this
            // dispatcher thread only after the method returns. Stop inside the handler makes the
            // timer fire a single time.
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (this.dataview_Naver.ActiveEditor == null)
                    this.dataview_Naver.ShowEditor();

            };
        } // RefreshData_Naver

        #region << GetSqlSelect_SingleProd - SQL문 생성 단일 상품 >>

        /// <summary>
        /// Returns the internal product and price data for every om_prod_sync link of this OmCode
        /// and PCode, limited to prices of office Ocode. An _iOpcode of 0 adds no option filter;
        /// any other value is appended unquoted, so 12 gives "AND om.om_opcode = 12".
        /// </summary>
        private DataTable GetSqlSelect_SingleProd(double _iOpcode = 0)
        {
            string strQuery = string.Empty;

            //상품 삭제가 아닌경우
            strQuery = "SELECT";
            strQuery += " a.code, a.code1, a.code2,";
            // The alias pname matches the grid field name, so the merge loops can copy columns by
            // name.
            strQuery += " a.name AS pname, a.norm,";
            strQuery += " b.buyprice, b.saleprice, b.baseprice,";
            strQuery += " om.om_pcode, om.om_opcode";

            strQuery += " FROM product_m AS a";
            strQuery += " INNER JOIN product_d AS b ON a.code = b.pcode";
            // Inner joins mean an internal product without a product_d row for this Ocode yields
            // no mapping row, and so shows as unmapped.
            strQuery += " INNER JOIN om_prod_sync AS om ON a.code = om.pcode AND om.om_key = " + OmCode.ToString();
            strQuery += " WHERE om.om_pcode = '" + SqlText(PCode) + "'";
            strQuery += " AND b.ocode = " + Ocode.ToString();

            if (_iOpcode != 0)
            {
                strQuery += " AND om.om_opcode = " + _iOpcode.ToString();
            }

            // The result is also kept in m_dtTable_Prod before it is returned.
            m_dtTable_Prod = GVar.Db.GetDataTable(strQuery);

            return m_dtTable_Prod;
        }

        #endregion   // GetSqlSelect_SingleProd 

        #endregion //RefreshData_Naver

        #region << SqlText - SQL 문자열 값 처리 >>

        /// <summary>
        /// Null becomes an empty string. Otherwise backslashes are doubled and single quotes are
        /// doubled, so a'b\c becomes a''b\\c before it is placed inside a quoted SQL literal.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
                return string.Empty;

            return value.Replace("\\", "\\\\").Replace("'", "''");
        } // SqlText

        #endregion // SqlText

        #region << btnMapping_Click - 매핑 버튼 클릭 >>

        /// <summary>
        /// Mapping is routed by site through ProdMappingMain.
        /// </summary>
        private void btnMapping_Click(object sender, RoutedEventArgs e)
        {
            ProdMappingMain();
        } // btnMapping_Click

        #endregion // btnMapping_Click

        #region << DelSyncProd - -- >>

        /// <summary>
        /// After a Yes/No prompt, removes the om_prod_sync link, and then the om_prod_link history
        /// row, for each selected row that has an internal code. It clears the mapping columns of
        /// that row. It returns false on No or on an exception, and true otherwise, even when
        /// nothing was deleted.
        /// </summary>
        private bool DelSyncProd()
        {
            try
            {
                string strQuery = string.Empty;

                int iTotal = this.dataGrid_site.SelectedItems.Count;
                // The progress maximum is the selection count as a double.
                double iMax = double.Parse(iTotal.ToString());

                // Declining here returns before any progress dialog is shown.
                if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01305) == MessageBoxResult.No)
                    return false;

                ProgressDialog pd = new ProgressDialog();
                pd.Show(this.Owner, "스토어 매핑 상품 삭제중...", iMax);
                foreach (var item in this.dataGrid_site.SelectedItems)
                {
                    DataRow dow = ((DataRowView)item).Row;

                    // Rows without an internal code are skipped but still advance the progress bar
                    // at the bottom of the loop.
                    if (!string.IsNullOrEmpty(dow["code"].ToString()))
                    {
                        strQuery = "DELETE FROM om_prod_sync";
                        strQuery += " WHERE ";
                        strQuery += " om_key = " + OmCode.ToString();
                        strQuery += " AND pcode = " + dow["code"].ToString();
                        strQuery += " AND om_pcode = '" + SqlText(dow["om_pcode"].ToString()) + "'";

                        // With an option code, a link stored with an empty om_opcode also matches.
                        // That is the form InsertSiteProductMapping writes for an o_opcode of
                        // '-1'.
                        if (!string.IsNullOrEmpty(dow["om_opcode"].ToString()))
                        {
                            strQuery += " AND (om_opcode = '" + SqlText(dow["om_opcode"].ToString()) + "'";
                            strQuery += " OR om_opcode = '')";
                        }
                        

                        // The history row is removed only when a sync row was actually deleted.
                        if (GVar.Db.ExecuteNonQuerySilent(strQuery) > 0)
                        {
                            strQuery = "DELETE FROM om_prod_link";
                            strQuery += " WHERE ";
                            // In om_prod_link, om_key holds the site code and key_code holds
                            // OmCode, whereas in om_prod_sync, om_key holds OmCode.
                            strQuery += " om_key = " + SiteKeyCode.ToString();
                            strQuery += " AND key_code = " + OmCode.ToString();
                            strQuery += " AND om_pcode = '" + SqlText(dow["om_pcode"].ToString()) + "'";

                            if (!string.IsNullOrEmpty(dow["om_opcode"].ToString()))
                            {
                                strQuery += " AND (om_opcode = '" + SqlText(dow["om_opcode"].ToString()) + "'";
                                strQuery += " OR om_opcode = '')";
                            }

                            GVar.Db.ExecuteNonQuerySilent(strQuery); // 맵핑 삭제는 동기화 반영안함.

                            // The row is emptied in memory to match the database. Prices become 0
                            // rather than DBNull.
                            dow["code"] = DBNull.Value;
                            dow["code1"] = DBNull.Value;
                            dow["code2"] = DBNull.Value;
                            dow["pname"] = DBNull.Value;
                            dow["norm"] = DBNull.Value;
                            dow["buyprice"] = 0;
                            dow["saleprice"] = 0;
                            dow["baseprice"] = 0;
                            dow["om_pcode"] = DBNull.Value;
                            dow["om_opcode"] = DBNull.Value;

                            // AcceptChanges sets the row back to Unchanged, so it no longer passes
                            // the Added/Modified test in dataview_CellValueChanged.
                            dow.AcceptChanges();
                        }
                    }

                    pd.Increase();
                }

                pd.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Any database or conversion error is shown as a message, and false is returned.
                MessageBox.Show(ex.Message);
                return false;
            }
        } // DelSyncProd
        
        #endregion

        #region << ProdMappingMain - >>

        /// <summary>
        /// Only codes 1 and 3 run the mapping. Codes 2, 4, 5 and 6 show a message box, and any
        /// other code does nothing.
        /// </summary>
        private void ProdMappingMain()
        {
            switch(SiteKeyCode)
            {
                case 1:
                    ProdMapping();
                    break;
                case 2:
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 3:
                    ProdMapping();
                    break;
                case 4:
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 5:
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                case 6:
                    MessageBox.Show("준비중입니다...", "확인");
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region << ProdMapping - 상품 매핑 >>

        /// <summary>
        /// Needs a selection and a confirmation. For each selected row it clears an existing link
        /// if the user agrees, calls ProdMapping_Main, and counts attempts and successes for the
        /// summary message.
        /// </summary>
        private void ProdMapping()
        {
            if (dataGrid_site.SelectedItems.Count == 0)
            {
                MessageBox.Show("매핑정할 상품을 선택하여 주십시오", Properties.Resources.Str01055);
                return;
            }

            if (MsgBox.ShowYesNo("선택한 상품의 옵션 정보를 매핑 처리하시겠습니까 ? ", "상품매핑") == MessageBoxResult.No)
            {
                return;
            }

            // The progress maximum equals the number of selected rows; each row advances it once.
            double iMax = double.Parse(dataGrid_site.SelectedItems.Count.ToString());
            int iSucess = 0;
            int iTotal  = 0;

            ProgressDialog pd = new ProgressDialog();
            pd.Show(this.Owner, "상품자료처리중...", iMax);

            if (this.dataGrid_site.SelectedItems.Count > 0)
            {
                foreach (var item in this.dataGrid_site.SelectedItems)
                {
                    DataRow dow = ((DataRowView)item).Row;

                    // An already mapped row leads to DelSyncProd, which acts on the whole
                    // selection and asks its own Yes/No. A No at either prompt, or a failure, ends
                    // the loop and closes the progress dialog.
                    if (!string.IsNullOrEmpty(dow["code"].ToString()))
                    {
                        if (MessageBoxResult.No == MessageBox.Show("이미 매핑된 상품정보입니다."
                            + "\n\n삭제 후 재등록하시겠습니까? ", Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                        {
                            pd.Close();
                            return;
                        }

                        this.Cursor = Cursors.Wait;
                        if (DelSyncProd() == false)
                        {
                            pd.Close();
                            return;
                        }
                    }

                    // Progress moves before the mapping attempt, so a finder dialog opened for
                    // this row appears with the bar already advanced.
                    pd.Increase();

                    iTotal++;
                    if (ProdMapping_Main(dow) == true)
                    {
                        iSucess++;
                    }

                    // Called for every processed row, whether its mapping succeeded or not.
                    GVar.Db.DataRowOverwrite(dow, m_dtTable);
                }
            }

            pd.Close();

            // The summary reads, for example, "처리대상 3건 중 2건 성공" when three rows were tried and two
            // were mapped.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count <= 0)
                    FloatMsg.Show("※ 처리대상 " + iTotal.ToString() + "건 중 " + iSucess.ToString() + "건 성공", this, false, 1000);
            }
            else
                FloatMsg.Show("※ 처리대상 " + iTotal.ToString() + "건 중 " + iSucess.ToString() + "건 성공", this, false, 1000);

            this.dataGrid_site.Focus();
        }

        #region << ProdMapping_Main - 상품 매핑 처리 >>

        /// <summary>
        /// Looks for an existing om_prod_sync link of this marketplace product (and of its option
        /// when ReturnType is 2); exactly one match counts as success with no dialog. Otherwise it
        /// opens the product finder, saves the chosen product as the link and copies its data into
        /// the grid row. Cancelling the finder returns false.
        /// </summary>
        private bool ProdMapping_Main(DataRow _nRow)
        {
            DataTable dt = null;
            DataRow nRow = _nRow;

            string strQuery = string.Empty;

            int iResult = -1;

            strQuery = "SELECT a.pcode FROM om_prod_sync AS a";
            strQuery += " WHERE";
            strQuery += " a.om_key = " + OmCode;
            strQuery += " AND a.om_pcode = '" + SqlText(nRow["o_pcode"].ToString()) + "'";

            // Only with options does the lookup narrow to the option code; without options, any
            // link of the product code counts.
            if(ReturnType == 2)
                strQuery += " AND a.om_opcode = '" + SqlText(nRow["o_opcode"].ToString()) + "'";

            dt = GVar.Db.GetDataTable(strQuery);


            // Zero or several matches both leave iResult at -1, so the finder opens in either
            // case.
            if (dt != null && dt.Rows.Count == 1)
            {
                iResult = int.Parse(dt.Rows[0]["pcode"].ToString());
            }

            if (iResult == -1)
            {
                ProductFindWindow.Params prm = new ProductFindWindow.Params(string.Empty);
                prm.IsAllowMultiSelect = false;
                prm.IsAllowAddNew = true;
                prm.IsAllowProdAddNew = false;
                prm.IsShowBoxData = false;
                prm.IsShowSetData = false;
                prm.IsMultiQtyView = false;

                // The finder allows one pick and adding new entries, but not adding new products
                // or box, set or multi-quantity data.
                DataRow result = TableBase.ShowFindWindow(new ProductTable.DataFind(), prm, Window.GetWindow(this));
                if (result != null)
                {
                    

                    // Only the chosen product's code is kept. Names and prices come from the
                    // database reload below.
                    iResult = int.Parse(result["code"].ToString());

                    //사이트 정보에 매핑정보 입력.
                    if (InsertSiteProductMapping(iResult, nRow) == false)
                    {
                        //DataRow를 이전상태로 돌림.
                        nRow.RejectChanges();
                        // RejectChanges undoes edits to the row since its last AcceptChanges
                        // before the failure is reported.
                        return false;
                    }

                    // An empty option code (a product without options) is passed as 0; any other
                    // code must parse as a number. A value of 0 turns the option filter off in
                    // GetSqlSelect_SingleProd, so option 0 reloads every mapped row for the product.
                    DataTable dtSqlResult = GetSqlSelect_SingleProd(string.IsNullOrEmpty(nRow["o_opcode"].ToString()) ? 0 : double.Parse(nRow["o_opcode"].ToString()));
                    // Find relies on the primary key set in RefreshData_*. It looks the row up by
                    // o_pcode when ReturnType is 1 (no options), otherwise by its option code.
                    DataRow OrdDataRow = ReturnType == 1 ? m_dtTable.Rows.Find(nRow["o_pcode"].ToString()) : m_dtTable.Rows.Find(nRow["o_opcode"].ToString());
                    // Unlike the RefreshData merge, only columns the grid table already has are
                    // copied; no new column is added here.
                    foreach (DataRow dataRow in dtSqlResult.Rows)
                    {
                        for (int i = 0; i < dtSqlResult.Columns.Count; i++)
                        {
                            if (OrdDataRow.Table.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == true)
                            {
                                OrdDataRow[dtSqlResult.Columns[i].ColumnName] = dataRow[i];
                            }
                        }
                    }

                }

            }

            // -1 here means the finder was cancelled; a saved link or an existing one returns
            // true.
            if (iResult == -1)
            {
                return false;
            }
            return true;
        }

        #endregion

        #endregion // ProdMapping

        #region << dataview_PreviewKeyDown - 스프레드에서 키보드 누름 처리 >>

        /// <summary>
        /// Acts only on Enter while a cell editor is open. Outside pname, Enter moves to the next
        /// cell, or at the column Columns.Count - 3 (index 9 in a 12-column grid) jumps to pname on
        /// the next row. Inside pname the key is left unhandled, so the grid processes it and runs
        /// validation.
        /// </summary>
        private void dataview_site_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            if (this.dataGrid_site.View.ActiveEditor == null)
                return;

            if (IsTabStopColumn(this.dataGrid_site.CurrentColumn.FieldName) == false)
            {
                if (this.dataGrid_site.CurrentColumn.VisibleIndex == this.dataGrid_site.Columns.Count - 3)
                { //아래에 새로행이 추가되므로..
                    this.dataGrid_site.View.MoveNextRow();

                    this.dataGrid_site.CurrentColumn = this.dataGrid_site.GetFirstTabColumn(this.IsTabStopColumn);

                    e.Handled = true;
                }
                else
                {
                    this.dataGrid_site.View.MoveNextCell();

                    e.Handled = true;
                }
            }
            else
            {
                // Both values start empty so a null focused value or editor value counts as blank.
                var GetFocusedValue = string.Empty;
                var ActiveEditorEditValue = string.Empty;

                if (this.dataGrid_site.GetFocusedValue() != null)
                    GetFocusedValue = this.dataGrid_site.GetFocusedValue().ToString();

                if (this.dataGrid_site.View.ActiveEditor != null && this.dataGrid_site.View.ActiveEditor.EditValue != null)
                    ActiveEditorEditValue = this.dataGrid_site.View.ActiveEditor.EditValue.ToString();

                if (GetFocusedValue == string.Empty && ActiveEditorEditValue == string.Empty)
                {// 한글과 영문 처리를 위함
                    //처음 ShowEditor 시 포커스가 안 넘어가는 경우가 있음.
                    this.dataGrid_site.View.ShowEditor();
                    // Setting 1 and then empty leaves the editor blank after passing a value
                    // change through it.
                    this.dataGrid_site.View.ActiveEditor.EditValue = 1;
                    this.dataGrid_site.View.ActiveEditor.EditValue = string.Empty;
                }
            }
        } // dataview_PreviewKeyDown

        #endregion // dataview_PreviewKeyDown

        #region << dataview_GotFocus - 스프레드 포커스 진입 시 >>

        /// <summary>
        /// The check is made on m_dtTable, so an empty or missing table never opens an editor.
        /// </summary>
        private void dataview_site_GotFocus(object sender, RoutedEventArgs e)
        {
            //스프레드 포커스시 에디터 버튼-복사, 붙여넣기 등등 작업 시 사용자가 ShowEditor를 누르지
            //않았을 경우 초기에 포커스가 넘어가지 않은 경우가 있으므로 임의로 넘겨준다.
            //사용자가 ShowEditor 버튼을 누를 시 2번 진행되느 경우가 발생함.
            if (m_dtTable != null && m_dtTable.Rows.Count > 0 && this.dataGrid_site.View.ActiveEditor == null)
                this.dataGrid_site.View.ShowEditor();
        } // dataview_GotFocus

        #endregion // dataview_GotFocus

        #region << dataGrid_CurrentColumnChanged - 컬럼 탭키 사용으로 포커스 이동 처리 >>

        /// <summary>
        /// During Enter navigation, landing on any column other than pname sends the cursor back to
        /// the first tab-stop column and opens its editor. IsInitialized stops this from running
        /// while the XAML is still being built.
        /// </summary>
        private void dataGrid_site_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Tab 키로 이동이 안되서 하는 꼼수.....
            if (IsInitialized == false)
                return;

            // Mouse clicks and arrow keys pass through unchanged; only an Enter key held down, or
            // the grid's own Enter flag, triggers the redirect.
            if (Keyboard.IsKeyDown(Key.Return) == false && dataGrid_site.IsEnterKeyPressed == false)
                return;

            if (e.NewColumn != null && IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                this.dataGrid_site.CurrentColumn = this.dataGrid_site.GetFirstTabColumn(this.IsTabStopColumn);

                this.dataGrid_site.View.ShowEditor();
            }
        }
        #endregion  // dataGridLabel_CurrentColumnChanged - 컬럼 탭키 사용으로 포커스 이동 처리 >>

        #region << dataGrid_site_CurrentItemChanged - 현재 행 변경 처리 >>
        /// <summary>
        /// When the Down arrow moves onto the row at list index m_dtTable.Rows.Count - 1, the
        /// current column is set to the first tab-stop column.
        /// </summary>
        private void dataGrid_site_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // 행추가되는 상황에서는 처리하면 안됨.
            if (e.NewItem != null && e.OldItem != null)
            {
                if (e.NewItem != null && e.NewItem == this.dataGrid_site.GetRowByListIndex(m_dtTable.Rows.Count - 1)
                    && Keyboard.IsKeyDown(Key.Down))
                {
                    // 방향키로 아래로 이동하는 경우
                    var column = this.dataGrid_site.GetFirstTabColumn(this.IsTabStopColumn);
                    if (this.dataGrid_site.CurrentColumn != column)
                    {
                        this.dataGrid_site.CurrentColumn = column;
                    }
                }
            }
        } // dataGrid_SaleName_CurrentItemChanged

        #endregion

        #region << InsertSiteProductMapping - 스토어 매핑 처리 함수 [ 처리 타입 구 : 1 , 신 : 2 ]>>

        /// <summary>
        /// Writes the om_prod_sync link between internal product iPcode and the marketplace row.
        /// When the multi-mapping setting is off, it refuses a product already linked under this
        /// OmCode. It deletes any old link for the same marketplace product or option and inserts a
        /// new one with autoyn '1' and the login user as creator and updater. It returns false on
        /// refusal or on a negative insert result.
        /// </summary>
        private bool InsertSiteProductMapping(int iPcode, DataRow _dtRow)
        {
            string strQuery = string.Empty;
            string strOpcode = string.Empty;

            DataTable dt;
            // The setting is read as text and must parse as True or False; it defaults to False
            // when absent.
            if (bool.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False")) == false)
            {
                strQuery = string.Format(@" SELECT * FROM om_prod_sync WHERE om_key = {0} and pcode = {1} ", OmCode, iPcode);

                dt = GVar.Db.GetDataTable(strQuery);

                if (dt != null && dt.Rows.Count > 0)
                {
                    MessageBox.Show("이미 다른 상품정보에 매핑된 상품입니다.");
                    return false;
                }
            }


            // An option code of "-1" is stored as an empty string, so for example o_opcode -1 with
            // o_pcode A100 is saved as om_pcode 'A100', om_opcode ''.
            strOpcode = _dtRow["o_opcode"].ToString() == "-1" ? "" : _dtRow["o_opcode"].ToString();
            strQuery = string.Format(@" SELECT * FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' ", OmCode, SqlText(_dtRow["o_pcode"].ToString()));

            // Without options, any existing link of the product code counts as a match.
            if (ReturnType == 2)
            {
                strQuery += string.Format(@" AND (om_opcode = '{0}') ", SqlText(strOpcode));
            }

            dt = GVar.Db.GetDataTable(strQuery);

            if (dt != null && dt.Rows.Count > 0)
            {
                if (ReturnType == 1)
                {
                    // Without options, every link of this marketplace product is removed, whatever
                    // its option code.
                    GVar.Db.ExecuteNonQuery(string.Format(@" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' ", OmCode, SqlText(_dtRow["o_pcode"].ToString())));
                }
                else
                    //최초에 옵션이없는 상품이 바로 옵션상품으로 매핑이 될경우 옵션이 없는 상품의 경우 -값으로 자동적으로 DB에 저장함.[사이트별로 다름]
                    GVar.Db.ExecuteNonQuery(string.Format(@" DELETE FROM om_prod_sync WHERE om_key = {0} and om_pcode = '{1}' and (om_opcode = '{2}' OR om_opcode = '') ", OmCode, SqlText(_dtRow["o_pcode"].ToString()), SqlText(strOpcode)));
            }

            #region << Insert 처리 >>
            // data_created comes from the database clock through now(), and the login user's code
            // fills both user columns.
            strQuery = "INSERT INTO `om_prod_sync` (`om_key`, `pcode`, `om_pcode`, `om_opcode`, `om_pname`, `om_opname`, `autoyn`,`data_created`, `data_creator`, `data_updater`) VALUES (";
            strQuery += string.Format(@"{0}, {1}, '{2}', '{3}', '{4}', '{5}', '1', now(), {6}, {7})",
                OmCode, iPcode, SqlText(_dtRow["o_pcode"].ToString()), SqlText(strOpcode), SqlText(_dtRow["o_pname"].ToString()), SqlText(_dtRow["o_opname"].ToString()), GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);

            // Only a negative result counts as failure, so an insert that reports 0 rows still
            // returns true.
            if (GVar.Db.ExecuteNonQuerySilent(strQuery) < 0)
            {
                return false;
            }
            #endregion

            return true;
        }
        #endregion // InsertSiteProductMapping

        #region << UpdateProdLink 이력 테이블에 매핑정보를 남기고 추적---- >>

        /// <summary>
        /// Keeps the om_prod_link history in step with om_prod_sync, using the site code as om_key
        /// and OmCode as key_code. It replaces any earlier entry for the same product (or option
        /// when ReturnType is 2) and inserts a new one, returning false only on a negative insert
        /// result.
        /// </summary>
        private bool UpdateProdLink(int iPcode, DataRow _dtRow)
        {
            string strQuery = string.Empty;
            string strOpcode = string.Empty;

            // The same "-1" to empty conversion as InsertSiteProductMapping, so both tables store
            // matching option codes.
            strOpcode = _dtRow["o_opcode"].ToString() == "-1" ? "" : _dtRow["o_opcode"].ToString();
            strQuery = string.Format(@" SELECT * FROM om_prod_link WHERE om_key = {0} and key_code = {1} and om_pcode = '{2}' ", SiteKeyCode, OmCode, SqlText(_dtRow["o_pcode"].ToString()));

            // Unlike the om_prod_sync lookup, the option filter here does not also match an empty
            // om_opcode.
            if (ReturnType == 2)
            {
                strQuery += string.Format(@" AND om_opcode = '{0}' ", SqlText(strOpcode));
            }

            DataTable dt = GVar.Db.GetDataTable(strQuery);

            if(dt != null && dt.Rows.Count > 0)
            {
                if (ReturnType == 1)
                {
                    GVar.Db.ExecuteNonQuery(string.Format(@" DELETE FROM om_prod_link WHERE om_key = {0} and key_code = {1} and om_pcode = '{2}' ", SiteKeyCode, OmCode, SqlText(_dtRow["o_pcode"].ToString())));
                }
                else
                    GVar.Db.ExecuteNonQuery(string.Format(@" DELETE FROM om_prod_link WHERE om_key = {0} and key_code = {1} and om_pcode = '{2}' and om_opcode = '{3}' ", SiteKeyCode, OmCode, SqlText(_dtRow["o_pcode"].ToString()), SqlText(strOpcode)));
            }

            #region << Insert 처리 >>
            // No name columns are written here; this table stores only keys, the internal code and
            // audit fields.
            strQuery = "INSERT INTO `om_prod_link` (`om_key`, `key_code`, `pcode`, `om_pcode`, `om_opcode`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            strQuery += string.Format(@"{0}, {1}, {2}, '{3}', '{4}', now(), {5}, {6})",
                SiteKeyCode, OmCode, iPcode, SqlText(_dtRow["o_pcode"].ToString()), SqlText(strOpcode), GVar.LoginUser.UserCode, GVar.LoginUser.UserCode);
            if (GVar.Db.ExecuteNonQuerySilent(strQuery) < 0)
            {
                return false;
            }

            #endregion


            return true;

    }

        #endregion // UpdateProdLink

        #region << colN_name_Validate - 상품약식 명칭 검색-네이버 >>

        /// <summary>
        /// Runs when a pname cell is validated. It opens a product finder seeded with the typed
        /// text and, when another option of the same marketplace product is already linked to the
        /// chosen internal product, offers to remove those links. It then writes the chosen
        /// product's codes into the focused row. The database link itself is written later, in
        /// dataview_CellValueChanged.
        /// </summary>
        private void colN_name_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow nRow    = null; //등록할 DataRow
            string  pcode   = string.Empty;
            string  omPcode = string.Empty;
            string  opcode  = string.Empty;

            string sql      = string.Empty;
            DataTable dt    = null;

            // Naver rows come from m_dtTable, while 11st and Coupang rows come from
            // m_dtTable_Option, matching the table each grid is bound to, so the focused list
            // index points at the same row.
            switch (SiteKeyCode)
            {
                case 1: //네이버
                    nRow = m_dtTable.Rows[this.dataGrid_site.GetListIndexByRowHandle(this.dataGrid_site.View.FocusedRowHandle)];
                    break;
                case 3: //11번가
                    nRow = m_dtTable_Option.Rows[this.dataGrid_site.GetListIndexByRowHandle(this.dataGrid_site.View.FocusedRowHandle)];
                    break;
                case 6: //쿠팡
                    nRow = m_dtTable_Option.Rows[this.dataGrid_site.GetListIndexByRowHandle(this.dataGrid_site.View.FocusedRowHandle)];
                    break;
            }

            

            #region << 약식 or 일반식 - 2020-12-31 인터넷 속도에 따른 조정 >>

            // A per-PC setting chooses the informal finder; otherwise the full ProductFindWindow
            // opens.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                // Null cell text becomes an empty search string; barcode lookup is on, and results
                // are limited to the login user's office.
                ProductFindWindow.Params prm = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                if (GVar.ConfigDB.AddonBoxManage2 == false)
                    prm.IsShowBoxData = false;
                prm.IsGetByBarCode = true;
                prm.IsAllowMultiSelect = false;
                prm.Ocode = GVar.LoginUser.OfficeCode;

                DataRow Prow = null;
                Prow = TableBase.ShowFindWindow(new ProductTable.DataFind(), prm, Window.GetWindow(this));

                // A null result means the finder was cancelled, which is handled after this block.
                if (Prow != null)
                {
                    pcode = Prow["code"].ToString();
                    omPcode = nRow["o_pcode"].ToString();
                    opcode = nRow["o_opcode"].ToString();

                    // Finds other option codes of this marketplace product already linked to the
                    // same internal product. For example, om_pcode A100, option 3 and internal
                    // code 100 returns option 1 if A100/1 already points at 100.
                    sql = $"SELECT om_opcode FROM om_prod_sync WHERE om_pcode = '{SqlText(omPcode)}' AND om_opcode <> '{SqlText(opcode)}' AND om_key = {OmCode} and pcode = {pcode}";

                    dt = GVar.Db.GetDataTable(sql);
                    // With multi-mapping allowed, duplicates are kept and no prompt is shown.
                    if (dt != null && dt.Rows.Count > 0 && bool.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False")) == false)
                    {
                        if (MessageBox.Show("해당 채널상품번호에 동일한 상품이 이미 연결되어 있습니다.\n기존 연결을 삭제하고 재등록하시겠습니까?" +
                            "\r\n\r\n※ 상품 다중 매핑 필요 시 \r\n'환경설정 → 1 - 11.천년상품 매핑 시 다중 매핑 허용'\r\n설정해 주시기 바랍니다." , "옵션 변경 확인", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        {
                            this.dataGrid_site.View.HideEditor();
                            return;
                        }

                        // Each conflicting link is deleted from om_prod_sync only; om_prod_link
                        // history rows are left as they are.
                        foreach (var row in dt.Rows)
                        {
                            string opcode0 = ((DataRow)row)["om_opcode"].ToString();
                            string query = "DELETE FROM om_prod_sync WHERE om_pcode = '" + SqlText(omPcode) + "' AND om_opcode = '" + SqlText(opcode0) + "' AND om_key = " + OmCode.ToString();
                            GVar.Db.ExecuteNonQuery(query);

                            // Grid rows of the removed links lose their code columns so the
                            // display matches the database. Their om_pcode and om_opcode stay set.
                            foreach (DataRow drow in m_dtTable.Rows)
                            {
                                if (drow["om_pcode"].ToString() == omPcode && drow["om_opcode"].ToString() == opcode0)
                                {
                                    drow["code"] = DBNull.Value;
                                    drow["code1"] = DBNull.Value;
                                    drow["code2"] = DBNull.Value;
                                    drow["norm"] = DBNull.Value;
                                }
                            }
                        }
                    }

                    // The full finder writes straight into the DataRow, which marks the row
                    // Modified for the RowState check in dataview_CellValueChanged.
                    nRow["code"] = Prow["code"];
                    nRow["code1"] = Prow["code1"];
                    nRow["code2"] = Prow["code2"];
                    nRow["code"] = Prow["code"];
                    nRow["norm"] = Prow["norm"];
                    return;
                }

                // Cancelling closes the editor, and with Enter pressed keeps the cursor on the
                // same cell instead of moving on.
                this.dataGrid_site.View.HideEditor();

                if (this.dataGrid_site.IsEnterKeyPressed)
                {
                    dataGrid_site.StayCurrentCell(e);
                }
            }
            else
            {
                // Same flow as above with ProductInformalFindWindow parameters; the DataFind
                // object passed is the same one.
                ProductInformalFindWindow.Params prm = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                if (GVar.ConfigDB.AddonBoxManage2 == false)
                    prm.IsShowBoxData = false;
                prm.IsGetByBarCode = true;
                prm.IsAllowMultiSelect = false;
                prm.Ocode = GVar.LoginUser.OfficeCode;

                DataRow Prow = null;
                Prow = TableBase.ShowFindWindow(new ProductTable.DataFind(), prm, Window.GetWindow(this));

                if (Prow != null)
                {
                    //new 약식
                    pcode = Prow["code"].ToString();
                    omPcode = nRow["o_pcode"].ToString();
                    opcode = nRow["o_opcode"].ToString();

                    sql = $"SELECT om_opcode FROM om_prod_sync WHERE om_pcode = '{SqlText(omPcode)}' AND om_opcode <> '{SqlText(opcode)}' AND om_key = {OmCode} and pcode = {pcode}";

                    dt = GVar.Db.GetDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0 && bool.Parse(GVar.ConfigDB.GetValue("상품다중매핑허용", "False")) == false)
                    {
                        if (MessageBox.Show("해당 채널상품번호에 동일한 상품이 이미 연결되어 있습니다.\n기존 연결을 삭제하고 재등록하시겠습니까?" +
                            "\r\n\r\n※ 상품 다중 매핑 필요 시 \r\n'환경설정 → 1 - 11.천년상품 매핑 시 다중 매핑 허용'\r\n설정해 주시기 바랍니다.", "옵션 변경 확인", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                        {
                            this.dataGrid_site.View.HideEditor();
                            return;
                        }

                        foreach (var row in dt.Rows)
                        {
                            string opcode0 = ((DataRow)row)["om_opcode"].ToString();
                            string query = "DELETE FROM om_prod_sync WHERE om_pcode = '" + SqlText(omPcode) + "' AND om_opcode = '" + SqlText(opcode0) + "' AND om_key = " + OmCode.ToString();
                            GVar.Db.ExecuteNonQuery(query);

                            foreach (DataRow drow in m_dtTable.Rows)
                            {
                                if (drow["om_pcode"].ToString() == omPcode && drow["om_opcode"].ToString() == opcode0)
                                {
                                    drow["code"] = DBNull.Value;
                                    drow["code1"] = DBNull.Value;
                                    drow["code2"] = DBNull.Value;
                                    drow["norm"] = DBNull.Value;
                                }
                            }
                        }
                    }

                    // Here the picked product's name goes into the editor and the codes go through
                    // the grid, so the pname cell itself changes and dataview_CellValueChanged
                    // fires.
                    this.dataGrid_site.View.ActiveEditor.EditValue = Prow["name"];
                    this.dataGrid_site.SetFocusedRowCellValue("code", Prow["code"]);
                    this.dataGrid_site.SetFocusedRowCellValue("code1", Prow["code1"]);
                    this.dataGrid_site.SetFocusedRowCellValue("code2", Prow["code2"]);
                    this.dataGrid_site.SetFocusedRowCellValue("norm", Prow["norm"]);

                    return;
                }

                this.dataGrid_site.View.HideEditor();

                if (this.dataGrid_site.IsEnterKeyPressed)
                {
                    dataGrid_site.StayCurrentCell(e);
                }
            }
            #endregion
        }

        #endregion // colName_Validate - 상품약식 명칭 검색-네이버 

        #region << dataGrid_CellValueChanged - >>

        /// <summary>
        /// Saves a link when the pname cell of an Added or Modified row changes. On success it
        /// records history, moves to the next row and copies the marketplace codes into om_pcode
        /// and om_opcode, so DelSyncProd can match the row later. On failure it blanks the mapping
        /// columns and reopens the editor on the same row.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;

            // Only pname edits trigger saving; code, norm and price changes made by the validation
            // code are ignored.
            if (e.Column.FieldName != "pname")
                return;

            // The bound row is needed both for its RowState and to write the om_ columns back.
            var videw = this.dataGrid_site.GetRow(e.RowHandle) as DataRowView;

            //신규 Item이면서 값이 변경된 경우에는 변경된 자료를 넣어 줌..)
            if (videw.Row.RowState == DataRowState.Added || videw.Row.RowState == DataRowState.Modified)
            {
                // The internal code placed in the row by colN_name_Validate is parsed as the
                // product key, so the row must already hold a numeric code.
                if (InsertSiteProductMapping(int.Parse(videw["code"].ToString()), videw.Row) == true)
                {
                    UpdateProdLink(int.Parse(videw["code"].ToString()), videw.Row);

                    ((TableView)sender).FocusedRowHandle = this.dataGrid_site.GetRowHandleByListIndex(e.RowHandle + 1);
                    // Focus returns to pname on the following row so the next option can be mapped
                    // at once.
                    this.dataGrid_site.CurrentColumn = this.dataGrid_site.Columns["pname"];

                    // Stores what the database now holds, using the same column names
                    // GetSqlSelect_SingleProd returns.
                    videw["om_pcode"] = videw["o_pcode"].ToString();
                    videw["om_opcode"] = videw["o_opcode"].ToString();
                }
                else
                {
                    // Empty strings are written here, whereas DelSyncProd uses DBNull and zero
                    // prices.
                    videw["code"] = String.Empty;
                    videw["code1"] = String.Empty;
                    videw["code2"] = String.Empty;
                    videw["pname"] = String.Empty;
                    videw["norm"] = String.Empty;
                    videw["buyprice"] = String.Empty;
                    videw["baseprice"] = String.Empty;
                    videw["om_pcode"] = String.Empty;
                    videw["om_opcode"] = String.Empty;

                    // Focus stays on the failed row with the editor open so another product can be
                    // chosen.
                    this.dataGrid_site.CurrentColumn = this.dataGrid_site.Columns["pname"];
                    this.dataGrid_site.View.FocusedRowHandle = e.RowHandle;
                    this.dataGrid_site.View.ShowEditor();
                }
            }
        }

        #endregion

        #region << btnDel_Prod_Click - 선택 품목 행삭제 후 매핑 정보도 같이 삭제 >>

        /// <summary>
        /// Needs a selection. It shows a wait cursor around DelSyncProd, ignores its result, then
        /// clears the selection and returns focus to pname.
        /// </summary>
        private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
        {
            if (this.dataGrid_site.SelectedItems.Count == 0)
            {
                MessageBox.Show("삭제할 자료를 선택하여 주십시오!", Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;
            DelSyncProd();
            this.Cursor = Cursors.Arrow;

            this.dataGrid_site.UnselectAll();
            this.dataGrid_site.CurrentColumn = this.dataGrid_site.Columns["pname"];
            this.dataGrid_site.View.Focus();
        } // btnDel_Prod_Click

        #endregion

        #region << IsTabStopColumn - TAB 멈춤 구간 처리 >>
        /// <summary>
        /// pname is the only tab stop; every other column is skipped by Enter navigation.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bResult = false;

            if (_fieldName == "pname")
            {
                bResult = true;
            }
            return bResult;
        } // IsTabStopColumn

        #endregion

        #region << RefreshData_11st - 화면에 자료 보여주기위해서 병합 >>

        /// <summary>
        /// Works like RefreshData_Naver, except that the header comes from m_dtTable while the grid
        /// and the merge use m_dtTable_Option. Mapping columns are added only while copying a
        /// matched row, or in the else branch when the query returns nothing.
        /// </summary>
        private void RefreshData_11st()
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return;
            }

            var dr = m_dtTable.Rows[0];
            // The product number box shows PCode itself, not a table column.
            this.txt11st_prdNo.Text = PCode;
            this.txt11st_prdNm.Text = dr["o_pname"].ToString();
            this.txt11st_sellerPrdCd.Text = dr["sellerPrdCd"].ToString();
            this.txt11st_selPrc.Text = dr["selPrc"].ToString();
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "o_pcode" });

            // Option rows are keyed by o_pcode when there are no options and by o_opcode
            // otherwise, matching the Find calls below.
            if (ReturnType == 1)
            {
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Option, new string[] { "o_pcode" });
            }
            else
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Option, new string[] { "o_opcode" });


            // The same query as for Naver, with no option filter, so every link of the product is
            // returned.
            DataTable dtSqlResult = GetSqlSelect_SingleProd();

            if (dtSqlResult != null && dtSqlResult.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dtSqlResult.Rows)
                {
                    DataRow OrdDataRow;
                    // No '-1' fallback here; a mapping whose code has no keyed row is skipped.
                    if (ReturnType == 1)
                        OrdDataRow = m_dtTable_Option.Rows.Find(dataRow["om_pcode"].ToString());
                    else
                        OrdDataRow = m_dtTable_Option.Rows.Find(dataRow["om_opcode"].ToString());

                    // A matched row gets every column of the mapping row, adding any that
                    // m_dtTable_Option lacks.
                    if (OrdDataRow != null && OrdDataRow.ItemArray.Length > 0)
                    {
                        for (int i = 0; i < dataRow.Table.Columns.Count; i++)
                        {
                            if (m_dtTable_Option.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == false)
                            {
                                m_dtTable_Option.Columns.Add(dtSqlResult.Columns[i].ColumnName);
                            }
                            OrdDataRow[dtSqlResult.Columns[i].ColumnName] = dataRow[i];
                        }
                    }
                }
            }
            else
            {
                // With no mappings, the columns are added so the grid binds empty product and
                // price columns.
                for (int i = 0; i < dtSqlResult.Columns.Count; i++)
                {
                    if (m_dtTable_Option.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == false)
                    {
                        m_dtTable_Option.Columns.Add(dtSqlResult.Columns[i].ColumnName);
                    }
                }
            }

            // The grid shows option rows, so edits and list indexes refer to m_dtTable_Option.
            this.dataGrid_11st.ItemsSource = m_dtTable_Option;

            int iIdx = 0;
            // The first row with an empty code gets focus; with all rows mapped, focus stays on
            // row 0.
            foreach (DataRow row in m_dtTable_Option.Rows)
            {
                if (row != null && string.IsNullOrEmpty(row["code"].ToString()) == true)
                {
                    iIdx = m_dtTable_Option.Rows.IndexOf(row);
                    break;
                }
            }

            this.dataview_11st.FocusedRowHandle = this.dataGrid_11st.GetRowHandleByListIndex(iIdx);
            this.dataGrid_11st.CurrentColumn = this.dataGrid_11st.Columns["pname"];

            //row.VisibleIndex 번째 행에 포커스를0.1초 후에 변경함.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Start();
            // Runs a single time after about 100 ms and opens the editor only if none is already
            // active.
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (this.dataview_11st.ActiveEditor == null)
                    this.dataview_11st.ShowEditor();
            };
        } // RefreshData_11st

        #endregion //RefreshData_11st

        #region << RefreshData_Coupang - 화면에 자료 보여주기위해서 병합 >>

        /// <summary>
        /// Fills the Coupang header from the first detail row. It always matches mappings by option
        /// code, since ReturnType is 2, then binds the option table and moves focus through
        /// FocusedPNameColumn.
        /// </summary>
        private void RefreshData_Coupang()
        {
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return;
            }

            var dr = m_dtTable.Rows[0];
            this.txtCoupang_Prod_Id.Text = dr["o_pcode"].ToString();
            this.txtCoupang_Prod_Name.Text = dr["o_pname"].ToString();
            this.txtCoupang_Brand.Text = dr["brand"].ToString();
            this.txtCoupang_General_Prod_Name.Text = dr["generalProductName"].ToString();
            // The detail table is keyed by product code even though only the option table is
            // searched below.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "o_pcode" });

            // Option rows are looked up by o_opcode for every mapping row.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Option, new string[] { "o_opcode" });


            // All links of PCode under OmCode are returned; each is matched to an option by its
            // om_opcode.
            DataTable dtSqlResult = GetSqlSelect_SingleProd();

            if (dtSqlResult != null && dtSqlResult.Rows.Count > 0)
            {
                foreach (DataRow dataRow in dtSqlResult.Rows)
                {
                    DataRow OrdDataRow;
                    // A mapping whose option code matches no option row is skipped and adds no
                    // columns.
                    OrdDataRow = m_dtTable_Option.Rows.Find(dataRow["om_opcode"].ToString());

                    if (OrdDataRow != null && OrdDataRow.ItemArray.Length > 0)
                    {
                        for (int i = 0; i < dataRow.Table.Columns.Count; i++)
                        {
                            if (m_dtTable_Option.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == false)
                            {
                                m_dtTable_Option.Columns.Add(dtSqlResult.Columns[i].ColumnName);
                            }
                            OrdDataRow[dtSqlResult.Columns[i].ColumnName] = dataRow[i];
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < dtSqlResult.Columns.Count; i++)
                {
                    if (m_dtTable_Option.Columns.Contains(dtSqlResult.Columns[i].ColumnName) == false)
                    {
                        m_dtTable_Option.Columns.Add(dtSqlResult.Columns[i].ColumnName);
                    }
                }
            }

            // The option table, with its merged mapping columns, is what the Coupang grid edits.
            this.dataGrid_Coupang.ItemsSource = m_dtTable_Option;
            // The shared helper does the same focus and delayed-editor steps that the Naver and
            // 11st methods do inline.
            FocusedPNameColumn(m_dtTable_Option, dataGrid_Coupang, dataview_Coupang);
        }

        #region << FocusedPNameColumn - 품명의 명칭 검색어 포커싱 >>

        /// <summary>
        /// 품명의 명칭 검색어 포커싱
        /// </summary>
        private void FocusedPNameColumn(DataTable dtTable, MjDataGrid grid, TableView view)
        {
            //행에 code가 없는 최초의 행(New Item)을 찾는다. 없으면 0
            int iIdx = 0;
            // Checking Contains("code") per row keeps the scan from reading a missing column. With
            // rows 0 and 1 mapped and row 2 not, focus goes to row 2.
            foreach (DataRow row in dtTable.Rows)
            {
                if (row != null && row.Table.Columns.Contains("code") == true && string.IsNullOrEmpty(row["code"].ToString()) == true)
                {
                    iIdx = dtTable.Rows.IndexOf(row);
                    break;
                }
            }

            //Column.FiedName name인 행첫째줄 이동한다.
            view.FocusedRowHandle = grid.GetRowHandleByListIndex(iIdx);
            // Moving to pname puts the cursor in the search column, the only tab stop.
            grid.CurrentColumn = grid.Columns["pname"];


            //row.VisibleIndex 번째 행에 포커스를0.1초 후에 변경함.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Start();
            // The handler stops the timer first, so the editor opens at most once.
            timer.Tick += (sender2, args) =>
            {
                timer.Stop();
                if (view.ActiveEditor == null)
                    view.ShowEditor();
            };
        }

        #endregion

        #endregion //RefreshData_Coupang

        /// <summary>
        /// Naver data supplied by the caller. ChanelCode fills the channel product number box,
        /// SellerCode overrides the seller code box, and iPodType is passed to NaverProdOneSearch.
        /// </summary>
        public class Store_Naver
        {
            public string ChanelCode;
            public string SellerCode;
            public int iPodType;
        }
    } // class OMProdOptionUC
} // namespace J3Main
