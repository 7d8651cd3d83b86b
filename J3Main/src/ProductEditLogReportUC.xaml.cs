/*
 * Shows the product change and deletion log for a chosen office, date range and product. Loading
 * sets up the controls and, at most once per day per PC setting, purges log rows older than one
 * year. DataQuery appends filters to the SELECT from GetSelectSql and swaps column labels through
 * ProductTable's rename list. It then copies the rows into an empty table shaped by a second
 * query, and that table becomes the grid source. Most filter changes only clear the grid, while an
 * office change and SetResult re-run the query by raising the query button's click. Certain
 * database logins may also delete selected rows, after which the query runs again.
 */
namespace J3Main {
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using J3Main.DbObject;
    using J3Main.Modules;
    using System.Windows.Input;
    using DevExpress.Xpf.Grid;

    // 상품등록 로그
    public partial class ProductEditLogReportUC : MdiChildCommon {
        /// <summary>
        /// Raw result of the latest query, disposed and replaced on each DataQuery; its row count
        /// decides the empty-result message, while the grid shows a separate copied table.
        /// </summary>
        private DataTable   m_dtTable   = null; //그리드에 출력된 순서대로
        /// <summary>
        /// Per-form user settings, passed to LoadedCommon and ClosingCommon and read for the saved
        /// chkHidePrice option when the SELECT is built.
        /// </summary>
        private IConfigManager m_cfgForm    = null;
        /// <summary>
        /// Grid layout settings, keyed by the form settings' ID, so they must be created after
        /// m_cfgForm.
        /// </summary>
        private IConfigManager m_cfgGrid    = null;
        private int m_DelCnt;
        /// <summary>
        /// Search parameters handed to fbProduct; multi-select is enabled on them, which is what
        /// makes ResultMutiCode a possible filter in DataQuery.
        /// </summary>
        private ProductFindWindow.Params m_parm_prod;

        //--------------------------------------------------------------------[시스템 이벤트]
        // 생성자
        public ProductEditLogReportUC() {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);                       //환경설정 초기화 1번0~n번개별("New_Search")환경파일명+폼네임
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            //폼, 데이터그리드, 콤보박스 초기화
            if (!InitControls())
            {
                Close();
            }
            // 오늘업무_상품로그
            if (GVar.ConfigPC.GetValue("상품로그창_확인일자", "") != DateTime.Now.ToString("yyyy-MM-dd")){ // 오늘일자별 한번씩
                DeleteOldLog();
                // Stamping today's date after the purge keeps later openings on the same day from
                // deleting again.
                GVar.ConfigPC.SetValue("상품로그창_확인일자", DateTime.Now.ToString("yyyy-MM-dd"));
            }
        }

        // 상품 로그창 오래된 데이터 삭제
        private void DeleteOldLog() {
            string Query = string.Empty;
            string addWhere = string.Empty;
            // 1년
            addWhere = " DATE_FORMAT(data_created, '%Y-%m-%d') <= DATE_FORMAT(DATE_ADD(NOW(), INTERVAL -1 YEAR), '%Y-%m-%d')";
            Query = " DELETE FROM product_log WHERE " + addWhere;

            // The purge has no office filter, so it removes old rows for every office.
            GVar.Db.ExecuteNonQuery(Query);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The form settings are released first, and then the grid saves its column widths for
            // the next opening.
            ClosingCommon(m_cfgForm);               //객체해제
            dataGrid1.MjSaveLayout();               //컬럼 사이즈 저장. 
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        //--------------------------------------------------------------------[초기화 함수]
        // 컨트롤 초기화
        private bool InitControls() {
            if( !LoadedCommon(m_cfgForm) ) return false;                //설정파일 관련 작업, 컨트롤 관련 작업, 폰트작업, 타이틀 바 색상, 포커스 위치

            // The office combo is filled only while empty, because SetResult may already have
            // filled it when called before Loaded.
            if(cmbOffice == null || cmbOffice.Items.Count == 0)
            {
                // The top item is ALL, and the logged-in user's office is preselected, so a fresh
                // query starts on that office.
                if (GVar.ConfigDB.AddonOfficesDirector)
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
                else
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // The two checks run in this order so that the IsEnabledOfficeComboBox permission
            // overrides the lock placed on non-admins.
            if( !GVar.LoginUser.IsAdmin )                               //관리자가 아니면
                cmbOffice.IsEnabled = false;

            if (GVar.Auth.IsEnabledOfficeComboBox)
                cmbOffice.IsEnabled = true;

            m_parm_prod = new ProductFindWindow.Params("");
            m_parm_prod.IsAllowMultiSelect = true;
            // Assigning the parameters makes fbProduct's searches allow multiple products.
            fbProduct.Parms = m_parm_prod;

            InitSpread();                                         //스프레드 초기화

            // The delete button, row multi-select and checkbox column are turned on only for these
            // three database login names; with single selection, btnDel_Click would see at most
            // one row.
            if(GVar.Db.DbUser == "dbuser_a" || GVar.Db.DbUser == "dbuser_b" || GVar.Db.DbUser == "dbuser_c") {
                btnDel.Visibility = Visibility.Visible;
                dataGrid1.SelectionMode = MultiSelectMode.Row;
                dataview.ShowCheckBoxSelectorColumn = true;
            }

            return true;
        }

        // 스프레드 초기화
        private void InitSpread() {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
            // Fills the grid column cmbColapp_code's lookup items from code dictionary category
            // 25.
            cmbColapp_code.ItemsSource = GMod.GetCodeDictionary(25);
            
        }

        //--------------------------------------------------------------------[UI 이벤트]
        // 상품 검색창 결과 처리
        private void fbProduct_AfterFind(object sender, bool succ) {
            // A new product pick clears the old results so they are not mistaken for the new
            // filter; the user must query again.
            dataGrid1.ItemsSource = null;
        } //Func(fbProduct_AfterFind)

        //--------------------------------------------------------------------[컨트롤 이벤트]
        // 상품분류 콤보 선택시
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // RemovedItems is empty on the first selection made while binding, so that initial
            // selection leaves the grid alone.
            if( e.RemovedItems.Count == 0 ) return;
            dataGrid1.ItemsSource = null;
        } //Even(cmbProductCategory_SelectionChanged)

        // 거래처 콤보 선택시
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if( e.RemovedItems.Count == 0 ) return;
            // The office change goes through the button's click handler, so it runs exactly the
            // same DataQuery path as a manual query.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        } //Even(cmbOffice_SelectionChanged)

        //날짜유형(데이터 작성일 or 수정일) 콤보 선택시
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            if( e.RemovedItems.Count == 0 ) return;
            dataGrid1.ItemsSource = null;
        } //Even(cmbDateType_SelectionChanged)

        // 프로그램 실행후
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e) {
        } //Even(MdiChildCommon_ContentRendered)

        #region 버튼 Event
        // 확인버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            DataQuery();
        } //Event(btnQuery_Click)

        //함수키 버튼 클릭
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Only unmodified F5, F7 and F8 press the matching buttons; F6 is recognised
                    // but does nothing.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
                case Key.F6:
                    break;
            }
        }


        // 인쇄버튼
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 출력이나 미리보기를 사용할 수 없는경우
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent ctt = new MjDataGridPrintContent();
            ctt.Header.Title = this.Title;
            ctt.Header.LeftText = GVar.LoginUser.OfficeName;
            // The log has many columns, so printing uses landscape with the form title and the
            // user's office as the header.
            ctt.IsLandscape = true;
            this.dataGrid1.PrintDialog(ctt, false, null, true);
        } //Event(btnPrint_Click)

        // 엑셀버튼
        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null);
        } //Event(btnExcel_Click)
        #endregion

        //--------------------------------------------------------------------[함수]
        // 조회
        private void DataQuery() {
            // SQL문 받아오기
            string Query = GetSelectSql();
            string addWhere = string.Empty;

            // 추가검색(WHERE절 추가)
            // 거래처 검색
            if (cmbOffice.SelectedIndex > 0) {
                // Index 0 is the ALL top item, so only a specific office adds a filter, with the
                // office code inserted as an unquoted number.
                addWhere += string.Format(" AND l.ocode = {0}", cmbOffice.SelectedValue);
            }
            
            //날짜검색 추가
            addWhere += string.Format(" AND l.data_created BETWEEN '{0}' AND '{1}' ", EscapeSqlLiteral(dtpDate.Text1 + " 00:00:00"), EscapeSqlLiteral(dtpDate.Text2 + " 23:59:59"));
            
            // 멀티검색 상품
            if (fbProduct.ResultMutiCode == ""  || fbProduct.ResultMutiCode == null)
            {
                // A product code is used only when it parses to a number above zero, and a
                // non-numeric code makes int.Parse throw; otherwise the typed name is matched with
                // LIKE, without added wildcards.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    addWhere += " AND l.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != string.Empty)
                    addWhere += " AND m.name LIKE '" + EscapeSqlLiteral(fbProduct.Text) + "'";
            }
            else
            {
                // ResultMutiCode is placed straight after l.pcode, so it must already hold the
                // comparison operator and its values.
                addWhere += string.Format(" AND l.pcode {0}", fbProduct.ResultMutiCode);
                
            }
            
            // 쿼리문 합치기
            if (addWhere != string.Empty)
                addWhere = " WHERE" + addWhere.Substring(4); //AND을 WHERE으로 바꿔줌
            Query += addWhere;

            
            Query += " ORDER BY l.logno";
            
            // 원본 데이터테이블을 비운다.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            // 원본 데이터테이블에 데이터 채우기
            m_dtTable = GVar.Db.GetDataTable(Query);
            // This left-joins the log rows to ProductTable's rename list by column name, and a
            // matching comment replaces the SQL-built columns_text. Field<T> with int, sbyte or
            // DateTime needs non-null values, so part must be a signed tiny integer.
            var logGrandList =
            from log in m_dtTable.AsEnumerable()
            join rename in J3Main.DbObject.ProductTable.ReturnRenameComment().AsEnumerable() on log.Field<string>("columns") equals rename.Field<string>("name") into dAB
            from rename in dAB.DefaultIfEmpty()
            orderby log.Field<int>("logno")
            select new
            {
                logno           = log.Field<int>("logno")
                ,part           = log.Field<sbyte>("part")
                ,part_text      = log.Field<string>("part_text")
                ,data_created   = log.Field<DateTime>("data_created").ToString("yyyy-MM-dd HH:mm:ss")
                ,pcode          = log.Field<int>("pcode")
                ,pcode1         = log.Field<string>("pcode1")
                ,pcode2         = log.Field<string>("pcode2")
                ,pname          = log.Field<string>("pname")
                ,ocode          = log.Field<int>("ocode")
                ,ocode_text     = log.Field<string>("ocode_text")
                ,child_pcode    = log.Field<int>("child_pcode")
                ,child_pcode_name = log.Field<string>("child_pcode_name")
                ,columns        = log.Field<string>("columns")
                ,columns_text   = (rename == null)? log.Field<string>("columns_text") : rename.Field<string>("comment")
                ,before_data    = log.Field<string>("before_data_text") // 추가금, 발주시 할인율 논의 필요해서(구매개월일 경우 "*****" 변경됨)
                ,after_data     = log.Field<string>("after_data_text") // 추가금, 발주시 할인율 논의 필요해서(구매개월일 경우 "*****" 변경됨)
                ,window_name    = log.Field<string>("windowname")
                ,window_name_text = log.Field<string>("window_name_text")
                ,remarks_text     = log.Field<string>("remarks_text")
                ,data_creator   = log.Field<int>("data_creator")
                ,data_creator_name = log.Field<string>("data_creator_name")
            };
            //--직접입력순서
            Query = " SELECT l.logno, l.part, '' as part_text, l.pcode, l.pcode1, l.pname, l.data_created, l.ocode, '' as ocode_text, ";
            Query += " l.child_pcode, '' as child_pcode_name, l.columns, '' as columns_text, '' as before_data_text, '' as after_data_text,";
            Query += " l.pcode2, ";
            Query += " l.windowname as window_name, '' as window_name_text, '' as remarks_text, l.data_creator, '' as data_creator_name, ";
            Query += " l.pc_mac, l.pc_ip, l.pc_name, l.app_ver, l.app_code ";
            Query += " FROM product_log as l ";
            Query += " WHERE 1 != 1; ";
            DataTable m_dtTable2 = GVar.Db.GetDataTable(Query);
             
            // Copies each joined row in logno order; the formatted data_created string is stored
            // back into the data_created column.
            foreach (var item in logGrandList) {
                DataRow dr = m_dtTable2.NewRow();
                dr["logno"] = item.logno; 
                dr["part"] = item.part; 
                dr["part_text"] = item.part_text; 
                dr["data_created"] = item.data_created; 
                dr["pcode"] = item.pcode;
                dr["pcode1"] = item.pcode1;
                dr["pcode2"] = item.pcode2;
                dr["pname"] = item.pname;
                dr["ocode"] = item.ocode;
                dr["ocode_text"] = item.ocode_text; 
                dr["child_pcode"] = item.child_pcode; 
                dr["child_pcode_name"] = item.child_pcode_name; 
                dr["columns"] = item.columns; 
                dr["columns_text"] = item.columns_text; 
                dr["before_data_text"] = item.before_data; 
                dr["after_data_text"] = item.after_data; 
                dr["window_name"] = item.window_name;
                dr["window_name_text"] = item.window_name_text;
                dr["remarks_text"] = item.remarks_text;
                dr["data_creator"] = item.data_creator;
                dr["data_creator_name"] = item.data_creator_name;


                m_dtTable2.Rows.Add(dr);
            }
            // 그리드에 뷰 일떄
                dataGrid1.ItemsSource = m_dtTable2; 
                
            // 결과가 없을시
            if ( m_dtTable.Rows.Count == 0 )
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            //포커스
            this.dataGrid1.View.Focus();
        }

        // 문자열 리터럴용 이스케이프
        private static string EscapeSqlLiteral(string value) {
            // Backslashes are doubled before quotes, so O'Brien\ becomes O''Brien\\ for a
            // single-quoted MySQL literal; null becomes an empty literal.
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        // 쿼리 생성 원본(일반)
        private string GetSelectSql() {
            string Query    = string.Empty;     //select 문
            string addCol   = string.Empty;     //추가되는 select문
            string addCol2   = string.Empty;     //추가되는 select문
            //select절 생성(필드)
            Query += "SELECT ";
            // DISTINCT removes rows duplicated by the joins; l.* supplies columns such as
            // windowname, pcode1 and pcode2 that DataQuery reads.
            Query += " distinct l.*, ";
            // A part value of 0 is labelled as an edit, and any other value as a deletion.
            Query += " IF(l.part = 0, '수정', '삭제') AS part_text,";

            // 구매액 [보기, 숨기기]
            if (!GVar.Auth.IsShowBuyPrice) {
                addCol += " CASE WHEN l.columns = 'buyprice' then '*****' ";
                addCol2 += " CASE WHEN l.columns = 'buyprice' then '*****' ";
            } else {
                if (m_cfgForm.GetValue("chkHidePrice", false.ToString()) == true.ToString()) {
                    addCol += " CASE WHEN l.columns = 'buyprice' then '*****' ";
                    addCol2 += " CASE WHEN l.columns = 'buyprice' then '*****' ";
                }
            }

            // 구매일자/구매수량 [보기, 숨기기]
            if( !GVar.Auth.IsVisibleCustBuyInfo) {
                // A CASE is opened here only if the buyprice branch did not already open one; rows
                // from product_buy are then masked in both the before and after values.
                if(string.IsNullOrEmpty(addCol))addCol = " CASE";
                if(string.IsNullOrEmpty(addCol2))addCol2 = " CASE";
                addCol += " WHEN l.table_name = 'product_buy' then '*****' ELSE l.before_data end AS before_data_text,";
                addCol2 += " WHEN l.table_name = 'product_buy' then '*****' ELSE l.after_data end AS after_data_text,";
            } else {
                // If the buyprice masking opened a CASE, it is closed with ELSE; otherwise plain
                // columns are emitted, for example " l.before_data AS before_data_text,".
                if( !string.IsNullOrEmpty(addCol2) && ! string.IsNullOrEmpty(addCol) ) {
                    addCol += " ELSE l.before_data end AS before_data_text,";
                    addCol2 += " ELSE l.after_data end AS after_data_text,";
                } else {
                    addCol += " l.before_data AS before_data_text,";
                    addCol2 += " l.after_data AS after_data_text, ";
                }
            }            
            // Both expressions end with a comma, so the columns that follow can be appended
            // directly.
            Query += addCol + addCol2;
            
            // 수정내용일때 상품정보는 product_m를 조인해서 가져오고, 삭제정보는 당시 정보 이기에 log에서 직접 가져온다.
            Query += "CASE WHEN l.part = 0 then m.code1 ELSE l.pcode1 END AS code1,";
            Query += "CASE WHEN l.part = 0 then m.name ELSE l.pname END AS pname,";

            Query += " o.comp_name AS ocode_text,";
            Query += " m2.name AS child_pcode_name,";
            // 한글(영문) 앞자리만 가져 오고, 컬럼에 입력되지 않은것들은 데이터베이스에서 가져온다.
            Query += " CASE WHEN l.part = 0 THEN ";
            Query += " CASE WHEN INSTR(col.COLUMN_COMMENT, '(') > 1 THEN left(col.COLUMN_COMMENT, instr(col.COLUMN_COMMENT, '(') -1) ";
            Query += " WHEN instr(col.COLUMN_COMMENT, '[') > 1 THEN left(col.COLUMN_COMMENT, instr(col.COLUMN_COMMENT, '[') -1) ";
            Query += " WHEN instr(col.COLUMN_COMMENT, '{') > 1 THEN left(col.COLUMN_COMMENT, instr(col.COLUMN_COMMENT, '{') -1) ";
            Query += " ELSE IFNULL(col.COLUMN_COMMENT, l.columns) END ";
            Query += " ELSE l.columns END AS columns_text, ";

            Query += " e.name AS data_creator_name,";
            Query += " cd.remarks AS window_name_text";
            //비고 [보기, 숨기기]
            if(!GVar.Auth.IsVisibleCustBuyInfo)
                Query += ", CASE WHEN l.table_name = 'product_buy' then '*****' ELSE l.remarks end AS remarks_text ";
            else
                Query += ", l.remarks AS remarks_text ";

            //from절 생성 (테이블)
            Query += " FROM ";
                // These six opening brackets pair with the closing bracket after each of the six
                // joins below.
                Query += "((((((" ;
                Query += "product_log AS l ";
                // The inner joins drop log rows whose office or creator no longer exists; the
                // product, column and window joins are left joins and keep such rows.
                Query += " INNER JOIN offices AS o ON l.ocode = o.code ) ";    //오피스
                Query += " INNER JOIN employees AS e ON l.data_creator = e.code ) ";    //데이터 작성자
                Query += " LEFT JOIN product_m AS m ON l.pcode = m.code ) ";    //상품목록.
                Query += " LEFT JOIN product_m AS m2 ON l.child_pcode = m2.code ) ";  //상품목록.
                // Column comments are limited to the current schema so that same-named tables in
                // other schemas do not match.
                Query += " LEFT JOIN `information_schema`.`COLUMNS` AS col ON l.table_name = col.TABLE_NAME AND l.`columns` = col.COLUMN_NAME AND col.TABLE_SCHEMA = SCHEMA()) ";
            // Window names are turned into their remarks through code dictionary category 27.
            Query += " LEFT JOIN code_dictionary AS cd ON cd.cate_code = 27 AND  l.windowname = cd.name ) "; //적용되는 테이블(수정일때)
            return Query;
        }

        #region 기타 함수
        // 창고 콤보 선택시
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if( e.RemovedItems.Count == 0 ) return;
            dataGrid1.ItemsSource = null;
        } //Even(cmbStoreHouses_SelectionChanged)
        #endregion

        //value 있을시 출력
        public void SetResult(int iPcode = 0, string sPname = "") {

            // Nothing happens unless both a positive product code and a name are given.
            if (iPcode <= 0 || string.IsNullOrEmpty(sPname))
                return;

            // Sets the product picker, makes sure the office list exists even before Loaded, and
            // then runs the query.
            fbProduct.SetTextCode(iPcode, sPname );
            //거래처리스트
            if (cmbOffice == null || cmbOffice.Items.Count == 0) {
                if (GVar.ConfigDB.AddonOfficesDirector)
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
                else
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // 조회누름
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void btnDel_Click(object sender, RoutedEventArgs e) {
            // At least one selected row is required before the confirmation and deletion steps.
            if(dataGrid1.SelectedItems.Count == 0) {
                MessageBox.Show(J3Main.Properties.Resources.Str05398);
                return;
            }
            this.Cursor = Cursors.Wait;
            DataDelete();
            this.Cursor = Cursors.Arrow;
            this.dataGrid1.View.Focus();
        }

        // 로그 삭제
        private bool DataDelete() {
            bool isCorrect = true;
            string logno = string.Empty;
            string part = string.Empty;
            
            // Answering No returns false before any row is touched.
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str01305) == MessageBoxResult.No)
                return false;

            //프로그레스바 띄우기.
            double  total   = double.Parse(dataGrid1.SelectedItems.Count.ToString());
            var progress    = new ProgressDialog();
            // The progress bar counts one step per selected row.
            progress.Show(this.Owner,"로그 삭제중...", total);

            // Each selected item is cast to DataRowView, which holds because DataQuery binds a
            // DataTable; each row is removed by its logno and part, one statement at a time.
            foreach (DataRowView dgSel in dataGrid1.SelectedItems) {
                logno = dgSel.Row["logno"].ToString();
                part = dgSel.Row["part"].ToString();
                progress.Increase();
    
                string q = "DELETE FROM product_log WHERE logno = " + logno + " AND part = " + part;
                GVar.Db.ExecuteNonQuerySilent(q);
            }
            progress.Close();

            if (isCorrect) {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);
                // After deleting, the query runs again so the grid no longer shows the removed
                // rows.
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                this.dataGrid1.View.Focus();
            } else {
                return false;
            }

            return isCorrect;
        }
    }
}
